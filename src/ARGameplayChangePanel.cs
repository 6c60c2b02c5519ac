/*
 * Shows one animated content per gameplay type on this panel. Each content is loaded from the
 * resource manager's factory the first time its type is shown, then kept in a cache array. Init
 * must run before Display, because Init allocates that array with one slot per content. Display
 * picks the slot from the gameplay type, loads it on a miss, shows the base panel and the content,
 * and plays the content's sound when music is not muted. OnHide hides whichever content is
 * current.
 */
using UnityEngine;

public class ARGameplayChangePanel : REPanel
{
	#region Inspector
	[SerializeField]
	private float m_displayTime = 3.0f;
	[SerializeField, Header("Sound")]
	private AudioSource m_audioSource;
	#endregion

	/// <summary>
	/// Slots are indexed by gameplay type minus one and stay null until that type is first
	/// displayed.
	/// </summary>
	private ARGameplayChangePanelContent[] m_loadedContents;
	/// <summary>
	/// A value of -1 means no content is shown, so OnHide has nothing to hide.
	/// </summary>
	private int m_currentContentIdx;

	void OnDestroy()
	{
		OnDestroyCommon();

		if (m_loadedContents != null)
		{
			System.Array.Clear(m_loadedContents, 0, m_loadedContents.Length);
			m_loadedContents = null;
		}

		m_audioSource = null;
	}

	public override void Init()
	{
		base.Init();

		if (m_loadedContents == null)
		{
			ARResourcesManager resourceManager = REResourcesManager.Instance as ARResourcesManager;
			int cnt = resourceManager.m_gameplayChangePanelFactoryCenter.GetPanelContentsCount();
			m_loadedContents = new ARGameplayChangePanelContent[cnt];
		}

		m_currentContentIdx = -1;
	}

	/// <summary>
	/// Displays corresponding panel.
	/// </summary>
	/// <param name="newGameplayType">New gameplay type.</param>
	/// <returns>false if panel was not found.</returns>
	public bool Display(ARInGameManager.GameplayTypes newGameplayType)
	{
		// Gameplay type values start at 1, so type 1 maps to slot 0 and type 3 to slot 2.
		m_currentContentIdx = (int)newGameplayType - 1;
		ARGameplayChangePanelContent panel = m_loadedContents[m_currentContentIdx];

		if (panel == null)
		{
			panel = LoadCurrentLandscapeChangeContent();

			if (panel == null)
			{
				// Resetting here keeps OnHide from calling Hide on the empty slot.
				m_currentContentIdx = -1;
				return false;
			}
		}

		base.Display();

		panel.Display();

		// Play sound if wanted
		int soundId = panel.SoundID;
		// A sound ID below 0 means the content has no sound; the clip is assigned even when music
		// is muted.
		if (soundId > -1)
		{
			m_audioSource.clip = REResourcesManager.Instance.GetAudioClip(soundId);
		}
		if (soundId > -1 && !REPlayerSettingsManager.Instance.IsMusicMute())
		{
			m_audioSource.Play();
		}

		return true;
	}

	#region End Tour Data

	protected override void OnHide(int hideType, bool hideAtStart = false)
	{
		if (m_currentContentIdx > -1 && m_loadedContents != null)
		{
			// The current slot was loaded: a Display that found no content reset the index.
			m_loadedContents[m_currentContentIdx].Hide();
		}
	}
	#endregion

	#region Factory
	private ARGameplayChangePanelContent LoadCurrentLandscapeChangeContent()
	{
		ARResourcesManager resourceManager = REResourcesManager.Instance as ARResourcesManager;
		ARGameplayChangePanelContent content = resourceManager.m_gameplayChangePanelFactoryCenter.GetGameplayPanelChangeContent(m_currentContentIdx);
		// A null result is stored too, which leaves the slot empty, so the next Display of this
		// type tries the factory again.
		m_loadedContents[m_currentContentIdx] = content;

		if (content != null)
		{
			RectTransform rt = content.transform as RectTransform;
			// Passing false keeps the content's local layout; the zero size delta and position
			// then fit it to its anchors inside this panel.
			rt.SetParent(transform, false);
			rt.localScale = Vector3.one;
			rt.sizeDelta = Vector2.zero;
			rt.anchoredPosition = Vector2.zero;
		}

		return content;
	}
	#endregion

	public float PanelDuration
	{
		get
		{
			return m_displayTime;
		}
	}
}
