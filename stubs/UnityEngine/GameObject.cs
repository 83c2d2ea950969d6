// Engine stand-in: UnityEngine.GameObject (components, activation, Find by name or path).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps components in a list in the order they were added, so each single lookup returns the
	/// first match in that order. Hierarchy walks follow the Transform's parent and child links.
	/// Activation changes and new behaviours are reported to EngineHost.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroyOnLoad;
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			m_Name = name;
			// Every object gets a RectTransform here, whereas the engine creates a plain Transform
			// for a new GameObject.
			m_Transform = new RectTransform();
			Attach(m_Transform);
			EngineHost.RegisterGameObject(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type type in components)
			{
				AddComponent(type);
			}
		}

		internal void Attach(Component component)
		{
			component.m_GameObject = this;
			m_Components.Add(component);
			if (component is MonoBehaviour)
			{
				EngineHost.RegisterBehaviour((MonoBehaviour)component);
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				// Only the first type named by the attribute is added, while the engine also adds
				// the second and third types it names.
				Type required = require.m_Type0;
				if (required != null && !required.IsAbstract && (object)GetComponent(required) == null)
				{
					AddComponent(required);
				}
			}
			Component component = (Component)Activator.CreateInstance(componentType, true);
			Attach(component);
			if (activeInHierarchy)
			{
				EngineHost.ComponentActivated(component);
			}
			return component;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
			{
				if (c is T)
				{
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components)
			{
				if (c.GetType().Name == type || c.GetType().FullName == type)
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return default(T);
			}
			T own = GetComponent<T>();
			if (own != null)
			{
				return own;
			}
			foreach (Transform child in m_Transform.m_Children)
			{
				T found = child.m_GameObject.GetComponentInChildren<T>(includeInactive);
				if (found != null)
				{
					return found;
				}
			}
			return default(T);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
			{
				if (t.m_GameObject.activeInHierarchy)
				{
					T found = t.m_GameObject.GetComponent<T>();
					if (found != null)
					{
						return found;
					}
				}
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> result = new List<T>();
			CollectComponents(result);
			return result.ToArray();
		}

		void CollectComponents<T>(List<T> result)
		{
			foreach (Component c in m_Components)
			{
				if (c is T)
				{
					result.Add((T)(object)c);
				}
			}
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> result = new List<T>();
			CollectInChildren(result, includeInactive);
			return result.ToArray();
		}

		void CollectInChildren<T>(List<T> result, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			CollectComponents(result);
			foreach (Transform child in m_Transform.m_Children)
			{
				child.m_GameObject.CollectInChildren(result, includeInactive);
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
			{
				return;
			}
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			if (was != activeInHierarchy)
			{
				if (value)
				{
					EngineHost.Activate(this);
				}
				else
				{
					EngineHost.Deactivate(this);
				}
			}
		}

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
				{
					if (!t.m_GameObject.m_ActiveSelf)
					{
						return false;
					}
				}
				return true;
			}
		}

		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted here, while the engine throws for a tag that is not defined.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value; } }
		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }

		// By name, or by path "a/b" (a leading "/" starts at a scene root); only active objects are found.
		public static GameObject Find(string name)
		{
			if (name.IndexOf('/') < 0)
			{
				foreach (GameObject go in EngineHost.HierarchyOrder())
				{
					if (go.m_Name == name && go.activeInHierarchy)
					{
						return go;
					}
				}
				return null;
			}
			bool fromRoot = name.StartsWith("/", StringComparison.Ordinal);
			string path = fromRoot ? name.Substring(1) : name;
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			string rest = slash < 0 ? "" : path.Substring(slash + 1);
			foreach (GameObject go in EngineHost.HierarchyOrder())
			{
				if (go.m_Name != first || (fromRoot && (object)go.m_Transform.m_Parent != null))
				{
					continue;
				}
				Transform found = rest.Length == 0 ? go.m_Transform : go.m_Transform.Find(rest);
				if ((object)found != null && found.m_GameObject.activeInHierarchy)
				{
					return found.m_GameObject;
				}
			}
			return null;
		}

		public void SendMessage(string methodName)
		{
			foreach (Component c in m_Components.ToArray())
			{
				if (c is MonoBehaviour)
				{
					EngineHost.SendMessage(c, methodName);
				}
			}
		}
	}
}
