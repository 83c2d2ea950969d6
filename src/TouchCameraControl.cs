/*
 * Turns up to two touches into camera rotation, move, zoom and pan deltas. UpdateTouches runs
 * first each Update and fills Touch0/Touch1. GetZoomAndPan then reads both touches, and one finger
 * drives rotation and move. Lifting the finger hands the smoothed movement over as a fling, which
 * decays while no fingers are down. Changed tells CameraController whether to push values to the
 * blackboard.
 */
using UnityEngine;


public class TouchCameraControl 
{
	/// <summary>
	/// Touch is a struct, so the valid flag marks whether the slot holds a current touch.
	/// </summary>
	class TouchInfo
	{
		public bool valid = false;
		public Touch touch;
	}
	
	
	/// <summary>
	/// LockTouch0 is set once two fingers are seen and is cleared only when all fingers lift, so a
	/// remaining single finger does not rotate. IgnoreDelta skips one finger's deltas after a
	/// zero-touch frame, until that finger reports movement.
	/// </summary>
	bool LockTouch0 					= false;
	bool IgnoreDelta 					= false;
	TouchInfo Touch0 					= new TouchInfo();
	TouchInfo Touch1 					= new TouchInfo();
	
	/// <summary>
	/// Smoothed as (acc + delta) / 2 each frame: deltas of 10 and then 10 give 5 and then 7.5.
	/// </summary>
	Vector2 AccumulatedMovement 		= Vector2.zero;
	
	
    public float VerticalDelta { get; private set; }
	public float HorizontalDelta { get; private set; }
	
	
	public float ZoomDelta { get; private set; }
	public Vector2 PanDelta { get; private set; }
	public Vector2 MoveDelta { get; private set; }
	
	public bool ResetZoom { get; private set; }
	public bool ResetPan { get; private set; }
	
	
	public bool Changed { get; private set; }
	
	public bool MoveActive { get; private set; }
	public bool PanActive { get; private set; }
	
	/// <summary>
	/// Finger spacing from the last zoom frame; zero means there is no baseline yet.
	/// </summary>
	float PrevDist = 0;
	
	
	public TouchCameraControl()
	{
		HorizontalDelta = VerticalDelta = ZoomDelta = 0;
        PanDelta = MoveDelta = Vector2.zero;
		ResetPan = ResetZoom = false;
	}
	

	// Keeps the touches ordered
	static int CompareTouch(Touch touch1, Touch touch2) {
		// Sorts by descending fingerId, so touches[0] is the finger with the highest id.
		if (touch1.fingerId < touch2.fingerId) {
			return 1;
		} else if (touch1.fingerId > touch2.fingerId) {
			return -1;
		}
		return 0;
	}
	
	
	// Update touch state information at the start of every touch update
	void UpdateTouches() {
		// Assume no touches are valid until we check!
		Touch0.valid = false;
		Touch1.valid = false;

		Touch[] touches = Input.touches;
		// Keep everything ordered
		System.Array.Sort(touches, CompareTouch);
		
		// With three or more touches, only the first two after sorting are used. One touch leaves
		// LockTouch0 as it was.
		int touchCount = Input.touchCount;
		switch (touchCount) {
			// If we've no touches, clean up our state
			case 0:
			LockTouch0 				= false;
			IgnoreDelta 			= true;
			AccumulatedMovement 	= Vector2.zero;
			break;
			
			// If we have one touch, it's the primary touch
			case 1:
			Touch0.touch 		= touches[0];
			Touch0.valid 		= true;
			break;
			
			case 2:
			default:
			Touch0.touch 		= touches[0];
			Touch0.valid 		= true;
			Touch1.touch 		= touches[1];
			Touch1.valid 		= true;
			LockTouch0 			= true;
			
			// Two fingers zero the rotation deltas; they stay zero while locked.
			HorizontalDelta		= 0;
			VerticalDelta 		= 0;
			break;
		}
	}
	
