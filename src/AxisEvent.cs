/// <summary>
/// One half-axis (positive values only). Down and Up are true only on the event where IsPressed
/// flips.
/// </summary>
public struct AxisEvent : IInputEvent
{
	public E_Axis Axis;
	public float Tilt;
	public float DeltaTilt;
	public bool IsPressed;
	public bool Down;
	public bool Up;

	public E_EventKind Kind
	{
		get { return E_EventKind.Axis; }
	}
}
