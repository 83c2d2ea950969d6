/// <summary>
/// Released is 0, so fresh key events start released.
/// </summary>
public enum E_KeyState
{
	Released,
	Pressed,
	Repeating,
}
