using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every GUI element. An element is initialized once by its frontend (children before parents),
/// is visible while its GameObject is active in the hierarchy (OnVisible/OnHidden follow that), is updated
/// each frame while visible and gets the input events that the frontend dispatches to it.
/// </summary>
public abstract class GuiBehaviour : MonoBehaviour, IGuiEventListener
{
	[SerializeField, Range(0f, 1f)] private float m_FadeAlpha = 1f;

	[System.NonSerialized] private bool m_Initialized;
	[System.NonSerialized] private bool m_Shown;

	/// <summary>
	/// The element's place on the canvas; an element placed without one gets a zero rect.
	/// </summary>
	public GuiTransform GuiTransform
	{
		get
		{
			GuiTransform guiTransform = GetComponent<GuiTransform>();

			if (guiTransform == null)
			{
				guiTransform = gameObject.AddComponent<GuiTransform>();
			}

			return guiTransform;
		}
	}

	/// <summary>
	/// Hiding an element hides everything under it: it is neither updated nor hit by input.
	/// </summary>
	public bool IsVisible
	{
		get { return gameObject.activeSelf; }
		set { gameObject.SetActive(value); }
	}

	public string Name
	{
		get { return gameObject.name; }
		set { gameObject.name = value; }
	}

	/// <summary>
	/// The nearest widget above this element.
	/// </summary>
	public GuiWidget Parent
	{
		get
		{
			for (Transform it = transform.parent; it != null; it = it.parent)
			{
				GuiWidget widget = it.GetComponent<GuiWidget>();

				if (widget != null)
				{
					return widget;
				}
			}

			return null;
		}
	}

	/// <summary>
	/// Opacity of the element, multiplied into its colour.
	/// </summary>
	public float FadeAlpha
	{
		get { return m_FadeAlpha; }
		set { m_FadeAlpha = Mathf.Clamp01(value); }
	}

	public GuiAnimation[] Animations
	{
		get { return GetComponents<GuiAnimation>(); }
	}

	internal bool IsInitialized_Internal
	{
		get { return m_Initialized; }
	}

	// CHILDREN --------------------------------------------------------------------------------------------------------

	/// <summary>
	/// The element at a '/'-joined path of GameObject names below this one (a leading '/' is allowed). The
	/// first name may also be any descendant's. A missing element is null, and is reported when required.
	/// </summary>
	public T GetChild<T>(string path, bool required = true) where T : GuiBehaviour
	{
		Transform child = FindChild(path);
		T result = child != null ? child.GetComponent<T>() : null;

		if (result == null && required)
		{
			Debug.LogWarning(string.Format("{0}: no {1} at '{2}'", name, typeof(T).Name, path));
		}

		return result;
	}

	/// <summary>
	/// The first descendant of the given type, nearest first.
	/// </summary>
	public T GetChild<T>(bool required = true) where T : GuiBehaviour
	{
		Queue<Transform> queue = new Queue<Transform>();

		EnqueueChildren(queue, transform);

		while (queue.Count > 0)
		{
			Transform it = queue.Dequeue();
			T result = it.GetComponent<T>();

			if (result != null)
			{
				return result;
			}

			EnqueueChildren(queue, it);
		}

		if (required)
		{
			Debug.LogWarning(string.Format("{0}: no {1} below", name, typeof(T).Name));
		}

		return null;
	}

	public GuiBehaviour GetChild(string path, bool required)
	{
		return GetChild<GuiBehaviour>(path, required);
	}

	/// <summary>
	/// The elements of the given type on the direct children, or on all descendants when recursive.
	/// </summary>
	public T[] GetChildren<T>(bool recursive) where T : GuiBehaviour
	{
		List<T> result = new List<T>();

		CollectChildren(transform, recursive, result);

		return result.ToArray();
	}

	// CLONING ---------------------------------------------------------------------------------------------------------

	/// <summary>
	/// A copy of this element's GameObject placed beside it (same parent), initialized and ready to use.
	/// </summary>
	public GuiBehaviour Instantiate()
	{
		GameObject clone = (GameObject)Object.Instantiate(gameObject);

		clone.transform.SetParent(transform.parent, false);

		GuiBehaviour[] behaviours = clone.GetComponentsInChildren<GuiBehaviour>(true);

		InitializeAll_Internal(behaviours);

		foreach (GuiBehaviour behaviour in behaviours)
		{
			behaviour.Show_Internal();
		}

		return (GuiBehaviour)clone.GetComponent(GetType());
	}

	public void DestroyImmediate()
	{
		Object.DestroyImmediate(gameObject);
	}

	// OVERRIDABLES ----------------------------------------------------------------------------------------------------

	protected virtual void OnInitialize()
	{
	}

	protected virtual void OnDeinitialize()
	{
	}

	protected virtual void OnVisible()
	{
	}

