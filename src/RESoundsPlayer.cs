/*
 * Plays the configured sounds through a set of AudioSource slots on the same GameObject, adding a
 * source only when a slot is first needed. A sound either owns a fixed slot or borrows one from
 * GetFreeAudioSource, which may cut off the playing sound with the largest m_priority value.
 * m_lastSoundsPlayed records, per slot, which sound last started there; Init sizes and resets it.
 * A time of zero marks a source as not resumable, so pausing and deferred starts park it at 10 ms.
 */
using UnityEngine;
using System;

public class RESoundsPlayer : MonoBehaviour
{
	[Serializable]
	public class AmbiantSoundInfo
	{
		public AmbiantSoundInfo()
		{
			m_volume = 1f;
			m_priority = 120;
		}

		[AudioClipResourceName]
		public int m_clipID;

		[NonSerialized]
		public AudioClip m_clip;

		public bool m_loop;

		[Tooltip("0 = 2D, 1 = 3D")]
		[Range(0f,1f)]
		public float m_3DCoef;

		public float m_volume = 1f;
		
		public int m_priority = 120;
		
		/// <summary>
		/// With -1 the sound takes whatever slot GetFreeAudioSource gives; otherwise it always
		/// plays in this slot, replacing whatever was there.
		/// </summary>
		public int m_audioSourceIdx = -1;
		
		/// <summary>
		/// With -1 the source keeps whatever mixer group it already has.
		/// </summary>
		public int m_audioMixerGroupId = -1;
	};
	
	public AudioSource[] m_audioSources;
	
	public AmbiantSoundInfo[] m_sounds;
	
	protected int[] m_lastSoundsPlayed;
	
	public virtual void Init()
	{
		if (m_lastSoundsPlayed == null)
		{
			// Allocated only once, so it keeps the slot count seen at the first Init.
			m_lastSoundsPlayed = new int[m_audioSources.Length];
		}

		for (int i = 0, num = m_lastSoundsPlayed.Length; i < num; ++i)
			m_lastSoundsPlayed[i] = -1;
		
		for (int i = 0, num = m_audioSources.Length; i < num; ++i)
			if (m_audioSources[i] != null)
				m_audioSources[i].Stop();
	}
	
	void OnDestroy()
	{
		OnDestroyCommon();
	}
	
	protected void OnDestroyCommon()
	{
		if (m_audioSources != null)
		{
			Array.Clear(m_audioSources, 0, m_audioSources.Length);
			m_audioSources = null;
		}
		
		if (m_sounds != null)
		{
			Array.Clear(m_sounds, 0, m_sounds.Length);
			m_sounds = null;
		}
		
		m_lastSoundsPlayed = null;
	}
	
	public void PlaySound(int soundIdx, bool beginPlaying = true)
	{
		if (m_sounds == null)
			return;
		
		AmbiantSoundInfo ambiantSound = m_sounds[soundIdx];
		int sourceIdx = -1;
		if (ambiantSound.m_audioSourceIdx > -1)
		{
			// on checke si l'audiosource a déjà été attribué, sinon on la crée:
			sourceIdx = ambiantSound.m_audioSourceIdx;
			if (m_audioSources[sourceIdx] == null)
				m_audioSources[sourceIdx] = gameObject.AddComponent<AudioSource>();
		}
		else
		{
			sourceIdx = GetFreeAudioSource();
		}
		if (sourceIdx > -1)
		{
			AudioSource aSource = m_audioSources[sourceIdx];
			
			if (m_lastSoundsPlayed == null)
				return;
			
			// Recorded before the clip is loaded, so the slot counts as holding this sound even if
			// the method returns early below.
			m_lastSoundsPlayed[sourceIdx] = soundIdx;
			aSource.volume = ambiantSound.m_volume;
			aSource.loop = ambiantSound.m_loop;
			aSource.spatialBlend = ambiantSound.m_3DCoef;
			
			if (ambiantSound.m_clip == null)
			{
				REResourcesManager resourcesManager = Singleton<REResourcesManager>.Instance;
				if (resourcesManager != null)
				{
					ambiantSound.m_clip = resourcesManager.GetAudioClip(ambiantSound.m_clipID);
				}
				else
				{
					return;
				}
			}
			aSource.clip = ambiantSound.m_clip;
			aSource.time = 0f; // petite protection au cas où
			
			if (ambiantSound.m_audioMixerGroupId > -1)
			{
				UnityCustom.Sounds.SoundMixingManager soundMixingManager = Singleton<UnityCustom.Sounds.SoundMixingManager>.Instance;
				if (soundMixingManager != null)
				{
					aSource.outputAudioMixerGroup = soundMixingManager.GetAudioMixerGroup(ambiantSound.m_audioMixerGroupId);
				}
			}
			
			// With beginPlaying false, time is set to 10 ms so that ResumeSource or
			// ResumeAllPlayingSources, which skip sources at time zero, will start it later.
			if (beginPlaying)
			{
				m_audioSources[sourceIdx].Play();
			}
			else
			{
				// on met un délai de 10 ms pour empêcher l'avancement automatique du temps quand l'AudioSource n'est pas en Running
				m_audioSources[sourceIdx].time = 0.01f;
			}
		}
	}
	
