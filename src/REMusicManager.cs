/*
 * Plays one background track on a single AudioSource. The track is chosen by index from
 * m_musicsInfo, and its clip is loaded through the resources manager on first use and cached on
 * that entry. Init sets the track, volume and starting pitch and records the mute flag; PlayMusic
 * then starts playback only when music is not muted and not already playing. While the pitch curve
 * is in use, OnGameSpeedChanged retunes the pitch through it.
 */
using UnityCustom;
using UnityCustom.Localization;
using UnityEngine;
using UnityEngine.UI;

public class REMusicManager : Singleton<REMusicManager> {
	/****  Nested Classes ****/
	[System.Serializable]
	public class MusicInfo
	{
		[AudioClipResourceName]
		public int m_clipID;
		[System.NonSerialized]
		public AudioClip m_clip;
		public float m_volume = 1;

		public MusicInfo() {
			m_volume = 1;
		}
	}

	/****  Public Members ****/
	public float m_speedPitchInfluence = 0.02f;

	/****  Private Members ****/
	//Data Members
	[SerializeField]
	private MusicInfo[] m_musicsInfo;

	[SerializeField]
	protected bool m_usePitchCurve = true;

	[SerializeField]
	protected AnimationCurve m_pitchCurve;

	[SerializeField]
	protected AudioSource m_audioSource;
	protected bool m_isMusicMute;

	/// <summary>
	/// Pitch comes directly from the curve at speedCoef, without the m_speedPitchInfluence scaling
	/// that OnGameSpeedChanged applies; it is 1 when the curve is not in use.
	/// </summary>
	public void Init(float speedCoef, bool isMusicMute, int musicID = 0)
	{
        // Registers this component as the singleton instance only if none is set yet, so a later
        // instance does not replace the first one.
        if (s_instance == null)
		{
			s_instance = this;
		}

		// Later calls reuse the cached clip; musicID must be a valid index into m_musicsInfo.
		if (m_musicsInfo[musicID].m_clip == null)
		{
			m_musicsInfo[musicID].m_clip = Singleton<REResourcesManager>.Instance.GetAudioClip(m_musicsInfo[musicID].m_clipID);
		}

		m_audioSource.clip = m_musicsInfo[musicID].m_clip;
		m_audioSource.volume = m_musicsInfo[musicID].m_volume;
		m_audioSource.pitch = m_usePitchCurve ? m_pitchCurve.Evaluate(speedCoef) : 1f;

		m_isMusicMute = isMusicMute;
	}

	public void Init(bool isMusicMute, int musicID = 0)
	{
		if (s_instance == null)
		{
			s_instance = this;
		}

		if (m_musicsInfo[musicID].m_clip == null)
		{
			m_musicsInfo[musicID].m_clip = Singleton<REResourcesManager>.Instance.GetAudioClip(m_musicsInfo[musicID].m_clipID);
		}

		m_audioSource.clip = m_musicsInfo[musicID].m_clip;
		m_audioSource.volume = m_musicsInfo[musicID].m_volume;
		// This overload ignores the pitch curve, so the track plays at normal pitch until
		// OnGameSpeedChanged runs.
		m_audioSource.pitch = 1f;

		m_isMusicMute = isMusicMute;
	}

	void OnDestroy()
	{
		m_pitchCurve = null;
		m_audioSource = null;

		//MusicInfos
		if (m_musicsInfo != null)
		{
			System.Array.Clear(m_musicsInfo, 0, m_musicsInfo.Length);
			m_musicsInfo = null;
		}
	}

	public void OnGameSpeedChanged(float newSpeed)
	{
		if (m_usePitchCurve)
		{
			// Speed is scaled before the curve lookup: with the default 0.02, a speed of 50 reads
			// the curve at 1.
			m_audioSource.pitch = m_pitchCurve.Evaluate(newSpeed * m_speedPitchInfluence);
		}
	}

	public void PauseMusic()
	{
		m_audioSource.Pause();
	}

	public void PlayMusic()
	{
		if (!m_isMusicMute && !m_audioSource.isPlaying)
			m_audioSource.Play();
	}

	public void StopMusic()
	{
		m_audioSource.Stop();
	}

	public void OnMusicMute(bool isMute)
	{
		m_isMusicMute = isMute;

		if (m_isMusicMute)
		{
			StopMusic();
		}
		else
		{
			// Unmuting after a mute restarts the clip from its beginning, because StopMusic does
			// not keep the playback position.
			if (!m_audioSource.isPlaying)
			{
				PlayMusic();
			}
		}
	}
}
