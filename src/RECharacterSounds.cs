using System;
using UnityEngine;

/// <summary>
/// A character's audio sources and the clips they play, by index.
/// </summary>
public class RECharacterSounds : MonoBehaviour
{
	[Serializable]
	public class SoundClipInfo
	{
		[AudioClipResourceName]
		public int m_clipID;
	}

	[SerializeField]
	private AudioSource[] m_audioSources;
	[SerializeField]
	private SoundClipInfo[] m_soundClips;

	private void OnDestroy()
	{
		m_audioSources = null;
		m_soundClips = null;
	}

	/// <summary>
	/// Silences every source; preloadClips also queues the loading of the clips.
	/// </summary>
	public void Init(bool preloadClips)
	{
		if (preloadClips)
		{
			Singleton<REResourcesManager>.Instance.PreloadCharactersAudioClips(m_soundClips);
		}
		StopAllSounds();
	}

	/// <summary>
	/// A clip index of -1 plays nothing. A busy source is only taken over when interruptPlaying is set.
	/// </summary>
	public void PlaySound(int sourceIdx, int clipIdx, bool interruptPlaying)
	{
		if (clipIdx < 0)
		{
			return;
		}

		AudioSource source = m_audioSources[sourceIdx];
		if (source.isPlaying && !interruptPlaying)
		{
			return;
		}

		source.clip = Singleton<REResourcesManager>.Instance.GetAudioClip(m_soundClips[clipIdx].m_clipID);
		source.Play();
	}

	public void StopSound(int sourceIdx)
	{
		m_audioSources[sourceIdx].Stop();
	}

	public bool IsPlaying(int sourceIdx)
	{
		return m_audioSources[sourceIdx].isPlaying;
	}

	public void StopOtherSounds(int keptSourceIdx)
	{
		for (int i = m_audioSources.Length - 1; i > -1; --i)
		{
			if (i != keptSourceIdx)
			{
				m_audioSources[i].Stop();
			}
		}
	}

	public void StopAllSounds()
	{
		StopOtherSounds(-1);
	}
}
