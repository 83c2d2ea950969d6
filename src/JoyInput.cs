/// <summary>
/// A gamepad button bound to an action.
/// </summary>
public class JoyInput
{
	public E_KeyCode key;

	public JoyInput(E_KeyCode key)
	{
		this.key = key;
	}
}
