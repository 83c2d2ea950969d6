/*
 * Switches the app between a normal view and a stereo, head-tracked VR view, and while VR is on
 * turns head pose into player input. SetVRModeActive flips several things together: the stereo
 * controller, head tracking, both eye cameras, the GUI camera mask and the menu screens. It then
 * raises VRModeEntered or VRModeLeft. Each Update in VR copies head rotation and field of view to
 * the player blackboard, feeds the nested HeadGesture classifier to drive zoom or leave exhibit
 * mode, and on a trigger picks the model part at screen centre and shows a pointer there.
 * Switching modes needs the cameras cached by Awake and Start.
 */
using UnityEngine;
using System;
using System.Collections;

using Debug = UnityEngine.Debug;


public sealed class CardboardManager : MonoBehaviour
{
	/// <summary>
	/// Classifies head roll into left or right tilt gestures with a 0-to-1 strength, and remembers
	/// the previous type between calls so it can flag the first frame of each new gesture.
	/// </summary>
	class HeadGesture
	{
		public enum GestureType { TILT_LEFT, TILT_LEFT_MAX, TILT_RIGHT, TILT_RIGHT_MAX, UNKNOWN }

		/// <summary>
		/// Pitch limit in degrees: gestures count only while eulerAngles.x is within 50 of level,
		/// that is in 0–50 or 310–360.
		/// </summary>
		const float VALID_ANGLE_X = 50.0f;
		/// <summary>
		/// Roll under 20 degrees either way is ignored, and Amount is scaled over the 70 degrees
		/// from here to 90.
		/// </summary>
		const float DEAD_ANGLE_Z = 20.0f;
		/// <summary>
		/// Amount above this selects the _MAX variant, which means roll beyond 20 + 0.85 × 70 =
		/// 79.5 degrees.
		/// </summary>
		const float TILT_MAX_THRESHOLD = 0.85f;

		GestureType m_LastType = GestureType.UNKNOWN;

		public GestureType Type { get; set; }
		public bool IsFirst { get; set; }
		public float Amount { get; set; }


		public bool Detect(Quaternion headRotation)
		{
			// Outputs are reset on every call, so a frame outside the valid ranges reports UNKNOWN
			// with Amount 0.
			Type = GestureType.UNKNOWN;
			IsFirst = false;
			Amount = 0.0f;

			Vector3 euler = headRotation.eulerAngles;
			float x = euler.x;

			// eulerAngles run from 0 to 360, so a small tilt down or up shows as a small value or
			// a value near 360.
			if (x <= VALID_ANGLE_X || x >= (360.0f - VALID_ANGLE_X))
			{
				float z = euler.z;

				if (z >= DEAD_ANGLE_Z && z <= 90.0f)
				{
					// Example: z = 55 gives (55 − 20) / 70 = 0.5, a plain TILT_LEFT; z = 85 gives
					// about 0.93, which is TILT_LEFT_MAX.
					Amount = (z - DEAD_ANGLE_Z) / (90.0f - DEAD_ANGLE_Z);
					Type = Amount > TILT_MAX_THRESHOLD ? GestureType.TILT_LEFT_MAX : GestureType.TILT_LEFT;
				}
				else if (z >= 270.0f && z <= (360.0f - DEAD_ANGLE_Z))
				{
					// Mirror of the left case, measured down from 340: z = 305 gives (340 − 305) /
					// 70 = 0.5, and z = 270 gives 1.
					Amount = ((360.0f - DEAD_ANGLE_Z) - z) / (90.0f - DEAD_ANGLE_Z);
					Type = Amount > TILT_MAX_THRESHOLD ? GestureType.TILT_RIGHT_MAX : GestureType.TILT_RIGHT;
				}
			}

			// IsFirst is true only on the call whose type differs from the previous call's,
			// including a change back to UNKNOWN.
			if (Type != m_LastType)
			{
				m_LastType = Type;
				IsFirst = true;
			}

			return Type != GestureType.UNKNOWN;
		}


		public override string ToString()
		{
			return string.Format("Type: {0}, IsFirst: {1}, Amount: {2}", Type, IsFirst, Amount);
		}
	}


    const string GUI_CAMERA = "/GuiCamera";

    [SerializeField]
    GameObject m_PointerObject;

    /// <summary>
    /// How long ShowPointer keeps the pointer visible before the scheduled HidePointer runs.
    /// </summary>
    [Range(0.0f, 5.0f)]
    [SerializeField]
    float m_PointerVisibleSeconds = 1.0f;


