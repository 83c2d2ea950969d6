/// <summary>
/// One key or gamepad button: Pressed on the first held frame, then Repeating, then Released.
/// </summary>
public struct KeyEvent : IInputEvent
{
	public E_KeyCode Code;
	public E_KeyState State;
	public float StartTime;
	public float EndTime;

	public E_EventKind Kind
	{
		get { return E_EventKind.Key; }
	}
}