	private int GetFreeAudioSource()
	{
		int priorityToCompare = int.MinValue;
		int result = -1;
		// A free slot always wins: the first empty or idle slot ends the search, even after a
		// steal candidate was found. Otherwise the largest m_priority wins, with the first such
		// slot kept on ties. For example, slots playing priorities 120, 200 and 50 give index 1.
		// If no slot is free or tracked, -1 is returned and PlaySound does nothing.
		for (int i = 0, num = m_audioSources.Length; i < num; ++i)
		{
			// on chope un audiosource libre s'il y en a une:
			if (m_audioSources[i] == null)
			{
				m_audioSources[i] = gameObject.AddComponent<AudioSource>();
				result = i;
				break;
			}
			else if (!m_audioSources[i].isPlaying)
			{
				result = i;
				break;
			}
			
			// sinon on fait une chasse à celui qui a la priorité la plus basse, puis on le réutilise
			if (m_lastSoundsPlayed[i] > -1)
			{
				int priority = m_sounds[m_lastSoundsPlayed[i]].m_priority;
				if (priority > priorityToCompare)
				{
					priorityToCompare = priority;
					result = i;
				}
			}
			else
			{
				Debug.LogWarning("normalement on ne devrait jamais tomber ici!");
			}
		}
		
		return result;
	}
	
	public void PlaySoundById(int soundId)
	{
		// Scans from the end, so when several entries share a clip ID the last one is played.
		for (int i = m_sounds.Length - 1; i > -1; --i)
		{
			if (soundId == m_sounds[i].m_clipID)
			{
				PlaySound(i);
				break;
			}
		}
	}
	
	public void PlayAllSources()
	{
		for (int i = 0, num = m_audioSources.Length; i < num; ++i)
			if (m_audioSources[i] != null)
				m_audioSources[i].Play();
	}
	
	public void PlaySource(int sourceIdx)
	{
		if (m_audioSources[sourceIdx] != null)
			m_audioSources[sourceIdx].Play();
	}
	
	public void ChangeClip(int soundIdx, int sourceIdx = -1)
	{
		AmbiantSoundInfo ambiantSound = m_sounds[soundIdx];
		if (sourceIdx < 0)
		{
			sourceIdx = ambiantSound.m_audioSourceIdx;
		}
		
		if (ambiantSound.m_clip == null)
		{
			ambiantSound.m_clip = Singleton<REResourcesManager>.Instance.GetAudioClip(ambiantSound.m_clipID);
		}
		
		// A source that was playing is started again with Play after the swap. An idle one is
		// parked at 10 ms so the resume methods treat it as resumable.
		bool wasPlaying = m_audioSources[sourceIdx].isPlaying;
		m_audioSources[sourceIdx].clip = ambiantSound.m_clip;
		m_audioSources[sourceIdx].volume = ambiantSound.m_volume;
		m_audioSources[sourceIdx].loop = ambiantSound.m_loop;
		m_audioSources[sourceIdx].spatialBlend = ambiantSound.m_3DCoef;
		if (wasPlaying)
		{
			m_audioSources[sourceIdx].Play();
		}
		else
		{
			m_audioSources[sourceIdx].time = 0.01f; // petite protection au cas où
		}
	}
	
	public void PauseAllPlayingSources()
	{
		for (int i = 0, num = m_audioSources.Length; i < num; ++i)
			if (m_audioSources[i] != null && m_audioSources[i].isPlaying)
				m_audioSources[i].Pause();
	}
	
	public void ResumeAllPlayingSources()
	{
		// Plays every source with a non-zero time, which covers sources paused here and sources
		// prepared with beginPlaying false.
		for (int i = 0, num = m_audioSources.Length; i < num; ++i)
			if (m_audioSources[i] != null && m_audioSources[i].time != 0f)
				m_audioSources[i].Play();
	}
	
	public void PauseSource(int sourceIdx)
	{
		if (m_audioSources[sourceIdx] != null && m_audioSources[sourceIdx].isPlaying)
		{
			float previousTime = m_audioSources[sourceIdx].time;
			// Moving 10 ms ahead keeps the time non-zero for ResumeSource; near the end of the
			// clip it wraps to 10 ms instead. Example: a 2 s clip at 1.995 s gives 2.005, which is
			// not below 2, so the time becomes 0.01.
			if (previousTime + 0.01f < m_audioSources[sourceIdx].clip.length)
			{
				m_audioSources[sourceIdx].time += 0.01f;
			}
			else
			{
				// on met un délai de 10 ms pour empêcher l'avancement automatique du temps quand l'AudioSource n'est pas en Running
				m_audioSources[sourceIdx].time = 0.01f;
			}
			m_audioSources[sourceIdx].Pause();
		}
	}
	
	public void ResumeSource(int sourceIdx)
	{
		if (m_audioSources[sourceIdx] != null && m_audioSources[sourceIdx].time != 0f)
			m_audioSources[sourceIdx].Play();
	}
	
	public void StopSource(int sourceIdx)
	{
		if (m_audioSources[sourceIdx] != null)
			m_audioSources[sourceIdx].Stop();
	}
	
	public void StopSound(int soundIdx)
	{
		// Only sounds with a fixed slot can be stopped here; with -1, this class does not track
		// which slot the sound used.
		if (m_sounds[soundIdx].m_audioSourceIdx != -1 && m_audioSources[m_sounds[soundIdx].m_audioSourceIdx] != null)
			m_audioSources[m_sounds[soundIdx].m_audioSourceIdx].Stop();
	}
	
	public void StopAllSources()
	{
		for (int i = 0, num = m_audioSources.Length; i < num; ++i)
			if (m_audioSources[i] != null)
				m_audioSources[i].Stop();
	}
	
	public int GetAudioClipId(int soundIdx)
	{
		return m_sounds[soundIdx].m_clipID;
	}
}
