using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The camera rig of the workshop scene; it sits on the world camera, and the box and sticker
/// cameras are its children "BoxCamera" and "StickerCamera". It owns the orbit and box-view camera
/// modes, runs the active one after every Update and puts the current camera where the mode says.
/// </summary>
public class GameCamera : MonoBehaviour
{
	public enum E_CameraId
	{
		World,
		Box,
	}

	public delegate void CameraUpdateDelegate(Camera camera);

	/// <summary>
	/// Raised every frame in which the current camera moved; OnCameraUpdateFinished is raised on
	/// the first frame it stood still again.
	/// </summary>
	public CameraUpdateDelegate CameraTransformUpdate;
	public CameraUpdateDelegate OnCameraUpdateFinished;

	/// <summary>
	/// Limits of the orbit angles in degrees; the horizontal ones are off when they span -360..360.
	/// </summary>
	public Vector2 m_HorizontalAngleLimits = new Vector2(-360.0f, 360.0f);
	public Vector2 m_VerticalAngleLimits = new Vector2(-90.0f, 90.0f);

	/// <summary>
	/// The idle auto-rotation on the same object.
	/// </summary>
	public CameraAutoRotate autoRotate;

	[SerializeField]
	private Behaviour m_DofEffect;
	[SerializeField]
	private Transform m_CameraLight;
	[SerializeField]
	private Shader m_OcclusionReadbackShader;
	[SerializeField]
	private Material m_PixelEraserMat;

	private Camera m_WorldCamera;
	private Camera m_BoxCamera;
	private Camera m_StickerCamera;
	private Camera m_CurrentCamera;
	private Camera m_PhotoCamera;

	private Vector3 m_WorldDefaultPosition;
	private Quaternion m_WorldDefaultRotation;
	private Vector3 m_BoxDefaultPosition;
	private Quaternion m_BoxDefaultRotation;
	private float m_DefaultFov;
	private float m_BoxDefaultFov;

	private float m_DesiredFov;
	private float m_FovSpeed;

	private float m_DofFocusDistance;
	private float m_DesiredDofFocusDistance;
	private float m_DofFocusSpeed;

	private bool m_LightBorrowed;
	private Transform m_LightTarget;
	private Vector3 m_LightLocalPosition;
	private Quaternion m_LightLocalRotation;

	private CameraModeOrbit m_OrbitMode;
	private CameraModeBoxView m_BoxViewMode;
	private CameraMode m_CurrentMode;
	private bool m_Moving;

	public static GameCamera Instance { get; private set; }

	public Camera WorldCamera
	{
		get { return m_WorldCamera; }
	}

	public Camera BoxCamera
	{
		get { return m_BoxCamera; }
	}

	public Camera StickerCamera
	{
		get { return m_StickerCamera; }
	}

	public Camera CurrentCamera
	{
		get { return m_CurrentCamera; }
	}

	/// <summary>
	/// The world camera's transform.
	/// </summary>
	public Transform Transform
	{
		get { return m_WorldCamera.transform; }
	}

	/// <summary>
	/// The pan the orbit camera applies, in world space.
	/// </summary>
	public Vector3 Pan
	{
		get { return m_OrbitMode.Pan; }
	}

	public float DefaultFov
	{
		get { return m_DefaultFov; }
	}

	public float CurrentFov
	{
		get { return m_CurrentCamera.fieldOfView; }
	}

	public Behaviour DofEffect
	{
		get { return m_DofEffect; }
	}

	public Shader OcclusionReadbackShader
	{
		get { return m_OcclusionReadbackShader; }
	}

	public Material PixelEraserMat
	{
		get { return m_PixelEraserMat; }
	}

	/// <summary>
	/// What is shown behind the model (a component on the rig); each model keeps its own in its
	/// save.
	/// </summary>
	public CameraBackground Background { get; private set; }

	void Awake()
	{
		Instance = this;

		m_WorldCamera = GetComponent<Camera>();
		m_BoxCamera = transform.Find("BoxCamera").GetComponent<Camera>();
		Transform stickerCamera = transform.Find("StickerCamera");
		m_StickerCamera = null != stickerCamera ? stickerCamera.GetComponent<Camera>() : null;

		m_WorldDefaultPosition = m_WorldCamera.transform.position;
		m_WorldDefaultRotation = m_WorldCamera.transform.rotation;
		m_BoxDefaultPosition = m_BoxCamera.transform.localPosition;
		m_BoxDefaultRotation = m_BoxCamera.transform.localRotation;
		m_DefaultFov = m_WorldCamera.fieldOfView;
		m_BoxDefaultFov = m_BoxCamera.fieldOfView;

		if (null != m_CameraLight)
		{
			m_LightLocalPosition = m_CameraLight.localPosition;
			m_LightLocalRotation = m_CameraLight.localRotation;
		}

		Background = GetComponentInChildren<CameraBackground>();
		Transform photoCamera = transform.Find("PhotoCamera");
		m_PhotoCamera = null != photoCamera ? photoCamera.GetComponent<Camera>() : null;

		m_OrbitMode = new CameraModeOrbit();
		m_BoxViewMode = new CameraModeBoxView();

		SetCurrentCamera(E_CameraId.World);
	}

