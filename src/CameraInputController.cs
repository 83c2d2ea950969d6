/*
 * Turns touch and mouse-wheel events into camera desires on the player's blackboard. ProcessTouch
 * and ProcessAxis only record raw deltas and flags in fields as events arrive. Update later decays
 * those deltas for inertia, applies the cached sensitivity and inversion, rotates the desired
 * camera rotation and writes zoom, move, pan and reset values to the blackboard. One finger past a
 * dead zone yields move and rotation deltas, two fingers yield pinch zoom or a two-finger pan, and
 * a double tap resets zoom and pan. Sensitivity and inversion are cached from Options on
 * activation and on each options change.
 */
using System;
using UnityEngine;

public class CameraInputController : InputController
{
    public CameraInputController()
	: base()
    {
        Priority = 30;
        Opacity = E_InputOpacity.SemiTransparent;
    }

    public delegate void InputControllerWasSomeInputDelegate();

    public InputControllerWasSomeInputDelegate InputControllerWasSomeInput;

    private bool m_Changed = false;
    private float m_VerticalDelta = 0f;
    private float m_HorizontalDelta = 0f;
    private float m_ZoomDelta = 0f;
    private Vector2 m_PanDelta = Vector2.zero;
    private Vector2 m_MoveDelta = Vector2.zero;
    private bool m_ResetZoom = false;
    private bool m_ResetPan = false;
    /// <summary>
    /// Counts consecutive touch-0 events with a zero delta. On the third such event the move and
    /// rotation deltas are overwritten with that zero delta, so a finger that stops moving
    /// eventually stops the camera.
    /// </summary>
    private float m_ZeroDeltaBugCounter = 0f;
    /// <summary>
    /// Set once two touches are down and cleared only when no touch remains. After a pinch, lifting
    /// one finger does not bring back single-finger movement until both are lifted.
    /// </summary>
    private bool m_LockTouch0 = false;
    /// <summary>
    /// Finger distance from the previous pinch event. Zero means there is no previous value, and
    /// then the zoom sign is left positive.
    /// </summary>
    private float m_PrevDist = 0f;

    /// <summary>
    /// Slots are indexed by touch id, so ids of 10 or more are dropped in ProcessTouch.
    /// </summary>
    private TouchEvent[] m_Touches = new TouchEvent[10];

    private E_CameraAlign m_CameraAlign = E_CameraAlign.Custom;

    private static float m_DeadZoneSize = 0.1f;
    /// <summary>
    /// Pixels of touch-0 travel that must accumulate before any zoom, pan or move is computed. At a
    /// dpi of 320 this is 32 pixels. It counts down across events and is refilled in UpdateTouches.
    /// </summary>
    private float m_DeadZone = m_DeadZoneSize * (GameGui.dpi);

    private float m_SensitivityXLocal;
    private float m_SensitivityYLocal;
    private float m_InvertAxisXLocal;
    private float m_InvertAxisYLocal;

    public bool MoveActive
    {
        get;
        private set;
    }

    public bool PanActive
    {
        get;
        private set;
    }

    private TouchEvent touch0
    {
        get { return m_Touches[0]; }
    }
    private TouchEvent touch1
    {
        get { return m_Touches[1]; }
    }

    private bool touch0_valid
    {
        get { return m_Touches[0].Phase != TouchPhase.Ended && (m_Touches[0].Phase != TouchPhase.Canceled); }
    }
    private bool touch1_valid
    {
        get { return m_Touches[1].Phase != TouchPhase.Ended && (m_Touches[1].Phase != TouchPhase.Canceled); }
    }

    private float sensitivityX
    {
        // Options sensitivity divided by GameGui.dpi_ratio. For example, a setting of 1 with a
        // ratio of 2 gives 0.5 per pixel of delta.
        get { return Options.Instance.CameraSettings.SensitivityX / GameGui.dpi_ratio; }
    }

    private float sensitivityY
    {
        get { return Options.Instance.CameraSettings.SensitivityY / GameGui.dpi_ratio; }
    }

