/*
 * Drives an orbiting world camera around the model's work group, rebuilding one Transform per
 * frame. Activate creates the camera and helper GameObjects, fits a starting distance to the work
 * group and subscribes to game and drag events; Deactivate restores the far clip plane,
 * unsubscribes and destroys them. GetWorldTransform is the per-frame entry: it reads one-shot
 * requests and input deltas from the player's BlackBoard desires, updates FOV, then zoom, then
 * pan, resolves yaw and pitch through EulerAnglesClip, places the camera at target plus direction
 * times distance, adds the pan, and writes change flags and the resulting pose back to the
 * BlackBoard.
 */
using System;
using UnityEngine;



//Orbitiar camera mode, orbitace kolem objektu

public class CameraModeOrbit : CameraMode {

	/// <summary>
	/// World-space pan added to the camera position in GetWorldTransform, obtained by rotating
	/// PanDesire out of camera space with the current camera rotation; the previous value is
	/// compared with the new one to raise PanChange.
	/// </summary>
	public Vector3 Pan { get; private set; }	//Ktery pan se prave pouziva (pro zoom, pro drag atp...)

	/// <summary>
	/// Owns the Transform that GetWorldTransform returns; created in Activate and destroyed in
	/// Deactivate.
	/// </summary>
	GameObject TransformObject;
	Transform CurrentTransform;
	/// <summary>
	/// Assigned in Activate from the player's BlackBoard; every input delta and one-shot request
	/// this mode consumes is read through it, so nothing here may run before Activate.
	/// </summary>
	BlackBoard m_BlackBoard;
	Model Model { get { return Game.Instance.Model; } }
	Player Player { get { return Player.Instance; } }


	/// <summary>
	/// Multiplier on the work-group side length when UpdateZoom fits the camera distance;
	/// VR_ZOOM_SCALE replaces it while VR mode is active, so the VR camera sits closer.
	/// </summary>
	const float DEFAULT_ZOOM_SCALE = 1.4f;
	const float MANUAL_ZOOM_SCALE = 4.0f;
	const float VR_ZOOM_SCALE = 0.8f;


	/// <summary>
	/// Set once in Activate from the fitted starting distance.
	/// </summary>
	float DefaultDistance;										//Defaultni vzdalenost kamery k objektu
	/// <summary>
	/// Base distance to the target, refitted to the work group by UpdateZoom; the camera actually
	/// sits at Distance * DistanceFactor, e.g. 10 * 1.5 = 15 units.
	/// </summary>
	float Distance;												//Tahle je pro vypocet zoomu pri dragu (dynamicky se meni)



	/// <summary>
	/// Computed by UpdateZoom each frame it runs and used by UpdateManualZoom as bounds on the zoom
	/// factor, divided by Distance to turn them into ratios.
	/// </summary>
	float m_MinDistance;
	float m_MaxDistance;

	/// <summary>
	/// Target FOV derived from the FOV desire in UpdateFov; the camera FOV eases toward it.
	/// </summary>
	float ManualFOV;											//Manualni zmena FOV

	/// <summary>
	/// Camera-space pan actually applied; eases toward CameraSpacePan so pan input moves smoothly.
	/// </summary>
	Vector3 PanDesire;											//pozadovana pan hodnota

	Transform DefaultTransform { get { return Model.CameraDefault; } }	//Defaultni nastaveni kamery

	/// <summary>
	/// Smoothed zoom factor multiplied into Distance; follows DistanceFactorCurrent in
	/// UpdateManualZoom at rate deltaTime * 10 and snaps when within 0.0005.
	/// </summary>
	float DistanceFactor = 1.0f;                //Delta zmena pouze zoomu do vzdalenosti (zakladni zoom pred aplikovanim vzdalenosti)
	/// <summary>
	/// Target zoom factor, changed by zoom input, presets, resets and camera reading, and clamped
	/// in UpdateManualZoom.
	/// </summary>
	float DistanceFactorCurrent = 1.0f;         //Delta zmena pouze zoomu do vzdalenosti, pouze zaznam nove hodnoty

	/// <summary>
	/// Single-bit masks for the Default, WorkGroup and Shadow layers, combined to remove or restore
	/// those layers in the world camera culling mask when the model is hidden.
	/// </summary>
	int m_DefaultLayerMask = 1 << LayerMask.NameToLayer("Default");
	int m_WorkGroupLayerMask = 1 << LayerMask.NameToLayer("WorkGroup");
	int m_ShadowLayerMask = 1 << LayerMask.NameToLayer("Shadow");


	/// <summary>
	/// Requested pan in camera space, clamped to plus or minus the view corner for the current FOV
	/// and distance, and mirrored into the BlackBoard PanOffset.
	/// </summary>
	Vector3 CameraSpacePan;
	/// <summary>
	/// Set when a drag ends and cleared in Target once the target moves less than 0.001 in a frame;
	/// while set, the drag camera shift keeps being applied.
	/// </summary>
	bool m_WasDragging;
	/// <summary>
	/// True while the camera blends toward a recorded pose; user input is zeroed, zoom fitting is
	/// skipped and pan comes straight from PanOffset during that time.
	/// </summary>
	bool m_CameraTransformReading;
	

	/// <summary>
	/// x is the yaw and y the pitch, in degrees, as fed to Quaternion.Euler(y, x, 0).
	/// </summary>
	private Vector2 m_CameraFTAngle = Vector2.zero;             //Rotace kamery ve stupnich
	/// <summary>
	/// Unit direction from target to camera, the rotation applied to Vector3.back.
	/// </summary>
	private Vector3 m_CameraFTDir = Vector3.back;                    //Smer kamery v osach 3D
	private Quaternion m_CameraFTRotation = Quaternion.identity;    //Rotace kamery v QUATERNION

	/// <summary>
	/// Scales the gap between work-group bounds center and target into the upward camera shift
	/// applied during and just after a drag.
	/// </summary>
	private float m_CameraDivertFactor = 1.2f;
	/// <summary>
	/// Pose to blend toward while reading a recorded camera: CameraRotDist packs yaw, pitch,
	/// distance factor and Distance into x, y, z and w, and CameraLocalPan holds the camera-space
	/// pan.
	/// </summary>
	public struct S_OrbitCameraState {
		public Vector4 CameraRotDist;
		public Vector2 CameraLocalPan;  
	}

	private S_OrbitCameraState m_OrbitCameraState;

	/// <summary>
	/// Input deltas are scaled by the product of these two, 0.5 normally and 0.25 while the photo
	/// studio or sticker shop is shown.
	/// </summary>
	float inputSensitivity = 1.0f;
	float inputRelativeSensitivity = 0.5f;

	/// <summary>
	/// Target returned by the last read of Target, used as the start point of its smoothing lerp.
	/// </summary>
	Vector3 PrevTarget;

	/// <summary>
	/// Copied from OnDragEnds and consumed once in GetWorldTransform to resync the angles from the
	/// actual transform after a successful drop.
	/// </summary>
	bool m_SuccessfullyPlaced;
	/// <summary>
	/// Set by EulerAnglesClip once the blend to a recorded pose has arrived; GetWorldTransform
	/// consumes it on the next frame to end reading mode.
	/// </summary>
	bool m_RevertCameraStateDone;

	/// <summary>
	/// Scratch clone of the camera transform, positioned and oriented only to convert world points
	/// into a camera-aligned local space via InverseTransformPoint.
	/// </summary>
	private Transform HelpTransform;
	/// <summary>
	/// Snapshot taken by SaveCameraStateBeforeForceReset and restored by
	/// RevertCameraStateAfterForceReset.
	/// </summary>
	private Vector3 SavePosition;
	private Quaternion SaveRotation;
	private Vector3 SaveForward;

	private float SaveDistance;
	private float SaveDistanceFactor = 1.0f;
	private float SaveDistanceFactorCurrent = 1.0f;
	private Vector2 m_SaveCameraFTAngle = Vector2.zero;
	Vector3 SaveCameraSpacePan;

	bool m_hintShown = false;

	/// <summary>
	/// Pinch-to-zoom hint state for the paint shop; a timer value of -1 means no countdown is
	/// running.
	/// </summary>
	bool m_PaintShopActive;
	bool m_PinchToZoomHintShown;
	float m_PinchToZoomTimer = -1f;

