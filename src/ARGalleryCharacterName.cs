/*
 * Lays out one of several configured character names across a row of toggle-image letters.
 * DisplayName reads the chosen name's letter configs and places letters by setting anchors as
 * fractions of the parent width. It then sets each letter's image state and hides the leftover
 * images.
 */
using UnityEngine;

public class ARGalleryCharacterName : MonoBehaviour
{
	[SerializeField]
	private int m_startingNameIdx = 0;
	[System.Serializable]
	public struct LetterConfig
	{
		public int toggleImageState;
		public float letterIntervalX; //value between 0 => 1 defining the current letter position from a letter to another
	}

	[System.Serializable]
	public struct NameConfigInfo
	{
		public LetterConfig[] letterConfig;

		[System.NonSerialized]
		public RectTransform transform;
	}

	[SerializeField]
	private NameConfigInfo[] m_nameConfigs;
	[SerializeField]
	private CustomToggleImage[] m_toggleImages;
	[SerializeField]
	private float m_lettersSize = 0.15f; //value between 0 => 1 defining the current letter width size (square)

	void OnDestroy()
	{
		if (m_toggleImages != null)
		{
			System.Array.Clear(m_toggleImages, 0, m_toggleImages.Length);
			m_toggleImages = null;
		}

		m_nameConfigs = null;
	}

	public void DisplayName(int nameIdx)
	{
		int displayedLettersCount = 0;
		int size = m_toggleImages.Length;
		float offset = 0;
		for(int i=0;i<size;i++)
		{
			// A state of -1 or less marks an unused slot. The chosen letter config needs at least
			// as many entries as there are toggle images.
			if(m_nameConfigs[nameIdx].letterConfig[i].toggleImageState > -1)
			{
				displayedLettersCount++;
				offset += m_nameConfigs[nameIdx].letterConfig[i].letterIntervalX;
			}
		}

		// The visible intervals minus the last one give the span between the first and last letter
		// starts. The rest of 1, divided by the count, gives the first anchor. Example: three
		// letters at 0.2 each give 0.4, so the first letter starts at (1-0.4)/3 = 0.2.
		offset -= m_nameConfigs[nameIdx].letterConfig[displayedLettersCount-1].letterIntervalX;
		offset = (1.0f-offset)/displayedLettersCount;

		// Only the first displayedLettersCount images are placed, so visible letters must come
		// before unused slots in the config.
		for(int i=0;i<displayedLettersCount;i++)
		{
			float letterIntervalX = m_nameConfigs[nameIdx].letterConfig[i].letterIntervalX;
		
			RectTransform rt = m_toggleImages[i].transform as RectTransform;
			rt.anchorMin = new Vector2(offset, 0);
			rt.anchorMax = new Vector2(offset+m_lettersSize, 1);

			offset += letterIntervalX;

			// Zero offsets make the rect match its anchors exactly, so each letter's width comes
			// only from m_lettersSize.
			rt.offsetMin = Vector2.zero;
			rt.offsetMax = Vector2.zero;

			m_toggleImages[i].Display();
			m_toggleImages[i].ChangeState(m_nameConfigs[nameIdx].letterConfig[i].toggleImageState);
		}

		for(int i=displayedLettersCount;i<size;i++)
		{
			m_toggleImages[i].Hide();
		}
	}
}
