/*
 * Holds the same outputs as the touch camera source. Update only clears Changed, MoveActive and
 * PanActive, and the deltas and reset flags keep their zero and false values from the constructor.
 * Since Changed stays false, CameraController takes touch input or returns false.
 */
using UnityEngine;

public class MouseCameraControl 
{
	float PrevVerticalDelta 	= 0;
	float PrevHorizontalDelta 	= 0;

    public float VerticalDelta { get; private set; }
	public float HorizontalDelta { get; private set; }
	
	
	public float ZoomDelta { get; private set; }
	
	
	public Vector2 PanDelta { get; private set; }
	public Vector2 MoveDelta { get; private set; }
	
	public bool ResetZoom { get; private set; }
	public bool ResetPan { get; private set; }
	
	
	public bool Changed { get; private set; }
	
	
	public bool MoveActive 	{ get; private set; }
	public bool PanActive 	{ get; private set; }
	
	
	public MouseCameraControl()
	{
		HorizontalDelta = VerticalDelta = ZoomDelta = PrevVerticalDelta = PrevHorizontalDelta = 0;
        PanDelta = MoveDelta = Vector2.zero;
		ResetPan = ResetZoom = false;
	}

	public void Update() {
        Changed     = false;
        MoveActive  = false;
        PanActive   = false;
    }
}
