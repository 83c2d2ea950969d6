using UnityEngine;

/// <summary>
/// The player's shared state: the part being dragged and what the input wants the camera to do.
/// The input controllers write the Desire, and the camera modes read and clear it each frame.
/// </summary>
public class BlackBoard
{
	public struct S_TargetOffset
	{
		public Vector3 Offset;
		public bool CameraReadingValues;
	}

	/// <summary>
	/// The last camera pose; while CameraReadingValues is set the orbit camera eases back to it.
	/// </summary>
	public struct S_Transformation
	{
		public Vector3 CameraPos;
		public Vector3 CameraDir;
		public bool CameraReadingValues;
	}

	public struct S_OrbitCamera
	{
		public E_CameraAlign ECameraAllign;
		public OrbitData PredefinedOrbit;
		/// <summary>
		/// Asks the camera input controller to drop its deltas; it clears the flag.
		/// </summary>
		public bool ResetInputController;
		public S_TargetOffset TargetOffset;
		public S_Transformation Transformation;
		public Vector2 PanOffset;
		public float FarClipRange;
		public bool HideModel;
		public bool ZoomChange;
		public bool PanChange;
		public bool RotationChange;
	}

	public struct S_VRMode
	{
		public bool IsActive;
		public bool IsExhibitMode;
		public Quaternion HeadRotation;
		public float FOV;
	}

	public class DesiredState
	{
		public float HorizontalDelta;
		public float VerticalDelta;
		public float ZoomDelta;
		public float ZoomDeltaCustom;
		public float FOV;
		public Vector2 PanDelta;
		public Vector2 MoveDelta;
		public Quaternion CameraRotation = Quaternion.identity;
		public bool ResetZoom;
		public bool ResetPan;
		public bool ResetView;
		public bool ForceReset;
		public bool CanBeReset;
		public S_OrbitCamera OrbitCamera;
		public S_VRMode VRMode;

		public DesiredState()
		{
			// Custom means no alignment is requested.
			OrbitCamera.ECameraAllign = E_CameraAlign.Custom;
			VRMode.HeadRotation = Quaternion.identity;
		}
	}

	public BlackBoard()
	{
		DragGroup = new DragGroup();
		Desire = new DesiredState();
	}

	public DragGroup DragGroup { get; private set; }

	public DesiredState Desire { get; private set; }
}
