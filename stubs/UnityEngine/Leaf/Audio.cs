// Stand-in for Unity's audio (AudioClip, AudioSource, AudioMixer, AudioMixerGroup): no sound is made; a source plays
// for its clip's length.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		[SerializeField] private float m_length;

		/// <summary>Length in seconds.</summary>
		public float length { get { return m_length; } set { m_length = value; } }
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] private AudioClip m_clip;
		[SerializeField] private float m_volume = 1f;
		[SerializeField] private float m_pitch = 1f;
		[SerializeField] private bool m_loop;
		[SerializeField] private float m_spatialBlend;
		[SerializeField] private AudioMixerGroup m_outputAudioMixerGroup;
		private float m_time;
		private bool m_isPlaying;

		public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
		public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_pitch; } set { m_pitch = value; } }
		public bool loop { get { return m_loop; } set { m_loop = value; } }
		public float spatialBlend { get { return m_spatialBlend; } set { m_spatialBlend = Mathf.Clamp01(value); } }
		public AudioMixerGroup outputAudioMixerGroup { get { return m_outputAudioMixerGroup; } set { m_outputAudioMixerGroup = value; } }
		public bool isPlaying { get { return m_isPlaying; } }

		/// <summary>Playback position in seconds.</summary>
		public float time { get { return m_time; } set { m_time = m_clip != null ? Mathf.Clamp(value, 0f, m_clip.length) : 0f; } }

		/// <summary>Restarts a playing source; resumes a paused one where it was.</summary>
		public void Play()
		{
			if (m_clip == null)
				return;
			if (m_isPlaying)
				m_time = 0f;
			m_isPlaying = true;
		}

		public void Stop()
		{
			m_isPlaying = false;
			m_time = 0f;
		}

		public void Pause() { m_isPlaying = false; }

		/// <summary>Moves the position on in real time; a clip that is not looped stops at its end.</summary>
		internal void Advance(float unscaledDt)
		{
			if (!m_isPlaying)
				return;
			m_time += unscaledDt * m_pitch;
			if (m_clip != null && m_time < m_clip.length)
				return;
			if (m_clip != null && m_loop && m_clip.length > 0f)
				m_time %= m_clip.length;
			else
				Stop();
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		private Dictionary<string, float> m_parameters = new Dictionary<string, float>();

		public bool SetFloat(string name, float value)
		{
			m_parameters[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value)
		{
			return m_parameters.TryGetValue(name, out value);
		}
	}

	public class AudioMixerGroup : Object
	{
		[SerializeField] private AudioMixer m_audioMixer;

		public AudioMixer audioMixer { get { return m_audioMixer; } set { m_audioMixer = value; } }
	}
}
