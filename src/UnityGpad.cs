using UnityEngine;

/// <summary>
/// Gamepad presence from the engine's joystick names, looked up at most once a second.
/// </summary>
public static class UnityGpad
{
	private const float CACHE_TIME = 1.0f;

	private static float m_LastCheckTime = float.MinValue;
	private static string m_GamepadName;

	public static bool IsGamepadConnectedCached()
	{
		return null != GamepadNameCached();
	}

	/// <summary>
	/// The name of the first connected gamepad, or null.
	/// </summary>
	public static string GamepadNameCached()
	{
		float time = Time.realtimeSinceStartup;
		if (time < m_LastCheckTime || time - m_LastCheckTime >= CACHE_TIME)
		{
			m_LastCheckTime = time;
			m_GamepadName = null;

			string[] names = Input.GetJoystickNames();
			for (int i = 0; null != names && i < names.Length; ++i)
			{
				if (!string.IsNullOrEmpty(names[i]))
				{
					m_GamepadName = names[i];
					break;
				}
			}
		}

		return m_GamepadName;
	}
}
