using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Polls the input drivers once a frame and hands every event to the registered controllers in
/// ascending Priority; controllers of equal priority keep their registration order. A controller
/// that handled the event stops it unless it is Transparent, and an Opaque one always stops it.
/// </summary>
public class InputManager : SingletonMonoBehaviourPersistent<InputManager>
{
	private static GamepadActionMap m_Gamepad = new GamepadActionMap();

	private List<InputController> m_Controllers = new List<InputController>();
	private List<InputController> m_Dispatch = new List<InputController>();
	private List<IInputDriver> m_Drivers = new List<IInputDriver>();

	/// <summary>
	/// Events reported while another is being dispatched (a flush from inside a controller, for
	/// example) wait here and go out right after it.
	/// </summary>
	private Queue<IInputEvent> m_Pending = new Queue<IInputEvent>();
	private bool m_Dispatching;
	private bool m_FlushedDuringDispatch;

	private bool m_Enabled = true;

	#region Static facade

	/// <summary>
	/// While false, no event reaches a controller.
	/// </summary>
	public static bool Enabled
	{
		get
		{
			InputManager manager = Instance;
			return null != manager && manager.m_Enabled;
		}
		set
		{
			InputManager manager = Instance;
			if (null != manager)
			{
				manager.m_Enabled = value;
			}
		}
	}

	public static GamepadActionMap Gamepad
	{
		get { return m_Gamepad; }
	}

	public static void Register(InputController controller)
	{
		InputManager manager = Instance;
		if (null == manager || manager.m_Controllers.Contains(controller))
		{
			return;
		}

		int index = 0;
		while (index < manager.m_Controllers.Count && manager.m_Controllers[index].Priority <= controller.Priority)
		{
			++index;
		}

		manager.m_Controllers.Insert(index, controller);
	}

	/// <summary>
	/// Also deactivates the controller.
	/// </summary>
	public static void Unregister(InputController controller)
	{
		InputManager manager = Instance;
		if (null != manager)
		{
			manager.m_Controllers.Remove(controller);
		}

		controller.CaptureInput = false;
	}

	/// <summary>
	/// Every driver releases what is held and reports the releases; touches end as Canceled, and
	/// a finger still down after the flush is ignored until it lifts. A flush from inside a
	/// controller that releases anything also stops the event being dispatched.
	/// </summary>
	public static void FlushInput()
	{
		InputManager manager = Instance;
		if (null == manager)
		{
			return;
		}

		int pending = manager.m_Pending.Count;

		for (int i = 0; i < manager.m_Drivers.Count; ++i)
		{
			manager.m_Drivers[i].Flush();
		}

		// The releases are queued behind the event being dispatched, which they supersede.
		if (manager.m_Dispatching && manager.m_Pending.Count > pending)
		{
			manager.m_FlushedDuringDispatch = true;
		}
	}

	#endregion

	protected override void BaseAwake()
	{
		m_Drivers.Add(new InputDriverTouch());
		// Mobile platforms turn touches into mouse clicks as well, so the mouse is read only on
		// the others.
		if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
		{
			m_Drivers.Add(new InputDriverMouse());
		}
		m_Drivers.Add(new InputDriverKeyboard());
		m_Drivers.Add(new InputDriverGamepad());

		for (int i = 0; i < m_Drivers.Count; ++i)
		{
			m_Drivers[i].Initialize(this);
		}
	}

	protected override void BaseDestroy()
	{
		for (int i = 0; i < m_Drivers.Count; ++i)
		{
			m_Drivers[i].Deinitialize(this);
		}
		m_Drivers.Clear();
	}

	void Update()
	{
		for (int i = 0; i < m_Drivers.Count; ++i)
		{
			m_Drivers[i].Update();
		}
	}

	public void Process_Internal(IInputEvent evt)
	{
		if (!m_Enabled)
		{
			return;
		}

		if (m_Dispatching)
		{
			m_Pending.Enqueue(evt);
			return;
		}

		m_Dispatching = true;
		try
		{
			Dispatch(evt);
			while (m_Pending.Count > 0)
			{
				Dispatch(m_Pending.Dequeue());
			}
		}
		finally
		{
			m_Dispatching = false;
			m_Pending.Clear();
		}
	}

	private void Dispatch(IInputEvent evt)
	{
		m_FlushedDuringDispatch = false;

		// A controller may register or unregister others while handling the event.
		m_Dispatch.Clear();
		m_Dispatch.AddRange(m_Controllers);

		for (int i = 0; i < m_Dispatch.Count; ++i)
		{
			InputController controller = m_Dispatch[i];
			if (!controller.CaptureInput)
			{
				continue;
			}

			bool handled = controller.Process(ref evt);

			if (m_FlushedDuringDispatch || controller.Opacity == E_InputOpacity.Opaque)
			{
				break;
			}

			if (handled && controller.Opacity == E_InputOpacity.SemiTransparent)
			{
				break;
			}
		}
	}
}
