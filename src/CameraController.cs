/*
 * Turns mouse and touch input into camera intent. Touch wins over mouse when both report a change,
 * so only one source drives a frame. The chosen deltas are scaled by the camera sensitivity
 * settings over GameGui.dpi_ratio, and rotation deltas are also flipped by the invert flags.
 * Rotation is added to the blackboard's desired camera rotation, then clamped. Zoom, move and pan
 * deltas and the reset flags are then written into the same Desire.
 */
using UnityEngine;


public class CameraController : ControllerBase {
	
	/// <summary>
	/// Both sources are updated every frame, even though only one is read, so each keeps its own
	/// per-frame state current.
	/// </summary>
	MouseCameraControl m_MouseControl 	= new MouseCameraControl();
	TouchCameraControl m_TouchControl 	= new TouchCameraControl();


    /// <summary>
    /// Recomputed on each Update that gets past the consumed check as the OR of both sources. When
    /// input was consumed, the previous values stay.
    /// </summary>
    public bool MoveActive { get; private set; }
    public bool PanActive { get; private set; }


    /// <summary>
    /// Wraps pitch and yaw once by 360 and keeps pitch out of the (90, 270) band, e.g. x=100
    /// becomes 90 and x=200 becomes 270. Roll is forced to zero.
    /// </summary>
    void ClampAngles(ref Vector3 angles)
    {
		if (angles.x <= -360) { 
			angles.x += 360;
		}
		else if (angles.x >= 360) {
			angles.x -= 360;
		}
		
		if (angles.x > 90 && angles.x < 180) {
			angles.x = 90;
		} else if (angles.x < 270 && angles.x >= 180) {
			angles.x = 270;
		}

        if (angles.y <= -360) {
            angles.y += 360;
        } else if (angles.y >= 360) {
            angles.y -= 360;
        }

		angles.z = 0;
    }


    /// <summary>
    /// Returns true only when input was not consumed and touch or mouse reported a change.
    /// </summary>
    public override bool Update(bool inputConsumed) {
		if (inputConsumed) {return false;}
		
		float horizontalDelta 		= 0;
		float verticalDelta 		= 0;
        float zoomDelta 			= 0;
		Vector2 panDelta 			= Vector2.zero;
		Vector2 moveDelta 			= Vector2.zero;
        bool resetZoom 				= false;
		bool resetPan 				= false;
		BlackBoard blackBoard		= Player.Instance.BlackBoard;

		m_TouchControl.Update();
		m_MouseControl.Update();

        MoveActive 		= false;
        MoveActive     |= m_TouchControl.MoveActive;
        MoveActive     |= m_MouseControl.MoveActive;

        PanActive   	= false;
        PanActive      |= m_TouchControl.PanActive;
        PanActive      |= m_MouseControl.PanActive;


        // Touch has priority: the mouse is only read when touch reported nothing this frame.
        if (m_TouchControl.Changed) {
			horizontalDelta 	= m_TouchControl.HorizontalDelta;
			verticalDelta 		= m_TouchControl.VerticalDelta;
			zoomDelta 			= m_TouchControl.ZoomDelta;
			panDelta 			= m_TouchControl.PanDelta;
			moveDelta 			= m_TouchControl.MoveDelta;
			resetZoom	  		= m_TouchControl.ResetZoom;
			resetPan	  		= m_TouchControl.ResetPan;
		} else if (m_MouseControl.Changed) {
			horizontalDelta 	= m_MouseControl.HorizontalDelta;
			verticalDelta 		= m_MouseControl.VerticalDelta;
			zoomDelta 			= m_MouseControl.ZoomDelta;
			panDelta 			= m_MouseControl.PanDelta;
			moveDelta 			= m_MouseControl.MoveDelta;
			resetZoom	  		= m_MouseControl.ResetZoom;
			resetPan	  		= m_MouseControl.ResetPan;
		} else {
			// With no change from either source, the blackboard is not written, so the previous
			// desire values stay in place.
			return false;
		}


		
		// The vertical value carries screen-x motion and ends up as yaw, so it uses the X
		// settings. For example, sensitivity 2 with dpi_ratio 2 leaves a delta unscaled.
		verticalDelta 			*= (Options.Instance.CameraSettings.SensitivityX / GameGui.dpi_ratio);
		horizontalDelta 		*= (Options.Instance.CameraSettings.SensitivityY / GameGui.dpi_ratio);
		verticalDelta			*= (Options.Instance.CameraSettings.InvertAxisX ? -1 :  1);
		horizontalDelta			*= (Options.Instance.CameraSettings.InvertAxisY ? -1 :  1);
		
		moveDelta.x				*= (Options.Instance.CameraSettings.SensitivityX / GameGui.dpi_ratio);
		moveDelta.x				*= (Options.Instance.CameraSettings.InvertAxisX ? -1 :  1);
		moveDelta.y				*= (Options.Instance.CameraSettings.SensitivityY / GameGui.dpi_ratio);
		moveDelta.y				*= (Options.Instance.CameraSettings.InvertAxisY ? -1 :  1);

		// Pan is scaled but never inverted, unlike rotation and move.
		panDelta.x				*= (Options.Instance.CameraSettings.SensitivityX / GameGui.dpi_ratio);
		panDelta.y				*= (Options.Instance.CameraSettings.SensitivityY / GameGui.dpi_ratio);
		
		// Euler x (pitch) takes the horizontal value and Euler y (yaw) the vertical one. Moves
		// under a magnitude of 0.01 (squared 0.0001) leave the rotation alone.
		Vector3 newRot = new Vector3(horizontalDelta, verticalDelta);
		if (newRot.sqrMagnitude > 0.0001f) {
			var eulerAngles = blackBoard.Desire.CameraRotation.eulerAngles + newRot;
			ClampAngles (ref eulerAngles);
			blackBoard.Desire.CameraRotation.eulerAngles = eulerAngles;
		} else {
			newRot = Vector3.zero;
		}

		blackBoard.Desire.ZoomDelta 	= zoomDelta;
		blackBoard.Desire.MoveDelta 	= moveDelta;
		blackBoard.Desire.PanDelta 		= panDelta;
		// Reset requests are OR'd with what is already stored, so a request survives until some
		// consumer of the blackboard clears it.
		blackBoard.Desire.ResetZoom 	= resetZoom || blackBoard.Desire.ResetZoom;
		blackBoard.Desire.ResetPan 		= resetPan || blackBoard.Desire.ResetPan;

		return true;
	}
}