	protected virtual void OnHidden()
	{
	}

	protected virtual void OnUpdate()
	{
	}

	protected virtual void OnHandleEvent()
	{
	}

	/// <summary>
	/// The last call an element gets, after OnDeinitialize: drop what others hold of it.
	/// </summary>
	protected virtual void OnFinalCleanup()
	{
	}

	/// <summary>
	/// Asks the element (and its descendants when recursive) to bring its look up to date with its state.
	/// </summary>
	protected void SetHasChanged(bool recursive, bool visual)
	{
		if (visual && m_Initialized)
		{
			OnRefresh_Internal();
		}

		if (recursive)
		{
			foreach (GuiBehaviour child in GetChildren<GuiBehaviour>(true))
			{
				child.SetHasChanged(false, visual);
			}
		}
	}

	/// <summary>
	/// Brings the element's look (state children, label) up to date.
	/// </summary>
	internal virtual void OnRefresh_Internal()
	{
	}

	void IGuiEventListener.HandleEvent()
	{
		HandleEvent_Internal();
	}

	// INTERNAL --------------------------------------------------------------------------------------------------------

	/// <summary>
	/// Initializes the elements children first: the given array holds parents before children.
	/// </summary>
	internal static void InitializeAll_Internal(GuiBehaviour[] behaviours)
	{
		for (int i = behaviours.Length - 1; i >= 0; --i)
		{
			behaviours[i].Initialize_Internal();
		}
	}

	internal void Initialize_Internal()
	{
		if (m_Initialized)
		{
			return;
		}

		m_Initialized = true;

		OnInitialize();
	}

	internal void HandleEvent_Internal()
	{
		if (m_Initialized)
		{
			OnHandleEvent();
		}
	}

	/// <summary>
	/// Updates the visible elements of a GameObject and of everything below it.
	/// </summary>
	internal static void UpdateTree_Internal(Transform root)
	{
		if (root == null || !root.gameObject.activeSelf)
		{
			return;
		}

		foreach (GuiBehaviour behaviour in root.GetComponents<GuiBehaviour>())
		{
			if (behaviour.m_Shown)
			{
				behaviour.OnUpdate();
			}
		}

		for (int i = 0; i < root.childCount; ++i)
		{
			UpdateTree_Internal(root.GetChild(i));
		}
	}

	internal void Show_Internal()
	{
		if (!m_Initialized || m_Shown || !gameObject.activeInHierarchy)
		{
			return;
		}

		m_Shown = true;

		OnVisible();

		foreach (GuiAnimation animation in Animations)
		{
			animation.Play_Internal();
		}
	}

	private void Hide_Internal()
	{
		if (!m_Shown)
		{
			return;
		}

		m_Shown = false;

		foreach (GuiAnimation animation in Animations)
		{
			animation.Stop();
		}

		OnHidden();
	}

	protected void OnEnable()
	{
		Show_Internal();
	}

	protected void OnDisable()
	{
		Hide_Internal();
	}

	protected void OnDestroy()
	{
		if (!m_Initialized)
		{
			return;
		}

		Hide_Internal();

		m_Initialized = false;

		OnDeinitialize();
		OnFinalCleanup();
	}

	private Transform FindChild(string path)
	{
		string[] names = path.TrimStart('/').Split('/');
		Transform current = FindDescendant(transform, names[0]);

		for (int i = 1; i < names.Length && current != null; ++i)
		{
			current = FindDirectChild(current, names[i]);
		}

		return current;
	}

	private static Transform FindDirectChild(Transform parent, string childName)
	{
		for (int i = 0; i < parent.childCount; ++i)
		{
			Transform child = parent.GetChild(i);

			if (child.name == childName)
			{
				return child;
			}
		}

		return null;
	}

	/// <summary>
	/// The nearest descendant with the given name: direct children first, then their children.
	/// </summary>
	private static Transform FindDescendant(Transform root, string childName)
	{
		Queue<Transform> queue = new Queue<Transform>();

		EnqueueChildren(queue, root);

		while (queue.Count > 0)
		{
			Transform it = queue.Dequeue();

			if (it.name == childName)
			{
				return it;
			}

			EnqueueChildren(queue, it);
		}

		return null;
	}

	private static void EnqueueChildren(Queue<Transform> queue, Transform parent)
	{
		for (int i = 0; i < parent.childCount; ++i)
		{
			queue.Enqueue(parent.GetChild(i));
		}
	}

	private static void CollectChildren<T>(Transform parent, bool recursive, List<T> result) where T : GuiBehaviour
	{
		for (int i = 0; i < parent.childCount; ++i)
		{
			Transform child = parent.GetChild(i);

			result.AddRange(child.GetComponents<T>());

			if (recursive)
			{
				CollectChildren(child, true, result);
			}
		}
	}
}
