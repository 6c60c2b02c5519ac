using UnityEngine;
using UnityEngine.Audio;
using System;
using System.Collections.Generic;

namespace UnityCustom.Sounds
{
#region classes
	/// <summary>
	/// A mixer group reachable by id, with the exposed parameter driving its volume.
	/// </summary>
	[Serializable]
	public class AudioMixerGroupInfo
	{
		public int							m_id;
		public AudioMixerGroup				audioMixerGroup;
		public string						m_volumeParameterName;
		public float						defaultVolume;
	}

	/// <summary>
	/// A mixer, the exposed parameter of its master volume and the groups it holds.
	/// </summary>
	[Serializable]
	public class AudioMixerInfo
	{
		public AudioMixer					audioMixer;
		public string						m_volumeParameterName;
		public float						defaultVolume;
		public AudioMixerGroupInfo[]		m_groupsInfo;
	}

	/// <summary>
	/// Holds the game's mixers: mutes sound effects and music by their mixer's master volume and
	/// hands out mixer groups by id.
	/// </summary>
	public class SoundMixingManager : Singleton< SoundMixingManager >
	{
		#region members
		/// <summary>
		/// -80 dB is the mixer's floor.
		/// </summary>
		public const float					C_MUTED_VOLUME = -80f;

		[SerializeField]
		protected AudioMixerInfo[]			m_audioMixersInfo;
		[SerializeField]
		protected int						m_mainSoundFxMixerIdx;
		[SerializeField]
		protected int						m_mainMusicMixerIdx;

		[NonSerialized]
		protected Dictionary<int, AudioMixerGroupInfo>	m_idToMixerGroup;
		[NonSerialized]
		private bool						m_isSoundFxMute;
		[NonSerialized]
		private bool						m_isMusicMute;
		#endregion members

		#region functions
		/// <summary>
		/// Maps every group of every mixer by its id.
		/// </summary>
		public void Init()
		{
			m_idToMixerGroup = new Dictionary<int, AudioMixerGroupInfo>();
			for (int i = 0; i < m_audioMixersInfo.Length; ++i)
			{
				AudioMixerGroupInfo[] groupsInfo = m_audioMixersInfo[i].m_groupsInfo;
				for (int j = 0; groupsInfo != null && j < groupsInfo.Length; ++j)
				{
					m_idToMixerGroup[groupsInfo[j].m_id] = groupsInfo[j];
				}
			}
		}

		public void OnSoundFxMute(bool isMute)
		{
			m_isSoundFxMute = isMute;
			SetMixerMute(m_audioMixersInfo[m_mainSoundFxMixerIdx], isMute);
		}

		public void OnMusicMute(bool isMute)
		{
			m_isMusicMute = isMute;
			SetMixerMute(m_audioMixersInfo[m_mainMusicMixerIdx], isMute);
		}

		private void SetMixerMute(AudioMixerInfo mixerInfo, bool isMute)
		{
			mixerInfo.audioMixer.SetFloat(mixerInfo.m_volumeParameterName, isMute ? C_MUTED_VOLUME : mixerInfo.defaultVolume);
		}

		public bool IsSoundFxMute { get { return m_isSoundFxMute; } }
		public bool IsMusicMute { get { return m_isMusicMute; } }

		public AudioMixerGroup GetAudioMixerGroup(int groupId)
		{
			return m_idToMixerGroup[groupId].audioMixerGroup;
		}
		#endregion functions
	}
#endregion classes
}