    /// <summary>
    /// Pointer scale per unit of distance from the main camera; see GetPointerScale.
    /// </summary>
    [Range(0.0f, 0.1f)]
    [SerializeField]
    float m_PointerScaleRatio = 0.025f;


    /// <summary>
    /// Zoom delta per unit of tilt Amount: a full left tilt with 10 sets ZoomDeltaCustom to 10.
    /// </summary>
    [Range(1.0f, 20.0f)]
    [SerializeField]
    float m_ZoomSpeedMultiplier = 10.0f;


    bool m_VRModeActive = false;
    bool m_ExhibitMode = false;

    CardboardHead m_CardboardHead;
    StereoController m_StereoController;

    Camera m_LeftCamera;
    Camera m_RightCamera;

    Camera m_GuiCamera;

    HeadGesture m_HeadGesture = new HeadGesture();

    /// <summary>
    /// The GUI camera's mask from Start; entering VR overwrites it with -1, and leaving VR restores
    /// it from here.
    /// </summary>
    int m_GuiCameraCullingMask;


    public Action VRModeEntered;
    public Action VRModeLeft;


    public static bool VRModeSupported
    {
        get
        {
            return IsVRModeSupported();
        }
    }


    public bool VRModeActive
    {
        get
        {
            return m_VRModeActive;
        }

        set
        {
            SetVRModeActive(value);
        }
    }

    /// <summary>
    /// True only in VR mode, on the Cardboard trigger or, for testing, on release of the T key.
    /// </summary>
    public bool CardboardTriggered
    {
        get
        {
            return m_VRModeActive
                && (Cardboard.SDK.CardboardTriggered || Input.GetKeyUp(KeyCode.T)/* simulate */);
        }
    }

    public bool ExhibitMode
    {
        get
        {
            return m_ExhibitMode;
        }

        set
        {
            SetExhibitMode(value);
        }
    }


    ModelPartSelector ModelPartSelector
    {
        get
        {
            return Game.Instance.ModelPartSelector;
        }
    }

    Model Model
    {
        get
        {
            return Game.Instance.Model;
        }
    }


    public void Recenter()
    {
        if (m_VRModeActive == false)
            return;

        Cardboard.SDK.Recenter();
    }


    public void SetTiltCorrection(bool correctionEnabled)
    {
        // When enabled, a fixed 85 degree rotation about Y is applied to the head pose; when
        // disabled, the identity rotation is applied.
        m_CardboardHead.correction = !correctionEnabled ? Quaternion.identity : Quaternion.Euler(new Vector3(0.0f, 85.0f, 0.0f));
    }



    void Awake()
    {
        // Both components are taken from the main camera, and SetVRModeActive enables and disables
        // them together.
        m_CardboardHead = Camera.main.GetComponent<CardboardHead>();
        m_StereoController = Camera.main.GetComponent<StereoController>();

        var cardboardEyes = m_StereoController.Eyes;

        // The eyes are matched by their eye field, not by array order, and only the first two
        // entries are looked at.
        CardboardEye leftEye = (cardboardEyes[0].eye == CardboardEye.Eye.Left) ? cardboardEyes[0] : cardboardEyes[1];
        CardboardEye rightEye = (cardboardEyes[0].eye != CardboardEye.Eye.Left) ? cardboardEyes[0] : cardboardEyes[1];

        m_LeftCamera = leftEye.GetComponent<Camera>();
        m_RightCamera = rightEye.GetComponent<Camera>();
    }


    void Start()
    {
        // The GUI camera is found by path and its original culling mask saved, so leaving VR can
        // restore it.
        m_GuiCamera = GameObject.Find(GUI_CAMERA).GetComponent<Camera>();
        m_GuiCameraCullingMask = m_GuiCamera.cullingMask;
    }

