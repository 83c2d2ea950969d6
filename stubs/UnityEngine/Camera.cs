// Stand-in for the engine's UnityEngine.Camera (real projection and screen/world mapping; Render draws nothing).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		Depth = 3,
		Nothing = 4,
	}

	public class Camera : Behaviour
	{
		float m_FieldOfView = 60f;
		float m_NearClipPlane = 0.3f;
		float m_FarClipPlane = 1000f;
		float m_OrthographicSize = 5f;
		bool m_Orthographic;
		float m_Aspect = -1f;
		bool m_HasPixelRect;
		Rect m_PixelRect;
		int m_CullingMask = -1;
		CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
		RenderTexture m_TargetTexture;

		/// <summary>The first enabled camera tagged "MainCamera", else the first enabled camera, else null.</summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera cam in Physics.SceneComponents<Camera>())
				{
					if (!cam.isActiveAndEnabled)
					{
						continue;
					}
					if (cam.gameObject.tag == "MainCamera")
					{
						return cam;
					}
					if (first == null)
					{
						first = cam;
					}
				}
				return first;
			}
		}

		/// <summary>Vertical field of view in degrees.</summary>
		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
		public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }

		/// <summary>Half the height of the orthographic view, in world units.</summary>
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }

		/// <summary>Width over height: the pixel rectangle's until set.</summary>
		public float aspect
		{
			get
			{
				if (m_Aspect > 0f)
				{
					return m_Aspect;
				}
				Rect r = pixelRect;
				return r.height > 0f ? r.width / r.height : 1f;
			}
			set { m_Aspect = value; }
		}

		/// <summary>Where the camera draws, in pixels: the whole screen (or target texture) until set.</summary>
		public Rect pixelRect
		{
			get
			{
				if (m_HasPixelRect)
				{
					return m_PixelRect;
				}
				if (m_TargetTexture != null)
				{
					return new Rect(0f, 0f, m_TargetTexture.width, m_TargetTexture.height);
				}
				return new Rect(0f, 0f, Screen.width, Screen.height);
			}
			set
			{
				m_PixelRect = value;
				m_HasPixelRect = true;
			}
		}

		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
		public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
		public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }

		/// <summary>World to view space: the camera at the origin looking down -z (the transform's forward is +z), scale ignored.</summary>
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Transform t = transform;
				return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(t.position, t.rotation, Vector3.one).inverse;
			}
		}

		/// <summary>View to clip space, from the perspective or orthographic settings.</summary>
		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (m_Orthographic)
				{
					float halfWidth = m_OrthographicSize * aspect;
					return Matrix4x4.Ortho(-halfWidth, halfWidth, -m_OrthographicSize, m_OrthographicSize, m_NearClipPlane, m_FarClipPlane);
				}
				return Matrix4x4.Perspective(m_FieldOfView, aspect, m_NearClipPlane, m_FarClipPlane);
			}
		}

		/// <summary>Pixel position (z = distance in front of the camera) of a world point.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 view = worldToCameraMatrix.MultiplyPoint3x4(position);
			Vector4 clip = projectionMatrix * new Vector4(view.x, view.y, view.z, 1f);
			Rect r = pixelRect;
			float x = r.x + (clip.x / clip.w + 1f) * 0.5f * r.width;
			float y = r.y + (clip.y / clip.w + 1f) * 0.5f * r.height;
			return new Vector3(x, y, -view.z);
		}

		/// <summary>World point at the pixel position, position.z in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect r = pixelRect;
			float ndcX = (position.x - r.x) / r.width * 2f - 1f;
			float ndcY = (position.y - r.y) / r.height * 2f - 1f;
			Matrix4x4 proj = projectionMatrix;
			float viewZ = -position.z;
			float w = proj.m32 * viewZ + proj.m33;
			Vector4 clip = new Vector4(ndcX * w, ndcY * w, proj.m22 * viewZ + proj.m23, w);
			Vector4 view = proj.inverse * clip;
			Vector3 viewPoint = new Vector3(view.x / view.w, view.y / view.w, view.z / view.w);
			return worldToCameraMatrix.inverse.MultiplyPoint3x4(viewPoint);
		}

		/// <summary>Ray from the near plane through the pixel position.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 nearPoint = ScreenToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
			Vector3 farPoint = ScreenToWorldPoint(new Vector3(position.x, position.y, m_FarClipPlane));
			return new Ray(nearPoint, farPoint - nearPoint);
		}

		/// <summary>Headless: nothing is drawn.</summary>
		public void Render()
		{
		}
	}
}
