/*
 * Renders a soft ground shadow for the current model by orbiting a projector camera around the
 * work group and accumulating each view into a render texture shown on a plane beneath it. Model
 * change events rebuild two generated planes: a view plane that displays the result, and a mixer
 * plane that carries the projection material or the blur material. A static counter, raised by
 * RefreshRealtimeShadow, drag ends and work-group events, tells Update how many passes to run.
 * Each pass renders the projector and mix cameras for every orbit position, then ping-pongs blur
 * passes whose result becomes the view plane's texture. Update also fades the shadow's lightness
 * as the game camera's elevation above the plane drops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class RealtimeModelShadow : MonoBehaviour
{
#region member variables
    /// <summary>
    /// Renders into m_ProjectorRenderTexture from each orbit position; its view-projection is also
    /// published as _LightVPMatrix.
    /// </summary>
    public Camera m_ProjectorCamera = null;
    /// <summary>
    /// Renders into the mix texture and then into the blur textures; its target texture and clear
    /// flags change during each pass.
    /// </summary>
    public Camera m_MixProjectionCamera = null;
    public Material m_ProjectionMaterial = null;
    public Material m_BlurMaterial = null;
    public Material m_ViewMaterial = null;
    /// <summary>
    /// When true, Update runs exactly one pass every frame, whatever the refresh counter holds.
    /// </summary>
    public bool m_RealTimeRender = false;
	[Range(10f, 85f)] public float m_CameraAngle  = 70;
	/// <summary>
	/// Trimmed down to a multiple of m_ProjectorLayers before use.
	/// </summary>
	[Range( 2f, 78f)] public int   m_CameraCount  = 24;
	[Range( 1f,  3f)] public int   m_ProjectorLayers = 3;
	/// <summary>
	/// Number of ping-pong blur passes; 0 shows the mix texture unblurred.
	/// </summary>
	[Range( 0f, 16f)] public int   m_BlurCount = 3;
	[Range( .2f,  1f)] public float m_LightnessOfShadow = .63f;
	/// <summary>
	/// Together with Lo, defines the elevation band for fading: the shadow is fully faded below Lo
	/// degrees and reaches full lightness at Lo plus Hi degrees.
	/// </summary>
	[Range( 5f, 25f)] public int m_FadeShadowAngleHi = 20;
	[Range( 0f,  4f)] public int m_FadeShadowAngleLo = 3;

	private Model m_Model = null;

    /// <summary>
    /// Set in Start to a scale-and-bias of 0.5 that maps clip-space x, y and z from -1..1 to 0..1
    /// for texture lookup.
    /// </summary>
    private Matrix4x4 m_TextureMatrix = Matrix4x4.identity;

    /// <summary>
    /// Orbit angles in degrees, consumed by PrepareCameraAndRender: x is the yaw around the up axis
    /// and y is the pitch.
    /// </summary>
    private Vector2 m_CameraFTAngle = Vector2.zero;
    private Vector3 m_CameraFTDir = Vector3.back;
    private Quaternion m_CameraFTRotation = Quaternion.identity;

    /// <summary>
    /// Instances created in Start, so changing their main textures leaves the assigned asset
    /// materials untouched.
    /// </summary>
    private Material m_ProjectionMaterialI = null;
    private Material m_BlurMaterialI = null;
    private Material m_ViewMaterialI = null;
    private RenderTexture m_ProjectorRenderTexture = null;
    private RenderTexture m_ProjectionMixRenderTexture = null;
    /// <summary>
    /// Two textures used alternately as the source and the target of the blur passes.
    /// </summary>
    private List<RenderTexture> m_ProjectionBlurRenderTextures = null;
    private GameObject m_ShadowPlaneView = null;
    private GameObject m_ShadowPlaneMixer = null;
    /// <summary>
    /// Orbit radius of the projector camera, set per model in OnModelPostChange.
    /// </summary>
    private float m_Distance = 0f;
    /// <summary>
    /// Static, so a refresh request is shared by every instance, and the first instance to run
    /// Update consumes it.
    /// </summary>
    static private int m_ProcessShadow = 0;
    /// <summary>
    /// Work-group emptiness as seen in the previous frame that rendered; used to detect a group
    /// that has just filled.
    /// </summary>
    private bool m_WorkgroupEmpty = true;

#endregion // member variables

#region method
    /// <summary>
    /// Update caps the counter at one pass before rendering. Several calls before the next Update
    /// therefore still produce a single pass, unless the work-group workaround adds a second.
    /// </summary>
    static public void RefreshRealtimeShadow()
    {
        ++m_ProcessShadow;
    }

    void Start()
    {
        // All four render textures share this square size and a 24-bit depth buffer.
        int resolution = 128;

        m_ProjectorRenderTexture = new RenderTexture(resolution, resolution, 24, RenderTextureFormat.ARGB32);
        m_ProjectorRenderTexture.name = "m_ProjectorRenderTexture";
        m_ProjectorRenderTexture.Create();

        m_ProjectionMixRenderTexture = new RenderTexture(resolution, resolution, 24, RenderTextureFormat.ARGB32);
        m_ProjectionMixRenderTexture.name = "m_ProjectionMixRenderTexture";
        m_ProjectionMixRenderTexture.Create();

        m_ProjectionBlurRenderTextures = new List<RenderTexture>();
        m_ProjectionBlurRenderTextures.Add(new RenderTexture(resolution, resolution, 24, RenderTextureFormat.ARGB32));
        m_ProjectionBlurRenderTextures.Add(new RenderTexture(resolution, resolution, 24, RenderTextureFormat.ARGB32));
        m_ProjectionBlurRenderTextures[0].name = "ProjectionBlurRenderTexture0";
        m_ProjectionBlurRenderTextures[1].name = "ProjectionBlurRenderTexture1";
        m_ProjectionBlurRenderTextures[0].Create();
        m_ProjectionBlurRenderTextures[1].Create();

        m_ProjectionMaterialI = Instantiate(m_ProjectionMaterial) as Material;
        m_BlurMaterialI = Instantiate(m_BlurMaterial) as Material;
        m_ViewMaterialI = Instantiate(m_ViewMaterial) as Material;

        m_ProjectionMaterialI.mainTexture = m_ProjectorRenderTexture;
        m_ViewMaterialI.mainTexture = m_ProjectionBlurRenderTextures[0];

        m_ProjectorCamera.targetTexture = m_ProjectorRenderTexture;
        // The pixel rect and aspect match the square target texture, giving an aspect of 1.
        m_ProjectorCamera.pixelRect = new Rect(0, 0, m_ProjectorRenderTexture.width, m_ProjectorRenderTexture.height);
        m_ProjectorCamera.aspect = (float)m_ProjectorRenderTexture.width / (float)m_ProjectorRenderTexture.height;

        m_MixProjectionCamera.targetTexture = m_ProjectionMixRenderTexture;
        m_MixProjectionCamera.pixelRect = new Rect(0, 0, m_ProjectionMixRenderTexture.width, m_ProjectionMixRenderTexture.height);
        m_MixProjectionCamera.aspect = (float)m_ProjectionMixRenderTexture.width / (float)m_ProjectionMixRenderTexture.height;

        m_TextureMatrix[0, 0] = 0.5f;
        m_TextureMatrix[1, 1] = 0.5f;
        m_TextureMatrix[2, 2] = 0.5f;
        m_TextureMatrix[0, 3] = 0.5f;
        m_TextureMatrix[1, 3] = 0.5f;
        m_TextureMatrix[2, 3] = 0.5f;

        // If either singleton is absent, its events are not hooked, and shadows then come only
        // from explicit refreshes or real-time mode.
        if (null != Game.Instance)
        {
            Game.Instance.ModelPreChange += OnModelPreChange;
            Game.Instance.ModelPostChange += OnModelPostChange;

            Game.Instance.ModelShowBox += OnModelShowBox;
        }

        if (null != Player.Instance)
        {
            Player.Instance.DragEnds += OnDragEnds;
        }
    }

    void OnDestroy()
    {
        if (null != Game.Instance)
        {
            Game.Instance.ModelPreChange -= OnModelPreChange;
            Game.Instance.ModelPostChange -= OnModelPostChange;

            Game.Instance.ModelShowBox -= OnModelShowBox;
        }

        if (null != Player.Instance)
        {
            Player.Instance.DragEnds -= OnDragEnds;
        }

        if (null != m_ProjectorRenderTexture)
        {
            GameObject.Destroy(m_ProjectorRenderTexture);
        }

        if (null != m_ProjectionMixRenderTexture)
        {
            GameObject.Destroy(m_ProjectionMixRenderTexture);
        }

        if (null != m_ProjectionBlurRenderTextures[0])
        {
            GameObject.Destroy(m_ProjectionBlurRenderTextures[0]);
        }

        if (null != m_ProjectionBlurRenderTextures[1])
        {
            GameObject.Destroy(m_ProjectionBlurRenderTextures[1]);
        }
    }

    void Update()
    {
        if (0 < m_ProcessShadow || m_RealTimeRender)
        {
            // Collapses any count above one down to one, and real-time mode forces exactly one.
            // Example: three refreshes in one frame give a count of 3, which becomes 1.
            m_ProcessShadow = m_RealTimeRender ? 1 : Mathf.Min(m_ProcessShadow, 1);

            // workaround: we need more shadow updates, maybe workgroup is not filled yet
            if (null != m_Model && null != m_Model.WorkGroup && m_WorkgroupEmpty && !m_Model.WorkGroup.empty && 0 < m_ProcessShadow && 2 > m_ProcessShadow)
            {
                // Adds a second pass only when the work group was empty last time and is filled
                // now, and only while exactly one pass is pending.
                ++m_ProcessShadow;
            }

            // Records the current emptiness for the next frame's check; a missing model or work
            // group counts as empty.
            m_WorkgroupEmpty = true;
            if (null != m_Model && null != m_Model.WorkGroup)
            {
                m_WorkgroupEmpty = m_Model.WorkGroup.empty;
            }

            // The post-decrement leaves the counter at -1 after the last pass, and the clamp below
            // restores it to 0. Example: a count of 2 runs two passes and ends at -1.
            while (0 < m_ProcessShadow--)
            {
                ProcessRender();
            }
        }
        m_ProcessShadow = Mathf.Max(m_ProcessShadow, 0);

        if (null != m_Model)
        {
            // With no background selected, or one whose category is not E_CModel, the lightness
            // fades with the game camera's elevation over the view plane; otherwise it stays at
            // m_LightnessOfShadow.
            if (PhotoStudio.Instance.selectedBackground == null 
                || PhotoStudio.Instance.selectedBackground.background.category != BackgroundBase.E_Category.E_CModel)
            {
		        float angleHi = m_FadeShadowAngleHi;
		        float angleLo = m_FadeShadowAngleLo;

		        float shadowLightnessCoeff = 1f;

		        Vector3 cameraModelVecRandomized = GameCamera.Instance.transform.position - m_ShadowPlaneView.transform.position;
	            // Elevation of the camera above the horizontal through the shadow plane, in
	            // degrees: 0 when level, 90 when directly above or below.
	            float cameraModelAngle = Mathf.Abs(90 - Vector3.Angle(cameraModelVecRandomized, Vector3.up));

		        if(angleHi + angleLo > cameraModelAngle)
		        {
			        // Linear ramp from Lo to Lo+Hi. Example with Hi 20 and Lo 3: an elevation of
			        // 13 gives (13-3)/20 = 0.5, an elevation of 2 gives 0, and 23 or more keeps 1.
			        shadowLightnessCoeff = Mathf.Max( ( cameraModelAngle - angleLo ) / angleHi, 0f );
		        }

                m_ViewMaterialI.SetFloat("_LightnessOfShadow", m_LightnessOfShadow * shadowLightnessCoeff);
            }
	        else
	        {
		        m_ViewMaterialI.SetFloat("_LightnessOfShadow", m_LightnessOfShadow);
	        }
        }
    }

    /// <summary>
    /// Runs one shadow pass for the current model. If the model has its own shadow plane and
    /// TelrotroUtils.CheckRequiredParts passes for the work group, that plane is shown only while
    /// the work group has content, and the generated view plane is hidden. Otherwise the generated
    /// planes are fitted to the work group, the projector orbits it, and the accumulated result is
    /// blurred. A model without a work group hides both planes.
    /// </summary>
    void ProcessRender()
    {
        if(null != m_Model)
        {
            if (null != m_Model.WorkGroup)
            {
                if (null != m_Model.ShadowPlane && TelrotroUtils.CheckRequiredParts(m_Model.ShadowReqParts, m_Model.WorkGroup))
                {
                    if (m_Model.WorkGroup.empty)
                    {
                        m_Model.ShadowPlane.SetActive(false);
                    }
                    else
                    {
                        m_Model.ShadowPlane.SetActive(true);
                    }
                    m_ShadowPlaneView.SetActive(false);
                }
                else
                {
                    if (null != m_Model.ShadowPlane)
                    {
                        m_Model.ShadowPlane.SetActive(false);
                    }
                    m_ShadowPlaneView.SetActive(true);

                    // Bottom centre of the work group's bounds, so the planes lie on the floor
                    // under it.
                    Vector3 offset = m_Model.WorkGroup.bounds.center;
                    offset.y = m_Model.WorkGroup.bounds.min.y;

                    m_ShadowPlaneView.transform.localPosition = offset;
                    m_ShadowPlaneMixer.transform.localPosition = offset;

                    float mixerModelScale = 2 * Mathf.Max(Mathf.Max(m_Model.bounds.size.x, m_Model.bounds.size.y), m_Model.bounds.size.z);
                    float mixerWorkgoupScale = 2 * Mathf.Max(Mathf.Max(m_Model.WorkGroup.bounds.size.x, m_Model.WorkGroup.bounds.size.y), m_Model.WorkGroup.bounds.size.z);
                    // The plane meshes were built for the whole model's size, so this ratio
                    // shrinks them to the work group. Example: model largest side 4 and work-group
                    // largest side 2 give a scale of 0.5, turning a mesh half-width of 4 into 2.
                    float scaleDelta = mixerWorkgoupScale / mixerModelScale;

                    m_ShadowPlaneView.transform.localScale = Vector3.one * scaleDelta;
                    m_ShadowPlaneMixer.transform.localScale = Vector3.one * scaleDelta;

                    // Half of mixerWorkgoupScale equals the work group's largest side, which is
                    // the scaled plane's half-width, so the plane spans the mix camera's
                    // orthographic size.
                    m_MixProjectionCamera.orthographicSize = mixerWorkgoupScale * 0.5f;
                    m_ProjectorCamera.orthographicSize = m_Model.WorkGroup.bounds.size.magnitude;
                    // One unit above the top of the work group.
                    Vector3 cameraFTPos = offset + (Vector3.up * (m_Model.WorkGroup.bounds.size.y + 1));
                    m_MixProjectionCamera.transform.localPosition = cameraFTPos;

                    // BlurEffect leaves the blur material on the mixer plane and a blur texture as
                    // the mix camera's target, so both are restored before accumulating.
                    m_ShadowPlaneMixer.GetComponent<Renderer>().sharedMaterial = m_ProjectionMaterialI;
                    m_MixProjectionCamera.targetTexture = m_ProjectionMixRenderTexture;

                    // Clears once, then stops clearing, so each mix render in the orbit loop adds
                    // onto the previous ones in the mix texture.
                    m_MixProjectionCamera.clearFlags = CameraClearFlags.Color;
                    m_MixProjectionCamera.Render();
                    m_MixProjectionCamera.clearFlags = CameraClearFlags.Nothing;

                    Game.Instance.ModelPartSelector.PrepareMonzoModelCurrentVisibility(null);

                    //recalculate camera count. Number of camera count have to be multiple of layers count
                    int camCount = m_CameraCount - (m_CameraCount % m_ProjectorLayers);
                    // Example: 25 cameras over 3 layers become 24 cameras, 8 per layer, 45 degrees
                    // apart.
                    int camPerLayer = camCount / m_ProjectorLayers;

                    //calculate angle between each camera and alpha
                    float currentAngleDelta = 360f / (float)camPerLayer;
                    float currentAlpha = 1f / (float)camCount;
                    // Published globally as 1/camCount, for example 1/24 for 24 cameras.
                    Shader.SetGlobalFloat("_SingleColorAlpha", currentAlpha);

                    // Layers run from the highest index down to 0. Each layer raises the pitch
                    // from m_CameraAngle toward 90 by t*1.3 and offsets its starting yaw by t of
                    // one step. Example with angle 70, 3 layers and 45-degree steps: pitches 87.3,
                    // 78.7 and 70, with starting yaws 30, 15 and 0.
                    int iLayer = m_ProjectorLayers;
                    while(iLayer-- > 0)
                    {
                        float t = (float)iLayer / (float)m_ProjectorLayers;
                        m_CameraFTAngle.y = m_CameraAngle + (90 - m_CameraAngle) * t * 1.3f;
                        m_CameraFTAngle.x = currentAngleDelta * (float)t;

                        int size = camPerLayer;
                        while (size-- > 0)
                        {
                            PrepareCameraAndRender();
                            m_CameraFTAngle.x += currentAngleDelta;
                        }
                    }
                    // Blurs the accumulated mix texture and points the view material at the
                    // result.
                    BlurEffect(m_BlurCount);
                }
            }
            else
            {
                if (null != m_Model.ShadowPlane)
                {
                    m_Model.ShadowPlane.SetActive(false);
                }
                m_ShadowPlaneView.SetActive(false);
            }
        }
    }

    private void OnModelShowBox(Model newModel, bool reallyOpen)
    {
        // Opening the box hides both the model's own plane and the generated view plane; the next
        // pass decides their visibility again.
        if (reallyOpen)
        {
            if (null != newModel.ShadowPlane)
            {
                newModel.ShadowPlane.SetActive(false);
            }

            if (null != m_ShadowPlaneView)
            {
                m_ShadowPlaneView.SetActive(false);
            }
        }
    }

    private void OnDragEnds(Group originalGroup, Group draggedGroup, bool successfullyPlaced)
    {
        if (successfullyPlaced)
        {
            RefreshRealtimeShadow();
        }
    }

    private void OnWorkGroupChanged(Group workGroup, Group addedGroup, E_ChangeWG_Reason reason)
    {
        // Only assembling all or a page triggers a new pass; other reasons leave the shadow as it
        // is.
        if (reason == E_ChangeWG_Reason.AssembleAll || reason == E_ChangeWG_Reason.AssemblePage)
        {
            RefreshRealtimeShadow();
        }
    }

    private void OnWorkGroupReturn(Group newGroup)
    {
        RefreshRealtimeShadow();
    }

    /// <summary>
    /// Renders the mixer plane with the blur material count times, alternating between the two blur
    /// textures. The first pass reads the mix texture and each later pass reads the previous
    /// target. Example with count 3: the targets are 0, 1, 0, so the view shows blur texture 0.
    /// With count 0 the view shows the unblurred mix texture.
    /// </summary>
    void BlurEffect(int count)
    {
        if (0 == count)
        {
            m_ViewMaterialI.mainTexture = m_ProjectionMixRenderTexture;
        }
        else
        {
            int index = 1;

            m_ShadowPlaneMixer.GetComponent<Renderer>().sharedMaterial = m_BlurMaterialI;

            m_BlurMaterialI.mainTexture = m_ProjectionMixRenderTexture;
            // Each blur pass replaces its target's contents rather than adding to them.
            m_MixProjectionCamera.clearFlags = CameraClearFlags.Color;

            while (0 < count--)
            {
                // Toggles between 0 and 1; starting from 1 makes the first target index 0.
                index = (index + 1) & 1;
                m_MixProjectionCamera.targetTexture = m_ProjectionBlurRenderTextures[index];
                m_MixProjectionCamera.Render();
                m_BlurMaterialI.mainTexture = m_ProjectionBlurRenderTextures[index];
            }

            m_ViewMaterialI.mainTexture = m_ProjectionBlurRenderTextures[index];

            if (1 < m_ProcessShadow)
            {
                m_ShadowPlaneView.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Places the projector at distance m_Distance from the work group's centre, facing it, along
    /// the direction given by the current yaw and pitch. It then publishes its view-projection,
    /// multiplied by the bias matrix, as _LightVPMatrix. The projector renders into the projection
    /// material's texture, and the mix camera renders again without clearing, so each orbit
    /// position adds to the mix texture.
    /// </summary>
    void PrepareCameraAndRender()
    {
        if (null != m_Model && null != m_Model.WorkGroup)
        {
            m_CameraFTAngle = EulerAnglesClip(m_CameraFTAngle);
            m_CameraFTRotation = Quaternion.Euler(m_CameraFTAngle.y, m_CameraFTAngle.x, 0);
            // Rotating Vector3.back puts the camera behind the centre at the given yaw and pitch;
            // a pitch of 90 places it straight above.
            m_CameraFTDir = m_CameraFTRotation * Vector3.back;
            m_ProjectorCamera.transform.position = m_Model.WorkGroup.bounds.center + m_CameraFTDir * m_Distance;
            m_ProjectorCamera.transform.LookAt(m_Model.WorkGroup.bounds.center);
            // Applied right to left: world to camera, then projection, then the bias into texture
            // space.
            Matrix4x4 lightVPMatrix = m_TextureMatrix * m_ProjectorCamera.projectionMatrix * m_ProjectorCamera.worldToCameraMatrix;
            Shader.SetGlobalMatrix("_LightVPMatrix", lightVPMatrix);
            m_ProjectorCamera.Render();
            m_MixProjectionCamera.Render();
        }
    }

    /// <summary>
    /// Zeroes the global alpha and detaches from the old model's work-group events before the swap;
    /// m_Model stays null until OnModelPostChange runs.
    /// </summary>
    void OnModelPreChange(Model oldModel, Model newModel)
    {
        Shader.SetGlobalFloat("_SingleColorAlpha", 0);

        if (oldModel != null)
        {
            oldModel.WorkGroupReturn -= OnWorkGroupReturn;
            oldModel.WorkGroupChanged -= OnWorkGroupChanged;
        }

		m_Model = null;
	}

	/// <summary>
	/// Destroys the previous generated planes and, when the new model is not null, builds new ones,
	/// sets the projector's orbit distance and clip range, and queues passes. Example: a model
	/// diagonal of 3 with CameraMinDistance 2 gives a distance of 3.3 and a far plane of 6.6.
	/// </summary>
	void OnModelPostChange(Model newModel)
    {
        m_Model = newModel;

        if (newModel != null)
        {
            newModel.WorkGroupReturn += OnWorkGroupReturn;
            newModel.WorkGroupChanged += OnWorkGroupChanged;
        }
        
        if (m_ShadowPlaneView != null) { Destroy(m_ShadowPlaneView); m_ShadowPlaneView = null; }
        if (m_ShadowPlaneMixer != null) { Destroy(m_ShadowPlaneMixer); m_ShadowPlaneMixer = null; }

        if (newModel == null)
        {
            return;
        }

        m_CameraFTAngle.y = m_CameraAngle;
        m_CameraFTAngle.x = 0;
        m_ShadowPlaneView = CreateShadowPlane("ShadowPlane", m_ViewMaterialI);
        m_ShadowPlaneView.layer = LayerMask.NameToLayer("Shadow");
        m_ShadowPlaneView.transform.parent = gameObject.transform;

        m_ShadowPlaneMixer = CreateShadowPlane("ShadowPlaneMixer", m_ProjectionMaterialI);
        m_ShadowPlaneMixer.layer = LayerMask.NameToLayer("ShadowProjection");
        m_ShadowPlaneMixer.transform.parent = gameObject.transform;

        m_ShadowPlaneView.SetActive(true);
        m_ShadowPlaneMixer.SetActive(true);

        m_Distance = m_Model.bounds.size.magnitude;
        m_Distance = m_Distance > m_Model.CameraMinDistance ? m_Distance : m_Model.CameraMinDistance;
        m_Distance += 0.3f;

        m_ProjectorCamera.nearClipPlane = 0.29f;
        m_ProjectorCamera.farClipPlane = m_Distance * 2;
        m_ProjectorCamera.orthographicSize = m_Distance;

        // Alpha 0 for this single projector render, which runs before any orbit pass.
        Shader.SetGlobalFloat("_SingleColorAlpha", 0);
        m_ProjectorCamera.Render();

        // Marks the work group as empty, so a group that is already filled triggers the extra pass
        // in Update.
        m_WorkgroupEmpty = true;
        RefreshRealtimeShadow();
        RefreshRealtimeShadow();
    }
    
    /// <summary>
    /// Wraps each angle by one turn when it passes plus or minus 360 degrees. Only one turn is
    /// removed, so 370 becomes 10 but 730 becomes 370.
    /// </summary>
    Vector2 EulerAnglesClip(Vector2 angles)
    {
        float turnDegrees = 360;

        if (turnDegrees < angles.x)
            angles.x = angles.x - turnDegrees;
        else if (-turnDegrees > angles.x)
            angles.x = angles.x + turnDegrees;

        if (turnDegrees < angles.y)
            angles.y = angles.y - turnDegrees;
        else if (-turnDegrees > angles.y)
            angles.y = angles.y + turnDegrees;

        return angles;
    }

    /// <summary>
    /// Builds a flat, upward-facing square whose half-width is the model's largest bounds
    /// dimension, placed at the model's bottom centre. As a side effect it moves the mix camera one
    /// unit above the model's top and sets its clip range and orthographic size for the whole
    /// model; ProcessRender later refits both to the work group.
    /// </summary>
    GameObject CreateShadowPlane(string name, Material material)
    {
        GameObject plane = new GameObject();
        plane.name = name;
        MeshFilter meshFilter = plane.AddComponent<MeshFilter>();
        plane.AddComponent<MeshRenderer>();

        float size = Mathf.Max(Mathf.Max(m_Model.bounds.size.x, m_Model.bounds.size.y), m_Model.bounds.size.z);
        float plainScale = size * 2f;

        Vector3 planePos = m_Model.bounds.center;
        planePos.y = m_Model.bounds.min.y;

        plane.transform.localPosition = planePos;

        Vector3 cameraFTPos = planePos + (Vector3.up * (m_Model.bounds.size.y + 1));
        m_MixProjectionCamera.transform.localPosition = cameraFTPos;
        m_MixProjectionCamera.nearClipPlane = 0.5f;
        m_MixProjectionCamera.farClipPlane = (m_Model.bounds.size.y + 2);
        m_MixProjectionCamera.orthographicSize = size;

        Vector3[] vertices = new Vector3[]
        {
            new Vector3(-size, 0, -size),
            new Vector3(size, 0, -size),
            new Vector3(size, 0, size),
            new Vector3(-size, 0, size)
        };

        int[] triangles = { 0, 3, 1, 1, 3, 2 };

        BookHelper.RevertTriangles(triangles);

        Vector3[] normals = new Vector3[vertices.Length];
        for (int i = 0, size1 = normals.Length; i < size1; i++)
        {
            normals[i] = new Vector3(0, 1, 0);
        }

        Vector4[] tangents = new Vector4[vertices.Length];
        for (int i = 0, size1 = tangents.Length; i < size1; i++)
        {
            tangents[i] = new Vector4(1, 0, 0, -1);
        }

        Vector2[] uv = new Vector2[vertices.Length];
        Vector3 currentVertice;
        Vector2 currentUV;
        for (int i = 0, size1 = uv.Length; i < size1; i++)
        {
            currentVertice = vertices[i];
            currentUV = uv[i];
            // Maps x and z from -size..size to 0..1, so the corner (-size, -size) gets UV (0,0)
            // and the corner (size, size) gets (1,1).
            currentUV.x = (currentVertice.x + size) / plainScale;
            currentUV.y = (currentVertice.z + size) / plainScale;
            uv[i] = currentUV;
        }

        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.tangents = tangents;
        mesh.normals = normals;
        mesh.uv = uv;

        mesh.name = name + "_mesh";

        mesh.RecalculateBounds();
        meshFilter.mesh = mesh;

        plane.GetComponent<Renderer>().material = material;

        return plane;
    }

    /// <summary>
    /// After yielding once, regaining focus rebuilds the planes and requeues passes for the current
    /// model, as if it had just been set.
    /// </summary>
    private IEnumerator OnApplicationFocus(bool focus)
    {
        yield return null;

        if (focus && m_Model != null)
        {
            OnModelPostChange(m_Model);
        }
    }

#endregion // method
}