	/// <summary>
	/// Static, so shared by every instance: the last alignment and orbit data applied, compared
	/// against the BlackBoard to detect a new alignment request, and whether an alignment blend is
	/// in progress.
	/// </summary>
	private static E_CameraAlign sECameraAlign = E_CameraAlign.Custom;
	private static bool sProcessAllign = false;
	private static OrbitData sOrbitData = default(OrbitData);

	/// <summary>
	/// Reading this property has side effects: it overwrites PrevTarget, and when a target offset
	/// change is flagged it may also rewrite CameraSpacePan, PanDesire, the BlackBoard PanOffset
	/// and both distance factors. GetWorldTransform therefore reads it once per frame; Activate
	/// also reads it when the work group is empty.
	/// </summary>
	Vector3 Target
	{
		get
		{
			Vector3 targetCurrent;

			// While dragging a group that can be placed, the target becomes the center of the
			// work-group bounds grown to include the dragged group's original bounds.
			if (Player.IsDragging && Player.BlackBoard.DragGroup.CanBePlaced(false))
			{
				Bounds compBounds = Model.WorkGroup.bounds;
				Bounds workGroupBounds = new Bounds(compBounds.center, Model.WorkGroup.bounds.size);
				workGroupBounds.Encapsulate(Player.BlackBoard.DragGroup.OriginalGroup.bounds);

				// An empty work group snaps straight to that center; otherwise the target eases in
				// with factor deltaTime * 7.5, about 0.125 per frame at 60 fps.
				if (Model.WorkGroup.empty)
				{
					targetCurrent = workGroupBounds.center;
				}
				else
				{
					targetCurrent = Vector3.Lerp(PrevTarget, workGroupBounds.center, Time.deltaTime * 7.5f);
				}
			}
			else
			{
				// Normal case: orbit around the work-group position plus the requested target
				// offset.
				Vector3 targetOffset = m_BlackBoard.Desire.OrbitCamera.TargetOffset.Offset;

				// A flagged offset change is absorbed into pan and zoom so the target can jump
				// without the picture moving; the flag is one-shot and cleared below.
				if(m_BlackBoard.Desire.OrbitCamera.TargetOffset.CameraReadingValues)
				{
					//kontrolni zaznam abychom na zacatku nemeli zmenu
					Vector3 controlRecord = PrevTarget - (Model.WorkGroup.position + targetOffset);
					// Skipped when the new target already equals PrevTarget, so nothing is
					// compensated in that case.
					if (!Mathf.Approximately(controlRecord.sqrMagnitude, 0))
					{
						//Plane bude byt proti kamere
						Plane helpPlane = new Plane(CurrentTransform.forward * -1.0f, PrevTarget);
						//Ray zacina na pozici aktualniho tergetu a vede ve smeru kamery
						Ray helpRay = new Ray(Model.WorkGroup.position + targetOffset, CurrentTransform.forward);
						//ted vypocitame vzdalenost bodu, kde se protne puvodni target s rovinou pred kamerou 
						float helpRayLength = 0.0f;
						// The plane faces the camera through PrevTarget and the ray starts at the
						// new target along the view direction. The bool result is not checked, so
						// helpRayLength holds whatever signed distance Unity reports, zero for a
						// ray parallel to the plane.
						helpPlane.Raycast(helpRay, out helpRayLength);
						//z teto vzdalenosti se da jiz vypocitat bod, od ktereho se bude rotovat pri orbitu
						Vector3 helpRaycastHit = (Model.WorkGroup.position + targetOffset) + CurrentTransform.forward * helpRayLength;

						//Nastaveni pomocneho bodu na misto PrevTarget a s orientaci kamery
						HelpTransform.position = PrevTarget;
						HelpTransform.rotation = CurrentTransform.rotation;
						HelpTransform.forward = CurrentTransform.forward;
						//=============

						//Odecteme jej od CameraSpacePan
						CameraSpacePan -= HelpTransform.InverseTransformPoint(helpRaycastHit);

						//Aktualizovat kvuli pan posunu
						m_BlackBoard.Desire.OrbitCamera.PanOffset = CameraSpacePan;
						// Just above, the hit point expressed in HelpTransform space (placed at
						// PrevTarget with camera orientation) was subtracted from CameraSpacePan;
						// the hit lies on the plane through PrevTarget, so only its x and y
						// matter. PanDesire is set equal so the compensation is not eased.
						PanDesire = CameraSpacePan;

						//Updatuju i distance factor, protoze pri zmene modu se tato hodnota musi uchovat
						float newDistanceFactor = DistanceFactor * Distance - helpRayLength;	//Jiz vypocitana distance
						DistanceFactor = newDistanceFactor / Distance;
						// The target factor follows too, so UpdateManualZoom does not ease
						// DistanceFactor back.
						DistanceFactorCurrent = DistanceFactor;

						//pro navrat musime updatnuout hned i predesly target
						PrevTarget = Model.WorkGroup.position + targetOffset;
					}
					
					m_BlackBoard.Desire.OrbitCamera.TargetOffset.CameraReadingValues = false;
				}

				// Eases from PrevTarget at deltaTime * 10; after a compensation above PrevTarget
				// already equals the new target, so no jump is seen.
				targetCurrent = Vector3.Lerp(PrevTarget, Model.WorkGroup.position + targetOffset, Time.deltaTime * 10.0f);

				if (m_WasDragging)
				{
					if (0.001f > (targetCurrent - PrevTarget).magnitude)
					{
						m_WasDragging = false;
					}
				}
			}


			// Store the result so the next read continues the lerp from here.
			PrevTarget = targetCurrent;

			return targetCurrent;
		}
	}


    public override void Activate()
    {
		base.Activate();

        // The BlackBoard must be set before Target is read below.
        m_BlackBoard = Player.Instance.BlackBoard;

        GameCamera.Instance.SetCurrentCamera( GameCamera.E_CameraId.World );
        // The camera reset comes before DefaultFov is read for the fit distance and ManualFOV.
        GameCamera.Instance.Reset();		//Nastavit nejdriv defaultni fov

		TransformObject = new GameObject("CameraTransform_Orbit");
		CurrentTransform = TransformObject.transform;
		// HelpTransform is an instantiated copy of the new camera object; both are destroyed in
		// Deactivate.
		HelpTransform = UnityEngine.Object.Instantiate(CurrentTransform);

        //Nakonec jeste posunout na pozici komponenty
        PrevTarget = Model.WorkGroup.position;

        // Pan state starts at zero; PrevTarget was just set to the work-group position so the
        // first Target read does not ease in from the origin.
        Pan = Vector3.zero;			            //dosavadni pan
        PanDesire = Vector3.zero;               //desire pan
        CameraSpacePan = Vector3.zero;	            //aktualizovany pan

        m_hintShown = false;
		m_PaintShopActive = false;
		m_PinchToZoomHintShown = false;
		m_PinchToZoomTimer = -1.0f;

        // With an empty work group the distance is taken from the target to the default camera
        // position.
        if ( Model.WorkGroup.empty )
        {
            //Pokud je prazdny workgroup tak resim vzdalenost k defaultni kamere
            Distance = Vector3.Distance( Target, DefaultTransform.position );
        }
        else
        {
            float maxBoundsSide = Model.WorkGroup.bounds.size.magnitude;

            // Otherwise 1.1 times the bounds diagonal is fitted to the default FOV with
            // TelrotroUtils.GetDistanceToFit, then raised to at least Model.CameraMinDistance.
            Distance = TelrotroUtils.GetDistanceToFit(GameCamera.Instance.DefaultFov, maxBoundsSide * 1.1f);

            if ( Distance < Model.CameraMinDistance )
            {
                Distance = Model.CameraMinDistance;
            }
        }
        DefaultDistance = Distance;				//Default distance
        ManualFOV = GameCamera.Instance.DefaultFov;

        Vector3 anglesHD = Model.CameraDefault.eulerAngles;                                  //Defaultni rotace kamery, prevod na horizontalni a vertikalni uhel
        // Starting yaw and pitch come from the default camera's Euler y and x.
        m_CameraFTAngle = new Vector2( anglesHD.y, anglesHD.x );

        // Handlers subscribed here are removed in Deactivate.
        if ( null != Game.Instance )
        {
            Game.Instance.ShowPhotoStudio += OnShowPhotoStudio;
            Game.Instance.ShowPaintShop += OnShowPaintShop;
			Game.Instance.ShowStickerShop += OnShowStickerShop;
        }

        if ( null != Player.Instance )
        {
            Player.Instance.DragEnds += OnDragEnds;
            Player.Instance.DragBegins += OnDragBegins;
        }

        // Keeps the far clip plane so Deactivate can restore it and UpdateZoom can derive the
        // maximum distance from it.
        m_BlackBoard.Desire.OrbitCamera.FarClipRange = GameCamera.Instance.WorldCamera.farClipPlane;
    }



