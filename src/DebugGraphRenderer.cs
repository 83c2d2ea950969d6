/*
 * Draws a set of DebugGraphLine series inside one screen rectangle. AddData creates a series on
 * the first use of an index and feeds it values. OnGUI draws the box with names and min:max
 * labels, and OnPostRender draws the lines inside an inner rectangle. Init must run first, since
 * it supplies the material and both rectangles.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugGraphRenderer 
{
    // Instance variables
    private Material m_LineMaterial;
    private Rect m_Rectangle;
    private Rect m_RectangleInner;

    // Each data line in the graph
    private readonly Dictionary<int, DebugGraphLine> m_DataLines = new Dictionary<int, DebugGraphLine>();

    public void Init(Material lineMaterial, Rect rectangle)
    {
        m_LineMaterial = lineMaterial;
        m_Rectangle = rectangle;

        float marginTB = 4.0f;
        float marginLeft = 160.0f;
        float marginRight = 120.0f;

        // The left margin leaves room for names and the right margin for the min:max text. The
        // rect (10, 884, 1900, 166) set by DebugGraph gives an inner rect of (170, 888, 1616,
        // 158).
        m_RectangleInner = new Rect(m_Rectangle.x + marginLeft, m_Rectangle.y + marginTB,
                                       m_Rectangle.width - (marginTB + marginLeft + marginRight), m_Rectangle.height - 2.0f * marginTB);

    }

    public void OnGUI()
    {
        GUILayout.BeginArea(m_Rectangle);
        GUI.Box(new Rect(0, 0, m_Rectangle.width, m_Rectangle.height), "");
        GUILayout.BeginVertical();
        {
            foreach (var entry in m_DataLines)
            {
                entry.Value.OnGUI(m_RectangleInner.xMax);
            }
        }
        GUILayout.EndVertical();
        GUILayout.EndArea();
    }

    public void OnPostRender()
    {
        if (null != m_LineMaterial)
        {
            GL.InvalidateState();
            GL.PushMatrix();
            m_LineMaterial.SetPass(0);
            GL.LoadIdentity();
            GL.LoadOrtho();
            // GUI rects count Y from the top while the viewport counts from the bottom, so Y
            // becomes Screen.height - yMax.
            GL.Viewport(new Rect(m_RectangleInner.xMin, (Screen.height - m_RectangleInner.yMax), m_RectangleInner.width, m_RectangleInner.height));

            foreach (var entry in m_DataLines)
            {
                GL.Begin(GL.LINES);
                entry.Value.OnPostRender();
                GL.End();
            }

            GL.PopMatrix();
        }
    }

    public void AddData(int dataIndex, float dataValue, string dataName, Color dataColor)
    {
        // Create a new line if the data index doesn't exist
        if (!m_DataLines.ContainsKey(dataIndex))
        {
            var newDataLine = new DebugGraphLine();
            // Name and colour are taken only on first use. The series' order of creation becomes
            // its offset, which picks its label row and its vertical inset.
            newDataLine.Init(dataName, dataColor, m_DataLines.Count, m_RectangleInner);
            m_DataLines[dataIndex] = newDataLine;
        }

        var line = m_DataLines[dataIndex];
        line.AddValue(dataValue);

    }
}
