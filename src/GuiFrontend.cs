using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the GUI of a scene. Its views are its child GameObjects carrying a GuiView; at start it initializes
/// them all and hides them, then keeps a stack of the views shown: a pushed view goes on top, and an opaque
/// one hides the views below it (those its subclass lets be hidden). A push or pop changes the stack at once
/// (OnOpen, OnClosed, OnViewPushed and OnViewPopped run in it), but the views are shown or hidden, and then
/// the new top view is activated, only in the frontend's next update or late in the frame: the caller's own
/// statements after the push or pop come first. It updates the shown views each frame and dispatches input
/// to them: a touch goes to the deepest control under it, then up through the control's parents and on to
/// the views below as their opacity allows; the back key goes to the top view.
/// A view kept shown under an opaque one (an overlay, such as the tutorial) lies over it: its controls
/// are hit first.
/// </summary>
public abstract class GuiFrontend : MonoBehaviour
{
	private const int MAX_TOUCHES = 10;

	/// <summary>
	/// Feeds the input manager's events to the frontend. It comes before every other controller, and a
	/// touch the GUI used goes no further.
	/// </summary>
	private sealed class InputHandler : InputController
	{
		private readonly GuiFrontend m_Owner;

		public InputHandler(GuiFrontend owner)
			: base()
		{
			m_Owner = owner;
			Priority = -1;
		}

		protected override void OnActivate()
		{
		}

		protected override void OnDeactivate()
		{
		}

		protected override bool OnProcess(ref IInputEvent evt)
		{
			return m_Owner.ProcessInput(evt);
		}
	}

	private readonly GuiCanvas m_Canvas = new GuiCanvas();
	private readonly List<GuiView> m_Views = new List<GuiView>();
	private readonly List<GuiView> m_Stack = new List<GuiView>();
	private readonly bool[] m_TouchDown = new bool[MAX_TOUCHES];
	private readonly GuiControl[] m_TouchOwners = new GuiControl[MAX_TOUCHES];
	private readonly GuiBehaviour[] m_TouchTargets = new GuiBehaviour[MAX_TOUCHES];
	private readonly List<GuiControl> m_PendingCancels = new List<GuiControl>();
	private GuiControl m_Focus;
	private InputHandler m_Input;
	private bool m_Initialized;
	private bool m_Shown;
	private bool m_StackChanged;

	internal static bool IsQuitting_Internal
	{
		get;
		private set;
	}

	public GuiCanvas Canvas
	{
		get { return m_Canvas; }
	}

	public GuiView TopView
	{
		get { return m_Stack.Count > 0 ? m_Stack[m_Stack.Count - 1] : null; }
	}

	// VIEW STACK ------------------------------------------------------------------------------------------------------

	public T PushView<T>() where T : GuiView
	{
		return PushView(GetView<T>(true)) as T;
	}

	public GuiView PushView(string viewName)
	{
		GuiView view = FindView(viewName);

		if (view == null)
		{
			Debug.LogWarning(string.Format("{0}: no view '{1}'", name, viewName));
		}

		return PushView(view);
	}

	/// <summary>
	/// Puts the view on top of the stack and opens it; it is activated and shown later (see ApplyStack). A
	/// view already stacked stays where it is. Null when OnAllowPushView refuses it.
	/// </summary>
	public GuiView PushView(GuiView view)
	{
		if (view == null)
		{
			return null;
		}

		if (m_Stack.Contains(view))
		{
			return view;
		}

		if (!OnAllowPushView(view))
		{
			return null;
		}

		GuiView previous = TopView;

		if (previous != null)
		{
			previous.Deactivate_Internal();
		}

		m_Stack.Add(view);
		m_StackChanged = true;

		view.Open_Internal();

		OnViewPushed(view);

		return view;
	}

	/// <summary>
	/// Pops the topmost stacked view of the type, unless OnAllowPopView refuses it.
	/// </summary>
	public void PopView<T>() where T : GuiView
	{
		for (int i = m_Stack.Count - 1; i >= 0; --i)
		{
			if (m_Stack[i] is T)
			{
				PopView(m_Stack[i], false);
				return;
			}
		}
	}

	/// <summary>
	/// Pops every view from the top down; without force, the views OnAllowPopView refuses stay.
	/// </summary>
	public void PopAllViews(bool force)
	{
		foreach (GuiView view in Snapshot(0))
		{
			PopView(view, force);
		}
	}

