// Stand-in for Unity's animation types (Animator and its controller asset, legacy Animation, AnimationCurve,
// ParticleSystem): nothing moves on screen; states keep their time, switch on their transitions and send their
// animation events by SendMessage.
#pragma warning disable 0649
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

	/// <summary>A message sent to the animated GameObject when its state or clip reaches time (seconds).</summary>
	[Serializable]
	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
		public float floatParameter;
		public int intParameter;

		/// <summary>The parameter that is set: the string, else the float, else the int.</summary>
		private object Argument { get { return !string.IsNullOrEmpty(stringParameter) ? stringParameter : floatParameter != 0f ? (object)floatParameter : intParameter; } }

		/// <summary>
		/// Sends the events met between t0 (included) and t1 (excluded), in every cycle when cycleLength is above 0;
		/// stops as soon as isCurrent says the state that plays them was left.
		/// </summary>
		internal static void SendBetween(AnimationEvent[] events, float cycleLength, float t0, float t1, GameObject target, Func<bool> isCurrent)
		{
			if (events == null || t1 <= t0)
				return;
			for (float start = cycleLength > 0f ? Mathf.Floor(t0 / cycleLength) * cycleLength : 0f; start < t1; start += cycleLength > 0f ? cycleLength : float.PositiveInfinity)
			{
				foreach (AnimationEvent e in events)
				{
					float at = start + e.time;
					if (at < t0 || at >= t1)
						continue;
					target.SendMessage(e.functionName, e.Argument);
					if (!isCurrent())
						return;
				}
			}
		}
	}

	/// <summary>Controller asset: the first state is the default one.</summary>
	public class RuntimeAnimatorController : Object
	{
		[Serializable]
		public class State
		{
			public string name;
			public float length;
			public bool loop;
			public AnimationEvent[] events = new AnimationEvent[0];
		}

		public enum ConditionMode { If = 1, IfNot = 2, Greater = 3, Less = 4, Equals = 6, NotEqual = 7 }

		/// <summary>
		/// From a state (empty: any state) to another when the parameter meets the condition; with no parameter, when
		/// the state has played to its end.
		/// </summary>
		[Serializable]
		public class Transition
		{
			public string from = "";
			public string to;
			public string parameter = "";
			public ConditionMode mode = ConditionMode.If;
			public float threshold;
		}

		[SerializeField] private State[] m_states = new State[0];
		[SerializeField] private Transition[] m_transitions = new Transition[0];

		internal State[] States { get { return m_states; } }
		internal Transition[] Transitions { get { return m_transitions; } }

		internal int IndexOf(int stateNameHash)
		{
			for (int i = 0; i < m_states.Length; ++i)
				if (Animator.StringToHash(m_states[i].name) == stateNameHash)
					return i;
			return -1;
		}
	}

	public struct AnimatorStateInfo
	{
		private float m_normalizedTime;

		internal AnimatorStateInfo(float normalizedTime) { m_normalizedTime = normalizedTime; }

		/// <summary>Played time over the state's length; its integer part counts the loops done.</summary>
		public float normalizedTime { get { return m_normalizedTime; } }
	}

	public class Animator : Behaviour
	{
		[SerializeField] private RuntimeAnimatorController m_runtimeAnimatorController;
		[SerializeField] private float m_speed = 1f;
		[SerializeField] private AnimatorUpdateMode m_updateMode;
		/// <summary>Parameter values by name hash: bools and triggers as 0 or 1.</summary>
		[NonSerialized] private Dictionary<int, float> m_parameters;
		/// <summary>Hashes set by SetTrigger: a transition that uses one resets it.</summary>
		[NonSerialized] private HashSet<int> m_triggers;
		[NonSerialized] private int m_state = -1;
		[NonSerialized] private float m_time;

		/// <summary>FNV-1a hash of the name, never 0 for a name.</summary>
		public static int StringToHash(string name)
		{
			uint hash = 2166136261;
			foreach (char c in name)
				hash = (hash ^ c) * 16777619;
			return (int)hash;
		}

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_runtimeAnimatorController; }
			set
			{
				m_runtimeAnimatorController = value;
				m_state = -1;
				m_parameters = null;
				m_triggers = null;
			}
		}

		public float speed { get { return m_speed; } set { m_speed = value; } }
		public AnimatorUpdateMode updateMode { get { return m_updateMode; } set { m_updateMode = value; } }

		private Dictionary<int, float> Parameters { get { return m_parameters ?? (m_parameters = new Dictionary<int, float>()); } }
		private HashSet<int> Triggers { get { return m_triggers ?? (m_triggers = new HashSet<int>()); } }

		public void SetBool(int id, bool value) { Parameters[id] = value ? 1f : 0f; }
		public void SetInteger(int id, int value) { Parameters[id] = value; }
		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }

		public void SetTrigger(int id)
		{
			Parameters[id] = 1f;
			Triggers.Add(id);
		}

		public void ResetTrigger(int id) { Parameters[id] = 0f; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			RuntimeAnimatorController.State state = CurrentState;
			return new AnimatorStateInfo(state != null && state.length > 0f ? m_time / state.length : 0f);
		}

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Play(StringToHash(stateName), layer, normalizedTime);
		}

		/// <summary>Switches to the state at normalizedTime; by default a state already playing goes on.</summary>
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			int index = m_runtimeAnimatorController != null ? m_runtimeAnimatorController.IndexOf(stateNameHash) : -1;
			if (index < 0 || (index == m_state && float.IsNegativeInfinity(normalizedTime)))
				return;
			m_state = index;
			m_time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * m_runtimeAnimatorController.States[index].length;
		}

		public void Update(float deltaTime) { Advance(deltaTime); }

		private RuntimeAnimatorController.State CurrentState
		{
			get
			{
				if (m_runtimeAnimatorController == null || m_runtimeAnimatorController.States.Length == 0)
					return null;
				if (m_state < 0)
				{
					m_state = 0;
					m_time = 0f;
				}
				return m_runtimeAnimatorController.States[m_state];
			}
		}

		/// <summary>Takes the transitions met, moves the state's time on and sends the events passed.</summary>
		internal void Advance(float deltaTime)
		{
			if (CurrentState == null)
				return;
			TryTransition(false);
			int index = m_state;
			RuntimeAnimatorController.State state = CurrentState;
			float t0 = m_time;
			m_time += deltaTime * m_speed;
			AnimationEvent.SendBetween(state.events, state.loop ? state.length : 0f, t0, m_time, gameObject, () => m_state == index);
			if (m_state == index && m_time > state.length)
				TryTransition(true);
		}

		private void TryTransition(bool atEnd)
		{
			string current = CurrentState.name;
			foreach (RuntimeAnimatorController.Transition t in m_runtimeAnimatorController.Transitions)
			{
				bool fromAny = string.IsNullOrEmpty(t.from);
				if ((!fromAny && t.from != current) || string.IsNullOrEmpty(t.parameter) != atEnd)
					continue;
				if (!atEnd)
				{
					int id = StringToHash(t.parameter);
					float value;
					Parameters.TryGetValue(id, out value);
					bool met = t.mode == RuntimeAnimatorController.ConditionMode.If ? value != 0f
						: t.mode == RuntimeAnimatorController.ConditionMode.IfNot ? value == 0f
						: t.mode == RuntimeAnimatorController.ConditionMode.Greater ? value > t.threshold
						: t.mode == RuntimeAnimatorController.ConditionMode.Less ? value < t.threshold
						: t.mode == RuntimeAnimatorController.ConditionMode.Equals ? value == t.threshold
						: value != t.threshold;
					bool trigger = Triggers.Contains(id);
					// Only a trigger takes an any-state transition into the state already playing.
					if (!met || (fromAny && t.to == current && !trigger))
						continue;
					if (trigger)
						Parameters[id] = 0f;
				}
				int target = m_runtimeAnimatorController.IndexOf(StringToHash(t.to));
				if (target < 0)
					continue;
				m_state = target;
				m_time = 0f;
				return;
			}
		}
	}

	public class AnimationClip : Object
	{
		[SerializeField] private float m_length;
		[SerializeField] private bool m_loop;
		[SerializeField] private AnimationEvent[] m_events = new AnimationEvent[0];

		public float length { get { return m_length; } set { m_length = value; } }
		public bool isLooping { get { return m_loop; } }
		public AnimationEvent[] events { get { return m_events; } set { m_events = value; } }
	}

	/// <summary>One clip of a legacy Animation and how it plays.</summary>
	public sealed class AnimationState
	{
		private AnimationClip m_clip;
		private float m_time;
		private float m_speed = 1f;
		private bool m_enabled;

		internal AnimationState(AnimationClip clip) { m_clip = clip; }

		public string name { get { return m_clip.name; } }
		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		private float length { get { return m_clip.length; } }
		public float normalizedTime { get { return m_time / length; } set { m_time = value * length; } }
		/// <summary>Speed in clip lengths per second.</summary>
		public float normalizedSpeed { get { return m_speed / length; } set { m_speed = value * length; } }

		internal void Rewind() { m_time = 0f; }

		/// <summary>Moves the time on; a clip that is not looped stops and rewinds past either end.</summary>
		internal void Advance(float deltaTime, GameObject target)
		{
			float t0 = m_time;
			m_time += deltaTime * m_speed;
			AnimationEvent.SendBetween(m_clip.events, m_clip.isLooping ? length : 0f, t0, m_time, target, () => m_enabled);
			if (m_enabled && !m_clip.isLooping && (m_time > length || m_time < 0f))
			{
				m_enabled = false;
				m_time = 0f;
			}
		}
	}

	public class Animation : Behaviour
	{
		[SerializeField] private AnimationClip m_clip;
		[SerializeField] private AnimationClip[] m_animations = new AnimationClip[0];
		[NonSerialized] private List<AnimationState> m_states;

		public AnimationClip clip { get { return m_clip; } set { m_clip = value; } }

		private List<AnimationState> States
		{
			get
			{
				if (m_states == null)
				{
					m_states = new List<AnimationState>();
					foreach (AnimationClip c in m_animations)
						m_states.Add(new AnimationState(c));
					if (m_clip != null && !Array.Exists(m_animations, c => c == m_clip))
						m_states.Add(new AnimationState(m_clip));
				}
				return m_states;
			}
		}

		public AnimationState this[string name] { get { return States.Find(s => s.name == name); } }

		public bool isPlaying { get { return States.Exists(s => s.enabled); } }

		public bool Play() { return m_clip != null && Play(m_clip.name); }

		/// <summary>Plays that clip, from where it is, and stops the others.</summary>
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
				return false;
			foreach (AnimationState s in States)
				if (s != state)
					s.enabled = false;
			state.enabled = true;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in States)
			{
				s.enabled = false;
				s.Rewind();
			}
		}

		public void Rewind()
		{
			foreach (AnimationState s in States)
				s.Rewind();
		}

		internal void Advance(float deltaTime)
		{
			foreach (AnimationState s in States)
				if (s.enabled)
					s.Advance(deltaTime, gameObject);
		}
	}

	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		[SerializeField] private Keyframe[] m_keys = new Keyframe[0];

		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		/// <summary>Kept in time order.</summary>
		public Keyframe[] keys
		{
			get { return (Keyframe[])m_keys.Clone(); }
			set
			{
				m_keys = (Keyframe[])value.Clone();
				Array.Sort(m_keys, (a, b) => a.time.CompareTo(b.time));
			}
		}

		public int length { get { return m_keys.Length; } }
		public Keyframe this[int index] { get { return m_keys[index]; } }

		/// <summary>Hermite between the keys around time, by their tangents (an infinite one holds the value); clamped outside.</summary>
		public float Evaluate(float time)
		{
			int n = m_keys.Length;
			if (n == 0)
				return 0f;
			if (time <= m_keys[0].time)
				return m_keys[0].value;
			if (time >= m_keys[n - 1].time)
				return m_keys[n - 1].value;
			int i = 1;
			while (m_keys[i].time < time)
				++i;
			Keyframe a = m_keys[i - 1], b = m_keys[i];
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent))
				return a.value;
			float dt = b.time - a.time, s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * dt * a.outTangent + (3f * s2 - 2f * s3) * b.value + (s3 - s2) * dt * b.inTangent;
		}
	}

	/// <summary>No particles are simulated: it keeps its play state and time.</summary>
	public class ParticleSystem : Component
	{
		[SerializeField] private float m_duration = 5f;
		[SerializeField] private bool m_loop = true;
		[SerializeField] private Color m_startColor = Color.white;
		private bool m_isPlaying;
		private float m_time;

		public bool isPlaying { get { return m_isPlaying; } }
		public Color startColor { get { return m_startColor; } set { m_startColor = value; } }

		private ParticleSystem[] Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }; }

		/// <summary>A stopped system starts again from time 0.</summary>
		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				if (!ps.m_isPlaying)
					ps.m_time = 0f;
				ps.m_isPlaying = true;
			}
		}

		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
				ps.m_isPlaying = false;
		}

		/// <summary>With no particles to remove, clearing rewinds the emission.</summary>
		public void Clear(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
				ps.m_time = 0f;
		}

		/// <summary>A system that does not loop stops after its duration.</summary>
		internal void Advance(float deltaTime)
		{
			if (!m_isPlaying)
				return;
			m_time += deltaTime;
			if (!m_loop && m_time >= m_duration)
				m_isPlaying = false;
		}
	}
}
