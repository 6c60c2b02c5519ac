// Stand-in for UnityEngine.Events (UnityEvent, UnityAction): persistent calls from data, called by reflection, then
// the listeners added at run time.
#pragma warning disable 0649
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>
	/// A call kept with the event: a method of target by name. A parameter of the event's argument type gets the
	/// argument the event is invoked with; any other parameter gets the stored argument matching its type.
	/// </summary>
	[Serializable]
	public class PersistentCall
	{
		[SerializeField] private Object m_target;
		[SerializeField] private string m_methodName;
		[SerializeField] private string m_stringArgument;
		[SerializeField] private float m_floatArgument;
		[SerializeField] private bool m_boolArgument;

		/// <summary>Calls the first method of that name with at most one parameter, at any access level, looked up from the target's own type down to its bases.</summary>
		internal void Invoke(Type eventArgumentType, object eventArgument)
		{
			if (m_target == null)
				return;
			for (Type type = m_target.GetType(); type != null; type = type.BaseType)
			{
				foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					ParameterInfo[] parameters = method.GetParameters();
					if (method.Name != m_methodName || parameters.Length > 1)
						continue;
					Type parameterType = parameters.Length == 0 ? null : parameters[0].ParameterType;
					object argument = parameterType == null ? null : parameterType == eventArgumentType ? eventArgument : Argument(parameterType);
					method.Invoke(m_target, parameterType == null ? null : new[] { argument });
					return;
				}
			}
		}

		private object Argument(Type type)
		{
			if (type == typeof(string))
				return m_stringArgument;
			if (type == typeof(bool))
				return m_boolArgument;
			if (type.IsEnum)
				return Enum.ToObject(type, (int)m_floatArgument);
			return Convert.ChangeType(m_floatArgument, type);
		}
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		[SerializeField] private List<PersistentCall> m_persistentCalls = new List<PersistentCall>();

		protected void InvokePersistentCalls(Type argumentType, object argument)
		{
			foreach (PersistentCall call in m_persistentCalls.ToArray())
				call.Invoke(argumentType, argument);
		}
	}

	/// <summary>Invoke calls the persistent calls in order, then the listeners added at run time.</summary>
	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		[NonSerialized] private List<UnityAction> m_listeners = new List<UnityAction>();

		private List<UnityAction> Listeners { get { return m_listeners ?? (m_listeners = new List<UnityAction>()); } }

		public void AddListener(UnityAction call) { Listeners.Add(call); }
		public void RemoveListener(UnityAction call) { Listeners.Remove(call); }

		public void Invoke()
		{
			InvokePersistentCalls(null, null);
			foreach (UnityAction listener in Listeners.ToArray())
				listener();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		[NonSerialized] private List<UnityAction<T0>> m_listeners = new List<UnityAction<T0>>();

		private List<UnityAction<T0>> Listeners { get { return m_listeners ?? (m_listeners = new List<UnityAction<T0>>()); } }

		public void AddListener(UnityAction<T0> call) { Listeners.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Listeners.Remove(call); }

		public void Invoke(T0 arg0)
		{
			InvokePersistentCalls(typeof(T0), arg0);
			foreach (UnityAction<T0> listener in Listeners.ToArray())
				listener(arg0);
		}
	}
}
