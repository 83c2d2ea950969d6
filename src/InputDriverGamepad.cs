/*
 * Polls gamepad backends and turns their raw state into key and axis events for the owning
 * InputManager. Initialize builds one KeyEvent per joystick button plus the two menu actions, one
 * AxisEvent per joystick half-axis, and registers a Unity backend. While a pad is connected, each
 * update steps buttons through a Released, Pressed, Repeating cycle and axes through a hysteresis
 * press threshold, sending only updated events to the owner. Flush and Deinitialize release
 * anything held so the owner sees the matching end events.
 */
using UnityEngine;

public class InputDriverGamepad : IInputDriver
{
	private InputManager m_Owner = null;

	private KeyEvent[] m_Buttons = null;

	private AxisEvent[] m_Axis = null;

	private FastList<IGpadInput> m_GpadInputs = new FastList<IGpadInput>();

	#region IInputDriver implementation

	void IInputDriver.Initialize(InputManager manager)
	{
		m_Owner = manager;

		// One key event per polled code: the joystick buttons, then the two menu actions.
		int buttonCount = E_KeyCode.JoystickButton19 - E_KeyCode.JoystickButton0 + 1;
		m_Buttons = new KeyEvent[buttonCount + 2];
		for (int i = 0; i < buttonCount; i++)
		{
			m_Buttons[i].Code = E_KeyCode.JoystickButton0 + i;
		}
		// Menu actions keep their own codes here and are resolved to real buttons each frame in
		// GetButtons.
		m_Buttons[buttonCount].Code = E_KeyCode.MenuOk;
		m_Buttons[buttonCount + 1].Code = E_KeyCode.MenuCancel;

		// The joystick half-axes; the mouse wheel belongs to the mouse driver.
		m_Axis = new AxisEvent[(int)E_Axis.MouseWheelUp];
		for (int i = 0; i < m_Axis.Length; i++)
		{
			m_Axis[i].Axis = (E_Axis)i;
		}

		// Only the Unity backend is registered; the loops below still combine any number of pads.
		IGpadInput gpad = new GpadInputUnity();
		gpad.Initialize();
		m_GpadInputs.Add(gpad);
	}

	void IInputDriver.Deinitialize(InputManager manager)
	{
		// Flushing before the arrays and owner are dropped sends release events for held buttons.
		FlushImpl();
		m_Buttons = null;
		m_Axis = null;
		m_Owner = null;
		foreach(var input in m_GpadInputs)
		{
			input.Deinitialize();
		}
		m_GpadInputs.Clear();
	}

	void IInputDriver.Update()
	{
		GetButtons();
		GetAxis();
	}

	void IInputDriver.Flush()
	{
		FlushImpl();
	}

	#endregion

	public bool IsConnected()
	{
		for(int i=0;i<m_GpadInputs.Count;++i)
		{
			var gpad = m_GpadInputs[i];
			if(gpad.Connected())
			{
				return true;
			}
		}

		return false;
	}

	public string GetGamepadName()
	{
		for(int i=0;i<m_GpadInputs.Count;++i)
		{
			var gpad = m_GpadInputs[i];
			if(gpad.Connected())
			{
				return gpad.GamepadName();
			}
		}

		return null;
	}