	void Start()
	{
		autoRotate = GetComponent<CameraAutoRotate>();
		autoRotate.SetHorizontalAngleLimits(m_HorizontalAngleLimits);
	}

	void OnDestroy()
	{
		if (null != m_CurrentMode)
		{
			m_CurrentMode.Deactivate();
			m_CurrentMode = null;
		}

		m_OrbitMode.Destroy();
		m_BoxViewMode.Destroy();

		if (Instance == this)
		{
			Instance = null;
		}
	}

	/// <summary>
	/// Switches between the orbit around the model and the box view; any other mode stops the
	/// camera control.
	/// </summary>
	public void SetCameraMode(E_CameraMode mode)
	{
		CameraMode next = null;
		if (mode == E_CameraMode.Orbit)
		{
			next = m_OrbitMode;
		}
		else if (mode == E_CameraMode.BoxView)
		{
			next = m_BoxViewMode;
		}

		if (next == m_CurrentMode)
		{
			return;
		}

		if (null != m_CurrentMode)
		{
			m_CurrentMode.Deactivate();
		}

		m_CurrentMode = next;

		if (null != m_CurrentMode)
		{
			m_CurrentMode.Activate();
		}
	}

	/// <summary>
	/// The box camera renders only while it is the current camera.
	/// </summary>
	public void SetCurrentCamera(E_CameraId id)
	{
		m_CurrentCamera = id == E_CameraId.Box ? m_BoxCamera : m_WorldCamera;
		m_BoxCamera.enabled = id == E_CameraId.Box;
		m_DesiredFov = m_CurrentCamera.fieldOfView;
	}

	/// <summary>
	/// Puts the current camera back to its default pose and field of view.
	/// </summary>
	public void Reset()
	{
		if (m_CurrentCamera == m_BoxCamera)
		{
			m_BoxCamera.transform.localPosition = m_BoxDefaultPosition;
			m_BoxCamera.transform.localRotation = m_BoxDefaultRotation;
			m_BoxCamera.fieldOfView = m_BoxDefaultFov;
		}
		else
		{
			m_WorldCamera.transform.position = m_WorldDefaultPosition;
			m_WorldCamera.transform.rotation = m_WorldDefaultRotation;
			m_WorldCamera.fieldOfView = m_DefaultFov;
		}

		m_DesiredFov = m_CurrentCamera.fieldOfView;
	}

	/// <summary>
	/// Eases the current camera's field of view to fov at the given rate per second.
	/// </summary>
	public void SetFov(float fov, float speed)
	{
		m_DesiredFov = fov;
		m_FovSpeed = speed;
	}

	public void SetDofFocusDistance(float distance, float speed)
	{
		m_DesiredDofFocusDistance = distance;
		m_DofFocusSpeed = speed;
	}

	/// <summary>
	/// While borrowed, the world camera's light follows the camera given to
	/// LinkMainCamerasLightToDesiredCamera; given back, it returns to its place on the world camera.
	/// </summary>
	public void BorrowLightFromMainCameraToTextureCamera(bool borrow)
	{
		m_LightBorrowed = borrow;

		if (!borrow && null != m_CameraLight)
		{
			m_CameraLight.localPosition = m_LightLocalPosition;
			m_CameraLight.localRotation = m_LightLocalRotation;
		}
	}

	public void LinkMainCamerasLightToDesiredCamera(Transform target)
	{
		m_LightTarget = target;
	}

	/// <summary>
	/// Renders the world camera into the texture from the given pose and field of view, then puts
	/// the camera back.
	/// </summary>
	public void RenderWithOcclReadbackShader(RenderTexture target, float fov, Vector3 position, Quaternion rotation)
	{
		Transform cameraTransform = m_WorldCamera.transform;
		Vector3 savedPosition = cameraTransform.position;
		Quaternion savedRotation = cameraTransform.rotation;
		float savedFov = m_WorldCamera.fieldOfView;
		RenderTexture savedTarget = m_WorldCamera.targetTexture;

		cameraTransform.position = position;
		cameraTransform.rotation = rotation;
		m_WorldCamera.fieldOfView = fov;
		m_WorldCamera.targetTexture = target;

		m_WorldCamera.Render();

		m_WorldCamera.targetTexture = savedTarget;
		m_WorldCamera.fieldOfView = savedFov;
		cameraTransform.rotation = savedRotation;
		cameraTransform.position = savedPosition;
	}