    private int invertAxisX
    {
        get
        {
            // Returned as a multiplier: 1 normally, -1 when the axis is inverted.
            return (Options.Instance.CameraSettings.InvertAxisX == false) ? 1 : (-1);
        }
    }

    private int invertAxisY
    {
        get
        {
            return (Options.Instance.CameraSettings.InvertAxisY == false) ? 1 : (-1);
        }
    }

    public void Initialize()
    {
        InputManager.Register(this);
        CaptureInput = true;

        // Marking every slot Canceled makes touch0_valid and touch1_valid false until real touch
        // events arrive.
        for (int i = 0; i < m_Touches.Length; ++i)
        {
            m_Touches[i].Id = i;
            m_Touches[i].Phase = TouchPhase.Canceled;
        }
    }

    public void Deinitialize()
    {
        InputManager.Unregister(this);
    }

    protected override void OnActivate()
    {
        // Settings are cached now and again on each change, so Update reads fields instead of
        // Options. OnDeactivate removes this handler.
        Options.Instance.OptionsChanged += OnOptionsChanged;
        UpdateOptions();
    }
    protected override void OnDeactivate()
    {
        Options.Instance.OptionsChanged -= OnOptionsChanged;
    }

    protected override bool OnProcess(ref IInputEvent evt)
    {
        switch (evt.Kind)
        {
            case E_EventKind.Touch:
                return ProcessTouch(ref evt);

            case E_EventKind.Mouse:
                return false;

            case E_EventKind.Key:
                return false;

            case E_EventKind.Char:
                return false;

            case E_EventKind.Axis:
                return ProcessAxis(ref evt);

            default:
                // Any event kind outside the five listed ones throws instead of being ignored.
                throw new IndexOutOfRangeException();
        }
    }

    private void UpdateOptions()
    {
        m_SensitivityXLocal = sensitivityX;
        m_SensitivityYLocal = sensitivityY;
        m_InvertAxisXLocal = invertAxisX;
        m_InvertAxisYLocal = invertAxisY;
    }
    private void OnOptionsChanged(Options options)
    {
        UpdateOptions();
    }

	private bool ProcessAxis(ref IInputEvent evt)
	{
		AxisEvent axisEvent = (AxisEvent)evt;

		if (axisEvent.IsPressed)
		{
			// Wheel tilt becomes zoom at three times its size. A tilt of 0.5 gives 1.5 for wheel
			// up and -1.5 for wheel down. Releases and zero tilt return false.
			if (axisEvent.Axis == E_Axis.MouseWheelUp && axisEvent.DeltaTilt > 0f)
			{
                m_ZoomDelta = axisEvent.DeltaTilt * 3f;
				m_Changed = true;
                return true;
			}
            else if (axisEvent.Axis == E_Axis.MouseWheelDown && axisEvent.DeltaTilt > 0f)
            {
                m_ZoomDelta = -axisEvent.DeltaTilt * 3f;
                m_Changed = true;
                return true;
            }
		}

		return false;
	}