    public override void Deactivate()
    {
        //Vrati se to do puvodniho stavu
        GameCamera.Instance.WorldCamera.farClipPlane = m_BlackBoard.Desire.OrbitCamera.FarClipRange;

        // The far clip plane was restored just above from the value saved in Activate; here the
        // handlers added there are removed.
        if ( null != Player.Instance )
        {
            if ( null != Player.Instance.DragEnds )
            {
                Player.Instance.DragEnds -= OnDragEnds;
            }

            if ( null != Player.Instance.DragBegins )
            {
                Player.Instance.DragBegins -= OnDragBegins;
            }
        }
        

        if ( null != Game.Instance )
        {
            if ( null != Game.Instance.ShowPhotoStudio )
            {
                Game.Instance.ShowPhotoStudio -= OnShowPhotoStudio;
            }
            if ( null != Game.Instance.ShowPaintShop )
            {
                Game.Instance.ShowPaintShop -= OnShowPaintShop;
            }

            if ( null != Game.Instance.ShowPaintShop )
            {
                Game.Instance.ShowStickerShop -= OnShowStickerShop;
            }
        }


        // Hint state is cleared so a later activation shows hints again.
        m_hintShown = false;
        
		m_PaintShopActive = false;
		m_PinchToZoomTimer = -1.0f;
		m_PinchToZoomHintShown = false;

        base.Deactivate();

        GameCamera.Instance.Reset();

		// Both helper GameObjects are destroyed and HelpTransform is nulled, so Activate must run
		// again before GetWorldTransform uses it.
		GameObject.Destroy (TransformObject);
        if ( HelpTransform != null )
            GameObject.Destroy( HelpTransform.gameObject );
		TransformObject = null;
        HelpTransform = null;
    }

    /// <summary>
    /// Restores only the default yaw and pitch; distance, zoom factor and pan are left as they are.
    /// GetWorldTransform calls it for a ResetView request.
    /// </summary>
    public void ResetView()
    {
        //Nastaveni pozice naprimo
        Vector3 anglesHD = Model.CameraDefault.eulerAngles;
        m_CameraFTAngle = new Vector2( anglesHD.y, anglesHD.x );

    }

    public override Transform GetDefaultWorldTransform()
    {
        return DefaultTransform;
    }


    /// <summary>
    /// Called from GetWorldTransform on a ForceReset frame that also asks for a zoom or pan reset,
    /// capturing pose, distances, zoom factors, pan and angles before the reset applies.
    /// </summary>
    private void SaveCameraStateBeforeForceReset()
    {
        SavePosition = CurrentTransform.position;
        SaveRotation = CurrentTransform.rotation;
        SaveForward = CurrentTransform.forward;

        SaveDistance = Distance;

        SaveDistanceFactor = DistanceFactor;
        SaveDistanceFactorCurrent = DistanceFactorCurrent;
        SaveCameraSpacePan = CameraSpacePan;

        m_SaveCameraFTAngle = m_CameraFTAngle;
    }


    /// <summary>
    /// Called on a ForceReset frame without zoom or pan reset requests; the restored transform pose
    /// is overwritten later that frame from the restored angles and distance.
    /// </summary>
    private void RevertCameraStateAfterForceReset()
    {
        //vratim se a vynuluju pouze PanDesire
        CurrentTransform.position = SavePosition;
        CurrentTransform.rotation = SaveRotation;
        CurrentTransform.forward = SaveForward;
        Distance = SaveDistance;                                         

        DistanceFactor = SaveDistanceFactor;
        DistanceFactorCurrent = SaveDistanceFactorCurrent;
        PanDesire = Vector3.zero;
        CameraSpacePan = SaveCameraSpacePan;
        m_CameraFTAngle = m_SaveCameraFTAngle;


        // Requests a pan reset, which UpdatePan applies later in the same GetWorldTransform call
        // unless a recorded pose is being read.
        m_BlackBoard.Desire.ResetPan = true;
    }

