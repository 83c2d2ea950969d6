using UnityEngine;

/// <summary>
/// The camera of the hub scene; it sits on the main camera. While the hub itself is shown, it
/// orbits the shelf through its CameraModeHub, with the idle auto-rotation on the same object.
/// </summary>
public class HubCamera : MonoBehaviour
{
	/// <summary>
	/// Limits of the orbit angles in degrees; the horizontal ones are off when they span -360..360.
	/// </summary>
	public Vector2 m_HorizontalAngleLimits = new Vector2(-360.0f, 360.0f);
	public Vector2 m_VerticalAngleLimits = new Vector2(-90.0f, 90.0f);

	public Camera mainCamera;

	public CameraAutoRotate autoRotate;

	private CameraModeHub m_Mode;
	private bool m_ModeActive;

	private Vector3 m_DefaultPosition;
	private Quaternion m_DefaultRotation;

	public static HubCamera Instance { get; private set; }

	void Awake()
	{
		Instance = this;

		mainCamera = GetComponent<Camera>();
		m_DefaultPosition = mainCamera.transform.position;
		m_DefaultRotation = mainCamera.transform.rotation;

		m_Mode = new CameraModeHub();
	}

	void Start()
	{
		autoRotate = GetComponent<CameraAutoRotate>();
		autoRotate.SetHorizontalAngleLimits(m_HorizontalAngleLimits);

		Hub.Instance.ShowHub += OnShowHub;

		if (Hub.Instance.mode == Hub.E_Mode.Hub)
		{
			OnShowHub(true);
		}
	}

	void OnDestroy()
	{
		if (!ReferenceEquals(Hub.Instance, null))
		{
			Hub.Instance.ShowHub -= OnShowHub;
		}

		OnShowHub(false);

		if (Instance == this)
		{
			Instance = null;
		}
	}

	void LateUpdate()
	{
		if (!m_ModeActive)
		{
			return;
		}

		Transform pose = m_Mode.GetWorldTransform();
		mainCamera.transform.position = pose.position;
		mainCamera.transform.rotation = pose.rotation;
	}

	/// <summary>
	/// Puts the main camera back where the scene placed it.
	/// </summary>
	public void Reset()
	{
		mainCamera.transform.position = m_DefaultPosition;
		mainCamera.transform.rotation = m_DefaultRotation;
	}

	/// <summary>
	/// The hub mode turns back to its starting angles on its next frame.
	/// </summary>
	public void ResetHubCameraAngles()
	{
		Player.Instance.BlackBoard.Desire.ForceReset = true;
	}

	private void OnShowHub(bool show)
	{
		if (show == m_ModeActive)
		{
			return;
		}

		m_ModeActive = show;

		if (show)
		{
			m_Mode.Activate();
		}
		else
		{
			m_Mode.Deactivate();
		}
	}
}