    private bool ProcessTouch(ref IInputEvent evt)
    {
        TouchEvent touchEvent = (TouchEvent)evt;
        // The event is stored in its id's slot first, so the touch0 and touch1 helpers below see
        // the newest phase and delta.
        if (touchEvent.Id >= m_Touches.Length)
        {
            return false;
        }

        m_Touches[touchEvent.Id] = touchEvent;

        // These flags are cleared on every touch event and recomputed below. This is the only
        // place m_Changed is reset.
        m_Changed = false;
        m_ResetZoom = false;
        m_ResetPan = false;
        // Move mode needs the event itself to be touch 0 with touch 1 absent, so any touch-1 event
        // clears it.
        MoveActive = touchEvent.Id == 0 && touch0_valid && !touch1_valid;
        PanActive = touch0_valid && touch1_valid;

        UpdateTouches();

        if (touch0_valid)
        {
            if (DebugGraph.Enabled)
            {
                DebugGraph.AddData(0, touch0.DeltaPosition.magnitude, "Touch0.Delta", Color.cyan);
            }

            // Touch-0 travel eats into the dead zone. Nothing is computed until it drops below
            // zero, and after that every event passes this test until all touches lift.
            m_DeadZone -= touch0.DeltaPosition.magnitude;
            if (0f > m_DeadZone)
            {
                float tmpZoom0 = 0f;
                Vector2 tmpPan0 = Vector2.zero;
                GetZoomAndPan(out tmpZoom0, out tmpPan0);
                m_ZoomDelta = tmpZoom0;
                m_PanDelta = tmpPan0;
                m_MoveDelta = Vector2.zero;

                if (false == m_LockTouch0)
                {
                    // Postfix increment: on a zero delta the counter is compared and then raised.
                    // It goes 0 to 1, then 1 to 2, and the third zero event (1 < 2) passes and
                    // resets it.
                    if (touch0.DeltaPosition.sqrMagnitude > 0f || 1f < m_ZeroDeltaBugCounter++)
                    {
                        // Horizontal finger motion (x) goes into m_VerticalDelta and vertical
                        // motion (y) into m_HorizontalDelta. Update relies on this pairing when
                        // building the rotation vector.
                        m_VerticalDelta = touch0.DeltaPosition.x;
                        m_HorizontalDelta = touch0.DeltaPosition.y;
                        m_MoveDelta = new Vector2(m_VerticalDelta, m_HorizontalDelta);
                        m_ZeroDeltaBugCounter = 0f;
                    }
                }
            }

            // A double tap with only one finger down requests both a zoom reset and a pan reset.
            m_ResetZoom = touch0.TapCount == 2 && !touch1_valid;
            m_ResetPan = m_ResetZoom;
        }

        // An event with id 2 of type MouseButton starting also requests both resets, whatever the
        // touch state.
        if (touchEvent.Id == 2 && touchEvent.Phase == TouchPhase.Began && touchEvent.Type == E_TouchType.MouseButton)
        {
            m_ResetZoom = true;
            m_ResetPan = true;
        }

        BlackBoard blackBoard = Player.Instance.BlackBoard;

        // Zoom and pan are compared against what Update last wrote to the blackboard, so repeating
        // an unchanged value does not count as input.
        bool hasInput = m_VerticalDelta != 0f || m_HorizontalDelta != 0f
            || m_ZoomDelta != blackBoard.Desire.ZoomDelta
            || m_ResetZoom || m_PanDelta != blackBoard.Desire.PanDelta
            || m_MoveDelta != Vector2.zero || m_ResetPan;
        if (hasInput)
        {
            m_Changed = true;
        }

        return true;
    }