	private void GetButtons()
	{
		float time = Time.time;

		// With no pad connected nothing is polled, so button states stay as they were until a
		// Flush.
		if( !IsConnected() )
		{
			return;
		}

		{

			for (int i = 0; i < m_Buttons.Length; i++)
			{
				KeyEvent key = m_Buttons[i];

				bool isButtonPresent = false;
				bool updated = false;

				E_KeyCode keyCode = key.Code;
				//if use custom action remap
				if(keyCode == E_KeyCode.MenuOk ||
					keyCode == E_KeyCode.MenuCancel)
				{
					//get gamepad button mapping
					JoyInput input = InputManager.Gamepad.GetActionButton
					(
						keyCode == E_KeyCode.MenuOk ? E_GamepadAction.Ok : E_GamepadAction.Cancel
					);

					// A remapped action uses its bound button; unbound Ok falls back to
					// JoystickButton0, while unbound Cancel keeps its menu code and is polled as
					// is.
					if(input != null && input.key != E_KeyCode.None)
					{
						keyCode = input.key;
					}
					//use default
					else if(keyCode == E_KeyCode.MenuOk)
					{
						keyCode = E_KeyCode.JoystickButton0;
					}
				}

				for(int gi=0;gi<m_GpadInputs.Count;++gi)
				{
					var gpad = m_GpadInputs[gi];
					if( gpad.Connected() )
					{
						// A button counts as down if any connected pad reports it.
						isButtonPresent |= gpad.GetButton(keyCode);
					}
				}

				// A held button goes Released, Pressed, then Repeating and stays there, updating
				// every frame; letting go from either down state records EndTime.
				switch (key.State)
				{
				case E_KeyState.Released:

					if (isButtonPresent)
					{
						key.State = E_KeyState.Pressed;
						key.StartTime = time;
						key.EndTime = 0.0f;

						updated = true;
					}

					break;

				case E_KeyState.Pressed:

					if(!isButtonPresent)
					{
						key.State = E_KeyState.Released;
						key.EndTime = time;

						updated = true;
					}
					else
					{
						key.State = E_KeyState.Repeating;
						updated = true;
					}

					break;

				case E_KeyState.Repeating:
					
					if(isButtonPresent)
					{
						updated = true;
					}
					else
					{
						key.State = E_KeyState.Released;
						key.EndTime = time;

						updated = true;
					}

					break;
				}

				
				if(updated)
				{
					// The array holds structs, so the changed copy must be written back.
					m_Buttons[i] = key;
					m_Owner.Process_Internal(key);
				}
			}
		}
	}

	private void GetAxis()
	{
		if(!IsConnected())
		{
			return;
		}

		{
			
			for (int i = 0; i < m_Axis.Length; i++)
			{
				float input = 0.0f;
				AxisEvent ev = m_Axis[i];

				for(int gi=0;gi<m_GpadInputs.Count;++gi)
				{
					var gpad = m_GpadInputs[gi];
					if(!gpad.Connected())
					{
						continue;
					}

					float current = gpad.GetAxis(ev.Axis);
					// Takes the largest reading across pads, starting from 0, so negative values
					// never register.
					if(current > input)
					{
						input = current;
					}
				}

				bool updated = InputAxis.UpdateAxis(ref ev, input);

				if(updated)
				{
					// Hysteresis: tilt above 0.65 presses and it stays pressed until below 0.25,
					// so 0.7 then 0.4 stays down and 0.2 releases; Down and Up are set only on the
					// frame of the change.
					if(ev.IsPressed == false && ev.Tilt > 0.65f)
					{
						ev.IsPressed = true;
						ev.Down = true;
						ev.Up = false;
					}
					else if(ev.IsPressed == true && ev.Tilt < 0.25f)
					{
						ev.IsPressed = false;
						ev.Up = true;
						ev.Down = false;
					}
					else
					{
						ev.Up = false;
						ev.Down = false;
					}

					m_Axis[i] = ev;
					m_Owner.Process_Internal(ev);
				}
			}
		}
	}

	private void FlushImpl()
	{
		float time = Time.time;

		for (int i = 0; i < m_Buttons.Length; i++)
		{
			KeyEvent input = m_Buttons[i];

			// Only held buttons get a release event.
			if(input.State == E_KeyState.Released)
			{
				continue;
			}

			input.State = E_KeyState.Released;
			input.EndTime = time;

			m_Buttons[i] = input;
			m_Owner.Process_Internal(input);
		}

		for (int i = 0; i < m_Axis.Length; i++)
		{
			AxisEvent input = m_Axis[i];

			// Resetting the axis and sending any event are left to InputAxis.
			InputAxis.FlushAxis(ref input, m_Owner);
			m_Axis[i] = input;
		}
	}
}
