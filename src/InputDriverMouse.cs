using UnityEngine;

/// <summary>
/// Reports the mouse buttons as touches of type MouseButton with the button number as Id, and the
/// wheel as the MouseWheelUp and MouseWheelDown axes.
/// </summary>
public class InputDriverMouse : IInputDriver
{
	private const int BUTTON_COUNT = 3;

	/// <summary>
	/// A click starting this soon after the last one of the same button counts one tap more.
	/// </summary>
	private const float DOUBLE_CLICK_TIME = 0.3f;

	private InputManager m_Owner = null;

	private TouchEvent[] m_Buttons = new TouchEvent[BUTTON_COUNT];
	private bool[] m_Held = new bool[BUTTON_COUNT];
	private bool[] m_Ignored = new bool[BUTTON_COUNT];

	private AxisEvent[] m_Wheel = new AxisEvent[2];

	#region IInputDriver implementation

	void IInputDriver.Initialize(InputManager manager)
	{
		m_Owner = manager;

		for (int i = 0; i < BUTTON_COUNT; ++i)
		{
			m_Buttons[i] = new TouchEvent();
			m_Buttons[i].Id = i;
			m_Buttons[i].Type = E_TouchType.MouseButton;
			m_Held[i] = false;
			m_Ignored[i] = false;
		}

		m_Wheel[0] = new AxisEvent();
		m_Wheel[0].Axis = E_Axis.MouseWheelUp;
		m_Wheel[1] = new AxisEvent();
		m_Wheel[1].Axis = E_Axis.MouseWheelDown;
	}

	void IInputDriver.Deinitialize(InputManager manager)
	{
		FlushImpl();
		m_Owner = null;
	}

	void IInputDriver.Update()
	{
		float time = Time.time;
		Vector2 position = Input.mousePosition;

		for (int i = 0; i < BUTTON_COUNT; ++i)
		{
			bool down = Input.GetMouseButton(i);
			TouchEvent ev = m_Buttons[i];

			if (!m_Held[i])
			{
				if (!down)
				{
					continue;
				}

				m_Held[i] = true;
				m_Ignored[i] = !InputManager.Enabled;

				ev.TapCount = (ev.EndTime > 0.0f && time - ev.EndTime < DOUBLE_CLICK_TIME) ? ev.TapCount + 1 : 1;
				ev.Phase = TouchPhase.Began;
				ev.StartPosition = position;
				ev.StartTime = time;
				ev.EndTime = 0.0f;
				ev.DeltaPosition = Vector2.zero;
			}
			else
			{
				ev.DeltaPosition = position - ev.Position;

				if (!down)
				{
					ev.Phase = TouchPhase.Ended;
					ev.EndTime = time;
					m_Held[i] = false;
				}
				else
				{
					ev.Phase = ev.DeltaPosition != Vector2.zero ? TouchPhase.Moved : TouchPhase.Stationary;
				}
			}

			ev.Position = position;
			m_Buttons[i] = ev;

			if (!m_Ignored[i])
			{
				m_Owner.Process_Internal(ev);
			}
		}

		// Each frame's wheel value is one step, so DeltaTilt carries the step itself and the axis
		// stays pressed while the wheel turns.
		for (int i = 0; i < m_Wheel.Length; ++i)
		{
			AxisEvent ev = m_Wheel[i];
			float value = Mathf.Max(0.0f, Input.GetAxis(InputAxis.GetAxis(ev.Axis)));

			if (value > 0.0f)
			{
				ev.Down = !ev.IsPressed;
				ev.Up = false;
				ev.IsPressed = true;
				ev.Tilt = value;
				ev.DeltaTilt = value;
			}
			else if (ev.IsPressed)
			{
				ev.Down = false;
				ev.Up = true;
				ev.IsPressed = false;
				ev.DeltaTilt = -ev.Tilt;
				ev.Tilt = 0.0f;
			}
			else
			{
				continue;
			}

			m_Wheel[i] = ev;
			m_Owner.Process_Internal(ev);
		}
	}

	void IInputDriver.Flush()
	{
		FlushImpl();
	}

	#endregion

	private void FlushImpl()
	{
		float time = Time.time;

		for (int i = 0; i < BUTTON_COUNT; ++i)
		{
			if (!m_Held[i] || m_Ignored[i])
			{
				continue;
			}

			m_Buttons[i].Phase = TouchPhase.Canceled;
			m_Buttons[i].DeltaPosition = Vector2.zero;
			m_Buttons[i].EndTime = time;

			m_Ignored[i] = true;
			m_Owner.Process_Internal(m_Buttons[i]);
		}

		for (int i = 0; i < m_Wheel.Length; ++i)
		{
			AxisEvent ev = m_Wheel[i];
			InputAxis.FlushAxis(ref ev, m_Owner);
			m_Wheel[i] = ev;
		}
	}
}