    //Tohle je povinna funkce, kazdy mode ma svuj transform
    public override Transform GetWorldTransform()
    {

        // Per-frame entry. Without a model, work group or default transform the transform is
        // returned as it stands. The order below matters: Target read once, FOV before zoom, zoom
        // before pan, since each step uses values the previous one produced.
        if ( Model == null )
        { 
          return CurrentTransform;  
        }
        

        if(Model.WorkGroup == null || null == DefaultTransform )
        {
            return CurrentTransform;
        }

        // While reading a recorded pose or running an alignment, all input deltas are zeroed and
        // an input controller reset requested so user input cannot fight the blend.
        if ( m_CameraTransformReading || sProcessAllign )
        {
            //Proste se vynuluje jakykoliv pohyb 
            m_BlackBoard.Desire.MoveDelta = Vector2.zero;
            m_BlackBoard.Desire.PanDelta = Vector2.zero;
            m_BlackBoard.Desire.HorizontalDelta = 0.0f;
            m_BlackBoard.Desire.VerticalDelta = 0.0f;
            m_BlackBoard.Desire.OrbitCamera.ResetInputController = true;
        }

        


        //Ulozeni rotace z posledniho beze zmeny
        Quaternion rotationOriginal = CurrentTransform.transform.rotation;
       

        // ResetView is a one-shot request.
        if (m_BlackBoard.Desire.ResetView)
        {
            m_BlackBoard.Desire.ResetView = false;
            ResetView();
        }


        //Only before force reset
        if(m_BlackBoard.Desire.ForceReset)
        {
            //Save current transform before reset
            if (Player.Instance.BlackBoard.Desire.ResetZoom || Player.Instance.BlackBoard.Desire.ResetPan)
            {
                // The snapshot is taken before Target, zoom and pan are updated, so it holds the
                // pre-reset state; ForceReset itself is cleared at the end of this method.
                SaveCameraStateBeforeForceReset();
            }
            //otherwise revert the saved state
            else
            {
                RevertCameraStateAfterForceReset();
            }
            
        }

        

        //Ziskat target
        Vector3 target = Target;

        //Distance pred updatem zoomu
        float distancePrev = Distance * DistanceFactor;

        // Consume the successful-drop flag exactly once.
        bool successFlag = false;
        if ( m_SuccessfullyPlaced )
        {
            m_SuccessfullyPlaced = false;
            successFlag = true;
            
        }

        //Just to be sure, check out if there is something in workgroup because at empty workgroup there is no need for it
        if ( successFlag && !Model.WorkGroup.empty )
        {
            Vector3 angles = CurrentTransform.eulerAngles;
            // Resync angles from the actual transform; pitch above 180 is mapped negative, e.g.
            // 350 becomes -10, so the vertical clamp below works.
            m_CameraFTAngle = new Vector2( angles.y, ( angles.x < 180.0f) ?  angles.x : angles.x - 360.0f);
        }

        //Get fov before change in calculation
        float prevFOV = GameCamera.Instance.CurrentFov;

        // prevFOV was captured before this call so UpdateZoom can spot a FOV change and UpdatePan
        // can rescale the pan by it.
        UpdateFov();

        //Calculate distance before pan update
        UpdateZoom(prevFOV );


        // Effective distance after the zoom update; compared with distancePrev to set ZoomChange.
        float distance = Distance * DistanceFactor;
        bool distanceChange = false;
        
        if (!Mathf.Approximately(distancePrev, distance))
        {
            distanceChange = true;
        }
        m_BlackBoard.Desire.OrbitCamera.ZoomChange = distanceChange;        //Zmena distance

        //Pocitame zvlast, protoze je potreba aby to bylo updatovanejsi
        Vector3 panPrev = Pan;
        // panPrev holds last frame's world pan for the PanChange test.
        UpdatePan(distance, distancePrev, prevFOV  );

        //Pokud je Model skryvany
        if ( m_BlackBoard.Desire.OrbitCamera.HideModel )
        {
            // Hiding removes the three layers from the culling mask; showing adds them back.
            GameCamera.Instance.WorldCamera.cullingMask &= ~( m_DefaultLayerMask | m_WorkGroupLayerMask | m_ShadowLayerMask) ;
        }
        else
        {
            GameCamera.Instance.WorldCamera.cullingMask |= ( m_DefaultLayerMask | m_WorkGroupLayerMask | m_ShadowLayerMask);
        }
        

        // True when the configured yaw limits are narrower than -360..360 by more than 0.01:
        // limits (-90, 90) give true, (-360, 360) give false.
        bool horizontalLimit = -360.0f < GameCamera.Instance.m_HorizontalAngleLimits.x - 0.01f   || 360.0f > GameCamera.Instance.m_HorizontalAngleLimits.y + 0.01f;
        GameCamera.Instance.autoRotate.ComputeAutoRotate(horizontalLimit, m_BlackBoard, m_CameraFTAngle, inputSensitivity * inputRelativeSensitivity);
        //Pokud je nejak zmenen horizontal nebo vertical
        if( Mathf.Abs( m_BlackBoard.Desire.HorizontalDelta ) + Mathf.Abs( m_BlackBoard.Desire.VerticalDelta ) > 0.01f )
        {
            // Any rotation input above 0.01 in total leaves a preset alignment.
            m_BlackBoard.Desire.OrbitCamera.ECameraAllign = E_CameraAlign.Custom;
            
        }
        
        // Example: HorizontalDelta 10 at normal sensitivity adds 10 * 1 * 0.5 = 5 degrees of yaw.
        m_CameraFTAngle += new Vector2( m_BlackBoard.Desire.HorizontalDelta* inputSensitivity * inputRelativeSensitivity, m_BlackBoard.Desire.VerticalDelta* inputSensitivity * inputRelativeSensitivity);

        if(m_BlackBoard.Desire.VRMode.IsActive && m_BlackBoard.Desire.VRMode.IsExhibitMode)
        {
            Vector3 csharpEulerAngles = m_BlackBoard.Desire.VRMode.HeadRotation.eulerAngles;

            // In VR exhibit mode the head rotation overrides yaw and pitch: yaw is head yaw plus
            // 90, and head pitch above 90 is mapped negative, e.g. 350 to -10.
            m_CameraFTAngle.x = csharpEulerAngles.y + 90.0f;
            m_CameraFTAngle.y = ( csharpEulerAngles.x > 90 ) ? csharpEulerAngles.x - 360.0f : csharpEulerAngles.x ;
        }


        //Limit uhlu, aby se kamera nedostala pod stul

        m_CameraFTAngle.y = Mathf.Clamp(m_CameraFTAngle.y, GameCamera.Instance.m_VerticalAngleLimits.x + 0.01f, GameCamera.Instance.m_VerticalAngleLimits.y - 0.01f);
        // Pitch was clamped just above to 0.01 inside the vertical limits; yaw is clamped only
        // when limits apply.
        if(horizontalLimit)
        {
            m_CameraFTAngle.x = Mathf.Clamp(m_CameraFTAngle.x, GameCamera.Instance.m_HorizontalAngleLimits.x, GameCamera.Instance.m_HorizontalAngleLimits.y);
        }


        //Reset flag revertcamerastate - disable read camera
        if ( m_RevertCameraStateDone )
        {
            // The blend reached its recorded pose in the previous frame's EulerAnglesClip; reading
            // ends here, and the pose recording below resumes this same frame.
            m_RevertCameraStateDone = false;
            m_CameraTransformReading = false;
            m_BlackBoard.Desire.OrbitCamera.Transformation.CameraReadingValues = false;
        }
        
        //Tohle odstrani problem s tim, ze je cislo vetsi nez 360 anebo mensi nez -360
        m_CameraFTAngle = EulerAnglesClip(m_CameraFTAngle);

		// Build the orbit: yaw 0, pitch 0 gives direction (0, 0, -1), so the camera sits distance
		// units behind the target on z.
		m_CameraFTRotation = Quaternion.Euler(m_CameraFTAngle.y , m_CameraFTAngle.x, 0.0f);
	
		m_CameraFTDir = m_CameraFTRotation * Vector3.back;

		CurrentTransform.position = target + ( m_CameraFTDir * distance );


        //Pro drag se vzdy musi pouzit pred look at target
        if ( !Model.WorkGroup.empty && ( Player.IsDragging || m_WasDragging ) )
        {
            // During or just after a drag the camera is pushed along its own up axis by 1.2 times
            // the gap between bounds center and target; only the gap's length is used, not its
            // direction.
            Vector3 diff = ( Model.WorkGroup.bounds.center - target ) * m_CameraDivertFactor;


            diff = CurrentTransform.TransformDirection(Vector3.up) * diff.magnitude;
            CurrentTransform.position -= diff;

        }


        //Takova drobna korekce, aby byla zachovana vzdalenost od targetu
        Vector3 cameraDir = CurrentTransform.position - target;
        Vector3 cameraDirNormalized = cameraDir.normalized;
        // Re-projecting onto the sphere of radius distance turns that push into a tilt around the
        // target instead of a change in distance.
        CurrentTransform.position = target + ( cameraDirNormalized * distance );

        // Below 60 degrees of pitch, LookAt with world up is used.
        if(60.0f > Mathf.Abs(m_CameraFTAngle.y))
        {
            CurrentTransform.LookAt(target);
        }
        else
        {
            //Pri strmem uhlu se up vektor pocita z horizontalni rotace
            Vector3 v = target - CurrentTransform.position;
            Vector3 vv = v.normalized;
            Quaternion qq = Quaternion.Euler( 0.0f, m_CameraFTAngle.x, 0.0f);
            // Above 60 degrees the up vector is built from the horizontal back direction of the
            // current yaw, with the cross product order flipped for looking down versus up, so
            // roll follows the yaw.
            Vector3 rv = qq * Vector3.back;

            Vector3 ov = Vector3.zero;

            if(0.0f < m_CameraFTAngle.y)
            {
                ov = ( Vector3.Cross( rv, vv ) ).normalized;
            }
            else
            {
                ov = ( Vector3.Cross( vv, rv ) ).normalized;
            }
            Vector3 uv = ( Vector3.Cross(ov, vv) ).normalized;
            Quaternion q = CurrentTransform.transform.rotation;

            q.SetLookRotation(vv, uv );

            CurrentTransform.transform.rotation = q;

        }

        //Ve VR exhibit modu se prevezme naklon hlavy
        if(m_BlackBoard.Desire.VRMode.IsActive && m_BlackBoard.Desire.VRMode.IsExhibitMode)
        {
            Vector3 headEulerAngles = m_BlackBoard.Desire.VRMode.HeadRotation.eulerAngles;
            Vector3 localEulerAngles = CurrentTransform.localRotation.eulerAngles;
            // VR exhibit mode copies the head roll onto the camera's z rotation.
            CurrentTransform.localRotation = Quaternion.Euler( localEulerAngles.x, localEulerAngles.y, headEulerAngles.z );
        }

		//Pan v prostoru kamery se prevede do sveta a prida k pozici
		Pan = CurrentTransform.TransformDirection(PanDesire);
		// Pan moves the camera after it has been oriented, so the view shifts sideways while the
		// orbit center stays at target.
		CurrentTransform.position += Pan;

        //Zmena flagu pan posunu
        bool panChange = false;
        // PanChange compares only x and y of the world pan, with 0.001 tolerance.
        if(0.001f < Mathf.Abs(panPrev.x - Pan.x)  || 0.001f < Mathf.Abs(panPrev.y - Pan.y))
        {
            panChange = true;
        }
        m_BlackBoard.Desire.OrbitCamera.PanChange = panChange;


        bool rotationChange = false;
        // RotationChange is also raised while rotation input is present, even if clamping kept the
        // rotation unchanged.
        if(rotationOriginal != CurrentTransform.transform.rotation ||  !Mathf.Approximately( m_BlackBoard.Desire.VerticalDelta, 0 ) || !Mathf.Approximately( m_BlackBoard.Desire.HorizontalDelta, 0 )  )
        {
            rotationChange = true;
        }
        m_BlackBoard.Desire.OrbitCamera.RotationChange = rotationChange;

        //Konec updatu, zaznam transformace kamery
        if(!m_BlackBoard.Desire.OrbitCamera.Transformation.CameraReadingValues)
        {
            // The pose is recorded only when no recorded pose is being read, so reading never
            // overwrites its own source.
            m_BlackBoard.Desire.OrbitCamera.Transformation.CameraPos = CurrentTransform.transform.position;
            m_BlackBoard.Desire.OrbitCamera.Transformation.CameraDir = CurrentTransform.transform.forward;
            m_CameraTransformReading = false;
        }


        UnityEngine.Debug.DrawLine(panPrev, Pan, Color.magenta, 0.5f);

        //Puvodni vzdalenost a nova
        UnityEngine.Debug.DrawLine( DefaultTransform.position , CurrentTransform.position, Color.yellow, 0.5f);

        // ForceReset lasts exactly one frame.
        m_BlackBoard.Desire.ForceReset = false;

        return CurrentTransform;

    }