    public bool Update()
    {
        BlackBoard blackBoard = Player.Instance.BlackBoard;

        // The reset request is consumed here, clearing every stored delta once.
        if (blackBoard.Desire.OrbitCamera.ResetInputController)
        {
            blackBoard.Desire.OrbitCamera.ResetInputController = false;
            m_VerticalDelta = 0f;
            m_HorizontalDelta = 0f;
            m_PanDelta = Vector2.zero;
            m_MoveDelta = Vector2.zero;
            m_ZoomDelta = 0f;
        }

        // While touch 0 is held, the callback fires and the result is true on every call, even
        // without movement.
        if (touch0_valid)
        {
            if (InputControllerWasSomeInput != null)
            {
                InputControllerWasSomeInput.Invoke();
            }
            m_Changed = true;
        }

        // A change of alignment on the blackboard fires the callback once and is then remembered.
        if (m_CameraAlign != blackBoard.Desire.OrbitCamera.ECameraAllign)
        {
            if (InputControllerWasSomeInput != null)
            {
                InputControllerWasSomeInput.Invoke();
            }
            m_CameraAlign = blackBoard.Desire.OrbitCamera.ECameraAllign;
        }

        #region Non-Touch inertion
        // Rotation inertia only runs with no finger down. The stored delta plus the last published
        // value must exceed 0.5 to keep decaying; otherwise both deltas snap to zero.
        if (!touch0_valid)
        {
            // Check inertion
            if (0.5f < Mathf.Abs(m_VerticalDelta + blackBoard.Desire.VerticalDelta) || 0.5f < Mathf.Abs(m_HorizontalDelta + blackBoard.Desire.HorizontalDelta))
            {
                m_VerticalDelta = m_VerticalDelta.LerpToZero(Time.deltaTime * Options.Instance.CameraSettings.SlowDownX);
                m_HorizontalDelta = m_HorizontalDelta.LerpToZero(Time.deltaTime * Options.Instance.CameraSettings.SlowDownY);
                m_Changed = true;
            }
            else
            {
                m_VerticalDelta = 0f;
                m_HorizontalDelta = 0f;
            }
        }
        // Pan inertia decays at a fixed rate of 60 times the frame time until its squared length,
        // added to the last published pan, falls to 0.00001 or below.
        if (!touch0_valid)
        {
            // Check inertion
            if (0.00001f < (blackBoard.Desire.PanDelta + m_PanDelta).sqrMagnitude)
            {
                m_PanDelta.x = m_PanDelta.x.LerpToZero(Time.deltaTime * 60f);
                m_PanDelta.y = m_PanDelta.y.LerpToZero(Time.deltaTime * 60f);
                m_Changed = true;
            }
            else
            {
                m_PanDelta = Vector2.zero;
            }
        }
        #endregion
        #region Zoom inertion
        // Zoom decays even while touching, using the X slow-down setting, and snaps to zero below
        // 0.0001.
        if (0.0001f < Mathf.Abs(blackBoard.Desire.ZoomDelta + m_ZoomDelta))
        {
            m_ZoomDelta = m_ZoomDelta.LerpToZero(Time.deltaTime * Options.Instance.CameraSettings.SlowDownX);
            m_Changed = true;
        }
        else
        {
            m_ZoomDelta = 0f;
        }
        #endregion
        // Cached sensitivity and inversion are applied to copies, so the stored deltas keep their
        // raw size. For example, a delta of 4 with sensitivity 0.5 and an inverted axis gives -2.
        float verticalDelta = m_VerticalDelta * m_SensitivityXLocal;
        float horizontalDelta = m_HorizontalDelta * m_SensitivityYLocal;
        verticalDelta *= m_InvertAxisXLocal;
        horizontalDelta *= m_InvertAxisYLocal;

        Vector2 moveDelta = m_MoveDelta;
        moveDelta.x = moveDelta.x * m_SensitivityXLocal;
        moveDelta.x = moveDelta.x * m_InvertAxisXLocal;
        moveDelta.y = moveDelta.y * m_SensitivityYLocal;
        moveDelta.y = moveDelta.y * m_InvertAxisYLocal;

        // Pan is scaled by sensitivity but never inverted.
        Vector2 panDelta = m_PanDelta;
        panDelta.x = panDelta.x * m_SensitivityXLocal;
        panDelta.y = panDelta.y * m_SensitivityYLocal;

        // x of this vector, from finger y, changes the Euler x angle (pitch), and y, from finger
        // x, changes the Euler y angle (yaw). Tiny rotations under 0.0001 squared are skipped.
        Vector3 delta = new Vector3(horizontalDelta, verticalDelta);
        if (delta.sqrMagnitude > 0.0001f)
        {
            // Rotate
            Vector3 angles = blackBoard.Desire.CameraRotation.eulerAngles + delta;
            ClampAngles(ref angles);
            blackBoard.Desire.CameraRotation.eulerAngles = angles;
        }
        else
        {
            delta = Vector3.zero;
        }

        // The published vertical and horizontal values are the scaled horizontalDelta and
        // verticalDelta respectively, matching the inertia checks on the next call.
        blackBoard.Desire.ZoomDelta = m_ZoomDelta;
        blackBoard.Desire.MoveDelta = moveDelta;
        blackBoard.Desire.PanDelta = panDelta;
        blackBoard.Desire.VerticalDelta = horizontalDelta;
        blackBoard.Desire.HorizontalDelta = verticalDelta;
        // Reset requests are only ORed in, so a reset already on the blackboard stays set until
        // something else clears it.
        blackBoard.Desire.ResetZoom = m_ResetZoom || blackBoard.Desire.ResetZoom;
        blackBoard.Desire.ResetPan = m_ResetPan || blackBoard.Desire.ResetPan;

        // Zoom is cleared after publishing, so the next call starts from zero unless new wheel or
        // pinch input arrives.
        if (0f != m_ZoomDelta)
            m_ZoomDelta = 0f;

        // Because m_Changed is only cleared in ProcessTouch, once set it stays true across calls
        // until the next touch event.
        return m_Changed;
    }


