/*
 * A rectangular screen area that hosts several DebugGraph2 graphs sharing one sample spacing.
 * Graphs are created and looked up by integer id, and each is built with coordinates relative to
 * this area. Render, called from DebugGraph2Manager, switches the GL viewport to the area, fills
 * it with the background colour, then draws all visible graphs in one GL.LINES batch.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugGraph2View
{
    private static readonly int DEFAULT_MARGIN_X = 0;
    private static readonly int DEFAULT_MARGIN_Y = 4;
    private static readonly Color DEFAULT_BACKGROUND_COLOR = new Color(0, 0, 0, 0.7f);

    private Rect m_Rect;
    private int m_PixelsPerValue;
    private Dictionary<int, DebugGraph2> m_Graphs;

    public DebugGraph2View(Rect screenArea, int pixelsPerValue)
    {
        m_Rect = screenArea;
        m_PixelsPerValue = pixelsPerValue;
        m_Graphs = new Dictionary<int, DebugGraph2>(4);

        Visible = true;
        BackgroundColor = DEFAULT_BACKGROUND_COLOR;
    }

    public bool Visible { get; set; }
    public Color BackgroundColor { get; set; }

    public DebugGraph2 AddGraph(int id, Color color)
    {
        if (m_Graphs.ContainsKey(id)) { return null; }

        // Graphs span the full width and are inset DEFAULT_MARGIN_Y pixels at top and bottom. A
        // 300x60 area gives a 300x52 plot that starts 4 pixels up.
        DebugGraph2 graph = new DebugGraph2(color, m_PixelsPerValue, 
                                            DEFAULT_MARGIN_X, DEFAULT_MARGIN_Y, 
                                            m_Rect.width - 2 * DEFAULT_MARGIN_X, m_Rect.height - 2 * DEFAULT_MARGIN_Y, 
                                            m_Rect.width, m_Rect.height);

        m_Graphs.Add(id, graph);
        return graph;
    }

    public DebugGraph2 GetGraph(int id)
    {
        DebugGraph2 graph = null;
        m_Graphs.TryGetValue(id, out graph);
        return graph;
    }

    public bool RemoveGraph(int id)
    {
        return m_Graphs.Remove(id);
    }

    public bool AddValueToGraph(int id, float val)
    {
        DebugGraph2 graph = null;

        // Returns false when the id has no graph, and the value is discarded.
        if (m_Graphs.TryGetValue(id, out graph))
        {
            graph.AddValue(val);
            return true;
        }

        return false;
    }

    internal void Render(Material lineMaterial, Material backgroundMaterial)
    {
        // The area, given in pixels, becomes the viewport, so the unit quad below covers exactly
        // this area.
        GL.Viewport(m_Rect);

        // Render background
        backgroundMaterial.SetPass(0);
        GL.Color(BackgroundColor);
        GL.Begin(GL.QUADS);
		GL.Vertex3(0, 1, -1);
		GL.Vertex3(1, 1, -1);
		GL.Vertex3(1, 0, -1);
		GL.Vertex3(0, 0, -1);
		GL.End();

        // Render lines
        lineMaterial.SetPass(0);
        GL.Begin(GL.LINES);

        foreach (KeyValuePair<int, DebugGraph2> kvp in m_Graphs)
        {
            DebugGraph2 graph = kvp.Value;
            if (graph.Visible)
            {
                graph.Render();
            }
        }

        GL.End();
    }
}
