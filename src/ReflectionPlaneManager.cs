/*
 * Drives a reflection plane under the current model's work group. Start instances the plane's
 * material, then either subscribes to model change events or, when anti-aliasing is off, disables
 * and deactivates the object. Model and work-group events move and scale the plane and switch a
 * visibility factor on or off. Each frame, Update multiplies that factor by a camera-elevation
 * fade and a static global coefficient, publishes the result as _LightnessOfReflection, and
 * disables the renderer when the result is near zero.
 */
using UnityEngine;
using System;

public class ReflectionPlaneManager : MonoBehaviour
{
#region member variables
	/// <summary>
	/// Fade band in degrees of camera elevation: no reflection below Lo, and full reflection from
	/// Lo plus Hi.
	/// </summary>
	[Range( 5f, 25f)] public int m_FadeReflectionAngleHi = 7;
	[Range( 0f,  4f)] public int m_FadeReflectionAngleLo = 3;

    /// <summary>
    /// Static, so it is shared by all instances; OnModelPostChange resets it to 1.
    /// </summary>
    [HideInInspector]
    public static float m_GlobalReflectionLightnessCoeff = 1f;

    private Model m_Model = null;
    /// <summary>
    /// Either 0 or 1: set to 1 by model and work-group changes, and to 0 while a model is changing
    /// or after a work-group return.
    /// </summary>
    private float m_Visibility = 0;
    private MeshRenderer m_MeshRenderer = null;
    private Material m_Material = null;
    /// <summary>
    /// Largest dimension of the renderer's world bounds at Start, used to turn the desired size
    /// into a scale.
    /// </summary>
    private float m_MeshSize = 1;
#endregion // member variables

    void Start()
    {
        m_MeshRenderer = this.gameObject.GetComponent<MeshRenderer>();
        Bounds bounds = m_MeshRenderer.bounds;
        m_MeshSize = Mathf.Max(bounds.size.x, bounds.size.z);
        m_MeshSize = Mathf.Max(m_MeshSize, bounds.size.y);
        // Instanced, so the component owns a copy it can destroy in OnDestroy without touching the
        // shared asset.
        m_Material = Instantiate(m_MeshRenderer.sharedMaterial) as Material;
        m_MeshRenderer.sharedMaterial = m_Material;

        if (QualitySettings.antiAliasing != 0)
        {
            if (null != Game.Instance)
            {
                Game.Instance.ModelPreChange += OnModelPreChange;
                Game.Instance.ModelPostChange += OnModelPostChange;
            }

            Shader.SetGlobalFloat("_LightnessOfReflection", 0);
        }
        else
        {
            m_MeshRenderer.enabled = false;
            this.gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        // Matches Start's condition, so the handlers are removed only where they were added.
        if (QualitySettings.antiAliasing != 0 && null != Game.Instance)
        {
            Game.Instance.ModelPreChange -= OnModelPreChange;
            Game.Instance.ModelPostChange -= OnModelPostChange;
        }

        if (null != m_Model)
        {
            m_Model.WorkGroupReturn -= OnWorkGroupReturn;
            m_Model.WorkGroupChanged -= OnWorkGroupChanged;
            m_Model = null;
        }

        if (null != m_Material)
        {
            GameObject.Destroy(m_Material);
        }
        m_Material = null;
    }
	void Update()
    {
        float angleHi = m_FadeReflectionAngleHi;
        float angleLo = m_FadeReflectionAngleLo;

        float lightnessCoeff = 1f;

        Vector3 cameraModelVec = GameCamera.Instance.transform.position - this.transform.position;
        float cameraModelAngle = Mathf.Abs(90 - Vector3.Angle(cameraModelVec, Vector3.up));

        if (angleHi + angleLo > cameraModelAngle)
        {
            // Example with Hi 7 and Lo 3: an elevation of 6 gives 3/7, about 0.43; an elevation of
            // 2 gives 0; 10 or more keeps 1.
            lightnessCoeff = Mathf.Max((cameraModelAngle - angleLo) / angleHi, 0f);
        }

        float reflectionLightness = lightnessCoeff * m_Visibility * m_GlobalReflectionLightnessCoeff;

        Shader.SetGlobalFloat("_LightnessOfReflection", reflectionLightness);

        // The renderer's enabled state is written only when it changes, and a lightness below
        // 0.001 counts as invisible.
        if (0.001f > reflectionLightness)
        {
            if (m_MeshRenderer.enabled == true)
            {
                m_MeshRenderer.enabled = false;
            }
        }
        else if (m_MeshRenderer.enabled == false)
        {
            m_MeshRenderer.enabled = true;
        }
	}

    void UpdateReflectionPos()
    {
        if (null != m_Model && null != m_Model.WorkGroup)
        {
            Vector3 planePos = m_Model.WorkGroup.bounds.center;
            planePos.y = m_Model.WorkGroup.bounds.min.y;
            planePos.y -= 0.0646f;
            this.transform.localPosition = planePos;
        }
    }

    void OnModelPreChange(Model oldModel, Model newModel)
    {
        Shader.SetGlobalFloat("_LightnessOfReflection", 0);

        if (oldModel != null)
        {
            oldModel.WorkGroupReturn -= OnWorkGroupReturn;
            oldModel.WorkGroupChanged -= OnWorkGroupChanged;
        }

		m_Model = null;
        m_Visibility = 0f;
	}

	void OnModelPostChange(Model newModel)
    {
        m_Model = newModel;

        if (newModel != null)
        {
            newModel.WorkGroupReturn += OnWorkGroupReturn;
            newModel.WorkGroupChanged += OnWorkGroupChanged;

            UpdateReflectionPos();
        }

        // Visibility becomes 1 even for a null model, in which case UpdateReflectionPos and
        // ResizePlane leave the transform unchanged.
        m_Visibility = 1f;
        m_GlobalReflectionLightnessCoeff = 1f;
        ResizePlane();
    }

    private void OnWorkGroupChanged(Group workGroup, Group addedGroup, E_ChangeWG_Reason reason)
    {
        UpdateReflectionPos();
        m_Visibility = 1f;
        ResizePlane();
    }

    private void OnWorkGroupReturn(Group newGroup)
    {
        // Hides the reflection until the next model or work-group change sets visibility back to
        // 1.
        m_Visibility = 0f;
    }

    private void ResizePlane()
    {
        if (null != m_Model && null != m_Model.WorkGroup)
        {
            Bounds workGroupBounds = m_Model.WorkGroup.bounds;
            float workSize;
            workSize = Mathf.Max(workGroupBounds.size.x, workGroupBounds.size.z);
            workSize = Mathf.Max(workSize, workGroupBounds.size.y);
            // Scales the plane so its largest side becomes eight times the work group's largest
            // side. Example: a mesh size of 10 and a work size of 2.5 give a scale of 2, making a
            // 20-unit plane.
            this.gameObject.transform.localScale = Vector3.one * (workSize * 8 / m_MeshSize);
        }
    }
}