	public void PopViewsUntil(string viewName, bool force)
	{
		PopViewsUntil(FindView(viewName), force);
	}

	public void PopViewsUntil<T>(bool force) where T : GuiView
	{
		PopViewsUntil(GetView<T>(true), force);
	}

	/// <summary>
	/// Pops the views above the given one, which stays; nothing happens when it is not stacked.
	/// </summary>
	public void PopViewsUntil(GuiView view, bool force)
	{
		int index = m_Stack.IndexOf(view);

		if (index < 0)
		{
			return;
		}

		foreach (GuiView it in Snapshot(index + 1))
		{
			PopView(it, force);
		}
	}

	/// <summary>
	/// A view of this frontend, stacked or not: of exactly the type, or, when inherited, of it or a type
	/// derived from it.
	/// </summary>
	public T GetView<T>(bool inherited = false) where T : GuiView
	{
		foreach (GuiView view in m_Views)
		{
			if (view.GetType() == typeof(T))
			{
				return (T)view;
			}
		}

		if (inherited)
		{
			foreach (GuiView view in m_Views)
			{
				if (view is T)
				{
					return (T)view;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Whether a view of the type (or, when inherited, of a derived type) is stacked.
	/// </summary>
	public bool Contains<T>(bool inherited) where T : GuiView
	{
		foreach (GuiView view in m_Stack)
		{
			if (view.GetType() == typeof(T) || (inherited && view is T))
			{
				return true;
			}
		}

		return false;
	}

	public bool Contains(string viewName)
	{
		foreach (GuiView view in m_Stack)
		{
			if (view.name == viewName)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Pops the view: its OnDeactivated, OnHidden and OnClosed run, the view below becomes the top, and
	/// OnViewPopped follows; the new top is activated later (see ApplyStack). Without force OnAllowPopView
	/// may refuse it.
	/// </summary>
	internal bool PopView(GuiView view, bool force)
	{
		int index = m_Stack.IndexOf(view);

		if (index < 0)
		{
			return false;
		}

		if (!force && !OnAllowPopView(view))
		{
			return false;
		}

		view.Deactivate_Internal();

		m_Stack.RemoveAt(index);
		m_StackChanged = true;

		view.gameObject.SetActive(false);
		view.Close_Internal();

		OnViewPopped(view);

		return true;
	}

	// OVERRIDABLES ----------------------------------------------------------------------------------------------------

	protected virtual void OnInitialize()
	{
	}

	protected virtual void OnDeinitialize()
	{
	}

	protected virtual void OnShow()
	{
	}

	protected virtual void OnHide()
	{
	}

	protected virtual void OnUpdate()
	{
	}

	protected virtual bool OnAllowPushView(GuiView view)
	{
		return true;
	}

	protected virtual bool OnAllowPopView(GuiView view)
	{
		return true;
	}

	protected virtual bool OnAllowHideView(GuiView view)
	{
		return true;
	}

	protected virtual void OnViewPushed(GuiView view)
	{
	}

	protected virtual void OnViewPopped(GuiView view)
	{
	}

	/// <summary>
	/// The volume of the GUI's sounds, played through the frontend's AudioSource.
	/// </summary>
	protected void SetVolume(float volume)
	{
		AudioSource source = GetComponent<AudioSource>();

		if (source != null)
		{
			source.volume = volume;
		}
	}

	// ENGINE MESSAGES -------------------------------------------------------------------------------------------------

	protected void Start()
	{
		Initialize();

		m_Shown = true;

		OnShow();
	}

	protected void OnEnable()
	{
		if (m_Initialized && !m_Shown)
		{
			m_Shown = true;

			OnShow();
		}
	}

	protected void OnDisable()
	{
		if (m_Shown)
		{
			m_Shown = false;

			OnHide();
		}
	}

	protected void OnDestroy()
	{
		if (!m_Initialized)
		{
			return;
		}

		m_Initialized = false;

		// The views still stacked close with the scene, so what they hooked on open is unhooked.
		foreach (GuiView view in Snapshot(0))
		{
			view.Deactivate_Internal();
			view.Close_Internal();
		}

		m_Stack.Clear();

		InputManager.Unregister(m_Input);

		OnDeinitialize();
	}

	protected void OnApplicationQuit()
	{
		IsQuitting_Internal = true;
	}

	protected void Update()
	{
		if (!m_Initialized)
		{
			return;
		}

		m_Canvas.UpdateLayout();

		ApplyStack();

		OnUpdate();

		foreach (GuiView view in Snapshot(0))
		{
			if (view != null && view.gameObject.activeSelf)
			{
				GuiBehaviour.UpdateTree_Internal(view.transform);
			}
		}
	}

	/// <summary>
	/// The stack changes made after the frontend's update (by input, other scripts) take effect once every
	/// script has updated.
	/// </summary>
	protected void LateUpdate()
	{
		if (m_Initialized)
		{
			ApplyStack();
		}
	}

	// INPUT -----------------------------------------------------------------------------------------------------------

	/// <summary>
	/// The frontend's input: its controller hands every event of the input manager here. Touches and keys
	/// are dispatched to the views; true when the GUI used the event.
	/// </summary>
	internal bool ProcessInput(IInputEvent evt)
	{
		if (!m_Initialized || !isActiveAndEnabled)
		{
			return false;
		}

		switch (evt.Kind)
		{
		case E_EventKind.Touch:
			return ProcessTouch((TouchEvent)evt, evt);

		case E_EventKind.Key:
			return ProcessKey((KeyEvent)evt, evt);

		default:
			return false;
		}
	}

	internal void TakeOverTouch_Internal(int touchId, GuiControl control)
	{
		GuiControl previous = m_TouchOwners[touchId];

		m_TouchOwners[touchId] = control;

		if (previous != null && previous != control && !m_PendingCancels.Contains(previous))
		{
			m_PendingCancels.Add(previous);
		}
	}

	private bool ProcessTouch(TouchEvent touch, IInputEvent inputEvent)
	{
		int id = touch.Id;

		if (id < 0 || id >= MAX_TOUCHES)
		{
			return false;
		}

		GuiEvent.Type type;

		switch (touch.Phase)
		{
		case TouchPhase.Began:
			type = GuiEvent.Type.TouchBegin;
			break;

		case TouchPhase.Moved:
			type = GuiEvent.Type.TouchMoved;
			break;

		case TouchPhase.Stationary:
			type = GuiEvent.Type.TouchStationary;
			break;

		case TouchPhase.Ended:
			type = GuiEvent.Type.TouchEnd;
			break;

		default:
			type = GuiEvent.Type.TouchCanceled;
			break;
		}

		Vector2 point = m_Canvas.ScreenToCanvasPoint(touch.Position);

		if (type == GuiEvent.Type.TouchBegin)
		{
			GuiControl hit = HitTest(point);

			m_TouchDown[id] = true;
			m_TouchOwners[id] = hit;
			m_TouchTargets[id] = hit;

			if (hit != null && hit.AllowGainFocus_Internal(hit))
			{
				m_Focus = hit;
			}
		}
		else if (!m_TouchDown[id])
		{
			// A touch that began before the frontend listened is not the GUI's.
			return false;
		}

		GuiEvent evt = new GuiEvent(this, type, inputEvent, id, point, m_TouchTargets[id]);

		Dispatch(evt, m_TouchOwners[id]);

		if (type == GuiEvent.Type.TouchEnd || type == GuiEvent.Type.TouchCanceled)
		{
			m_TouchDown[id] = false;
			m_TouchOwners[id] = null;
			m_TouchTargets[id] = null;
		}

		return evt.Used;
	}

	private bool ProcessKey(KeyEvent key, IInputEvent inputEvent)
	{
		GuiEvent.Type type;

		if (key.State == E_KeyState.Pressed)
		{
			type = GuiEvent.Type.KeyDown;
		}
		else if (key.State == E_KeyState.Released)
		{
			type = GuiEvent.Type.KeyUp;
		}
		else
		{
			return false;
		}

		GuiControl focus = (m_Focus != null && m_Focus.gameObject.activeInHierarchy) ? m_Focus : null;
		GuiEvent evt = new GuiEvent(this, type, inputEvent, -1, Vector2.zero, focus);

		Dispatch(evt, focus);

		if (!evt.Used && key.Code == E_KeyCode.Escape)
		{
			evt.Used = Escape(evt);
		}

		return evt.Used;
	}

	/// <summary>
	/// The back key: the top view's OnEscape first; when it declines, the release of the key closes the
	/// top view (once per press).
	/// </summary>
	private bool Escape(GuiEvent evt)
	{
		GuiView top = TopView;

		if (top == null)
		{
			return false;
		}

		GuiEvent.SetCurrent_Internal(evt);

		if (top.Escape_Internal())
		{
			return true;
		}

		if (evt.EventType == GuiEvent.Type.KeyUp)
		{
			top.Close();
			return true;
		}

		return false;
	}

	/// <summary>
	/// Sends the event through the shown views from the top: in the view of the control that owns it,
	/// from that control up; in the others, to the view itself. It stops where a handler clears Bubbles, an
	/// opaque control or view is passed, or a semi-transparent one once the event is used. A modal view
	/// takes every touch that reaches it. A control of an overlay (a view kept shown under an opaque one)
	/// gets its event before all views.
	/// </summary>
	private void Dispatch(GuiEvent evt, GuiControl owner)
	{
		GuiEvent.SetCurrent_Internal(evt);

		GuiView ownerView = owner != null ? owner.View : null;
		bool overlay = ownerView != null && IsOverlay(ownerView);

		if (!overlay || !DispatchToView(evt, ownerView, owner))
		{
			foreach (GuiView view in Snapshot(0))
			{
				if (view == null || !view.gameObject.activeSelf || (overlay && view == ownerView))
				{
					continue;
				}

				if (DispatchToView(evt, view, view == ownerView ? owner : null))
				{
					break;
				}
			}
		}

		SendPendingCancels(evt);
	}

	/// <summary>
	/// Hands the event to a view (from the owner control up, when it has one); true when it goes no further.
	/// </summary>
	private bool DispatchToView(GuiEvent evt, GuiView view, GuiControl owner)
	{
		if (RunChain(evt, owner != null ? (GuiBehaviour)owner : view, view))
		{
			return true;
		}

		if (view is GuiViewModal && evt.EventType <= GuiEvent.Type.TouchCanceled)
		{
			evt.Used = true;
		}

		return !evt.Bubbles || IsStoppedBy(view, evt);
	}

	/// <summary>
	/// Whether the view is shown under an opaque view, which OnAllowHideView kept from hiding it: such a view
	/// lies over the screens, and its controls are hit first.
	/// </summary>
	private bool IsOverlay(GuiView view)
	{
		for (int i = m_Stack.Count - 1; i >= 0 && m_Stack[i] != view; --i)
		{
			if (m_Stack[i].gameObject.activeSelf && m_Stack[i].InputOpacity == E_InputOpacity.Opaque)
			{
				return view.gameObject.activeSelf && m_Stack.Contains(view);
			}
		}

		return false;
	}

	/// <summary>
	/// Hands the event to the elements from start up to the view; true when a control on the way stopped it.
	/// </summary>
	private bool RunChain(GuiEvent evt, GuiBehaviour start, GuiView view)
	{
		for (Transform it = start.transform; it != null; it = it.parent)
		{
			GuiBehaviour[] behaviours = it.GetComponents<GuiBehaviour>();

			if (it.gameObject.activeInHierarchy)
			{
				foreach (GuiBehaviour behaviour in behaviours)
				{
					behaviour.HandleEvent_Internal();
				}
			}

			if (it == view.transform)
			{
				return false;
			}

			if (!evt.Bubbles)
			{
				return true;
			}

			foreach (GuiBehaviour behaviour in behaviours)
			{
				if (behaviour is GuiControl && IsStoppedBy((GuiControl)behaviour, evt))
				{
					return true;
				}
			}
		}

		return false;
	}

	private static bool IsStoppedBy(GuiWidget widget, GuiEvent evt)
	{
		switch (widget.InputOpacity)
		{
		case E_InputOpacity.Opaque:
			return true;

		case E_InputOpacity.SemiTransparent:
			return evt.Used;

		default:
			return false;
		}
	}

	/// <summary>
	/// A control whose touch another took over is told that the touch is canceled.
	/// </summary>
	private void SendPendingCancels(GuiEvent evt)
	{
		while (m_PendingCancels.Count > 0)
		{
			GuiControl control = m_PendingCancels[0];

			m_PendingCancels.RemoveAt(0);

			if (control == null)
			{
				continue;
			}

			GuiEvent.SetCurrent_Internal(new GuiEvent(null, GuiEvent.Type.TouchCanceled, evt.InputEvent, -1, evt.Point, evt.OriginalTarget));

			control.HandleEvent_Internal();
		}

		GuiEvent.SetCurrent_Internal(evt);
	}

	/// <summary>
	/// The deepest enabled control under the point: in the overlays first, then in the shown views from the
	/// top view down, stopping below an opaque or modal view.
	/// </summary>
	private GuiControl HitTest(Vector2 point)
	{
		foreach (GuiView view in Snapshot(0))
		{
			if (view != null && IsOverlay(view))
			{
				GuiControl hit = HitTest(view.transform, point);

				if (hit != null)
				{
					return hit;
				}
			}
		}

		foreach (GuiView view in Snapshot(0))
		{
			if (view == null || !view.gameObject.activeSelf)
			{
				continue;
			}

			GuiControl hit = HitTest(view.transform, point);

			if (hit != null)
			{
				return hit;
			}

			if (view.InputOpacity == E_InputOpacity.Opaque || view is GuiViewModal)
			{
				break;
			}
		}

		return null;
	}

	private static GuiControl HitTest(Transform root, Vector2 point)
	{
		if (!root.gameObject.activeSelf)
		{
			return null;
		}

		GuiControl control = root.GetComponent<GuiControl>();

		// Later children are drawn over earlier ones, so they are hit first.
		for (int i = root.childCount - 1; i >= 0; --i)
		{
			GuiControl hit = HitTest(root.GetChild(i), point);

			if (hit != null)
			{
				return hit;
			}
		}

		if (control != null && control.IsEnabled && control.IsInitialized_Internal && control.CanHandleEvent_Internal(point))
		{
			return control;
		}

		return null;
	}

	// PRIVATE ---------------------------------------------------------------------------------------------------------

	private void Initialize()
	{
		foreach (GuiView view in GetComponentsInChildren<GuiView>(true))
		{
			if (view.Frontend == this)
			{
				m_Views.Add(view);
			}
		}

		foreach (GuiView view in m_Views)
		{
			GuiBehaviour.InitializeAll_Internal(view.GetComponentsInChildren<GuiBehaviour>(true));
		}

		// Views are shown only while stacked.
		foreach (GuiView view in m_Views)
		{
			view.gameObject.SetActive(false);
		}

		m_Initialized = true;

		m_Canvas.UpdateLayout();

		m_Input = new InputHandler(this);
		InputManager.Register(m_Input);
		m_Input.CaptureInput = true;
		m_Input.Opacity = E_InputOpacity.SemiTransparent;

		OnInitialize();
	}

	/// <summary>
	/// Brings the views up to date with the stack once it changed: those it covers are hidden, and those it
	/// uncovers are shown (their OnVisible), and then the top view is activated. A change a handler makes to the stack
	/// is applied at the next call.
	/// </summary>
	private void ApplyStack()
	{
		if (!m_StackChanged)
		{
			return;
		}

		m_StackChanged = false;

		UpdateVisibility();

		GuiView top = TopView;

		if (top != null)
		{
			top.Activate_Internal();
		}
	}

	/// <summary>
	/// Shows the stacked views from the top down to the first opaque one, and also those below it that
	/// OnAllowHideView keeps; hides the rest.
	/// </summary>
	private void UpdateVisibility()
	{
		bool covered = false;

		for (int i = m_Stack.Count - 1; i >= 0; --i)
		{
			GuiView view = m_Stack[i];
			bool show = !covered || !OnAllowHideView(view);

			if (view.gameObject.activeSelf != show)
			{
				view.gameObject.SetActive(show);
			}

			covered |= view.InputOpacity == E_InputOpacity.Opaque;
		}
	}

	private GuiView FindView(string viewName)
	{
		foreach (GuiView view in m_Views)
		{
			if (view.name == viewName)
			{
				return view;
			}
		}

		return null;
	}

	/// <summary>
	/// The stacked views from the top down to the given index, as a copy that handlers may not change.
	/// </summary>
	private GuiView[] Snapshot(int bottom)
	{
		GuiView[] views = new GuiView[Math.Max(0, m_Stack.Count - bottom)];

		for (int i = 0; i < views.Length; ++i)
		{
			views[i] = m_Stack[m_Stack.Count - 1 - i];
		}

		return views;
	}
}
