// Stand-in for the Unity player loop: object registry, messages (found by reflection), frame loop, coroutines,
// destruction at the end of the frame and scenes by build index. EngineHost is what the host and tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>What the host program (and tests) use to play Unity's part.</summary>
	public static class EngineHost
	{
		/// <summary>
		/// Plays Unity's runtime in-process: EngineHost is the outside handle, and Engine keeps the
		/// registry of live objects and components, the Update and LateUpdate lists, pending
		/// Starts, coroutines, delayed destroys and queued scene loads, all in static state that
		/// Reset clears. Messages such as Awake, OnEnable or Update are found by reflection, cached
		/// per type and name, and an exception they throw is logged without stopping the caller.
		/// Each Frame advances time, runs the Starts queued by OnEnable, then physics, Update,
		/// coroutines, LateUpdate, due destroys and at most one scene switch, and finally drops
		/// destroyed objects from every list. Objects reach the world through AddToWorld or
		/// AddComponentToWorld, which send Awake and OnEnable to what is active.
		/// </summary>
		private static string s_resourcesRoot;

		/// <summary>Folder with the Resources JSON files; by default Assets/Resources found upward from the program.</summary>
		public static string ResourcesRoot
		{
			get
			{
				for(DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); s_resourcesRoot == null && dir != null; dir = dir.Parent)
				{
					string candidate = Path.Combine(dir.FullName, "Assets", "Resources");
					if(Directory.Exists(candidate))
					{
						s_resourcesRoot = candidate;
					}
				}
				return s_resourcesRoot;
			}
			set { s_resourcesRoot = value; Resources.ClearCache(); }
		}

		/// <summary>True once Application.Quit was called.</summary>
		public static bool QuitRequested { get; internal set; }

		/// <summary>Build index -> root prefab path (Resources path).</summary>
		public static void SetScenes(params string[] rootPrefabPaths) { Engine.s_scenes = rootPrefabPaths; }

		/// <summary>Destroys everything and clears time, scenes, input, the resources cache and PlayerPrefs in memory.</summary>
		public static void Reset() { Engine.Reset(); }

		public static void Frame() { Engine.Frame(); }

		/// <summary>Runs frames for that many seconds of unscaled time.</summary>
		public static void Wait(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / Engine.FixedStep - 0.001);
			for(int i = 0; i < frames && !QuitRequested; i++)
			{
				Engine.Frame();
			}
		}

		/// <summary>A touch that begins in the next frame and ends in the one after.</summary>
		public static void Tap() { Input.QueueTap(); }

		/// <summary>The key is down in the next frame.</summary>
		public static void PressKey(KeyCode key) { Input.QueueKey(key); }

		public static void Quit()
		{
			Engine.Broadcast("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}

		public static void SetPause(bool paused) { Engine.Broadcast("OnApplicationPause", paused); }
	}

	/// <summary>A coroutine in flight, owned by a MonoBehaviour.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal object m_wait;
		internal float m_resumeTime;
		internal int m_lastFrame;
		internal bool m_done;
		internal Coroutine m_waiter;
	}

	internal static class Engine
	{
		internal const float FixedStep = 1f / 60f;
		internal static string[] s_scenes = new string[0];
		internal static int s_frame;

		private static readonly List<GameObject> s_gameObjects = new List<GameObject>();
		private static readonly List<Component> s_components = new List<Component>();
		private static readonly Dictionary<Type, List<Component>> s_componentsByType = new Dictionary<Type, List<Component>>();
		private static readonly List<KeyValuePair<MonoBehaviour, Message>> s_updates = new List<KeyValuePair<MonoBehaviour, Message>>();
		private static readonly List<KeyValuePair<MonoBehaviour, Message>> s_lateUpdates = new List<KeyValuePair<MonoBehaviour, Message>>();
		private static readonly List<ScriptableObject> s_scriptables = new List<ScriptableObject>();
		private static readonly List<MonoBehaviour> s_pendingStart = new List<MonoBehaviour>();
		private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		private static readonly List<KeyValuePair<Object, float>> s_pendingDestroy = new List<KeyValuePair<Object, float>>();
		private static readonly List<AsyncOperation> s_sceneLoads = new List<AsyncOperation>();

		#region messages
		private sealed class Message
		{
			public MethodInfo method;
			public int argCount;
		}

		private static readonly Dictionary<(Type, string), Message> s_messages = new Dictionary<(Type, string), Message>();

		/// <summary>The named method with 0 (preferred) or 1 parameter, at any access level, on the type or its bases.</summary>
		private static Message FindMessage(Type type, string name)
		{
			if(!s_messages.TryGetValue((type, name), out Message msg))
			{
				for(Type t = type; msg == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
				{
					foreach(MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						int argCount = m.GetParameters().Length;
						if(m.Name == name && argCount <= (msg != null ? msg.argCount - 1 : 1) && !m.IsGenericMethodDefinition)
						{
							msg = new Message { method = m, argCount = argCount };
						}
					}
				}
				s_messages[(type, name)] = msg;
			}
			return msg;
		}

		/// <summary>Calls a message if the target has it; an exception is logged, as Unity does, and the loop goes on.</summary>
		internal static object SendMessage(Object target, string name, object arg)
		{
			return Call(target, FindMessage(target.GetType(), name), arg);
		}

		private static object Call(Object target, Message msg, object arg)
		{
			if(msg == null)
			{
				return null;
			}
			try
			{
				return msg.method.Invoke(target, msg.argCount == 0 ? null : new object[] { arg });
			}
			catch(TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		/// <summary>Sends a message to every MonoBehaviour on an active object.</summary>
		internal static void Broadcast(string name, object arg)
		{
			foreach(Component c in s_components.ToArray())
			{
				if(c is MonoBehaviour && !c.m_destroyed && c.m_gameObject.m_activeInHierarchy)
				{
					SendMessage(c, name, arg);
				}
			}
		}
		#endregion

		#region world
		internal static IEnumerable<GameObject> LiveGameObjects()
		{
			foreach(GameObject go in s_gameObjects.ToArray())
			{
				if(!go.m_destroyed)
				{
					yield return go;
				}
			}
		}

		/// <summary>Adds object trees to the world, then sends Awake/OnEnable to what is active.</summary>
		internal static void AddToWorld(params GameObject[] roots)
		{
			Array.ForEach(roots, Register);
			Array.ForEach(roots, RefreshActive);
		}

		private static void Register(GameObject go)
		{
			go.m_inWorld = true;
			s_gameObjects.Add(go);
			go.m_components.ForEach(RegisterComponent);
			foreach(Transform child in go.m_transform.m_children)
			{
				Register(child.m_gameObject);
			}
		}

		/// <summary>Indexes a component: in creation order, by the types looked up so far, and by its Update/LateUpdate.</summary>
		private static void RegisterComponent(Component c)
		{
			s_components.Add(c);
			foreach(KeyValuePair<Type, List<Component>> index in s_componentsByType)
			{
				if(index.Key.IsInstanceOfType(c))
				{
					index.Value.Add(c);
				}
			}
			if(c is MonoBehaviour mb)
			{
				Message update = FindMessage(c.GetType(), "Update");
				Message lateUpdate = FindMessage(c.GetType(), "LateUpdate");
				if(update != null)
				{
					s_updates.Add(new KeyValuePair<MonoBehaviour, Message>(mb, update));
				}
				if(lateUpdate != null)
				{
					s_lateUpdates.Add(new KeyValuePair<MonoBehaviour, Message>(mb, lateUpdate));
				}
			}
		}

		internal static void AddComponentToWorld(Component c)
		{
			RegisterComponent(c);
			if(c is MonoBehaviour mb)
			{
				Activate(mb);
			}
		}

		/// <summary>Recomputes activeInHierarchy below an object and sends Awake/OnEnable or OnDisable where it changed.</summary>
		internal static void RefreshActive(GameObject go)
		{
			List<GameObject> changed = new List<GameObject>();
			UpdateActiveState(go, changed);
			foreach(GameObject g in changed)
			{
				foreach(Component c in g.m_components.ToArray())
				{
					if(c is MonoBehaviour mb)
					{
						if(g.m_activeInHierarchy)
						{
							Activate(mb);
						}
						else
						{
							StopCoroutines(mb, null, null);
							RefreshBehaviour(mb);
						}
					}
				}
			}
		}

		private static void UpdateActiveState(GameObject go, List<GameObject> changed)
		{
			Transform p = go.m_transform.m_parent;
			bool active = go.m_activeSelf && !go.m_destroyed && (p == null || p.m_gameObject.m_activeInHierarchy);
			if(active != go.m_activeInHierarchy)
			{
				go.m_activeInHierarchy = active;
				changed.Add(go);
				foreach(Transform child in go.m_transform.m_children)
				{
					UpdateActiveState(child.m_gameObject, changed);
				}
			}
		}

		private static void Activate(MonoBehaviour mb)
		{
			if(!mb.m_dying && !mb.m_destroyed && mb.m_gameObject.m_activeInHierarchy)
			{
				if(!mb.m_awoken)
				{
					mb.m_awoken = true;
					SendMessage(mb, "Awake", null);
				}
				RefreshBehaviour(mb);
			}
		}

		/// <summary>Sends OnEnable (and queues Start) or OnDisable when a behaviour's live state changes.</summary>
		internal static void RefreshBehaviour(MonoBehaviour mb)
		{
			GameObject go = mb.m_gameObject;
			bool live = !mb.m_dying && !mb.m_destroyed && mb.m_enabled && go.m_inWorld && go.m_activeInHierarchy;
			if(live && !mb.m_awoken)
			{
				Activate(mb);
				return;
			}
			if(live != mb.m_live)
			{
				mb.m_live = live;
				if(live)
				{
					SendMessage(mb, "OnEnable", null);
					if(!mb.m_started && !s_pendingStart.Contains(mb))
					{
						s_pendingStart.Add(mb);
					}
				}
				else
				{
					SendMessage(mb, "OnDisable", null);
				}
			}
		}

		internal static void EnableScriptable(ScriptableObject so)
		{
			s_scriptables.Add(so);
			SendMessage(so, "Awake", null);
			SendMessage(so, "OnEnable", null);
		}

		internal static Object[] FindObjects(Type type, bool firstOnly)
		{
			List<Object> found = new List<Object>();
			if(type == typeof(GameObject))
			{
				foreach(GameObject go in s_gameObjects)
				{
					if(!go.m_destroyed && go.m_activeInHierarchy && found.Count < (firstOnly ? 1 : int.MaxValue))
					{
						found.Add(go);
					}
				}
			}
			else if(typeof(ScriptableObject).IsAssignableFrom(type))
			{
				found.AddRange(s_scriptables.FindAll(so => !so.m_destroyed && type.IsInstanceOfType(so)));
			}
			else
			{
				if(!s_componentsByType.TryGetValue(type, out List<Component> components))
				{
					components = s_components.FindAll(c => type.IsInstanceOfType(c));
					s_componentsByType[type] = components;
				}
				foreach(Component c in components)
				{
					if(!c.m_destroyed && c.m_gameObject.m_activeInHierarchy && type.IsInstanceOfType(c))
					{
						found.Add(c);
						if(firstOnly)
						{
							break;
						}
					}
				}
			}
			return found.ToArray();
		}
		#endregion

		#region destruction
		internal static void DestroyLater(Object obj, float delay)
		{
			if(!Object.IsNull(obj))
			{
				s_pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.s_time + delay));
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if(Object.IsNull(obj))
			{
				return;
			}
			if(obj.m_isAsset)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss: " + obj.name);
				return;
			}
			if(obj is GameObject go)
			{
				List<GameObject> tree = new List<GameObject>();
				Collect(go, tree);
				if(go.m_inWorld)
				{
					List<MonoBehaviour> scripts = new List<MonoBehaviour>();
					tree.ForEach(g => scripts.AddRange(g.GetComponents<MonoBehaviour>()));
					scripts.ForEach(mb => { mb.m_dying = true; StopCoroutines(mb, null, null); });
					scripts.ForEach(Disable);
					scripts.ForEach(mb => { if(mb.m_awoken) SendMessage(mb, "OnDestroy", null); });
				}
				go.m_transform.m_parent?.m_children.Remove(go.m_transform);
				go.m_transform.m_parent = null;
				foreach(GameObject g in tree)
				{
					g.m_destroyed = true;
					g.m_activeInHierarchy = false;
					g.m_components.ForEach(c => c.m_destroyed = true);
				}
			}
			else if(obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			}
			else if(obj is Component comp)
			{
				if(comp is MonoBehaviour mb)
				{
					mb.m_dying = true;
					StopCoroutines(mb, null, null);
					Disable(mb);
					if(mb.m_awoken && comp.m_gameObject.m_inWorld)
					{
						SendMessage(mb, "OnDestroy", null);
					}
				}
				comp.m_destroyed = true;
				comp.m_gameObject.m_components.Remove(comp);
			}
			else
			{
				obj.m_destroyed = true;
				if(obj is ScriptableObject so && s_scriptables.Contains(so))
				{
					SendMessage(so, "OnDisable", null);
					SendMessage(so, "OnDestroy", null);
				}
			}
		}

		private static void Disable(MonoBehaviour mb)
		{
			if(mb.m_live)
			{
				mb.m_live = false;
				SendMessage(mb, "OnDisable", null);
			}
		}

		private static void Collect(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach(Transform child in go.m_transform.m_children)
			{
				Collect(child.m_gameObject, tree);
			}
		}

		private static void ProcessDestroys()
		{
			while(true)
			{
				List<KeyValuePair<Object, float>> due = s_pendingDestroy.FindAll(p => p.Value <= Time.s_time);
				if(due.Count == 0)
				{
					return;
				}
				s_pendingDestroy.RemoveAll(p => p.Value <= Time.s_time);
				due.ForEach(p => DestroyNow(p.Key));
			}
		}
		#endregion

		#region coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if(routine == null)
			{
				return null;
			}
			if(!owner.m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_owner = owner, m_routine = routine };
			s_coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine, Coroutine coroutine)
		{
			foreach(Coroutine c in s_coroutines)
			{
				if(c.m_owner == (object)owner && ((routine == null && coroutine == null) || c.m_routine == routine || c == coroutine))
				{
					c.m_done = true;
				}
			}
		}

		private static void Step(Coroutine c)
		{
			c.m_lastFrame = s_frame;
			bool more;
			try
			{
				more = c.m_routine.MoveNext();
			}
			catch(Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if(c.m_done)
			{
				return;
			}
			if(!more)
			{
				c.m_done = true;
				Coroutine waiter = c.m_waiter;
				if(waiter != null && !waiter.m_done && waiter.m_wait == c)
				{
					Step(waiter);
				}
				return;
			}
			object y = c.m_routine.Current;
			if(y is IEnumerator nested)
			{
				y = StartCoroutine(c.m_owner, nested);
			}
			if(y is Coroutine child)
			{
				child.m_waiter = c;
			}
			else if(y is WaitForSeconds wait)
			{
				c.m_resumeTime = Time.s_time + wait.m_Seconds;
			}
			c.m_wait = y;
		}

		private static bool IsReady(Coroutine c)
		{
			switch(c.m_wait)
			{
				case WaitForSeconds _: return Time.s_time >= c.m_resumeTime;
				case Coroutine child: return child.m_done;
				case AsyncOperation op: return op.isDone;
				case WWW www: return www.isDone;
				// Any other yielded value, null included, lets the coroutine go on in the next
				// frame's coroutine pass; Unity instead resumes a WaitForEndOfFrame at the end of
				// the same frame and a WaitForFixedUpdate after the next fixed step.
				default: return true;
			}
		}

		private static void RunCoroutines()
		{
			foreach(Coroutine c in s_coroutines.ToArray())
			{
				if(c.m_done || c.m_lastFrame == s_frame)
				{
					continue;
				}
				if(c.m_owner.m_destroyed || !c.m_owner.m_gameObject.m_activeInHierarchy)
				{
					c.m_done = true;
				}
				else if(IsReady(c))
				{
					Step(c);
				}
			}
			s_coroutines.RemoveAll(c => c.m_done);
		}
		#endregion

		#region scenes
		internal static AsyncOperation LoadLevel(int index, bool immediate)
		{
			AsyncOperation op = new AsyncOperation { m_level = index, m_immediate = immediate };
			s_sceneLoads.Add(op);
			return op;
		}

		/// <summary>At the end of a frame: a scene waiting to load reaches 0.9, then switches once allowed.</summary>
		private static void ProcessSceneLoads()
		{
			if(s_sceneLoads.Count == 0)
			{
				return;
			}
			AsyncOperation op = s_sceneLoads.Find(o => o.m_immediate) ?? s_sceneLoads[0];
			// A queued load moves straight to 0.9 at the end of its first frame, unlike Unity,
			// where progress climbs as the scene actually loads; an immediate load, picked ahead
			// of queued ones, switches at once.
			if(!op.m_immediate && op.m_progress < 0.9f)
			{
				op.m_progress = 0.9f;
			}
			else if(op.m_immediate || op.allowSceneActivation)
			{
				s_sceneLoads.Remove(op);
				SwitchScene(op.m_level);
				op.m_progress = 1f;
				op.m_isDone = true;
			}
		}

		private static void SwitchScene(int index)
		{
			foreach(GameObject go in LiveGameObjects())
			{
				if(go.m_transform.m_parent == null && !go.m_keepOnLoad)
				{
					DestroyNow(go);
				}
			}
			Application.s_loadedLevel = index;
			// A scene here is the children of a root prefab loaded from Resources by the path
			// SetScenes gave for the index, unlike Unity, which loads scene assets listed in the
			// build settings; an index out of range only logs an error after the old roots are
			// already gone.
			GameObject prefab = index >= 0 && index < s_scenes.Length ? Resources.Load(s_scenes[index]) as GameObject : null;
			if(prefab == null)
			{
				Debug.LogError("Scene " + index + " has no root prefab");
				return;
			}
			List<GameObject> sources = new List<GameObject>();
			prefab.m_transform.m_children.ForEach(t => sources.Add(t.m_gameObject));
			AddToWorld(Cloner.CopyRoots(sources, new Dictionary<Object, Object>()));
			Broadcast("OnLevelWasLoaded", index);
		}
		#endregion

		#region loop
		/// <summary>One frame: input, Start, physics, Update, coroutines, animation/audio, LateUpdate, destroys, scene switch.</summary>
		internal static void Frame()
		{
			s_frame++;
			// Every frame advances both clocks by exactly 1/60 s (deltaTime also scaled by
			// timeScale), unlike Unity, where deltaTime is the measured length of the last frame;
			// so 60 frames always make one second of unscaled time.
			Time.s_unscaledDeltaTime = FixedStep;
			Time.s_deltaTime = FixedStep * Time.s_timeScale;
			Time.s_time += Time.s_deltaTime;
			Time.s_unscaledTime += FixedStep;
			Input.BeginFrame();
			RunPendingStarts();
			// Physics is stepped exactly once per frame with this frame's deltaTime and no
			// FixedUpdate message is sent, unlike Unity, which runs FixedUpdate and its physics
			// step at a fixed timestep, zero or more times per frame.
			Physics2D.Simulate(Time.s_deltaTime);
			CallAll(s_updates);
			RunCoroutines();
			EngineLeaf.Tick(Time.s_deltaTime, Time.s_unscaledDeltaTime);
			CallAll(s_lateUpdates);
			ProcessDestroys();
			ProcessSceneLoads();
			s_gameObjects.RemoveAll(go => go.m_destroyed);
			s_components.RemoveAll(c => c.m_destroyed);
			foreach(List<Component> index in s_componentsByType.Values)
			{
				index.RemoveAll(c => c.m_destroyed);
			}
			s_updates.RemoveAll(u => u.Key.m_destroyed);
			s_lateUpdates.RemoveAll(u => u.Key.m_destroyed);
			s_scriptables.RemoveAll(so => so.m_destroyed);
		}

		private static void RunPendingStarts()
		{
			while(s_pendingStart.Count > 0)
			{
				MonoBehaviour[] batch = s_pendingStart.ToArray();
				s_pendingStart.Clear();
				foreach(MonoBehaviour mb in batch)
				{
					if(mb.m_live && !mb.m_started && !mb.m_destroyed)
					{
						mb.m_started = true;
						if(SendMessage(mb, "Start", null) is IEnumerator routine)
						{
							StartCoroutine(mb, routine);
						}
					}
				}
			}
		}

		private static void CallAll(List<KeyValuePair<MonoBehaviour, Message>> calls)
		{
			foreach(KeyValuePair<MonoBehaviour, Message> call in calls.ToArray())
			{
				if(call.Key.m_live && call.Key.m_started && !call.Key.m_destroyed)
				{
					Call(call.Key, call.Value, null);
				}
			}
		}

		internal static void Reset()
		{
			foreach(GameObject go in LiveGameObjects())
			{
				if(go.m_transform.m_parent == null)
				{
					DestroyNow(go);
				}
			}
			s_gameObjects.Clear();
			s_components.Clear();
			s_componentsByType.Clear();
			s_updates.Clear();
			s_lateUpdates.Clear();
			s_scriptables.Clear();
			s_pendingStart.Clear();
			s_coroutines.Clear();
			s_pendingDestroy.Clear();
			s_sceneLoads.Clear();
			s_scenes = new string[0];
			s_frame = 0;
			Time.s_time = Time.s_unscaledTime = Time.s_deltaTime = Time.s_unscaledDeltaTime = 0f;
			Time.s_timeScale = 1f;
			Application.s_loadedLevel = 0;
			EngineHost.QuitRequested = false;
			Input.Clear();
			Resources.ClearCache();
			PlayerPrefs.Unload();
		}
		#endregion
	}
}
