/// <summary>
/// The direction in which the focus leaves a control.
/// </summary>
public enum E_GuiFocusDirection
{
	Left,
	Right,
	Up,
	Down,
}