	private float GetZoom() {
        if (!Touch1.valid ||
            Touch1.touch.phase == TouchPhase.Canceled ||
            Touch1.touch.phase == TouchPhase.Ended ||
            !Touch0.valid ||
            Touch0.touch.phase == TouchPhase.Canceled ||
            Touch0.touch.phase == TouchPhase.Ended)
        {
            PrevDist = 0;
			return 0;
		}
		
		Vector2 prevPos0 = Touch0.touch.deltaPosition;
		Vector2 prevPos1 = Touch1.touch.deltaPosition;
		
		float zoom = Vector2.Distance(prevPos0, prevPos1);
		float dist = Vector2.Distance(Touch0.touch.position, Touch1.touch.position);
		if (prevPos0.sqrMagnitude > 0.0001f && prevPos1.sqrMagnitude > 0.0001f) {
			float angle = Vector2.Angle(prevPos0, prevPos1);
			if (angle < 140) {
				return 0;
			}
		}
		
		if (PrevDist != 0 && dist > PrevDist) {
			zoom *= -1;
		}
		
		PrevDist = dist;
		
		return zoom * 0.3f;
	}
    private void GetZoomAndPan(out float zoom, out Vector2 pan)
    {
        // If either touch is missing or ending, both outputs are zero and the baseline is reset.
        if (!Touch1.valid ||
            Touch1.touch.phase == TouchPhase.Canceled ||
            Touch1.touch.phase == TouchPhase.Ended ||
            !Touch0.valid ||
            Touch0.touch.phase == TouchPhase.Canceled ||
            Touch0.touch.phase == TouchPhase.Ended) {
			PrevDist 	= 0;
			zoom 			= 0;
			pan 			= Vector2.zero;
			return;
		}
		
		Vector2 prevPos0 = Touch0.touch.deltaPosition;
		Vector2 prevPos1 = Touch1.touch.deltaPosition;
		// Zoom size is the distance between the two fingers' frame deltas, e.g. (5,0) and (-5,0)
		// give 10, scaled to 3.
		float zoomRes = Vector2.Distance(prevPos0, prevPos1);
		float dist = Vector2.Distance(Touch0.touch.position, Touch1.touch.position);
		if (prevPos0.sqrMagnitude > 0.0001f && prevPos1.sqrMagnitude > 0.0001f) {
			float angle = Vector2.Angle(prevPos0, prevPos1);
			
			// Deltas within 45 degrees mean both fingers move together, so this is a pan of -0.01
			// times their average. For example, (10,0) and (20,0) give (-0.15,0). This path does
			// not update PrevDist.
			if (angle < 45) {
				pan = -0.01f * ((prevPos0 + prevPos1) * 0.5f);
				zoom = 0;
				return;
			}
        }

        // Fingers spreading apart relative to the last frame make zoom negative; on the first
        // frame zoom stays positive.
        if (PrevDist != 0 && dist > PrevDist) 
        {
			zoomRes *= -1;
		}
		
		PrevDist 	= dist;
		pan 		= Vector2.zero;
		zoom 	= zoomRes * 0.3f;
	}
	
	
	public void Update() {
		Changed 			= false;

        MoveActive          = false;
        PanActive           = false;
		
		UpdateTouches();
		
		if (Touch0.valid) {
			float zoomDelta;
			Vector2 panDelta;
			GetZoomAndPan(out zoomDelta, out panDelta);
			ZoomDelta 			= zoomDelta;
			PanDelta 			= panDelta;
			// Move is cleared every frame, so it only carries the current finger motion.
			MoveDelta 			= Vector2.zero;
			
			if (LockTouch0) {}
			else if (Touch0.touch.phase != TouchPhase.Canceled && Touch0.touch.phase != TouchPhase.Ended) {
				if (!IgnoreDelta) {
					// Screen x goes into VerticalDelta, which CameraController turns into yaw.
					VerticalDelta 			= Touch0.touch.deltaPosition.x;
					HorizontalDelta 		= Touch0.touch.deltaPosition.y;
					MoveDelta 				= new Vector2(VerticalDelta, HorizontalDelta);
					
					AccumulatedMovement 	+= Touch0.touch.deltaPosition;
					AccumulatedMovement 	*= 0.5f;
				}
				else {
					//Catch some tricky situation, when multi touch position is resetted and we still keep the first finger.
					//Ignore all deltas while the origin is switched and accumulated
					if (Touch0.touch.deltaPosition.sqrMagnitude > 0.0001f)
						IgnoreDelta = false;
				}
			} else {
				// When the finger lifts, the smoothed movement becomes a fling for the rotation
				// deltas.
				VerticalDelta 	= AccumulatedMovement.x;
				HorizontalDelta = AccumulatedMovement.y;
			}

			// A double tap with one finger asks to reset zoom. With two fingers, a double tap by
			// either finger asks to reset pan.
			ResetZoom = Touch0.touch.tapCount == 2 && !Touch1.valid;
			ResetPan = (Touch0.touch.tapCount == 2 || Touch1.touch.tapCount == 2) && Touch1.valid;
			
		} else {
            // With no touches, the rotation deltas are passed through LerpToZero with the slowdown
            // settings scaled by frame time. Zoom and pan keep their last values.
            VerticalDelta 	= TelrotroUtils.LerpToZero(VerticalDelta, Time.deltaTime * Options.Instance.CameraSettings.SlowDownX,  0.001f);
            HorizontalDelta = TelrotroUtils.LerpToZero(HorizontalDelta, Time.deltaTime * Options.Instance.CameraSettings.SlowDownY, 0.001f);
		}

        // Also counts as changed when zoom or pan differs from what the blackboard holds, so stale
        // values get overwritten. Decaying deltas keep Changed set until both reach zero.
        if (VerticalDelta != 0 || HorizontalDelta != 0 || ZoomDelta != Player.Instance.BlackBoard.Desire.ZoomDelta || ResetZoom || 
            PanDelta != Player.Instance.BlackBoard.Desire.PanDelta || MoveDelta != Vector2.zero || ResetPan)
        {
            Changed = true;
        }

        MoveActive  = Touch0.valid && !Touch1.valid;
        PanActive   = Touch0.valid && Touch1.valid;
    }
}
