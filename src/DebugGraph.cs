/*
 * Static front end to a single on-screen graph. The component, placed on a camera, keeps its
 * GameObject and a DebugGraphRenderer in static fields, so callers anywhere can push samples
 * through AddData. Start creates the renderer and the line material and lays the graph across the
 * bottom of the screen. OnGUI draws the labels and OnPostRender draws the lines, both only when
 * the object is active and rendering has been toggled on. LateUpdate flips that toggle on the
 * Pause key or on a triple tap. AddData calls made before Start has run are dropped, because the
 * renderer does not exist yet.
 */
using UnityEngine;

public class DebugGraph : MonoBehaviour
{
    private static Material m_LineMaterial;

    //-------------------------------------------------------------------------
    // Private members:
    private static bool m_RenderEnabled;
    private static DebugGraphRenderer m_Graph;
    private static GameObject m_GameObject;

    //-----------------------------------------------------------------------------
    // Static interface
    public DebugGraph()
    {

    }

    /// <summary>
    /// Enabled mirrors the active state of the component's own GameObject. Setting it before Awake
    /// has stored that object does nothing, and reading it then returns false.
    /// </summary>
    public static bool Enabled
    {
        set
        {
            if (m_GameObject != null)
            {
                m_GameObject.SetActive(value);
            }
        }

        get { return m_GameObject != null && (m_GameObject.activeSelf); }
    }

    public static bool RenderEnabled
    {
        set
        {
            m_RenderEnabled = value;
            OnRenderEnabled();
        }

        // m_RenderEnabled starts false, so nothing is drawn until ToggleRender or this setter
        // turns it on.
        get { return Enabled && m_RenderEnabled; }
    }

    /// <summary>
    /// Returns the new render state, or returns false without changing the stored flag when the
    /// object is inactive.
    /// </summary>
    public static bool ToggleRender()
    {
        if (Enabled == false)
        {
            return false;
        }

        RenderEnabled = !RenderEnabled;
        return RenderEnabled;
    }

    public static void AddData(int dataIndex, float dataValue, string dataName, Color color)
    {
        if (m_Graph != null)
        {
            m_Graph.AddData(dataIndex, dataValue, dataName, color);
        }
    }

    //---------------------------------------------------------------------

    void Awake()
    {
        m_GameObject = gameObject;
        if(m_GameObject.GetComponent<Camera>() == null)
        {
            Debug.LogWarning("The DebugGraph component should be placed on a Camera GameObject. Now it's here: " + m_GameObject.name, m_GameObject);
        }
    }
    void OnGUI()
    {
        // Draw if canvas is enabled
        if (Enabled && RenderEnabled && m_Graph != null)
        {
            m_Graph.OnGUI();
        }
    }

    void OnPostRender()
    {
        if (Enabled && RenderEnabled && m_Graph != null)
        {
            m_Graph.OnPostRender();
        }
    }

    void Start()
    {
        m_Graph = new DebugGraphRenderer();

        // Create material for drawing lines
        CreateLineMaterial();

        float graphHeight = 166.0f;
        float marginX = 10.0f;
        float marginBottom = 30.0f;
        // On a 1920x1080 screen the rect is (10, 884, 1900, 166). These are GUI coordinates,
        // measured from the top-left, and the screen size is read only once, here.
        m_Graph.Init(m_LineMaterial, new Rect(marginX, Screen.height - graphHeight - marginBottom, Screen.width - 2.0f * marginX, graphHeight));
    }

    void LateUpdate()
    {
        if (Enabled)
        {
            // Toggle on the Pause key or on 3 taps
            if (Input.GetKeyDown(KeyCode.Pause)
                || (Input.touchCount > 0
                    && Input.touches[0].phase == TouchPhase.Began
                    && Input.touches[0].tapCount == 3))
            {
                ToggleRender();
            }
        }
    }

    //-----------------------------------------------------------------------------
    // Private methods:
    private static void OnRenderEnabled()
    {
    }

    private static void CreateLineMaterial()
    {
        if (null == m_LineMaterial)
        {
            m_LineMaterial = new Material("Shader \"Lines/Colored Blended DebugDraw 2\" {"
                                          + "SubShader {"
                                          + " Pass {" +
                                          "     Blend Off" +
                                          "     ZWrite Off Cull Off Fog { Mode Off }" +
                                          "     BindChannels {" +
                                          "      Bind \"vertex\", vertex Bind \"color\", color }" +
                                          "} } }");
            m_LineMaterial.hideFlags = HideFlags.HideAndDontSave;
            m_LineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
        }
    }
}