    //Metoda pro update zoomu a distance
    void UpdateZoom( float fovPrev )
    {

        //Pokud je workgroup prazdny a nic se netahne, tak se nic nedela
        if ( !Model.WorkGroup.empty || Player.IsDragging )
        {
            //Pokud se neprovadi read transformation
            if (!m_CameraTransformReading)
            {
                //Velikost podle WG
                Bounds workGroupBounds;
                // Runs only with a non-empty work group or an active drag, and only when no
                // recorded pose is being read; during reading DistanceFactor is set to
                // DistanceFactorCurrent, which EulerAnglesClip is blending. While dragging, the
                // fit bounds include the dragged group's original bounds.
                if ( Player.IsDragging )
                {
                    Bounds bounds = Model.WorkGroup.bounds;
                    workGroupBounds = new Bounds( bounds.center, Model.WorkGroup.bounds.size );
                    workGroupBounds.Encapsulate( m_BlackBoard.DragGroup.OriginalGroup.bounds );
                }
                else
                {
                    workGroupBounds = Model.WorkGroup.bounds;
                }
                Vector3 sizes = workGroupBounds.size;
                // The fit side is the larger of width x and depth z, or the height times aspect
                // ratio when larger: sizes 2, 2.5, 3 with aspect 1.6 give max(2, 3, 4) = 4.
                float newMaxBoundsSide = Mathf.Max( sizes.x, workGroupBounds.size.z );
                newMaxBoundsSide = Mathf.Max( newMaxBoundsSide, workGroupBounds.size.y * GameCamera.Instance.WorldCamera.aspect );
                // Distance for that side scaled by 1.4, or 0.8 in VR, from
                // TelrotroUtils.PrespectiveDistanceToFitX, then increased below by the smaller
                // horizontal half-extent.
                float newDistance = TelrotroUtils.PrespectiveDistanceToFitX( GameCamera.Instance.CurrentFov, GameCamera.Instance.WorldCamera.aspect, newMaxBoundsSide * ( !m_BlackBoard.Desire.VRMode.IsActive ? DEFAULT_ZOOM_SCALE : VR_ZOOM_SCALE  ) );

                //Make the camera distance farther to make sure that all parts are visible
                newDistance += Mathf.Min( workGroupBounds.extents.x, workGroupBounds.extents.z );
                Vector3 offset = m_BlackBoard.Desire.OrbitCamera.TargetOffset.Offset;
                // Signed: grows with the offset length and with how far the offset points along
                // the view. Offset (0, 0, 2) with forward (0, 0, 1) gives 2 * 2 * 0.5 = 2.
                float offsetFactor = offset.magnitude * Vector3.Dot( CurrentTransform.forward, offset ) * 0.5f;

                //Tohle je hranice, jak blizko muze byt model od kamery
                float minDistance = workGroupBounds.extents.magnitude + offsetFactor;

                // Closest allowed distance is the bounds radius plus offsetFactor plus near clip
                // plus 0.1; farthest keeps the bounds inside the saved far clip range with a 1
                // unit margin.
                m_MinDistance = minDistance + GameCamera.Instance.WorldCamera.nearClipPlane + 0.1f;
                m_MaxDistance = m_BlackBoard.Desire.OrbitCamera.FarClipRange - 1.0f - minDistance;



                //Kontrola pro zoom out pri dragu
                bool elseUsed = false;
                // Dragging an unplaceable group: if the camera is under 10% farther from the
                // combined bounds center than from the work-group position, shrink the fit by the
                // difference; otherwise hold the current Distance.
                if ( Player.IsDragging && !m_BlackBoard.DragGroup.CanBePlaced(false) )
                {
                        float nowWGDiff = Vector3.Distance( CurrentTransform.position, workGroupBounds.center );
                        float oldWGDiff = Vector3.Distance( CurrentTransform.position, Model.WorkGroup.position );
                        float diffPack = nowWGDiff - oldWGDiff;
                        if( nowWGDiff < oldWGDiff * 1.1f )
                        {
                            newDistance -= diffPack;
                        }
                        else
                        {
                            // With newDistance equal to Distance the difference below is zero and
                            // elseUsed is set, so the distance update block is skipped entirely.
                            newDistance = Distance;
                            
                            elseUsed = true;
                        }
                }
                //====

                //Plynulost zmeny vzdalenosti kamery
                float diff = Mathf.Abs(newDistance - Distance);

                float mindist = GameCamera.Instance.WorldCamera.nearClipPlane + 0.1f;
                // The floor is the largest of near clip plus 0.1, bounds radius plus 0.11 and the
                // model's CameraMinDistance.
                mindist = Mathf.Max( workGroupBounds.extents.magnitude + 0.11f, mindist);
                
                mindist = Mathf.Max( Model.CameraMinDistance, mindist );

                // Update when the fit changed by more than 0.001, or when it lies below the floor
                // outside the hold case.
                if(diff > 0.001f || newDistance < mindist && !elseUsed)
                {
                    // Ease speed is 50 times the difference, clamped to 2..8, or 2..15 with an
                    // empty work group: a difference of 0.1 gives 5, of 1.0 gives 8.
                    float diffSpeed = Mathf.Clamp( diff * 50.0f , 2.0f, ( !Model.WorkGroup.empty)  ? 8.0f : 15.0f);         //Pokud je workgroup prazdny, tak se pouzije vetsi rychlost

                    //Pro naraznou zmenu fovu udelat hned distanci
                    if(fovPrev != GameCamera.Instance.CurrentFov)
                    {
                        // A FOV change this frame (exact float compare) snaps the distance so fit
                        // and FOV stay in step.
                        Distance = newDistance;
                    }
                    else
                    {
                        Distance = Mathf.Lerp(Distance, newDistance, diffSpeed * Time.deltaTime);
                    }

                    if (Distance < mindist)
                    {
                        // Distance never ends below the floor.
                        Distance = mindist;
                    }
                }


                // Manual zoom runs after m_MinDistance and m_MaxDistance are refreshed above.
                UpdateManualZoom();

            }
            else
            {
                //Aby se nejednalo o zmenu manualniho zoomu v read campos
                DistanceFactor = DistanceFactorCurrent;
            }
            
        }
    }

