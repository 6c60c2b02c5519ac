using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Image showing one sprite per state, e.g. a digit, a letter or a reward's locked/pending/validated
/// look.
/// </summary>
public class CustomToggleImage : MonoBehaviour
{
	[SerializeField] private Image m_image = null;
	[SerializeField] private Sprite[] m_stateSprites = null;

	void OnDestroy()
	{
		m_image = null;
		m_stateSprites = null;
	}

	public void ChangeState(int state)
	{
		m_image.sprite = m_stateSprites[state];
	}

	public int GetStatesCnt()
	{
		return m_stateSprites.Length;
	}

	public void Display()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