    void Update()
    {
        // Do nothing if the VR mode is not active
        if (m_VRModeActive == false)
            return;

            // Escape leaves VR mode, after pending input has been flushed.
            if (Input.GetKeyUp(KeyCode.Escape))
        {
            InputManager.FlushInput();
            VRModeActive = false;
            return;
        }

        // Head rotation and the left eye's field of view go to the player blackboard on every VR
        // frame, before gesture handling.
        Player.Instance.BlackBoard.Desire.VRMode.HeadRotation = Cardboard.SDK.HeadRotation;
        Player.Instance.BlackBoard.Desire.VRMode.FOV = m_LeftCamera.fieldOfView;

        // Left tilt sets a positive zoom delta and right tilt a negative one: Amount 0.5 with
        // multiplier 10 gives +5 or −5.
        if (m_HeadGesture.Detect(Cardboard.SDK.HeadRotation))
        {
            switch (m_HeadGesture.Type)
            {
                case HeadGesture.GestureType.TILT_LEFT:
                    Player.Instance.BlackBoard.Desire.ZoomDeltaCustom = m_HeadGesture.Amount * m_ZoomSpeedMultiplier;
                    break;

                case HeadGesture.GestureType.TILT_RIGHT:
                    Player.Instance.BlackBoard.Desire.ZoomDeltaCustom = m_HeadGesture.Amount * -m_ZoomSpeedMultiplier;
                    break;

                case HeadGesture.GestureType.TILT_RIGHT_MAX:
                    // Full right tilt leaves exhibit mode only on the first frame it is reached,
                    // so holding the tilt vibrates once.
                    if (m_HeadGesture.IsFirst && m_ExhibitMode)
                    {
                        Handheld.Vibrate();
                        SetExhibitMode(false);
                    }
                    break;
            }
        }

        if (CardboardTriggered)
        {
            // Hiding first also cancels any pending timed hide, so each tap restarts the pointer's
            // visible period.
            HidePointer();

            // The pick ray comes from the screen centre, for example (960, 540) on a 1920×1080
            // screen.
            Vector2 pointerScreenPos = new Vector2(Screen.width / 2.0f, Screen.height / 2.0f);
            Vector3 pointerWorldPos;
            int subPartIndex = -1;
			SubPart subPart = null;

            Part part = ModelPartSelector.GetClosestPartAndWorldPos(pointerScreenPos, out subPart, out subPartIndex, out pointerWorldPos);

            if (part != null)
            {
                ShowPointer(pointerWorldPos);

				if(Model.PartTapped != null)
					Model.PartTapped(part, subPart, subPartIndex);

                // When the tapped part has no ready animation, every animation is highlighted
                // instead.
                if (PartHasAnimReadyToPlay(part) == false)
                    HighlightAnims();
            }
        }
    }

		/// <summary>
		/// Unity calls this with true on pause and false on resume, so tilt correction is reset to
		/// identity both times.
		/// </summary>
		void OnApplicationPause(bool pause)
		{
			SetTiltCorrection(false);
		}


    /* A part is touched, check whether one of its animations is ready to play */
    bool PartHasAnimReadyToPlay(Part part)
    {
        // Needs a work group that is not empty and a ready model; then true if any ready
        // animation's highlighter accepts the part.
        if ((Model.WorkGroup != null && Model.WorkGroup.empty == false) && Model.IsAnimationReady())
        {
            for (int i = 0; i < Model.AnimParams.Count; ++i)
            {
                AnimParamSetup paramSetup = Model.AnimParams[i];

                if (paramSetup.isReadyToPlay && paramSetup.CheckHighlighter(part))
                    return true;
            }
        }

        return false;
    }


    /* A part is touched, highlight all animations currently available */
    void HighlightAnims()
    {
        for (int i = 0; i < Model.AnimParams.Count; ++i)
            Model.AnimParams[i].Highlight();
    }


    void ShowPointer(Vector3 worldPos)
    {
        if (m_PointerObject == null)
            return;

        m_PointerObject.transform.position = worldPos;
        m_PointerObject.transform.localScale = GetPointerScale(worldPos);
        m_PointerObject.SetActive(true);

        // Invoke schedules HidePointer by name after m_PointerVisibleSeconds; HidePointer cancels
        // the schedule if it runs sooner.
        Invoke("HidePointer", m_PointerVisibleSeconds);
    }


    void HidePointer()
    {
        CancelInvoke("HidePointer");

        if (m_PointerObject != null)
            m_PointerObject.SetActive(false);
    }


    Vector3 GetPointerScale(Vector3 worldPos)
    {
        // Scale grows in step with distance, so the pointer keeps a similar size on screen: 4
        // units away at ratio 0.025 gives 0.1.
        float distance = Vector3.Distance(worldPos, Camera.main.transform.position);
        float scale = distance * m_PointerScaleRatio;
        return new Vector3(scale, scale, scale);
    }