    /// <summary>
    /// Turns zoom input, presets and reset requests into the target factor DistanceFactorCurrent,
    /// then eases DistanceFactor toward it. The local distance holds a factor, not a length.
    /// </summary>
    void UpdateManualZoom()
    {

		float distance = DistanceFactorCurrent;
        if(!m_BlackBoard.Desire.ResetZoom)
        {
            // Zoom input above 0.1 leaves a predefined alignment and stops its blend.
            if ( m_BlackBoard.Desire.OrbitCamera.ECameraAllign == E_CameraAlign.Predefined && m_BlackBoard.Desire.ZoomDelta > 0.1f )
            {
                m_BlackBoard.Desire.OrbitCamera.ECameraAllign = E_CameraAlign.Custom;
                sProcessAllign = false;
            }

            //Predef. hodnota zoomu
            if ( m_BlackBoard.Desire.OrbitCamera.ECameraAllign == E_CameraAlign.Predefined && m_BlackBoard.Desire.OrbitCamera.PredefinedOrbit.Single != null && m_BlackBoard.Desire.OrbitCamera.PredefinedOrbit.Single.Length >= 3 )
            {
                // The third value of PredefinedOrbit.Single is the zoom factor; the first two are
                // yaw and pitch used in EulerAnglesClip.
                DistanceFactorCurrent = m_BlackBoard.Desire.OrbitCamera.PredefinedOrbit.Single[2];
            }
            else
            {
                // Example: ZoomDelta 10 at sensitivity 1 and no custom delta adds 0.1;
                // ZoomDeltaCustom is cleared at the end of this method.
                DistanceFactorCurrent = DistanceFactorCurrent + ( ( m_BlackBoard.Desire.ZoomDelta * inputSensitivity + m_BlackBoard.Desire.ZoomDeltaCustom ) * 0.01f );
            }


            // The factor range is 0.1..1.35 until the model is completed, then 0.1..4.
            DistanceFactorCurrent = Mathf.Clamp(DistanceFactorCurrent, 0.1f, !Model.completed ? 1.35f : 4.0f);
            distance = DistanceFactorCurrent;

			// Then limited so Distance times the factor stays within m_MinDistance and
			// m_MaxDistance: with m_MinDistance 3 and Distance 10 the factor is at least 0.3. The
			// maximum is applied last and wins if the two conflict.
			distance = Mathf.Max (distance, m_MinDistance / Distance);
			distance = Mathf.Min (distance, m_MaxDistance / Distance);

            DistanceFactorCurrent = distance;

            //Show hint for zoom
            if(!m_hintShown && distance > 1.3f && m_BlackBoard.Desire.OrbitCamera.ECameraAllign != E_CameraAlign.Predefined)
            {
                // The pan hint shows once, until a reset clears the flag, when zooming out past
                // factor 1.3 outside a preset.
                m_hintShown = true;
                
                StaticHint.Instance.ShowHint( ( int ) AppTextCz.Cz.CAMERA_PAN_5001, false, StaticHint.E_HintPriority.Low );
            }

			if (m_PaintShopActive) {
				if (m_PinchToZoomHintShown) {
					// Paint shop: the first factor above 1.6 starts a timer; 9 seconds later the
					// pinch hint shows once and the timer stops. The shown flag is cleared only
					// when the paint shop closes.
					if (m_PinchToZoomTimer > 0.0f && Time.timeSinceLevelLoad - m_PinchToZoomTimer > 9.0f) {
						m_PinchToZoomTimer = -1.0f;
						StaticHint.Instance.ShowHint ((Int32)AppTextCz.Cz.CAMERA_PINCH_POSSIBLE_5007, true, StaticHint.E_HintPriority.Medium);
					}
				}
				else if ( distance > 1.6f ) {
					m_PinchToZoomHintShown = true;
					m_PinchToZoomTimer = Time.timeSinceLevelLoad;
				}
			}
            //Show reset button while zoomed
            if(!Mathf.Approximately(distance,1.0f))
            {
                // Any factor other than 1 enables the reset button; it is cleared only by a reset.
                m_BlackBoard.Desire.CanBeReset = true;
            }
        }
        else
        {
            // A reset targets factor 1 and clears the hint flag.
            DistanceFactorCurrent = 1.0f;
            distance = DistanceFactorCurrent;

            m_hintShown = false;

            // A full reset outside an alignment blend leaves a predefined alignment; resets raised
            // while the alignment blends keep it.
            if ( m_BlackBoard.Desire.ResetZoom && m_BlackBoard.Desire.ResetPan && m_BlackBoard.Desire.OrbitCamera.ECameraAllign == E_CameraAlign.Predefined && !sProcessAllign )
            {
                m_BlackBoard.Desire.OrbitCamera.ECameraAllign = E_CameraAlign.Custom;
            }
            m_BlackBoard.Desire.CanBeReset = false;

            m_BlackBoard.Desire.ResetZoom = false;

            if(m_BlackBoard.Desire.ForceReset)
            {
                // With ForceReset the factor snaps instead of easing.
                DistanceFactor = DistanceFactorCurrent;
            }
        }
        
		// DistanceFactor eases toward the target at deltaTime * 10 and snaps once within 0.0005.
		if( 0.0005f > Mathf.Abs( DistanceFactor - distance ) )
		{
			DistanceFactor = distance;
		}
		else
		{
			DistanceFactor = Mathf.Lerp( DistanceFactor, distance , Time.deltaTime * 10.0f);
		}

		m_BlackBoard.Desire.ZoomDeltaCustom = 0.0f;
    }

    /// <summary>
    /// Maps the signed FOV desire to a multiplier of the default FOV, 0.5 per unit below zero and
    /// 0.6 per unit above, clamped to 0.5..1.6 times default: with default 60, desire -1 gives 30,
    /// +1 gives 96, +2 gives 132 clamped to 96. The camera FOV then eases toward it at deltaTime *
    /// 10 and is written both to the camera and through SetFov.
    /// </summary>
    void UpdateFov()
    {
        float defaultFOV = GameCamera.Instance.DefaultFov;
        float diffFactor = 1.0f;

        if(0.0f > m_BlackBoard.Desire.FOV)
        {
            diffFactor = 1.0f + 0.5f * m_BlackBoard.Desire.FOV;
        }
        else
        {
            diffFactor = 1.0f + 0.6f * m_BlackBoard.Desire.FOV;
        }
        
        ManualFOV = defaultFOV * diffFactor;

        ManualFOV = Mathf.Clamp( ManualFOV, defaultFOV * 0.5f, defaultFOV * 1.6f);

        float fovCurrent = Mathf.Lerp(GameCamera.Instance.CurrentFov, ManualFOV, Time.deltaTime * 10.0f);

        GameCamera.Instance.CurrentCamera.fieldOfView = fovCurrent;
        GameCamera.Instance.SetFov(fovCurrent, 10.0f);
    }

    /// <summary>
    /// Three branches: reading mode copies PanOffset straight into both pans; a ResetPan request
    /// zeroes the pan; otherwise the pan is rescaled, gets input, is clamped and eases.
    /// </summary>
    void UpdatePan(float distance, float distancePrev, float fovPrev  )
    {
 
        if ( !m_CameraTransformReading )
        {
            if ( !m_BlackBoard.Desire.ResetPan )
            {

                //Pan se uprav podle zmeny distance a fov (aby zoom <-> pan vedl ke stejnemu vysledku)
                Vector3 prevCornerVerticalHorizontal = TelrotroUtils.PerspectiveCornerAtDistance(fovPrev, GameCamera.Instance.WorldCamera.aspect, distancePrev);
                // Corner values for last frame's and this frame's FOV and distance; scaling the
                // pan by their ratio per axis keeps it the same share of the view after a zoom or
                // FOV change. Example: corner x going from 2 to 3 turns pan x 1 into 1.5.
                Vector3 currCornerVerticalHorizontal = TelrotroUtils.PerspectiveCornerAtDistance(GameCamera.Instance.CurrentFov, GameCamera.Instance.WorldCamera.aspect, distance);
                
                CameraSpacePan = m_BlackBoard.Desire.OrbitCamera.PanOffset;
                CameraSpacePan.x *= ( currCornerVerticalHorizontal.x / prevCornerVerticalHorizontal.x );
                CameraSpacePan.y *= ( currCornerVerticalHorizontal.y / prevCornerVerticalHorizontal.y );
                PanDesire.x *= ( currCornerVerticalHorizontal.x / prevCornerVerticalHorizontal.x );
                PanDesire.y *= ( currCornerVerticalHorizontal.y / prevCornerVerticalHorizontal.y );

                // Input scales with the current corner, so a PanDelta x of 1 at normal sensitivity
                // moves half of corner x.
                CameraSpacePan += new Vector3( m_BlackBoard.Desire.PanDelta.x* inputSensitivity * inputRelativeSensitivity * currCornerVerticalHorizontal.x, m_BlackBoard.Desire.PanDelta.y * inputSensitivity * inputRelativeSensitivity * currCornerVerticalHorizontal.y );
                // The pan is clamped to plus or minus the corner per axis.
                CameraSpacePan.x = Mathf.Clamp(CameraSpacePan.x, -(currCornerVerticalHorizontal.x), currCornerVerticalHorizontal.x);
                CameraSpacePan.y = Mathf.Clamp(CameraSpacePan.y, -(currCornerVerticalHorizontal.y), currCornerVerticalHorizontal.y);

                //Aktualizovat kvuli pan posunu
                m_BlackBoard.Desire.OrbitCamera.PanOffset = (Vector2)CameraSpacePan;

                //Plynuly posun k pozadovane hodnote
                if ( 0.001f > Mathf.Abs( PanDesire.x - CameraSpacePan.x ) && 0.001f > Mathf.Abs( PanDesire.y - CameraSpacePan.y ) )
                {
                    // PanDesire snaps within 0.001, otherwise eases at deltaTime * 8.
                    PanDesire = CameraSpacePan;
                }
                else
                {
                    PanDesire.x = Mathf.Lerp( PanDesire.x, CameraSpacePan.x, Time.deltaTime * 8.0f );
                    PanDesire.y = Mathf.Lerp( PanDesire.y, CameraSpacePan.y, Time.deltaTime * 8.0f );
                }

                if ( !m_hintShown )
                {
                    //pri velkem panu zobrazit hint
                    float thresholdX = currCornerVerticalHorizontal.x - Mathf.Abs( CameraSpacePan.x );
                    float thresholdY = currCornerVerticalHorizontal.y - Mathf.Abs( CameraSpacePan.y );

                    // Shows the pan hint once when the pan gets within 35% of the clamp edge on
                    // either axis, i.e. beyond 0.65 times the corner.
                    if ( thresholdX < 0.35f * currCornerVerticalHorizontal.x || thresholdY < 0.35f * currCornerVerticalHorizontal.y )
                    {
                        object inst = StaticHint.Instance;
                        if ( !ReferenceEquals( inst, null ) )
                        {
                            m_hintShown = true;
                            StaticHint.Instance.ShowHint( ( int )AppTextCz.Cz.CAMERA_PAN_5001, false, StaticHint.E_HintPriority.Low );
                        }
                    }
                }

                //If panned, can be reset
                if ( !Mathf.Approximately( CameraSpacePan.sqrMagnitude  , 0.0f ) )
                {
                    // Any non-zero pan enables the reset button.
                    m_BlackBoard.Desire.CanBeReset = true;
                }
            }
            else
            {
                m_BlackBoard.Desire.OrbitCamera.PanOffset = Vector3.zero;
                // A reset clears the requested pan at once; PanDesire eases back to zero over
                // later frames, or snaps with ForceReset.
                CameraSpacePan = Vector3.zero;

                m_BlackBoard.Desire.CanBeReset = false;
                m_BlackBoard.Desire.ResetPan = false;
                m_hintShown = false;

                if ( m_BlackBoard.Desire.ForceReset )
                {
                    PanDesire = Vector3.zero;
                }
            }
        }
        else
        { 
            // PanOffset is being blended by EulerAnglesClip during reading, so it is taken as is,
            // without rescaling or input.
            CameraSpacePan = m_BlackBoard.Desire.OrbitCamera.PanOffset;
            //PanDesire change too, otherwise there will be change in panchange
            PanDesire = CameraSpacePan;
        }
       
    }


