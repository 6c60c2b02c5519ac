// Stand-in for UnityEngine.EventSystems (EventSystem, UIBehaviour, event data, handlers, ExecuteEvents): events go
// to the handlers on a GameObject; there is no pointer raycasting.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }

	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface ISubmitHandler : IEventSystemHandler
	{
		void OnSubmit(BaseEventData eventData);
	}

	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void OnEnable() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		/// <summary>Pointer movement since the last event.</summary>
		public Vector2 delta { get; set; }
		public Vector2 position { get; set; }
	}

	public class EventSystem : UIBehaviour
	{
		private static List<EventSystem> s_systems = new List<EventSystem>();
		private GameObject m_currentSelectedGameObject;

		/// <summary>The last enabled one.</summary>
		public static EventSystem current
		{
			get
			{
				s_systems.RemoveAll(s => s == null);
				return s_systems.Count > 0 ? s_systems[s_systems.Count - 1] : null;
			}
		}

		public GameObject currentSelectedGameObject { get { return m_currentSelectedGameObject; } }

		public void SetSelectedGameObject(GameObject selected) { m_currentSelectedGameObject = selected; }

		/// <summary>No UI is raycast, so no pointer is ever over a UI object.</summary>
		public bool IsPointerOverGameObject(int pointerId) { return false; }

		protected override void OnEnable() { s_systems.Add(this); }
		protected override void OnDisable() { s_systems.Remove(this); }
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static EventFunction<ISubmitHandler> submitHandler { get { return (handler, eventData) => handler.OnSubmit(eventData); } }

		/// <summary>Calls the function on each active, enabled component of target that handles T; true when one did.</summary>
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			bool handled = false;
			foreach (Component component in target.GetComponents<Component>())
			{
				if (!(component is T) || (component is Behaviour && !((Behaviour)component).isActiveAndEnabled))
					continue;
				functor((T)(object)component, eventData);
				handled = true;
			}
			return handled;
		}
	}
}