    private void UpdateTouches()
    {
        int n = 0;
        if (touch0_valid)
        {
            ++n;
        }
        if (touch1_valid)
        {
            ++n;
        }

        // No touches restores the dead zone and counters. Two touches lock single-finger movement
        // and drop any rotation delta.
        switch (n)
        {
            case 0:
                m_LockTouch0 = false;
                m_ZeroDeltaBugCounter = 0f;
                // Recomputed from the current GameGui.dpi, so a dpi change takes effect at the
                // next full release.
                m_DeadZone = m_DeadZoneSize * (GameGui.dpi);
                break;

            case 1:
                break;

            default:
                m_LockTouch0 = true;
                m_VerticalDelta = m_HorizontalDelta = 0f;
                break;
        }
    }

    private void GetZoomAndPan(out float zoom, out Vector2 pan)
    {
        // Without two live touches there is no pinch, and the stored distance is forgotten.
        if (touch0_valid == false || touch1_valid == false)
        {
            m_PrevDist = 0f;
            zoom = 0f;
            pan = Vector2.zero;
            return;
        }

        Vector2 delta0 = touch0.DeltaPosition;
        Vector2 delta1 = touch1.DeltaPosition;

        float addition = Vector2.Distance(delta0, delta1);
        float dist = Vector2.Distance(touch0.Position, touch1.Position);

        // Both fingers must move, and by less than 45 degrees apart, for a pan. For example,
        // deltas (10,0) and (12,0) average (11,0), giving a pan of (-0.11,0).
        if (delta0.sqrMagnitude > 0.0001f && delta1.sqrMagnitude > 0.0001f)
        {
            float angle = Vector2.Angle(delta0, delta1);
            // if directions are the same than panning
            if (angle < 45)
            {
                pan = -0.01f * ((delta0 + delta1) / 2);
                zoom = 0f;
                return;
            }
        }

        // Zoom size is the distance between the two deltas times 0.3, negated when the fingers
        // spread. For example, deltas (5,0) and (-5,0) give 10, so -3 if the gap grew.
        if (m_PrevDist != 0f && dist > m_PrevDist)
        {
            addition *= -1f;
        }

        // Only the zoom path updates the stored distance; a pan event leaves the previous value in
        // place.
        m_PrevDist = dist;

        pan = Vector2.zero;
        zoom = addition * 0.3f;
    }

    /// <summary>
    /// Wraps each angle by at most one turn, limits pitch and removes roll.
    /// </summary>
    private void ClampAngles(ref Vector3 angles)
    {
        if (angles.x <= -360)
        {
            angles.x += 360;
        }
        else if (angles.x >= 360)
        {
            angles.x -= 360;
        }

        // Pitch is kept within 0 to 90 or 270 to 360. For example, 100 becomes 90 and 200 becomes
        // 270.
        if (angles.x > 90f && angles.x < 180f)
        {
            angles.x = 90;
        }
        else if (angles.x < 270f && angles.x >= 180f)
        {
            angles.x = 270;
        }

        if (angles.y <= -360)
        {
            angles.y += 360;
        }
        else if (angles.y >= 360)
        {
            angles.y -= 360;
        }

        // Roll is always forced to zero.
        angles.z = 0;
    }
}
