// Stand-in for Unity's serialization as Instantiate uses it: which fields are serialized, deep copies of a GameObject
// tree with references into the tree remapped to the copy, and the defaults Unity's serializer gives null fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Copies objects for Instantiate by reflection over the fields that count as serialized. For a
	/// GameObject or a component, CopyTree first rebuilds the whole tree as new GameObjects,
	/// Transforms and blank components, recording each source object and its copy in one map; only
	/// once every copy exists does CopyRoots copy the components' fields, so a reference to an
	/// object inside the tree lands on its copy while one outside is kept. Plain serializable class
	/// values are copied anew down to ten nested levels, below which the reference is shared, and
	/// structs are rewritten only when they hold such references. Instantiate then places the root
	/// copy and adds it to the world; any other Object is copied alone, and a ScriptableObject copy
	/// gets Awake and OnEnable. Field lists and struct checks are cached per type.
	/// </summary>
	internal static class Cloner
	{
		private const int MaxDepth = 10;
		private static readonly Assembly s_engine = typeof(Object).Assembly;
		private static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
		private static readonly Dictionary<Type, bool> s_deepStructs = new Dictionary<Type, bool>();

		#region serialization rules
		private static bool IsCoreBase(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform);
		}

		/// <summary>Game types: public or [SerializeField] fields of serializable types; engine types: every instance field.
		/// [NonSerialized], readonly and delegate fields never.</summary>
		internal static FieldInfo[] SerializedFields(Type type)
		{
			if(!s_fields.TryGetValue(type, out FieldInfo[] fields))
			{
				List<FieldInfo> list = new List<FieldInfo>();
				for(Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && !IsCoreBase(t); t = t.BaseType)
				{
					foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if(f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
						{
							continue;
						}
						if(t.Assembly == s_engine || ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType, true)))
						{
							list.Add(f);
						}
					}
				}
				fields = list.ToArray();
				s_fields[type] = fields;
			}
			return fields;
		}

		private static bool IsSerializable(Type t, bool allowCollection)
		{
			if(t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if(t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
			{
				return allowCollection && (!t.IsArray || t.GetArrayRank() == 1) && IsSerializable(t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0], false);
			}
			if(t.Assembly == s_engine)
			{
				return !typeof(Delegate).IsAssignableFrom(t);
			}
			return t.Assembly != typeof(object).Assembly && !t.IsAbstract && !t.IsInterface && t.IsDefined(typeof(SerializableAttribute), false);
		}

		internal static object New(Type t)
		{
			if(t.IsValueType)
			{
				return Activator.CreateInstance(t);
			}
			ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
		}

		/// <summary>As Unity's serializer leaves them: no null strings, arrays, lists or serializable class fields.</summary>
		internal static void FillDefaults(object obj, int depth = 0)
		{
			if(obj.GetType().Assembly == s_engine || depth > MaxDepth)
			{
				return;
			}
			foreach(FieldInfo f in SerializedFields(obj.GetType()))
			{
				Type t = f.FieldType;
				if(t.IsValueType || t.IsAbstract || typeof(Object).IsAssignableFrom(t) || f.GetValue(obj) != null)
				{
					continue;
				}
				object value = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : New(t);
				FillDefaults(value, depth + 1);
				f.SetValue(obj, value);
			}
		}
		#endregion

		#region instantiate
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if(Object.IsNull(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if(source == null)
			{
				Object copy = (Object)New(original.GetType());
				CopyFields(original, copy, new Dictionary<Object, Object>(), 0);
				copy.name = original.name + "(Clone)";
				if(copy is ScriptableObject so)
				{
					Engine.EnableScriptable(so);
				}
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CopyRoots(new[] { source }, map)[0];
			root.m_name = source.m_name + "(Clone)";
			root.m_transform.m_localPosition = position ?? root.m_transform.m_localPosition;
			root.m_transform.m_localRotation = rotation ?? root.m_transform.m_localRotation;
			Engine.AddToWorld(root);
			return map[original];
		}

		/// <summary>Copies of the trees (outside the world), as roots at their sources' world place, with references
		/// among them remapped.</summary>
		internal static GameObject[] CopyRoots(IList<GameObject> sources, Dictionary<Object, Object> map)
		{
			GameObject[] roots = new GameObject[sources.Count];
			for(int i = 0; i < roots.Length; i++)
			{
				Transform from = sources[i].m_transform;
				roots[i] = CopyTree(sources[i], null, map);
				roots[i].m_transform.m_localPosition = from.position;
				roots[i].m_transform.m_localRotation = from.rotation;
				roots[i].m_transform.m_localScale = from.lossyScale;
			}
			foreach(KeyValuePair<Object, Object> pair in map)
			{
				if(pair.Key is Component)
				{
					CopyFields(pair.Key, pair.Value, map, 0);
				}
			}
			return roots;
		}

		private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.m_name, source.m_transform is RectTransform);
			go.m_activeSelf = source.m_activeSelf;
			go.layer = source.layer;
			go.tag = source.tag;
			map[source] = go;
			map[source.m_transform] = go.m_transform;
			Transform t = go.m_transform;
			t.m_localPosition = source.m_transform.m_localPosition;
			t.m_localRotation = source.m_transform.m_localRotation;
			t.m_localScale = source.m_transform.m_localScale;
			if(parent != null)
			{
				t.m_parent = parent;
				parent.m_children.Add(t);
			}
			foreach(Component c in source.m_components)
			{
				if(!(c is Transform))
				{
					Component copy = (Component)New(c.GetType());
					copy.m_gameObject = go;
					go.m_components.Add(copy);
					map[c] = copy;
				}
			}
			foreach(Transform child in source.m_transform.m_children)
			{
				CopyTree(child.m_gameObject, t, map);
			}
			return go;
		}

		internal static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
		{
			if(source is Behaviour b)
			{
				((Behaviour)target).m_enabled = b.m_enabled;
			}
			foreach(FieldInfo f in SerializedFields(source.GetType()))
			{
				f.SetValue(target, CloneValue(f.GetValue(source), map, depth));
			}
		}

		private static object CloneValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if(value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
			{
				return value;
			}
			if(value is Object o)
			{
				return map.TryGetValue(o, out Object mapped) ? mapped : o;
			}
			Type t = value.GetType();
			if(value is Array array)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for(int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CloneValue(array.GetValue(i), map, depth), i);
				}
				return copy;
			}
			if(t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
			{
				object copy = New(t);
				if(value is IDictionary dict)
				{
					foreach(DictionaryEntry e in dict)
					{
						((IDictionary)copy).Add(CloneValue(e.Key, map, depth), CloneValue(e.Value, map, depth));
					}
				}
				else
				{
					foreach(object item in (IList)value)
					{
						((IList)copy).Add(CloneValue(item, map, depth));
					}
				}
				return copy;
			}
			if(t.IsValueType)
			{
				if(NeedsDeepCopy(t))
				{
					CopyFields(value, value, map, depth);
				}
				return value;
			}
			if(t.Assembly == typeof(object).Assembly || depth >= MaxDepth)
			{
				return value;
			}
			object instance = New(t);
			CopyFields(value, instance, map, depth + 1);
			return instance;
		}

		private static bool NeedsDeepCopy(Type t)
		{
			if(!s_deepStructs.TryGetValue(t, out bool deep))
			{
				s_deepStructs[t] = false;
				foreach(FieldInfo f in SerializedFields(t))
				{
					Type ft = f.FieldType;
					deep |= !ft.IsPrimitive && !ft.IsEnum && (!ft.IsValueType || NeedsDeepCopy(ft));
				}
				s_deepStructs[t] = deep;
			}
			return deep;
		}
		#endregion
	}
}
