/*
 * Orbits a helper transform around the shown box's target at a fixed distance. The yaw and pitch
 * angles follow the blackboard's input deltas while movement input is active and ease back to a
 * default view otherwise. Activate captures the distance and default angles and switches the
 * camera, lights and depth of field; Deactivate undoes them. The helper GameObject lives from the
 * constructor until Destroy.
 */
using UnityEngine;

public class CameraModeBoxView : CameraMode
{
	GameObject		m_TransformObject;
	Transform		m_CurrentTransform;
	BlackBoard	    m_BlackBoard;
	float			m_Distance;
	private float	m_ManualZoom;
	private Vector3	m_Pan;
	private Vector3 m_CameraSpacePan;

	private Vector2 m_CameraFTAngle = Vector2.zero;		// Col and Row
	private Vector3	m_CameraFTDir = Vector3.back;
	private Quaternion m_CameraFTRotation = Quaternion.identity;

	/// <summary>
	/// Pitch range in degrees. The -180..0 yaw range below is narrower than ±360, so the horizontal
	/// clamp is active.
	/// </summary>
	private Vector2 m_VerticalAngleLimits = new Vector2(20.0f, 85.0f);
	private Vector2 m_HorizontalAngleLimits = new Vector2(-180.0f, 0.0f);
	private Vector3 m_DefaultEuler = Vector3.zero;

	#region Getters/Setters
	private Transform defaultTransform
	{
		get
		{
			return null == model.Box.cameraDefault ? model.CameraDefault : model.Box.cameraDefault;
		}
	}

	private Vector3 target
	{
		get
		{
			return model.hasBox ? (null != model.Box.m_CameraTarget ? model.Box.m_CameraTarget.position : model.Box.position) : Vector3.zero;
		}
	}

	private Model model
	{
		get
		{
			return Game.Instance.Model;
		}
	}

	private Player player
	{
		get
		{
			return Player.Instance;
		}
	}
	#endregion

	public CameraModeBoxView()
	{
		m_TransformObject = new GameObject("CameraTransform_BoxView");
		m_CurrentTransform = m_TransformObject.transform;
	}
	
	public override void Activate ()
	{
		base.Activate();

		m_BlackBoard = Player.Instance.BlackBoard;

		GameCamera.Instance.SetCurrentCamera(GameCamera.E_CameraId.Box);
		
		GameCamera.Instance.Reset();
		
		m_CurrentTransform = m_TransformObject.transform;
		
		m_Pan = Vector3.zero;
		m_CameraSpacePan = Vector3.zero;
		// m_Distance is set only here and stays the orbit radius until the next Activate.
		m_Distance = Vector3.Distance(target, GameCamera.Instance.CurrentCamera.transform.position);
		m_DefaultEuler = defaultTransform.rotation.eulerAngles;
		// The default view takes only its pitch from defaultTransform, reduced by 10 degrees; yaw
		// is fixed at -90.
		m_DefaultEuler.y = -90.0f;
		m_DefaultEuler.x = m_DefaultEuler.x - 10.0f;
		m_CameraFTAngle = new Vector2(m_DefaultEuler.y, m_DefaultEuler.x);
	
		GameCamera.Instance.BorrowLightFromMainCameraToTextureCamera(true);
		GameCamera.Instance.LinkMainCamerasLightToDesiredCamera(m_CurrentTransform);
		
		EnableDOF(true);
	}
	
	public override void Deactivate ()
	{
		base.Deactivate ();
		
		GameCamera.Instance.BorrowLightFromMainCameraToTextureCamera(false);
		GameCamera.Instance.Reset();

		EnableDOF(false);
	}
	
	public override void Destroy ()
	{
		GameObject.Destroy (m_TransformObject);
		m_TransformObject = null;
		
		base.Destroy ();
	}	
	
	public override Transform GetDefaultWorldTransform ()
	{
		return defaultTransform;
	}
	
	public override Transform GetWorldTransform ()
	{		
		// Without a shown box, or without a default transform, the last computed transform is
		// returned unchanged.
		if((null == model) || !model.hasBox || !model.Box.isShown)
		{
			return m_CurrentTransform;
		}

		if(null != defaultTransform)
		{
			// target
			Vector3 current_target = target;

			// True when either limit is tighter than ±360. Limits of (-360, 360) give false; the
			// default (-180, 0) gives true.
			bool areHorizontalLimits = -360 < (m_HorizontalAngleLimits.x - 0.01f) || (360 > m_HorizontalAngleLimits.y + 0.01f);

			if(Player.Instance.cameraInputController.MoveActive)
			{
				// Input deltas are applied at half strength and only while movement input is
				// active.
				m_CameraFTAngle += new Vector2(m_BlackBoard.Desire.HorizontalDelta, m_BlackBoard.Desire.VerticalDelta) * 0.5f;
			}
			
			m_CameraFTAngle.y = Mathf.Clamp(m_CameraFTAngle.y, m_VerticalAngleLimits.x + 0.01f, m_VerticalAngleLimits.y - 0.01f);
			
			if(areHorizontalLimits)
			{
				m_CameraFTAngle.x = Mathf.Clamp(m_CameraFTAngle.x, m_HorizontalAngleLimits.x + 0.01f, m_HorizontalAngleLimits.y - 0.01f);
			}
			
			m_CameraFTAngle = EulerAnglesClip(m_CameraFTAngle);
			
			// Euler(pitch, yaw) turns the back vector into the offset from the target, and the
			// position is the target plus that direction times the distance.
			m_CameraFTRotation = Quaternion.Euler(m_CameraFTAngle.y, m_CameraFTAngle.x, 0.0f);
			m_CameraFTDir = m_CameraFTRotation * Vector3.back;
			
			// position
			m_CurrentTransform.position = current_target + m_CameraFTDir * m_Distance;
			m_CurrentTransform.LookAt(current_target);
			
			// manual pan
			m_Pan = m_CurrentTransform.TransformDirection(m_CameraSpacePan);
			m_CurrentTransform.position += m_Pan;
		}
	
		return m_CurrentTransform;
	}

	/// <summary>
	/// Wraps each angle by at most one 360-degree step, so 370 becomes 10 but 730 only becomes 370.
	/// Without movement input, both angles ease toward the default by deltaTime * 10 per frame; at
	/// 0.02 s that closes 20% of the gap.
	/// </summary>
	private Vector2 EulerAnglesClip(Vector2 angles)
	{
		float angle_limit = 360.0f;

		if(angle_limit < angles.x)
		{
			angles.x -= angle_limit;
		}
		else if(-angle_limit > angles.x)
		{
			angles.x += angle_limit;
		}
		
		if(angle_limit < angles.y)
		{
			angles.y -= angle_limit;
		}
		else if(-angle_limit > angles.y)
		{
			angles.y += angle_limit;
		}

		if(!Player.Instance.cameraInputController.MoveActive)
		{
			angles.x = Mathf.LerpAngle(angles.x, m_DefaultEuler.y, Time.deltaTime * 10.0f);
			angles.y = Mathf.LerpAngle(angles.y, m_DefaultEuler.x, Time.deltaTime * 10.0f);
		}

		return angles;
	}
	
	private void EnableDOF(bool enable)
	{
		if(null != GameCamera.Instance.DofEffect)
		{
			GameCamera.Instance.DofEffect.enabled = enable;
		}
	}
}
