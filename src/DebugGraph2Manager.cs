/*
 * Global registry of graph views keyed by integer id, plus the two materials that every view
 * shares. The static constructor builds both on first use of the class. RenderViews sets up an
 * identity, orthographic 0..1 projection once, lets each visible view set its own viewport and
 * draw, and then restores the matrix. It has to be called during rendering, as DebugGraph2Renderer
 * does from OnPostRender.
 */
using System.Collections.Generic;
using UnityEngine;

public static class DebugGraph2Manager
{
    private static Dictionary<int, DebugGraph2View> m_Views;

    private static Material m_MaterialLine;
    private static Material m_MaterialBackground;

    static DebugGraph2Manager()
    {
        m_Views = new Dictionary<int, DebugGraph2View>(4);
        CreateMaterials();
    }

    public static DebugGraph2View AddView(int id, Rect screenArea, int pixelsPerValue)
    {
        // A duplicate id returns null and leaves the existing view in place.
        if(m_Views.ContainsKey(id)) { return null; }

        DebugGraph2View view = new DebugGraph2View(screenArea, pixelsPerValue);
        m_Views.Add(id, view);
        return view;
    }

    public static DebugGraph2View GetView(int id)
    {
        DebugGraph2View view;
        // An unknown id yields null.
        m_Views.TryGetValue(id, out view);
        return view;
    }

    public static bool RemoveView(int id)
    {
        return m_Views.Remove(id);
    }

    public static void RenderViews()
    {
        // Clears Unity's cached render state before the immediate-mode GL calls that follow.
        GL.InvalidateState();
        GL.PushMatrix();
        GL.LoadIdentity();
        GL.LoadOrtho();

        foreach (KeyValuePair<int, DebugGraph2View> kvp in m_Views)
        {
            DebugGraph2View view = kvp.Value;
            if (view.Visible)
            {
                view.Render(m_MaterialLine, m_MaterialBackground);
            }
        }

        GL.PopMatrix();
    }

    private static void CreateMaterials()
    {
        if (m_MaterialLine == null)
        {
            m_MaterialLine = new Material( 
				"Shader \"Lines/Colored Blended DebugDraw 1\" {" +
				"\tSubShader { " +
				"\t\tPass { " +
				"\t\t\tBlend Off " +
				"\t\t\tZWrite Off" +
				"\t\t\tCull Off" +
				"\t\t\tFog { Mode Off } " +
				"\t\t\tBindChannels { Bind \"vertex\", vertex Bind \"color\", color }" +
				"\t\t}" +
				"\t}}"
            );
            m_MaterialLine.hideFlags = HideFlags.HideAndDontSave;
            m_MaterialLine.shader.hideFlags = HideFlags.HideAndDontSave;
        }

        if (m_MaterialBackground == null)
        {
            // This material blends by source alpha, which lets a view's semi-transparent
            // background colour show what is drawn beneath it.
            m_MaterialBackground = new Material(
                "Shader \"Plane/No zTest\" {" +
                "\tSubShader {" +
                "\t\tPass {" +
                "\t\t\tBlend" +
                "\t\t\tSrcAlpha OneMinusSrcAlpha" +
                "\t\t\tZWrite Off" +
                "\t\t\tCull Off" +
                "\t\t\tFog { Mode Off }" +
                "\t\t\tBindChannels { Bind \"Color\", color }" +
                "\t\t}" +
			    "\t}}"
                );
            m_MaterialBackground.hideFlags = HideFlags.HideAndDontSave;
            m_MaterialBackground.shader.hideFlags = HideFlags.HideAndDontSave;
        }
    }
}
