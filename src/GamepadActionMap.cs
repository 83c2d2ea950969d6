using System.Collections.Generic;

/// <summary>
/// Which gamepad button performs which menu action: Ok on button 0, Cancel on button 1.
/// </summary>
public class GamepadActionMap
{
	private Dictionary<E_GamepadAction, JoyInput> m_Actions = new Dictionary<E_GamepadAction, JoyInput>();

	public GamepadActionMap()
	{
		m_Actions[E_GamepadAction.Ok] = new JoyInput(E_KeyCode.JoystickButton0);
		m_Actions[E_GamepadAction.Cancel] = new JoyInput(E_KeyCode.JoystickButton1);
	}

	/// <summary>
	/// Returns null for an action that has no button.
	/// </summary>
	public JoyInput GetActionButton(E_GamepadAction action)
	{
		JoyInput input;
		return m_Actions.TryGetValue(action, out input) ? input : null;
	}
}