    /// <summary>
    /// Besides folding angles, applies preset alignments and the blend toward a recorded pose, so
    /// it may change Distance, DistanceFactorCurrent and PanOffset as well as the returned angles.
    /// A single 360 step is applied per axis: 370 becomes 10, -365 becomes -5.
    /// </summary>
    Vector2 EulerAnglesClip( Vector2 angles )
    {
        float maxAngle = 360.0f;

        if ( maxAngle < angles.x )
        {
            angles.x = angles.x - maxAngle;
        }
        else if( -maxAngle > angles.x)
        {
            angles.x = angles.x + maxAngle;
        }

        if( maxAngle < angles.y )
        {
            angles.y = angles.y - maxAngle;
        }
        else if( -maxAngle > angles.y )
        {
            angles.y = angles.y + maxAngle;
        }
        

        //Prednastavene hodnoty orbit kamery
        if ( m_BlackBoard.Desire.OrbitCamera.ECameraAllign != E_CameraAlign.Custom )
        {
            bool resetChange = false;
            // A new alignment or new orbit data starts a blend and requests zoom and pan resets;
            // those flags are read by UpdateManualZoom and UpdatePan on the next frame, since they
            // run before this method in GetWorldTransform.
            if(sECameraAlign != m_BlackBoard.Desire.OrbitCamera.ECameraAllign || !sOrbitData.Equals(m_BlackBoard.Desire.OrbitCamera.PredefinedOrbit))
            {
                sECameraAlign = m_BlackBoard.Desire.OrbitCamera.ECameraAllign;
                sOrbitData = m_BlackBoard.Desire.OrbitCamera.PredefinedOrbit;

                m_BlackBoard.Desire.ResetZoom = true;
                m_BlackBoard.Desire.ResetPan = true;

                sProcessAllign = true;
                resetChange = true;
            }

            // Each frame eases yaw and pitch toward the preset at deltaTime * 10; Top and Bottom
            // pick yaw 89.9 when the model is deeper on z than wide on x, else 0.1.
            if( sProcessAllign )
            {
                Vector2 before = angles;

                switch ( m_BlackBoard.Desire.OrbitCamera.ECameraAllign )
                {
                    case E_CameraAlign.Left:
                        angles.x = Mathf.LerpAngle( angles.x, 89.9f, Time.deltaTime * 10.0f );
                        angles.y = Mathf.LerpAngle( angles.y, 0.1f, Time.deltaTime * 10.0f );
                        break;
                    case E_CameraAlign.Front:
                        angles.x = Mathf.LerpAngle( angles.x, 179.9f, Time.deltaTime * 10.0f );
                        angles.y = Mathf.LerpAngle( angles.y, 0.1f, Time.deltaTime * 10.0f );
                        break;
                    case E_CameraAlign.Right:
                        angles.x = Mathf.LerpAngle( angles.x, -89.9f, Time.deltaTime * 10.0f );
                        angles.y = Mathf.LerpAngle( angles.y, 0.1f, Time.deltaTime * 10.0f );
                        break;
                    case E_CameraAlign.Back:
                        angles.x = Mathf.LerpAngle( angles.x, 0.0f, Time.deltaTime * 10.0f );
                        angles.y = Mathf.LerpAngle( angles.y, 0.0f, Time.deltaTime * 10.0f );
                        break;
                    case E_CameraAlign.Top:
                        if ( Model.bounds.size.z > Model.bounds.size.x )
                        {
                            angles.x = Mathf.LerpAngle( angles.x, 89.9f, Time.deltaTime * 10.0f );
                            angles.y = Mathf.LerpAngle( angles.y, 89.9f, Time.deltaTime * 10.0f );
                        }
                        else
                        {
                            angles.x = Mathf.LerpAngle( angles.x, 0.1f, Time.deltaTime * 10.0f );
                            angles.y = Mathf.LerpAngle( angles.y, 89.9f, Time.deltaTime * 10.0f );
                        }
                        break;
                    case E_CameraAlign.Bottom:
                        if ( Model.bounds.size.z > Model.bounds.size.x )
                        {
                            angles.x = Mathf.LerpAngle( angles.x, 89.9f, Time.deltaTime * 10.0f );
                            angles.y = Mathf.LerpAngle( angles.y, -89.9f, Time.deltaTime * 10.0f );
                        }
                        else
                        {
                            angles.x = Mathf.LerpAngle( angles.x, 0.1f, Time.deltaTime * 10.0f );
                            angles.y = Mathf.LerpAngle( angles.y, -89.9f, Time.deltaTime * 10.0f );
                        }
                        break;

                    case E_CameraAlign.Predefined:
                        OrbitData data = m_BlackBoard.Desire.OrbitCamera.PredefinedOrbit;
                        // Predefined uses PredefinedOrbit.Single[0] as yaw and [1] as pitch when
                        // at least two values exist; otherwise the angles stay and the blend ends
                        // below.
                        if ( data.Single != null && data.Single.Length >= 2 )
                        {
                            angles.x = Mathf.LerpAngle( angles.x, data.Single[0], Time.deltaTime * 10.0f );
                            angles.y = Mathf.LerpAngle( angles.y, data.Single[1], Time.deltaTime * 10.0f );
                        }

                        
                        break;

                }

                // The blend ends when both angles move less than 0.01 in a frame; the reset flags
                // are withdrawn only if that happens in the same call that started the alignment.
                if ( 0.01f > Mathf.Abs( angles.x - before.x ) && 0.01f > Mathf.Abs( angles.y - before.y ) )
                {
                    sProcessAllign = false;
                    if(resetChange)
                    {
                        m_BlackBoard.Desire.ResetZoom = false;
                        m_BlackBoard.Desire.ResetPan = false;
                    }
                    
                }
                        
                
            }
        }

        // Recorded poses are read only when no alignment blend runs.
        if (!sProcessAllign)
        {
            if (m_BlackBoard.Desire.OrbitCamera.Transformation.CameraReadingValues && !m_CameraTransformReading )
            {
                // Starts once per request; the target pose is computed from the recorded camera
                // position and direction.
                m_CameraTransformReading = true;

                Vector3 helpRaycastPoint = ( Model.WorkGroup.position + m_BlackBoard.Desire.OrbitCamera.TargetOffset.Offset );
                //Plane bude byt proti kamere
                Plane helpPlane = new Plane( m_BlackBoard.Desire.OrbitCamera.Transformation.CameraDir.normalized * -1.0f, helpRaycastPoint );
                //Ray zacina na pozici kamery a vede ve smeru kamery
                Ray helpRay = new Ray( m_BlackBoard.Desire.OrbitCamera.Transformation.CameraPos, m_BlackBoard.Desire.OrbitCamera.Transformation.CameraDir.normalized );
                float helpRayLength = 0.0f;
                // Plane through the orbit target facing the recorded camera, ray along the
                // recorded view; the hit distance becomes the zoom factor relative to the current
                // Distance, e.g. 12 / 10 = 1.2, and the hit point in HelpTransform space becomes
                // the pan.
                helpPlane.Raycast( helpRay, out helpRayLength );
                //z teto vzdalenosti se da jiz vypocitat bod, od ktereho se bude rotovat pri orbitu
                Vector3 helpRaycastHit = m_BlackBoard.Desire.OrbitCamera.Transformation.CameraPos + m_BlackBoard.Desire.OrbitCamera.Transformation.CameraDir.normalized * helpRayLength;

                //Nastaveni pomocneho bodu na misto targetu
                HelpTransform.position = helpRaycastPoint;
                HelpTransform.rotation = CurrentTransform.rotation;
                HelpTransform.forward = m_BlackBoard.Desire.OrbitCamera.Transformation.CameraDir.normalized;
                //=============

                //Nakonec je to transformovano do prostoru targetu
                Vector3 transformedhelpRaycastHit = HelpTransform.InverseTransformPoint( helpRaycastHit );

                float distanceFactor = helpRayLength / Distance;
                
                //Uhly se prevedou do intervalu kolem nuly kvuli plynulosti
                Vector3 anglesEuler = HelpTransform.eulerAngles;
                Vector2 anglesVector2 = new Vector2( anglesEuler.y, anglesEuler.x );
                // Pitch is folded into -90..90 so the lerp does not travel the long way round: 340
                // becomes -20.
                if ( anglesVector2.y > 90.0f )
                {
                    anglesVector2.y = anglesVector2.y - 360.0f;
                }
                else if(anglesVector2.y < -90.0f)
                {
                    anglesVector2.y = anglesVector2.y + 360.0f;
                }

                // The distance target is the current Distance, so mainly factor, angles and pan
                // move.
                m_OrbitCameraState.CameraRotDist = new Vector4( anglesVector2.x, anglesVector2.y , distanceFactor, Distance );
                m_OrbitCameraState.CameraLocalPan = ( Vector2 ) transformedhelpRaycastHit;
            }

            //Plynuly prechod k nactenym hodnotam
            if ( m_CameraTransformReading )
            {
                m_RevertCameraStateDone = false;

                // Angles, factor, distance and pan ease at deltaTime * 14 toward the stored pose.
                angles.x = Mathf.LerpAngle( angles.x, m_OrbitCameraState.CameraRotDist.x, Time.deltaTime * 14.0f);
                angles.y = Mathf.LerpAngle( angles.y, m_OrbitCameraState.CameraRotDist.y, Time.deltaTime * 14.0f);
                DistanceFactorCurrent = Mathf.Lerp(DistanceFactorCurrent, m_OrbitCameraState.CameraRotDist.z, Time.deltaTime * 14.0f);
                Distance = Mathf.Lerp(Distance, m_OrbitCameraState.CameraRotDist.w, Time.deltaTime * 14.0f);
                m_BlackBoard.Desire.OrbitCamera.PanOffset.x = Mathf.Lerp( m_BlackBoard.Desire.OrbitCamera.PanOffset.x, m_OrbitCameraState.CameraLocalPan.x, Time.deltaTime * 14.0f);
                m_BlackBoard.Desire.OrbitCamera.PanOffset.y = Mathf.Lerp( m_BlackBoard.Desire.OrbitCamera.PanOffset.y, m_OrbitCameraState.CameraLocalPan.y, Time.deltaTime * 14.0f);

                //Kvuli okraji intervalu 360
                if ( 0.1f > Mathf.Abs( angles.x - m_OrbitCameraState.CameraRotDist.x ) || 0.1f > Mathf.Abs( angles.x - 360.0f - m_OrbitCameraState.CameraRotDist.x ) || 0.1f > Mathf.Abs( angles.x + 360.0f - m_OrbitCameraState.CameraRotDist.x ) )
                {
                    // The angle checks also accept a 360 offset, since the lerped angle may differ
                    // from the stored one by a full turn.
                    if ( 0.1f > Mathf.Abs( angles.y - m_OrbitCameraState.CameraRotDist.y ) || 0.1f > Mathf.Abs( angles.y + 360.0f - m_OrbitCameraState.CameraRotDist.y ))
                    {
                        if ( 0.01f > Mathf.Abs( DistanceFactorCurrent - m_OrbitCameraState.CameraRotDist.z )
                              &&
                                 0.01f > Mathf.Abs( Distance - m_OrbitCameraState.CameraRotDist.w )
                                && 0.001f > Mathf.Abs( m_BlackBoard.Desire.OrbitCamera.PanOffset.x - m_OrbitCameraState.CameraLocalPan.x )
                                && 0.001f > Mathf.Abs( m_BlackBoard.Desire.OrbitCamera.PanOffset.y - m_OrbitCameraState.CameraLocalPan.y )
                           )
                        {

                            
                            // On arrival everything snaps to the stored values, and
                            // m_RevertCameraStateDone ends reading in the next GetWorldTransform
                            // call.
                            m_RevertCameraStateDone = true;
                            angles.x = m_OrbitCameraState.CameraRotDist.x;
                            angles.y = m_OrbitCameraState.CameraRotDist.y;

                            DistanceFactorCurrent = m_OrbitCameraState.CameraRotDist.z;
                            Distance = m_OrbitCameraState.CameraRotDist.w;

                            m_BlackBoard.Desire.OrbitCamera.PanOffset.x = m_OrbitCameraState.CameraLocalPan.x;
                            m_BlackBoard.Desire.OrbitCamera.PanOffset.y = m_OrbitCameraState.CameraLocalPan.y;

                        }


                    }
                }
                
                

            }
        }

        return angles;
    }


