using System;

using UnityEngine;

/// <summary>
/// This class is the responsible to manage the quality (using presets): textures, anisotropic filtering, particles, etc.
/// </summary>
public class REQualityManager : Singleton<REQualityManager>
{
    #region Events

    public delegate void OnQualityChangedDelegate(int newQuality);
    
    /// <summary>
    /// Raised only from ChangeQuality, so only when the stored quality differs from the new value;
    /// the Awake setup raises nothing.
    /// </summary>
    public static event OnQualityChangedDelegate OnQualityChangedEvent;

    #endregion

	#region Public/protected fields

	/// <summary>
	/// The current quality
	/// </summary>
	protected int m_currentQuality;

	[SerializeField]
	protected REQualityConfig[] m_qualityConfigs;

	/// <summary>
	/// The default resolution
	/// </summary>
	protected Resolution m_defaultResolution;
	#endregion
	
	#region Private fields
	
	/// <summary>
	/// Is the class initialized?
	/// </summary>
	private bool m_wasInit;
	#endregion
    #region UnityMethods

    void OnDestroy()
    {
        if(m_qualityConfigs != null)
        {
            System.Array.Clear(m_qualityConfigs, 0, m_qualityConfigs.Length);
            m_qualityConfigs = null;
        }
    }

    void Awake()
	{
		// Awake can run twice, once from Unity and once from the UseImageEffects getter, and this
		// guard makes the second run a no-op.
		if(m_wasInit)
		{
			return;
		}
		else
		{
			m_wasInit = true;
		}

		// Captured once, before any SetResolution call, so it keeps the native resolution that
		// ChangeResolution later restores.
		m_defaultResolution = Screen.currentResolution;

		m_currentQuality = REPlayerSettingsManager.Instance.GetCurrentQuality();

		// Assign quality to quality settings index
		string[] qualityNames = QualitySettings.names;
		// Writes each config's Unity quality level index by matching names. A config whose name
		// matches no level keeps its serialized index.
		for (int i = qualityNames.Length - 1; i > -1; i--)
		{
			for (int j = m_qualityConfigs.Length - 1; j > -1; j--)
			{
				if (m_qualityConfigs[j].m_qualitySettingName == qualityNames[i])
				{
					m_qualityConfigs[j].m_qualitySettingIdx = i;
					break;
				}
			}
		}

		// The resolution is set before the quality level. m_currentQuality must already be a valid
		// index into m_qualityConfigs here.
		ChangeResolution();

		QualitySettings.SetQualityLevel(m_qualityConfigs[m_currentQuality].m_qualitySettingIdx, false);
    }
    #endregion

    #region ------------------------------------ STANDART PUBLIC METHODS -----------------------------------

	/// <summary>
	/// Gets the quality.
	/// </summary>
	/// <returns>The quality.</returns>
	public int GetCurrentQuality()
	{
		// Re-reads the stored value on every call, so the field follows the player settings even
		// when they were changed elsewhere.
		m_currentQuality = REPlayerSettingsManager.Instance.GetCurrentQuality();
		return m_currentQuality;
	}

	/// <summary>
	/// Sets the quality.
	/// </summary>
	/// <param name="newQuality">New quality.</param>
	public void SetCurrentQuality(int newQuality)
	{
		// The setting is always saved, but the quality is only applied when it differs from the
		// cached value.
		REPlayerSettingsManager.Instance.SetCurrentQuality(newQuality);
		if(m_currentQuality != newQuality)
		{
			ChangeQuality(newQuality);
		}
	}

	/// <summary>
	/// Change quality
	/// </summary>
	/// <param name="newQuality">New quality.</param>
	private void ChangeQuality(int newQuality)
	{
		m_currentQuality = newQuality;

		QualitySettings.SetQualityLevel(m_qualityConfigs[newQuality].m_qualitySettingIdx, false);
		ChangeResolution();

        if(OnQualityChangedEvent != null)
        {
            OnQualityChangedEvent(m_currentQuality);
        }
	}

	/// <summary>
	/// Gets a value indicating whether to show the run FX.
	/// </summary>
	/// <value><c>true</c> if show run fx; otherwise, <c>false</c>.</value>
	public bool ShowRunFx
	{
		get
		{
			return m_qualityConfigs[m_currentQuality].m_showRunFx;
		}
	}

	/// <summary>
	/// Gets a value indicating whether to use image effects
	/// </summary>
	/// <value><c>true</c> if use image effects; otherwise, <c>false</c>.</value>
	public bool UseImageEffects
	{
		get
		{
			if(!m_wasInit)
			{
				// This getter may run before Unity calls Awake, so it starts the setup itself to
				// fill m_currentQuality.
				Awake();
			}

			return m_qualityConfigs[m_currentQuality].m_useImageEffects;
		}
	}

	/// <summary>
	/// Gets the characters raycast frequency
	/// </summary>
	public float CharactersRaycastFreq
	{
		get
		{
			return m_qualityConfigs[m_currentQuality].m_charactersRaycastFreq;
		}
	}
	#endregion

	#region ------------------------------------ PRIVATE/PROTECTED METHODS -----------------------------------
	/// <summary>
	/// Changes the resolution.
	/// </summary>
	private void ChangeResolution()
	{
		int maxHeight = 1080;
		// Screens with a native height below 1080 are never resized.
		if(m_defaultResolution.height < maxHeight)
		{
			return;
		}

		Resolution currentResolution = Screen.currentResolution;
		if(m_qualityConfigs[m_currentQuality].m_limitTo1080p)
		{
			// The width keeps the native aspect ratio. For example, 2560x1440 gives 2560/1440 =
			// 1.777, and 1080 * 1.777 rounds to a width of 1920.
			if(m_defaultResolution.height > maxHeight)
			{
				float aspectRatio = (float)m_defaultResolution.width/(float)m_defaultResolution.height;
				Screen.SetResolution(Mathf.RoundToInt(maxHeight*aspectRatio), maxHeight, true);
			}
		}
		else
		{
			// Native resolution is restored only when the current height differs from it.
			if(m_defaultResolution.height != currentResolution.height)
			{
				Screen.SetResolution(m_defaultResolution.width, m_defaultResolution.height, true);
			}
		}
	}
	#endregion
}