	/// <summary>
	/// Renders the group into the texture (an inventory icon): the world camera looks at the group
	/// along the model's default camera direction (or its own), from the distance that fits the
	/// group's bounds, in perspective or orthographic projection; a given shader replaces the parts'
	/// shaders for this render. The camera, the group and the materials are put back afterwards.
	/// </summary>
	public void RenderToTexture(RenderTexture target, Group group, bool defaultView, bool ortho, Shader shader)
	{
		Transform cameraTransform = m_WorldCamera.transform;
		Vector3 savedPosition = cameraTransform.position;
		Quaternion savedRotation = cameraTransform.rotation;
		bool savedOrtho = m_WorldCamera.orthographic;
		float savedSize = m_WorldCamera.orthographicSize;
		RenderTexture savedTarget = m_WorldCamera.targetTexture;
		E_ShowStyle savedStyle = group.showStyle;

		Model model = Game.Instance.Model;
		Quaternion rotation = (defaultView && null != model && null != model.CameraDefault) ? model.CameraDefault.rotation : savedRotation;
		Bounds bounds = group.bounds;
		float radius = Mathf.Max(bounds.extents.magnitude, 0.001f);
		cameraTransform.rotation = rotation;
		cameraTransform.position = bounds.center - rotation * Vector3.forward * TelrotroUtils.GetDistanceToFit(m_WorldCamera.fieldOfView, radius * 2.0f);
		m_WorldCamera.orthographic = ortho;
		m_WorldCamera.orthographicSize = radius;

		List<Material> materials = new List<Material>();
		List<Shader> shaders = new List<Shader>();
		if (null != shader)
		{
			for (int i = 0; i < group.parts.Count; ++i)
			{
				Renderer[] renderers = group.parts[i].GetComponentsInChildren<Renderer>();
				for (int j = 0; j < renderers.Length; ++j)
				{
					foreach (Material material in renderers[j].sharedMaterials)
					{
						if (null != material && !materials.Contains(material))
						{
							materials.Add(material);
							shaders.Add(material.shader);
							material.shader = shader;
						}
					}
				}
			}
		}

		group.Show(E_ShowStyle.Normal, true);
		m_WorldCamera.targetTexture = target;
		m_WorldCamera.Render();
		group.Show(savedStyle, true);

		for (int i = 0; i < materials.Count; ++i)
		{
			materials[i].shader = shaders[i];
		}

		m_WorldCamera.targetTexture = savedTarget;
		m_WorldCamera.orthographicSize = savedSize;
		m_WorldCamera.orthographic = savedOrtho;
		cameraTransform.rotation = savedRotation;
		cameraTransform.position = savedPosition;
	}

	/// <summary>
	/// Renders what the current camera sees into the texture: through the photo camera (the rig's
	/// child "PhotoCamera", which stays on until ChangeActiveStateOfPhotoCamera(false)), or through
	/// the current camera itself when the rig has none.
	/// </summary>
	public void RenderScreenPhoto(RenderTexture target)
	{
		Camera camera = m_CurrentCamera;
		if (null != m_PhotoCamera)
		{
			m_PhotoCamera.transform.position = m_CurrentCamera.transform.position;
			m_PhotoCamera.transform.rotation = m_CurrentCamera.transform.rotation;
			m_PhotoCamera.fieldOfView = m_CurrentCamera.fieldOfView;
			ChangeActiveStateOfPhotoCamera(true);
			camera = m_PhotoCamera;
		}

		RenderTexture savedTarget = camera.targetTexture;
		camera.targetTexture = target;
		camera.Render();
		camera.targetTexture = savedTarget;
	}

	public void ChangeActiveStateOfPhotoCamera(bool active)
	{
		if (null != m_PhotoCamera)
		{
			m_PhotoCamera.enabled = active;
		}
	}

	void LateUpdate()
	{
		if (null != m_CurrentMode)
		{
			Transform pose = m_CurrentMode.GetWorldTransform();
			Transform cameraTransform = m_CurrentCamera.transform;

			bool moved = cameraTransform.position != pose.position || cameraTransform.rotation != pose.rotation;

			cameraTransform.position = pose.position;
			cameraTransform.rotation = pose.rotation;

			if (moved)
			{
				m_Moving = true;
				if (null != CameraTransformUpdate)
				{
					CameraTransformUpdate(m_CurrentCamera);
				}
			}
			else if (m_Moving)
			{
				m_Moving = false;
				if (null != OnCameraUpdateFinished)
				{
					OnCameraUpdateFinished(m_CurrentCamera);
				}
			}
		}

		if (m_CurrentCamera.fieldOfView != m_DesiredFov)
		{
			m_CurrentCamera.fieldOfView = Mathf.Lerp(m_CurrentCamera.fieldOfView, m_DesiredFov, Mathf.Clamp01(Time.deltaTime * m_FovSpeed));
		}

		m_DofFocusDistance = Mathf.Lerp(m_DofFocusDistance, m_DesiredDofFocusDistance, Mathf.Clamp01(Time.deltaTime * m_DofFocusSpeed));

		if (m_LightBorrowed && null != m_CameraLight && null != m_LightTarget)
		{
			m_CameraLight.position = m_LightTarget.position;
			m_CameraLight.rotation = m_LightTarget.rotation;
		}
	}
}
