using UnityEngine;

/// <summary>
/// Reports the keys the GUI reads (Escape, which is also the back button, and Return) as
/// KeyEvents: Pressed on the first held frame, Repeating on every further one, then Released.
/// </summary>
public class InputDriverKeyboard : IInputDriver
{
	private static readonly E_KeyCode[] KEYS = { E_KeyCode.Escape, E_KeyCode.Return };

	private InputManager m_Owner = null;

	private KeyEvent[] m_Keys = new KeyEvent[KEYS.Length];

	#region IInputDriver implementation

	void IInputDriver.Initialize(InputManager manager)
	{
		m_Owner = manager;

		for (int i = 0; i < KEYS.Length; ++i)
		{
			m_Keys[i] = new KeyEvent();
			m_Keys[i].Code = KEYS[i];
		}
	}

	void IInputDriver.Deinitialize(InputManager manager)
	{
		FlushImpl();
		m_Owner = null;
	}

	void IInputDriver.Update()
	{
		float time = Time.time;

		for (int i = 0; i < m_Keys.Length; ++i)
		{
			KeyEvent key = m_Keys[i];
			bool down = Input.GetKey((KeyCode)key.Code);

			if (down)
			{
				if (key.State == E_KeyState.Released)
				{
					key.State = E_KeyState.Pressed;
					key.StartTime = time;
					key.EndTime = 0.0f;
				}
				else
				{
					key.State = E_KeyState.Repeating;
				}
			}
			else if (key.State != E_KeyState.Released)
			{
				key.State = E_KeyState.Released;
				key.EndTime = time;
			}
			else
			{
				continue;
			}

			m_Keys[i] = key;
			m_Owner.Process_Internal(key);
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

		for (int i = 0; i < m_Keys.Length; ++i)
		{
			if (m_Keys[i].State == E_KeyState.Released)
			{
				continue;
			}

			m_Keys[i].State = E_KeyState.Released;
			m_Keys[i].EndTime = time;
			m_Owner.Process_Internal(m_Keys[i]);
		}
	}
}
