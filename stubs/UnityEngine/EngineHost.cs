// Engine stand-in: the engine's own running, which the game never names (frame loop, messages, coroutines, Invoke, scenes, resources, scripted input, log).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		sealed class InvokeEntry
		{
			public MonoBehaviour Owner;
			public string Name;
			public float Time;
			public float Repeat;
		}

		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<ScriptableObject> s_ScriptableObjects = new List<ScriptableObject>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> s_PendingAwake = new List<MonoBehaviour>();
		static readonly List<AsyncOperation> s_PendingLoads = new List<AsyncOperation>();
		static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		static readonly List<string> s_SceneOrder = new List<string>();
		static readonly Dictionary<string, Object> s_Resources = new Dictionary<string, Object>();
		static readonly Dictionary<string, Object[]> s_Bundles = new Dictionary<string, Object[]>();
		static readonly List<Action> s_InputQueue = new List<Action>();
		static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
		static int s_BuildDepth;
		static bool s_InFrame;
		static bool s_InEndOfFrame;
		static string s_PendingLevel;
		static GameObject s_MouseDownObject;

		/// <summary>Every line logged through Debug (warnings, errors and exceptions carry a prefix).</summary>
		public static readonly List<string> Logs = new List<string>();
		/// <summary>Number of Debug.LogError/LogException calls, including exceptions thrown by messages and coroutines.</summary>
		public static int ErrorCount { get; private set; }
		/// <summary>Raised for every logged line.</summary>
		public static event Action<string> Logged;
		/// <summary>Set by Application.Quit; Run stops when it is set.</summary>
		public static bool QuitRequested { get; private set; }

		// ---- frame loop ----

		public static void Run(int frames) { Run(frames, 1f / 60f); }

		public static void Run(int frames, float deltaTime)
		{
			for (int i = 0; i < frames && !QuitRequested; i++)
			{
				Step(deltaTime);
			}
		}

		public static void Step(float deltaTime)
		{
			// The frame length comes from the caller, not from the clock as in Unity.
			Time.Advance(deltaTime);
			s_InFrame = true;
			try
			{
				UpdatePendingLoads();
				FlushPendingAwake();
				RunPendingStarts();
				ApplyInput();
				PickMouse();
				// FixedUpdate is sent once per step whatever deltaTime is, whereas Unity sends it
				// zero or more times a frame by the fixed timestep. No physics step runs here
				// either, so nothing here sends OnCollision or OnTrigger messages.
				ForEachActive("FixedUpdate");
				ForEachActive("Update");
				RunInvokes();
				foreach (Coroutine c in s_Coroutines.ToArray())
				{
					if (!c.m_Done && IsReady(c))
					{
						Advance(c);
					}
				}
				ForEachActive("LateUpdate");
				// Unless a message sends it, nothing draws the frame or sends OnGUI between
				// LateUpdate and the end-of-frame coroutines, which is where Unity renders.
				s_InEndOfFrame = true;
				foreach (Coroutine c in s_Coroutines.ToArray())
				{
					if (!c.m_Done && c.m_Wait is WaitForEndOfFrame && c.m_ReadyFrame <= Time.frameCount)
					{
						Advance(c);
					}
				}
				s_InEndOfFrame = false;
				s_Coroutines.RemoveAll(c => c.m_Done);
				ProcessDestroyQueue();
				if (s_PendingLevel != null)
				{
					string level = s_PendingLevel;
					s_PendingLevel = null;
					DoLoadLevel(level);
				}
				PlayerPrefs.Flush();
			}
			finally
			{
				s_InFrame = false;
				s_InEndOfFrame = false;
			}
		}

		/// <summary>Runs a builder as a scene load does: Awake/OnEnable of what it creates are sent after it returns.</summary>
		public static void Build(Action builder)
		{
			s_BuildDepth++;
			try
			{
				builder();
			}
			finally
			{
				s_BuildDepth--;
			}
			if (s_BuildDepth == 0)
			{
				FlushPendingAwake();
			}
		}

		static void ForEachActive(string message)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!mb.m_Destroyed && mb.m_Started && mb.m_Enabled && mb.m_GameObject.activeInHierarchy)
				{
					SendMessage(mb, message);
				}
			}
		}

		static void SendToAll(string message, params object[] args)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!mb.m_Destroyed && mb.m_Awoken && mb.m_GameObject.activeInHierarchy)
				{
					SendMessage(mb, message, args);
				}
			}
		}

		public static void SendApplicationPause(bool paused) { SendToAll("OnApplicationPause", paused); }

		internal static void Quit()
		{
			// Unity shuts the player down after a quit, but here only the flag is set: Run stops
			// looping, while Step still works if called.
			SendToAll("OnApplicationQuit");
			PlayerPrefs.Save();
			QuitRequested = true;
		}

		// ---- registries ----

		public static void RegisterScene(string name, Action builder)
		{
			if (!s_Scenes.ContainsKey(name))
			{
				s_SceneOrder.Add(name);
			}
			s_Scenes[name] = builder;
		}

		public static void RegisterResource(string path, Object asset) { s_Resources[path] = asset; }

		/// <summary>
		/// The assets of the bundle whose file is named name (without its extension), as building it would have put them.
		/// </summary>
		public static void RegisterBundle(string name, params Object[] assets) { s_Bundles[name] = assets; }

		internal static Object[] BundleAssets(string name)
		{
			Object[] assets;
			return s_Bundles.TryGetValue(name, out assets) ? assets : new Object[0];
		}

		internal static Object LoadResource(string path, Type type)
		{
			Object asset;
			if (s_Resources.TryGetValue(path, out asset) && (object)asset != null && type.IsInstanceOfType(asset))
			{
				return asset;
			}
			return null;
		}

		internal static void RegisterGameObject(GameObject go) { s_Objects.Add(go); }
		internal static void RegisterBehaviour(MonoBehaviour mb) { s_Behaviours.Add(mb); }
		internal static void RegisterScriptableObject(ScriptableObject so) { s_ScriptableObjects.Add(so); }

		internal static List<GameObject> HierarchyOrder()
		{
			List<GameObject> result = new List<GameObject>();
			foreach (GameObject go in s_Objects)
			{
				if ((object)go.m_Transform.m_Parent == null)
				{
					AddTree(go.m_Transform, result);
				}
			}
			return result;
		}

		static void AddTree(Transform t, List<GameObject> result)
		{
			result.Add(t.m_GameObject);
			foreach (Transform child in t.m_Children)
			{
				AddTree(child, result);
			}
		}

		internal static Object FindObjectOfType(Type type)
		{
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				foreach (ScriptableObject so in s_ScriptableObjects)
				{
					if (type.IsInstanceOfType(so))
					{
						return so;
					}
				}
				return null;
			}
			foreach (GameObject go in HierarchyOrder())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					return go;
				}
				Component c = go.GetComponent(type);
				if ((object)c != null)
				{
					return c;
				}
			}
			return null;
		}

		// ---- scenes ----

		internal static void LoadLevel(string name)
		{
			if (!s_Scenes.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (s_InFrame)
			{
				s_PendingLevel = name;
			}
			else
			{
				DoLoadLevel(name);
			}
		}

		internal static AsyncOperation LoadLevelAsync(string name)
		{
			if (!s_Scenes.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			AsyncOperation op = new AsyncOperation();
			op.m_Level = name;
			s_PendingLoads.Add(op);
			return op;
		}

		static void UpdatePendingLoads()
		{
			if (s_PendingLoads.Count == 0)
			{
				return;
			}
			AsyncOperation op = s_PendingLoads[0];
			if (op.m_Progress >= 0.9f && op.allowSceneActivation)
			{
				s_PendingLoads.RemoveAt(0);
				DoLoadLevel(op.m_Level);
				op.m_Progress = 1f;
				op.m_IsDone = true;
			}
			else
			{
				// Unity loads in the background for as long as the data takes, but here only the
				// oldest pending load moves, by 0.3 a frame. From 0 it reaches 0.9 after three
				// steps and is activated on the next step, if allowSceneActivation is set.
				op.m_Progress = Math.Min(0.9f, op.m_Progress + 0.3f);
			}
		}

		// The scene's root objects go last-created first, so a scene's later objects still find the earlier ones (its Options).
		static void DoLoadLevel(string name)
		{
			GameObject[] roots = s_Objects.ToArray();
			Array.Reverse(roots);
			foreach (GameObject go in roots)
			{
				if (!go.m_Destroyed && (object)go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad && ((int)go.hideFlags & 16) == 0)
				{
					DestroyNow(go);
				}
			}
			Application.s_LoadedLevelName = name;
			Time.LevelLoaded();
			Build(s_Scenes[name]);
			// The index sent is the scene's place in registration order, standing in for Unity's
			// build-settings index.
			SendToAll("OnLevelWasLoaded", s_SceneOrder.IndexOf(name));
		}

		// ---- lifecycle ----

		internal static void Activate(GameObject go)
		{
			List<Component> components = new List<Component>();
			CollectActive(go.m_Transform, components);
			foreach (Component c in components)
			{
				if (!c.m_Destroyed && c.m_GameObject.activeInHierarchy)
				{
					ComponentActivated(c);
				}
			}
		}

		internal static void Deactivate(GameObject go)
		{
			List<Component> components = new List<Component>();
			CollectActive(go.m_Transform, components);
			foreach (Component c in components)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.m_Destroyed)
				{
					continue;
				}
				if (mb.m_Awoken && mb.m_Enabled)
				{
					SendMessage(mb, "OnDisable");
				}
				StopCoroutines(mb, co => true);
			}
		}

		// The components of t's object and of its descendants whose own activeSelf is set (t's own flag is not looked at).
		static void CollectActive(Transform t, List<Component> result)
		{
			result.AddRange(t.m_GameObject.m_Components);
			foreach (Transform child in t.m_Children)
			{
				if (child.m_GameObject.m_ActiveSelf)
				{
					CollectActive(child, result);
				}
			}
		}

		internal static void ComponentActivated(Component component)
		{
			MonoBehaviour mb = component as MonoBehaviour;
			if ((object)mb == null || mb.m_Destroyed)
			{
				return;
			}
			if (!mb.m_Awoken)
			{
				if (s_BuildDepth > 0)
				{
					s_PendingAwake.Add(mb);
					return;
				}
				mb.m_Awoken = true;
				SendMessage(mb, "Awake");
				if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy)
				{
					return;
				}
			}
			if (mb.m_Enabled)
			{
				SendMessage(mb, "OnEnable");
				QueueStart(mb);
			}
		}

		internal static void EnabledChanged(Behaviour behaviour)
		{
			MonoBehaviour mb = behaviour as MonoBehaviour;
			if ((object)mb == null || mb.m_Destroyed || !mb.m_Awoken || (object)mb.m_GameObject == null || !mb.m_GameObject.activeInHierarchy)
			{
				return;
			}
			if (mb.m_Enabled)
			{
				SendMessage(mb, "OnEnable");
				QueueStart(mb);
			}
			else
			{
				SendMessage(mb, "OnDisable");
			}
		}

		static void QueueStart(MonoBehaviour mb)
		{
			if (!mb.m_Started && !mb.m_StartQueued)
			{
				mb.m_StartQueued = true;
				s_PendingStart.Add(mb);
			}
		}

		static void FlushPendingAwake()
		{
			while (s_PendingAwake.Count > 0)
			{
				MonoBehaviour[] pending = s_PendingAwake.ToArray();
				s_PendingAwake.Clear();
				foreach (MonoBehaviour mb in pending)
				{
					if (!mb.m_Destroyed && !mb.m_Awoken && mb.m_GameObject.activeInHierarchy)
					{
						ComponentActivated(mb);
					}
				}
			}
		}

		static void RunPendingStarts()
		{
			for (int i = 0; i < s_PendingStart.Count; i++)
			{
				MonoBehaviour mb = s_PendingStart[i];
				mb.m_StartQueued = false;
				if (mb.m_Destroyed || mb.m_Started || !mb.m_Enabled || !mb.m_GameObject.activeInHierarchy)
				{
					continue;
				}
				mb.m_Started = true;
				SendMessage(mb, "Start");
			}
			s_PendingStart.Clear();
		}

		// ---- destroy ----

		internal static void QueueDestroy(Object obj, float delay)
		{
			if ((object)obj != null && !obj.m_Destroyed)
			{
				s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
			}
		}

		static void ProcessDestroyQueue()
		{
			for (int pass = 0; pass < 8; pass++)
			{
				List<Object> due = new List<Object>();
				for (int i = s_DestroyQueue.Count - 1; i >= 0; i--)
				{
					if (s_DestroyQueue[i].Value <= Time.time)
					{
						due.Insert(0, s_DestroyQueue[i].Key);
						s_DestroyQueue.RemoveAt(i);
					}
				}
				if (due.Count == 0)
				{
					return;
				}
				foreach (Object obj in due)
				{
					DestroyNow(obj);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.m_Destroyed)
			{
				return;
			}
			if (obj is GameObject)
			{
				GameObject go = (GameObject)obj;
				if (go.activeInHierarchy)
				{
					Deactivate(go);
				}
				DestroyTree(go);
				Transform parent = go.m_Transform.m_Parent;
				if ((object)parent != null)
				{
					parent.m_Children.Remove(go.m_Transform);
				}
			}
			else if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			}
			else if (obj is Component)
			{
				Component c = (Component)obj;
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null && mb.m_Awoken && mb.m_Enabled && mb.m_GameObject.activeInHierarchy)
				{
					SendMessage(mb, "OnDisable");
				}
				FinishComponent(c);
				c.m_GameObject.m_Components.Remove(c);
			}
			else
			{
				if (obj is ScriptableObject)
				{
					SendMessage(obj, "OnDisable");
					SendMessage(obj, "OnDestroy");
					s_ScriptableObjects.Remove((ScriptableObject)obj);
				}
				obj.m_Destroyed = true;
			}
		}

		// The whole tree gets OnDestroy before any of it counts as destroyed, so a child's OnDestroy still finds its parents.
		static void DestroyTree(GameObject go)
		{
			SendDestroy(go);
			MarkDestroyed(go);
		}

		static void SendDestroy(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				StopBehaviour(c);
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
			{
				SendDestroy(child.m_GameObject);
			}
		}

		static void MarkDestroyed(GameObject go)
		{
			foreach (Component c in go.m_Components)
			{
				c.m_Destroyed = true;
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
			{
				MarkDestroyed(child.m_GameObject);
			}
			go.m_Destroyed = true;
			s_Objects.Remove(go);
			if (ReferenceEquals(go, s_MouseDownObject))
			{
				s_MouseDownObject = null;
			}
		}

		static void FinishComponent(Component c)
		{
			StopBehaviour(c);
			c.m_Destroyed = true;
		}

		// A behaviour's coroutines and Invokes stop and it gets OnDestroy (once it has woken).
		static void StopBehaviour(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (c.m_Destroyed || (object)mb == null)
			{
				return;
			}
			StopCoroutines(mb, co => true);
			CancelInvokes(mb, null);
			if (mb.m_Awoken)
			{
				SendMessage(mb, "OnDestroy");
			}
			s_Behaviours.Remove(mb);
		}

		// ---- messages ----

		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			(Type, string, int) key = (type, name, argCount);
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found))
			{
				return found;
			}
			for (Type t = type; t != null && !Object.IsCoreType(t); t = t.BaseType)
			{
				MethodInfo first = null;
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition)
					{
						continue;
					}
					int count = m.GetParameters().Length;
					if (count == argCount)
					{
						first = m;
						break;
					}
					if (first == null || count == 0)
					{
						first = m;
					}
				}
				if (first != null)
				{
					found = first;
					break;
				}
			}
			s_Methods[key] = found;
			return found;
		}

		// A message by name on the most-derived declaration, any access level; an IEnumerator result runs as a coroutine.
		internal static void SendMessage(object target, string name, params object[] args)
		{
			MethodInfo method = FindMethod(target.GetType(), name, args.Length);
			if (method == null)
			{
				return;
			}
			object result = Call(target, method, args);
			if (result is IEnumerator && target is MonoBehaviour)
			{
				StartCoroutine((MonoBehaviour)target, (IEnumerator)result, null);
			}
		}

		internal static object CallByName(MonoBehaviour target, string name, object[] args)
		{
			MethodInfo method = FindMethod(target.GetType(), name, args.Length);
			if (method == null)
			{
				Debug.LogError("Trying to call method: " + target.GetType().Name + "." + name + " couldn't be called.");
				return null;
			}
			return Call(target, method, args);
		}

		static object Call(object target, MethodInfo method, object[] args)
		{
			ParameterInfo[] parameters = method.GetParameters();
			object[] actual = new object[parameters.Length];
			for (int i = 0; i < actual.Length; i++)
			{
				actual[i] = i < args.Length ? args[i] : (parameters[i].HasDefaultValue ? parameters[i].DefaultValue : (parameters[i].ParameterType.IsValueType ? Activator.CreateInstance(parameters[i].ParameterType) : null));
			}
			try
			{
				return method.Invoke(target, actual);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				Debug.LogError("Coroutine couldn't be started: the routine is null (" + owner.GetType().Name + "." + methodName + ")");
				return null;
			}
			if (owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.m_Owner = owner;
			c.m_MethodName = methodName;
			c.m_Stack.Add(routine);
			s_Coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			while (!c.m_Done)
			{
				IEnumerator top = c.m_Stack[c.m_Stack.Count - 1];
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(c);
					return;
				}
				if (c.m_Done)
				{
					return;
				}
				if (!moved)
				{
					c.m_Stack.RemoveAt(c.m_Stack.Count - 1);
					if (c.m_Stack.Count == 0)
					{
						Finish(c);
						return;
					}
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator)
				{
					c.m_Stack.Add((IEnumerator)yielded);
					continue;
				}
				c.m_Wait = yielded;
				c.m_ReadyFrame = Time.frameCount + 1;
				if (yielded is WaitForSeconds)
				{
					c.m_ReadyTime = Time.time + ((WaitForSeconds)yielded).m_Seconds;
				}
				else if (yielded is WaitForEndOfFrame && s_InFrame && !s_InEndOfFrame)
				{
					c.m_ReadyFrame = Time.frameCount;
				}
				return;
			}
		}

		// A routine that ends resumes the routines that wait for it at once.
		static void Finish(Coroutine c)
		{
			c.m_Done = true;
			c.m_Stack.Clear();
			foreach (Coroutine waiting in s_Coroutines.ToArray())
			{
				if (!waiting.m_Done && ReferenceEquals(waiting.m_Wait, c))
				{
					waiting.m_Wait = null;
					Advance(waiting);
				}
			}
		}

		static bool IsReady(Coroutine c)
		{
			object wait = c.m_Wait;
			if (wait is WaitForEndOfFrame)
			{
				return false;
			}
			if (wait is WaitForSeconds)
			{
				return Time.time >= c.m_ReadyTime && Time.frameCount >= c.m_ReadyFrame;
			}
			if (wait is Coroutine)
			{
				return ((Coroutine)wait).m_Done;
			}
			if (wait is AsyncOperation)
			{
				return ((AsyncOperation)wait).isDone;
			}
			if (wait is WWW)
			{
				return ((WWW)wait).isDone;
			}
			// Any other yielded value resumes after Update on the next frame, including a
			// WaitForFixedUpdate, which Unity resumes after the next FixedUpdate.
			return Time.frameCount >= c.m_ReadyFrame;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (!c.m_Done && ReferenceEquals(c.m_Owner, owner) && match(c))
				{
					c.m_Done = true;
					c.m_Stack.Clear();
				}
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string name, float time, float repeat)
		{
			InvokeEntry entry = new InvokeEntry();
			entry.Owner = owner;
			entry.Name = name;
			entry.Time = Time.time + time;
			entry.Repeat = repeat;
			s_Invokes.Add(entry);
		}

		internal static void CancelInvokes(MonoBehaviour owner, string name)
		{
			s_Invokes.RemoveAll(e => ReferenceEquals(e.Owner, owner) && (name == null || e.Name == name));
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (!s_Invokes.Contains(e) || Time.time < e.Time)
				{
					continue;
				}
				if (e.Owner.m_Destroyed)
				{
					s_Invokes.Remove(e);
					continue;
				}
				if (e.Repeat >= 0f)
				{
					e.Time += e.Repeat;
				}
				else
				{
					s_Invokes.Remove(e);
				}
				CallByName(e.Owner, e.Name, new object[0]);
			}
		}

		// ---- input ----

		public static void MouseMove(Vector3 position) { s_InputQueue.Add(() => Input.s_MousePosition = position); }

		public static void MouseDown(Vector3 position) { MouseDown(position, 0); }

		public static void MouseDown(Vector3 position, int button)
		{
			s_InputQueue.Add(() =>
			{
				Input.s_MousePosition = position;
				Input.s_MouseHeld[button] = true;
				Input.s_MouseDown[button] = true;
			});
		}

		public static void MouseUp(Vector3 position) { MouseUp(position, 0); }

		public static void MouseUp(Vector3 position, int button)
		{
			s_InputQueue.Add(() =>
			{
				Input.s_MousePosition = position;
				Input.s_MouseHeld[button] = false;
				Input.s_MouseUp[button] = true;
			});
		}

		public static void KeyDown(KeyCode key)
		{
			s_InputQueue.Add(() =>
			{
				Input.s_Keys.Add(key);
				Input.s_KeysDown.Add(key);
			});
		}

		public static void KeyUp(KeyCode key)
		{
			s_InputQueue.Add(() =>
			{
				Input.s_Keys.Remove(key);
				Input.s_KeysUp.Add(key);
			});
		}

		public static void Touches(params Touch[] touches) { s_InputQueue.Add(() => Input.s_Touches = (Touch[])touches.Clone()); }

		public static void SetAxis(string axis, float value) { Input.s_Axes[axis] = value; }

		/// <summary>The names Input.GetJoystickNames returns (a connected gamepad has a non-empty name).</summary>
		public static void JoystickNames(params string[] names) { Input.s_JoystickNames = (string[])names.Clone(); }

		static void ApplyInput()
		{
			Input.NewFrame();
			Action[] queued = s_InputQueue.ToArray();
			s_InputQueue.Clear();
			foreach (Action a in queued)
			{
				a();
			}
		}

		// OnMouseDown/OnMouseUp/OnMouseUpAsButton go to the nearest enabled collider under the mouse, seen from Camera.main
		// (as in the engine, to disabled scripts too: only Start/Update/OnEnable-style messages heed enabled).
		static void PickMouse()
		{
			// Only the left button is followed. OnMouseEnter, OnMouseOver, OnMouseExit and
			// OnMouseDrag, which Unity also sends, are never sent here.
			if (Input.GetMouseButtonDown(0))
			{
				s_MouseDownObject = PickObject();
				if ((object)s_MouseDownObject != null)
				{
					SendToObject(s_MouseDownObject, "OnMouseDown");
				}
			}
			if (Input.GetMouseButtonUp(0))
			{
				GameObject down = s_MouseDownObject;
				s_MouseDownObject = null;
				if ((object)down != null && !down.m_Destroyed)
				{
					SendToObject(down, "OnMouseUp");
					if (ReferenceEquals(PickObject(), down))
					{
						SendToObject(down, "OnMouseUpAsButton");
					}
				}
			}
		}

		static GameObject PickObject()
		{
			Camera camera = Camera.main;
			if ((object)camera == null || camera.m_Destroyed)
			{
				return null;
			}
			Ray ray = camera.ScreenPointToRay(Input.mousePosition);
			GameObject best = null;
			float bestDistance = float.PositiveInfinity;
			foreach (RaycastHit hit in Physics.RaycastAll(ray, float.PositiveInfinity))
			{
				Collider collider = hit.collider;
				if ((object)collider == null || collider.m_Destroyed || !collider.enabled || !collider.gameObject.activeInHierarchy)
				{
					continue;
				}
				if (hit.distance < bestDistance)
				{
					bestDistance = hit.distance;
					best = collider.gameObject;
				}
			}
			return best;
		}

		static void SendToObject(GameObject go, string message)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null && !mb.m_Destroyed && mb.m_Awoken)
				{
					SendMessage(mb, message);
				}
			}
		}

		// ---- log ----

		internal static void AddLog(string line, bool error)
		{
			if (error)
			{
				ErrorCount++;
				Console.Error.WriteLine(line);
			}
			else
			{
				Console.WriteLine(line);
			}
			Logs.Add(line);
			if (Logged != null)
			{
				Logged(line);
			}
		}

		// ---- reset ----

		/// <summary>Clears all static state: scene objects (OnDestroy is sent), coroutines, Invokes, PlayerPrefs (memory and file), time, input, scene and resource registries, log, settings.</summary>
		public static void Reset()
		{
			s_BuildDepth = 0;
			GameObject[] roots = s_Objects.ToArray();
			Array.Reverse(roots);
			foreach (GameObject go in roots)
			{
				if ((object)go.m_Transform.m_Parent == null)
				{
					DestroyNow(go);
				}
			}
			foreach (GameObject go in s_Objects.ToArray())
			{
				DestroyNow(go);
			}
			foreach (ScriptableObject so in s_ScriptableObjects.ToArray())
			{
				DestroyNow(so);
			}
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_ScriptableObjects.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_DestroyQueue.Clear();
			s_PendingStart.Clear();
			s_PendingAwake.Clear();
			s_PendingLoads.Clear();
			s_Scenes.Clear();
			s_SceneOrder.Clear();
			s_Resources.Clear();
			s_Bundles.Clear();
			s_InputQueue.Clear();
			s_InFrame = false;
			s_InEndOfFrame = false;
			s_PendingLevel = null;
			s_MouseDownObject = null;
			PlayerPrefs.Clear();
			Application.Defaults();
			PlayerPrefs.Clear();
			Time.Defaults();
			Input.Defaults();
			Screen.Defaults();
			SystemInfo.Defaults();
			QualitySettings.Defaults();
			Shader.Defaults();
			RenderTexture.Defaults();
			GUI.Defaults();
			WWW.Defaults();
			Caching.Defaults();
			Logs.Clear();
			ErrorCount = 0;
			QuitRequested = false;
		}
	}
}
