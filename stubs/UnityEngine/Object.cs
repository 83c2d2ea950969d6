// Engine stand-in: UnityEngine.Object (fake-null, Destroy, Instantiate as a deep clone), Component, Behaviour, ScriptableObject, yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

// Unity's own serialization rules use the [Serializable]/[NonSerialized] markers that .NET calls obsolete.
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
	/// <summary>
	/// This stub defines only these two values; Unity's HideFlags also has single flags such as
	/// HideInHierarchy, HideInInspector and NotEditable, and combined ones such as DontSave.
	/// </summary>
	public enum HideFlags { None = 0, HideAndDontSave = 61 }

	public class Object
	{
		internal string m_Name = "";
		internal bool m_Destroyed;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		public HideFlags hideFlags { get; set; }

		public static void Destroy(Object obj) { EngineHost.QueueDestroy(obj, 0f); }
		public static void DestroyImmediate(Object obj) { EngineHost.DestroyNow(obj); }
		/// <summary>
		/// allowDestroyingAssets is ignored here, so this stub destroys the object either way;
		/// Unity refuses to destroy an asset unless the flag is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { EngineHost.DestroyNow(obj); }

		/// <summary>
		/// Unity only honours this for root GameObjects or components on them, and logs a warning
		/// otherwise; this stub instead marks the root of the target's hierarchy, so a child's
		/// whole hierarchy is kept across loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component)
			{
				go = ((Component)target).m_GameObject;
			}
			if ((object)go != null)
			{
				go.transform.root.gameObject.m_DontDestroyOnLoad = true;
			}
		}

		public static Object FindObjectOfType(Type type) { return EngineHost.FindObjectOfType(type); }

		public static Object Instantiate(Object original) { return Clone(original, null, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }

		static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if ((object)original == null || original.m_Destroyed)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject go = original as GameObject;
			Component component = original as Component;
			if ((object)go == null && (object)component == null)
			{
				return CloneAsset(original);
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
			GameObject clone = CloneGameObject((object)go != null ? go : component.m_GameObject, map, position, rotation);
			return (object)go != null ? clone : map[component];
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.m_Destroyed;
			bool bNull = (object)b == null || b.m_Destroyed;
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return (object)o != null && !o.m_Destroyed; }

		public override bool Equals(object other)
		{
			if (other == null || other is Object)
			{
				return this == (Object)other;
			}
			return false;
		}

		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// Non-scene objects (Material, Texture, ScriptableObject, bundle assets): a memberwise copy whose collections are copied too.
		static Object CloneAsset(Object original)
		{
			// Unity clones such an asset through its serializer, so fields it does not serialize
			// start at their defaults in the clone. This stub carries over every instance field,
			// private and [NonSerialized] ones included, and the elements of copied arrays and
			// collections stay shared with the original.
			Object clone = (Object)original.MemberwiseClone();
			for (Type t = clone.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(clone);
					if (v is Array)
					{
						f.SetValue(clone, ((Array)v).Clone());
					}
					else if (v is ICollection)
					{
						ConstructorInfo ctor = FindCopyConstructor(v.GetType());
						if (ctor != null)
						{
							f.SetValue(clone, ctor.Invoke(new object[] { v }));
						}
					}
				}
			}
			clone.m_Name = original.name + "(Clone)";
			if (clone is ScriptableObject)
			{
				EngineHost.RegisterScriptableObject((ScriptableObject)clone);
			}
			return clone;
		}

		static ConstructorInfo FindCopyConstructor(Type type)
		{
			foreach (ConstructorInfo c in type.GetConstructors())
			{
				ParameterInfo[] p = c.GetParameters();
				if (p.Length == 1 && p[0].ParameterType.IsGenericType && p[0].ParameterType.GetGenericTypeDefinition() == typeof(IEnumerable<>) && p[0].ParameterType.IsAssignableFrom(type))
				{
					return c;
				}
				if (p.Length == 1 && p[0].ParameterType.IsGenericType && p[0].ParameterType.GetGenericTypeDefinition() == typeof(IDictionary<,>) && p[0].ParameterType.IsAssignableFrom(type))
				{
					return c;
				}
			}
			return null;
		}

		static GameObject CloneGameObject(GameObject original, Dictionary<Object, Object> map, Vector3? position, Quaternion? rotation)
		{
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject clone = CloneTree(original, null, map, pairs);
			foreach (KeyValuePair<Component, Component> pair in pairs)
			{
				CopyFields(pair.Key, pair.Value, map);
			}
			clone.m_Name = original.name + "(Clone)";
			if (position.HasValue)
			{
				clone.transform.position = position.Value;
				clone.transform.rotation = rotation.Value;
			}
			if (clone.activeInHierarchy)
			{
				EngineHost.Activate(clone);
			}
			return clone;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject clone = new GameObject(source.name);
			clone.m_ActiveSelf = source.m_ActiveSelf;
			clone.layer = source.layer;
			clone.tag = source.tag;
			clone.hideFlags = source.hideFlags;
			Transform st = source.transform;
			Transform ct = clone.transform;
			ct.m_LocalPosition = st.m_LocalPosition;
			ct.m_LocalRotation = st.m_LocalRotation;
			ct.m_LocalScale = st.m_LocalScale;
			if ((object)parent != null)
			{
				ct.m_Parent = parent;
				parent.m_Children.Add(ct);
			}
			map[source] = clone;
			map[st] = ct;
			for (int i = 1; i < source.m_Components.Count; i++)
			{
				Component sc = source.m_Components[i];
				Component cc = (Component)Activator.CreateInstance(sc.GetType(), true);
				clone.Attach(cc);
				map[sc] = cc;
				pairs.Add(new KeyValuePair<Component, Component>(sc, cc));
			}
			foreach (Transform child in st.m_Children.ToArray())
			{
				CloneTree(child.gameObject, ct, map, pairs);
			}
			return clone;
		}

		static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
		{
			if (source is Behaviour)
			{
				((Behaviour)target).m_Enabled = ((Behaviour)source).m_Enabled;
			}
			bool engineType = IsEngineType(source.GetType());
			for (Type t = source.GetType(); t != null && !IsCoreType(t); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (engineType || IsEngineType(t))
					{
						f.SetValue(target, CopyShallow(f.GetValue(source), map));
					}
					else if (IsSerializedField(f))
					{
						f.SetValue(target, CopySerialized(f.GetValue(source), map, 0));
					}
				}
			}
		}

		internal static bool IsCoreType(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform);
		}

		static bool IsEngineType(Type t)
		{
			return t.Namespace != null && t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal);
		}

		static bool IsSerializedField(FieldInfo f)
		{
			if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral)
			{
				return false;
			}
			if (!f.IsPublic && !HasSerializeField(f))
			{
				return false;
			}
			return IsSerializableType(f.FieldType, 0);
		}

		static bool HasSerializeField(FieldInfo f)
		{
			foreach (object a in f.GetCustomAttributes(false))
			{
				if (a.GetType().Name == "SerializeField")
				{
					return true;
				}
			}
			return false;
		}

		static bool IsSerializableType(Type t, int depth)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (depth > 0 && (t.IsArray || IsList(t)))
			{
				return false;
			}
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), depth + 1);
			}
			if (IsList(t))
			{
				return IsSerializableType(t.GetGenericArguments()[0], depth + 1);
			}
			if (t.IsValueType && IsEngineType(t))
			{
				return true;
			}
			return t.IsSerializable && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t);
		}

		static bool IsList(Type t)
		{
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		}

		static object Remap(Object o, Dictionary<Object, Object> map)
		{
			Object mapped;
			return map.TryGetValue(o, out mapped) ? mapped : o;
		}

		static object CopyShallow(object v, Dictionary<Object, Object> map)
		{
			if (v is Object)
			{
				return Remap((Object)v, map);
			}
			if (v is Array && v.GetType().GetArrayRank() == 1)
			{
				Array a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++)
				{
					if (a.GetValue(i) is Object)
					{
						a.SetValue(Remap((Object)a.GetValue(i), map), i);
					}
				}
				return a;
			}
			if (v != null && IsList(v.GetType()))
			{
				IList list = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in (IList)v)
				{
					list.Add(e is Object ? Remap((Object)e, map) : e);
				}
				return list;
			}
			return v;
		}

		static object CopySerialized(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null)
			{
				return null;
			}
			if (v is Object)
			{
				return Remap((Object)v, map);
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || (t.IsValueType && IsEngineType(t)) || depth > 8)
			{
				return v;
			}
			if (t.IsArray)
			{
				Array source = (Array)v;
				Array a = Array.CreateInstance(t.GetElementType(), source.Length);
				for (int i = 0; i < a.Length; i++)
				{
					a.SetValue(CopySerialized(source.GetValue(i), map, depth + 1), i);
				}
				return a;
			}
			if (IsList(t))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
				{
					list.Add(CopySerialized(e, map, depth + 1));
				}
				return list;
			}
			if (!t.IsSerializable || typeof(Delegate).IsAssignableFrom(t))
			{
				return v;
			}
			object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			for (Type bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
			{
				foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object fv = f.GetValue(v);
					f.SetValue(copy, IsSerializedField(f) ? CopySerialized(fv, map, depth + 1) : fv);
				}
			}
			return copy;
		}

		internal sealed class ReferenceComparer : IEqualityComparer<Object>
		{
			public static readonly ReferenceComparer Instance = new ReferenceComparer();
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;

		public override string name { get { return (object)m_GameObject == null ? m_Name : m_GameObject.name; } set { m_GameObject.name = value; } }
		public Transform transform { get { return m_GameObject.m_Transform; } }
		public GameObject gameObject { get { return m_GameObject; } }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
				{
					return;
				}
				m_Enabled = value;
				EngineHost.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled { get { return m_Enabled && (object)m_GameObject != null && m_GameObject.activeInHierarchy; } }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			T instance = (T)Activator.CreateInstance(typeof(T), true);
			EngineHost.RegisterScriptableObject(instance);
			EngineHost.SendMessage(instance, "Awake");
			EngineHost.SendMessage(instance, "OnEnable");
			return instance;
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal string m_MethodName;
		internal readonly List<IEnumerator> m_Stack = new List<IEnumerator>();
		internal bool m_Done;
		internal object m_Wait;
		internal int m_ReadyFrame;
		internal float m_ReadyTime;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;
		internal float m_Progress;
		internal string m_Level;
		bool m_AllowSceneActivation = true;

		public bool isDone { get { return m_IsDone; } }
		public float progress { get { return m_Progress; } }
		public bool allowSceneActivation { get { return m_AllowSceneActivation; } set { m_AllowSceneActivation = value; } }
	}
}