    /// <summary>
    /// successfullyPlaced is consumed once by GetWorldTransform to resync angles; m_WasDragging
    /// keeps the drag camera shift active until Target settles.
    /// </summary>
    void OnDragEnds( Group originalGroup , Group draggedGroup , bool successfullyPlaced  )
    {
        m_SuccessfullyPlaced = successfullyPlaced;
        m_WasDragging = true;       //Aby se aplikovala plynulost kamery po dragu
    }

    /// <summary>
    /// Requests zoom and pan resets when the target zoom factor is above 1 and
    /// AssemblyManual.relativeScale is below 0.5.
    /// </summary>
    void OnDragBegins( Group originalGroup , Group draggedGroup  )
    {
        //Reset zoom and pan when the model is zoomed in too much
        if ( 1.0f < DistanceFactorCurrent && Game.Instance.AssemblyManual.relativeScale < 0.5f )
        {
            m_BlackBoard.Desire.ResetPan = true;
            m_BlackBoard.Desire.ResetZoom = true;
        }
    }

    /// <summary>
    /// Halves input sensitivity while shown. OnShowStickerShop writes the same field, so whichever
    /// handler ran last decides the value.
    /// </summary>
    void OnShowPhotoStudio( bool show )
    {
        if(show)
        {
            inputSensitivity = 0.5f;
        }
        else
        {
            inputSensitivity = 1.0f;
        }
    }


	/// <summary>
	/// Closing the paint shop clears the pinch hint state so the hint can show again next time.
	/// </summary>
	void OnShowPaintShop(bool show)
    {
		m_PaintShopActive = show;

		if ( !m_PaintShopActive )
        {
            m_PinchToZoomHintShown = false;
			m_PinchToZoomTimer = -1.0f;
        }
	}

	void OnShowStickerShop( bool show )
    {
        if ( show )
        {
            inputSensitivity = 0.5f;
        }
        else
        {
            inputSensitivity = 1.0f;
        }
	}
}