    void SetVRModeActive(bool active)
    {
        // A request for the current state, or any request during a game load, is ignored with
        // nothing changed.
        if (m_VRModeActive == active)
            return;

        if (Game.LoadInProgress)
            return;

        m_VRModeActive = active;
        MonzoBase.VRMode = active;
        Player.Instance.BlackBoard.Desire.VRMode.IsActive = active;

        if (active)
        {
            GuiFrontendTelrotro.HideScreen<GuiMenuGameMode>();
            SingletonMonoBehaviourPersistent<StaticHint>.Instance.isEnabled = false;
            // -1 sets every bit, so the GUI camera renders all layers while VR is on.
            m_GuiCamera.cullingMask = -1;
        }

        Cardboard.SDK.VRModeEnabled = active;

        // OnVRModeEntered runs only on entry; OnVRModeLeft runs further down, only on exit and
        // after the camera rotation reset.
        if (active)
            Cardboard.SDK.OnVRModeEntered();

        m_StereoController.enabled = active;
        m_CardboardHead.enabled = active;

        m_LeftCamera.gameObject.SetActive(active);
        m_RightCamera.gameObject.SetActive(active);

        ModelPartSelector.CardboardMode = active;

        if (active)
        {
            ModelPartSelector.PrepareMonzoModelCurrentVisibility(null);

			if(VRModeEntered != null)
				VRModeEntered();

            // Auto-rotation starts one second after entry through Invoke, and only if it is not
            // already running.
            if (GameCamera.Instance.autoRotate.isRotating == false)
                Invoke("SetAutoRotate", 1.0f);
        }
        else
        {
            HidePointer();

            // isQuitting clears the exhibit flag at once instead of starting the coroutine, which
            // would switch head tracking back on just after it was turned off.
            SetExhibitMode(false, true);

            // Head tracking no longer drives the camera, so its leftover rotation is zeroed.
            Camera.main.transform.localRotation = Quaternion.identity;
            ModelPartSelector.PrepareRenderTextureForAreaScan(0);
            Cardboard.SDK.OnVRModeLeft();

            GuiFrontendTelrotro.ShowScreen<GuiMenuGameMode>();

            SingletonMonoBehaviourPersistent<StaticHint>.Instance.isEnabled = true;
            m_GuiCamera.cullingMask = m_GuiCameraCullingMask;

			if(VRModeLeft != null)
				VRModeLeft();
        }
    }


    void SetAutoRotate()
    {
        GameCamera.Instance.autoRotate.isRotating = true;
    }


    /// <summary>
    /// Enabling freezes the camera at identity rotation with head tracking off. Disabling either
    /// clears the flag at once when leaving VR, or restores tracking through the coroutine.
    /// </summary>
    void SetExhibitMode(bool enable, bool isQuitting = false)
    {
        if (m_ExhibitMode == enable)
            return;

        m_ExhibitMode = enable;

        if (enable)
        {
            Player.Instance.BlackBoard.Desire.VRMode.IsExhibitMode = true;

            Camera.main.transform.localRotation = Quaternion.identity;
            m_CardboardHead.enabled = false;
        }
        else
        {
            if (isQuitting)
            {
                Player.Instance.BlackBoard.Desire.VRMode.IsExhibitMode = false;
            }
            else
            {
                StartCoroutine(_DisableExhibitMode());
            }
        }
    }


    /// <summary>
    /// The blackboard flag is cleared only after the frame with tracking back on has finished, and
    /// auto-rotation resumes if it is idle.
    /// </summary>
    IEnumerator _DisableExhibitMode()
    {
        m_CardboardHead.enabled = true;
        yield return new WaitForEndOfFrame();
        Player.Instance.BlackBoard.Desire.VRMode.IsExhibitMode = false;

        if (GameCamera.Instance.autoRotate.isRotating == false)
            SetAutoRotate();
    }


    /// <summary>
    /// Requires the shorter screen side to be at least 1080 pixels, the diagonal at most 6.0 inches
    /// and the Android SDK version at least 19.
    /// </summary>
    static bool IsVRModeSupported()
    {
        if (Mathf.Min(Screen.width, Screen.height) < 1080)
            return false;

        if (GetScreenInches() > 6.0f)
            return false;

		if (NativeUtils.GetAndroidSDKversion() < 19)
            return false;

        return true;
    }


    static float GetScreenInches()
    {
        // Pixels divided by dpi give inches: 1080×1920 at 480 dpi gives 2.25 and 4, a diagonal of
        // about 4.59, rounded to one decimal as 4.6.
        var x = Screen.width / Screen.dpi;
        var y = Screen.height / Screen.dpi;

        var val = Mathf.Sqrt(x * x + y * y);

        return Mathf.Round(val * 10) / 10;
    }
}
