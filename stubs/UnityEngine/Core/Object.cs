// Stand-in for UnityEngine.Object, Component, Behaviour, MonoBehaviour, ScriptableObject and GameObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Base of every engine object; compares equal to null once destroyed.</summary>
	public class Object
	{
		private static int s_nextInstanceID;
		private readonly int m_instanceID = ++s_nextInstanceID;
		internal string m_name = "";
		internal bool m_destroyed;
		internal bool m_isAsset;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		public int GetInstanceID() { return m_instanceID; }

		internal static bool IsNull(Object o) { return (object)o == null || o.m_destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x);
			bool yNull = IsNull(y);
			return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Instantiate(original, position, rotation); }
		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, position, rotation); }

		/// <summary>Destroys at the end of the frame (or after t seconds of game time).</summary>
		public static void Destroy(Object obj) { Engine.DestroyLater(obj, 0f); }
		public static void Destroy(Object obj, float t) { Engine.DestroyLater(obj, t); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		/// <summary>Keeps the root of the object across scene loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			// For a child object this marks the root of its hierarchy. Unity instead warns that
			// this only works for root GameObjects and leaves the child as it is.
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if(go != null)
			{
				go.transform.root.gameObject.m_keepOnLoad = true;
			}
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = Engine.FindObjects(type, true);
			return found.Length > 0 ? found[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type) { return Engine.FindObjects(type, false); }

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] found = Engine.FindObjects(typeof(T), false);
			T[] result = new T[found.Length];
			Array.Copy(found, result, found.Length);
			return result;
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	/// <summary>Base of everything attached to a GameObject.</summary>
	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.m_transform; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }

		public bool CompareTag(string tag) { return m_gameObject.CompareTag(tag); }
		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_gameObject.SendMessage(methodName, value, options); }
	}

	/// <summary>A component that can be enabled or disabled.</summary>
	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if(m_enabled != value)
				{
					m_enabled = value;
					if(this is MonoBehaviour mb && m_gameObject != null && m_gameObject.m_inWorld && !m_destroyed)
					{
						Engine.RefreshBehaviour(mb);
					}
				}
			}
		}

		public bool isActiveAndEnabled { get { return m_enabled && m_gameObject.activeInHierarchy; } }
	}

	/// <summary>Base of scripts: receives the engine's messages and runs coroutines.</summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken;
		internal bool m_live;
		internal bool m_started;
		internal bool m_dying;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, routine, null); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, null, routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, null, null); }
		public static void print(object message) { Debug.Log(message); }
	}

	/// <summary>A data asset; receives Awake/OnEnable when created or loaded and OnDisable/OnDestroy when destroyed.</summary>
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			Engine.EnableScriptable(so);
			return so;
		}

		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_activeInHierarchy;
		internal bool m_inWorld;
		internal bool m_keepOnLoad;
		private string m_tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false)
		{
			Engine.AddToWorld(this);
		}

		/// <summary>An object outside the world (prefab or clone in the making): no messages until added.</summary>
		internal GameObject(string name, bool rectTransform)
		{
			m_name = name;
			m_transform = rectTransform ? new RectTransform() : new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
		}

		public Transform transform { get { return m_transform; } }
		/// <summary>
		/// Any int is stored in this stub. Unity accepts only layers 0 to 31 and logs an error for
		/// any other value.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is stored here, unlike Unity, which throws for a tag that is not defined in
		/// the tag list. CompareTag likewise only compares strings here.
		/// </summary>
		public string tag { get { return m_tag; } set { m_tag = value; } }
		public bool activeSelf { get { return m_activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if(m_inWorld)
				{
					return m_activeInHierarchy;
				}
				Transform p = m_transform.m_parent;
				return m_activeSelf && (p == null || p.m_gameObject.activeInHierarchy);
			}
		}

		public bool CompareTag(string tag) { return m_tag == tag; }

		public void SetActive(bool value)
		{
			if(m_activeSelf != value)
			{
				m_activeSelf = value;
				if(m_inWorld && !m_destroyed)
				{
					Engine.RefreshActive(this);
				}
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			foreach(RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if(GetComponent(req.m_Type0) == null)
				{
					AddComponent(req.m_Type0);
				}
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_gameObject = this;
			m_components.Add(c);
			if(m_inWorld)
			{
				Engine.AddComponentToWorld(c);
			}
			return c;
		}

		public T GetComponent<T>()
		{
			foreach(Component c in m_components)
			{
				if(c is T t)
				{
					return t;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach(Component c in m_components)
			{
				if(type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach(Component c in m_components)
			{
				if(c is T t)
				{
					list.Add(t);
				}
			}
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			CollectInChildren(list, includeInactive);
			return list.ToArray();
		}

		private void CollectInChildren<T>(List<T> list, bool includeInactive)
		{
			if(!includeInactive && !activeInHierarchy)
			{
				return;
			}
			foreach(Component c in m_components)
			{
				if(c is T t)
				{
					list.Add(t);
				}
			}
			foreach(Transform child in m_transform.m_children)
			{
				child.m_gameObject.CollectInChildren(list, includeInactive);
			}
		}

		public T GetComponentInParent<T>()
		{
			for(Transform t = m_transform; t != null; t = t.m_parent)
			{
				if(t.m_gameObject.activeInHierarchy)
				{
					T found = t.m_gameObject.GetComponent<T>();
					if(found != null)
					{
						return found;
					}
				}
			}
			return default(T);
		}

		/// <summary>Calls the named method (any access level, 0 or 1 parameter) on every MonoBehaviour of this object.</summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if(!activeInHierarchy)
			{
				return;
			}
			// options is never read, so RequireReceiver acts like DontRequireReceiver here. Unity
			// logs an error under RequireReceiver when no script has the method.
			foreach(Component c in m_components.ToArray())
			{
				if(c is MonoBehaviour && !c.m_destroyed)
				{
					Engine.SendMessage(c, methodName, value);
				}
			}
		}

		/// <summary>The first active object with that name.</summary>
		public static GameObject Find(string name)
		{
			// The whole name is matched, unlike Unity, which treats a name containing '/' as a
			// path down the hierarchy.
			foreach(GameObject go in Engine.LiveGameObjects())
			{
				if(go.m_activeInHierarchy && go.m_name == name)
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			// A tag that is not defined gives an empty array in this stub, unlike Unity, which
			// throws.
			foreach(GameObject go in Engine.LiveGameObjects())
			{
				if(go.m_activeInHierarchy && go.m_tag == tag)
				{
					list.Add(go);
				}
			}
			return list.ToArray();
		}
	}
}
