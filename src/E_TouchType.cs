/// <summary>
/// Finger is 0, so a default touch event is a finger; mouse buttons arrive as touches of type
/// MouseButton with the button number as Id.
/// </summary>
public enum E_TouchType
{
	Finger,
	MouseButton,
}
