/// <summary>
/// Released is 0, so a new InputState means nothing is pressed.
/// </summary>
public enum E_PressState
{
	Released,
	Down,
	Pressed,
	Up,
}
