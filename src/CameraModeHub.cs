/*
 * Orbits a helper transform around the hub's camera target, with limits from HubCamera and with
 * CameraAutoRotate feeding the blackboard deltas each frame before they are applied. Activate
 * creates the helper GameObject and takes the distance and default angles from the hub's main
 * camera. Deactivate destroys the helper, so GetWorldTransform works only between the two calls.
 */
using UnityEngine;

public class CameraModeHub : CameraMode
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
	private Vector3 m_DefaultEuler = Vector3.zero;

	#region Getters/Setters
	private Transform defaultTransform
	{
		get
		{
			// Always null, so GetDefaultWorldTransform returns null for this mode.
			return null;
		}
	}
	
	private Vector3 target
	{
		get
		{
			return Hub.Instance.cameraTarget.position;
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

	public CameraModeHub()
	{}
	
	public override void Activate ()
	{
		base.Activate();
		
		m_BlackBoard = Player.Instance.BlackBoard;
		
		m_TransformObject = new GameObject("CameraTransform_Hub");
		m_CurrentTransform = m_TransformObject.transform;
		
		m_Pan = Vector3.zero;
		m_CameraSpacePan = Vector3.zero;
		// The orbit radius and the default yaw and pitch come from the main camera's pose at
		// activation.
		m_Distance = Vector3.Distance(target, HubCamera.Instance.mainCamera.transform.position);
		m_DefaultEuler = HubCamera.Instance.mainCamera.transform.eulerAngles;
		
		m_CameraFTAngle = new Vector2(m_DefaultEuler.y, m_DefaultEuler.x);
	}
	
	public override void Deactivate ()
	{
		base.Deactivate ();
	
		HubCamera.Instance.Reset();

		GameObject.Destroy (m_TransformObject);
		m_TransformObject = null;
	}	

	/// <summary>
	/// Restores the default angles captured in Activate and restarts the autorotate countdown.
	/// </summary>
	private void ResetCamera()
	{
		m_CameraFTAngle = new Vector2(m_DefaultEuler.y, m_DefaultEuler.x);

		HubCamera.Instance.autoRotate.ResetInputParams();
	}
	
	public override Transform GetDefaultWorldTransform ()
	{
		return defaultTransform;
	}
	
	public override Transform GetWorldTransform ()
	{
		//check for reset event:
		if(m_BlackBoard.Desire.ForceReset)
		{
			//set member variables back to default state:
			m_BlackBoard.Desire.ForceReset = false;
			ResetCamera();
		}

		// target
		Vector3 current_target = target;

		bool areHorizontalLimits = -360 < (HubCamera.Instance.m_HorizontalAngleLimits.x - 0.01f) || (360 > HubCamera.Instance.m_HorizontalAngleLimits.y + 0.01f);

		// Autorotation writes into the same Desire deltas read just below, so its step and user
		// input add up; sensitivity is fixed at 1.
		HubCamera.Instance.autoRotate.ComputeAutoRotate(areHorizontalLimits, m_BlackBoard, m_CameraFTAngle, 1.0f);

		// Deltas apply at half strength whether or not movement input is active.
		m_CameraFTAngle += new Vector2(m_BlackBoard.Desire.HorizontalDelta, m_BlackBoard.Desire.VerticalDelta) * 0.5f;
		m_CameraFTAngle.y = Mathf.Clamp(m_CameraFTAngle.y, HubCamera.Instance.m_VerticalAngleLimits.x + 0.01f, HubCamera.Instance.m_VerticalAngleLimits.y - 0.01f);

		if(areHorizontalLimits)
		{
			m_CameraFTAngle.x = Mathf.Clamp(m_CameraFTAngle.x, HubCamera.Instance.m_HorizontalAngleLimits.x + 0.01f, HubCamera.Instance.m_HorizontalAngleLimits.y - 0.01f);
		}

		m_CameraFTAngle = EulerAnglesClip(m_CameraFTAngle);
		
		m_CameraFTRotation = Quaternion.Euler(m_CameraFTAngle.y, m_CameraFTAngle.x, 0.0f);
		m_CameraFTDir = m_CameraFTRotation * Vector3.back;
		
		// position
		m_CurrentTransform.position = current_target + m_CameraFTDir * m_Distance;
		m_CurrentTransform.LookAt(current_target);
		
		// manual pan
		m_Pan = m_CurrentTransform.TransformDirection(m_CameraSpacePan);
		m_CurrentTransform.position += m_Pan;
	
		return m_CurrentTransform;
	}

	/// <summary>
	/// Wraps each angle by at most one 360-degree step, with no easing toward a default.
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

		return angles;
	}
}
