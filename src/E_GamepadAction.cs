/// <summary>
/// Menu actions a gamepad button can be mapped to.
/// </summary>
public enum E_GamepadAction
{
	Ok,
	Cancel,
}
