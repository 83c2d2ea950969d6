/// <summary>
/// The kind of an IInputEvent; every controller switches on it.
/// </summary>
public enum E_EventKind
{
	Touch,
	Mouse,
	Key,
	Char,
	Axis,
}
