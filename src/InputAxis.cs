/// <summary>
/// Axis names and updates shared by the drivers. Each E_Axis is one half of an axis and is read
/// from the engine's input axis of the same name; the "b" halves (and Down, Left, MouseWheelDown)
/// are the inverted axes, so only positive values count.
/// </summary>
public static class InputAxis
{
	private static string[] m_Names;

	public static string GetAxis(E_Axis axis)
	{
		if (null == m_Names)
		{
			m_Names = new string[(int)E_Axis.COUNT];
			for (int i = 0; i < m_Names.Length; ++i)
			{
				m_Names[i] = ((E_Axis)i).ToString();
			}
		}

		return m_Names[(int)axis];
	}

	/// <summary>
	/// Stores the new tilt and its change; returns true when the tilt changed.
	/// </summary>
	public static bool UpdateAxis(ref AxisEvent ev, float value)
	{
		if (ev.Tilt == value)
		{
			return false;
		}

		ev.DeltaTilt = value - ev.Tilt;
		ev.Tilt = value;
		return true;
	}

	/// <summary>
	/// Drops the tilt to zero; a pressed axis is released and the release reported to the owner.
	/// </summary>
	public static void FlushAxis(ref AxisEvent ev, InputManager owner)
	{
		ev.DeltaTilt = -ev.Tilt;
		ev.Tilt = 0.0f;

		if (ev.IsPressed)
		{
			ev.IsPressed = false;
			ev.Down = false;
			ev.Up = true;
			owner.Process_Internal(ev);
		}
	}
}
