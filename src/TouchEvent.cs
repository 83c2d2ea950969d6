using UnityEngine;

/// <summary>
/// One finger (or mouse button) in one frame. Positions are in pixels with the origin at the
/// bottom left. A struct, so the controllers' touch arrays hold copies.
/// </summary>
public struct TouchEvent : IInputEvent
{
	public int Id;
	public TouchPhase Phase;
	public Vector2 Position;
	/// <summary>
	/// Movement since the previous event of the same finger.
	/// </summary>
	public Vector2 DeltaPosition;
	/// <summary>
	/// Position and time of the Began event; EndTime is set on Ended or Canceled.
	/// </summary>
	public Vector2 StartPosition;
	public float StartTime;
	public float EndTime;
	public int TapCount;
	public E_TouchType Type;

	public E_EventKind Kind
	{
		get { return E_EventKind.Touch; }
	}
}
