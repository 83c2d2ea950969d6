using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One data series, stored as a ring buffer of width/2 samples. Its offset staggers both its label
/// row and its vertical band.
/// </summary>
public class DebugGraphLine 
{
    //-----------------------------------------------------
    // Constants
    private const int PixelsPerSample = 2;
    private const int OffsetStep = 2;

    private string m_Name;
    private Color m_Color;

    private int m_MaxEntries;
    private int m_Offset;

    private float m_MinValue;
    private float m_MaxValue;
    private float m_DataDimensions;
    private float m_RealHeight;

    private Rect m_Rect;

    private List<float> m_Values = new List<float>();
    private int m_LastInsertedValueIndex = -1;

    //-----------------------------------------------------
    public void Init(string dataName, Color dataColor, int offset,  Rect rect)
    {
        m_Name = dataName;
        m_Color = dataColor;
        // For example, a 1616-pixel-wide area holds 808 samples.
        m_MaxEntries = (int)rect.width / PixelsPerSample;
        m_Offset = offset;
        m_Rect = rect;
        // Each offset step trims 2 pixels at the top and at the bottom: offset 3 on a 158-pixel
        // area leaves 146.
        m_RealHeight = m_Rect.height - 2 * m_Offset * OffsetStep;
    }

    public void AddValue(float dataValue)
    {
        // Add a value, keep track of the minimum and maximum value
        if (m_Values.Count < m_MaxEntries)
        {
            m_Values.Add(dataValue);
            m_LastInsertedValueIndex = m_Values.Count - 1;
        }
        else
        {
            // The buffer is full, so overwrite the oldest slot, which sits just after the newest
            // one.
            ++m_LastInsertedValueIndex;
            if (m_LastInsertedValueIndex == m_Values.Count)
            {
                m_LastInsertedValueIndex = 0;
            }
            m_Values[m_LastInsertedValueIndex] = dataValue;
        } // End of else scope

        // This is a full rescan on every add, O(samples). Min and max only cover what the buffer
        // still holds.
        m_MaxValue = float.MinValue;
        m_MinValue = float.MaxValue;
        for (int i = m_Values.Count - 1; i >= 0; --i)
        {
            if (m_Values[i] > m_MaxValue)
            {
                m_MaxValue = m_Values[i];
            }
            if (m_Values[i] < m_MinValue)
            {
                m_MinValue = m_Values[i];
            }
        }

        m_DataDimensions = m_MaxValue - m_MinValue;
    }

    public void OnGUI(float valuesPos)
    {
        //Draw the name
        GUI.contentColor = m_Color;
        float lineHeight = 20.0f;
        float lineGap = 16.0f;
        // Labels stack 16 pixels apart by offset; the min:max text is placed at valuesPos.
        GUI.Label(new Rect(6, m_Offset * lineGap, 1000f, lineHeight), m_Name);
        GUI.Label(new Rect(valuesPos, m_Offset * lineGap, 300f, lineHeight), m_MinValue.ToString("0.000") +
                                                       ":"  + m_MaxValue.ToString("0.000"));
    }

    public void OnPostRender()
    {
        // Draw all values
        var numValues = m_Values.Count;
        if (numValues <= 0)
            return;

        GL.Color(m_Color);
        Vector3 prevLocalPosition = new Vector3(m_Rect.xMax, m_Rect.yMax, 0);
        Vector3 localPosition = new Vector3();

        float dataScale = 0;
        float valuesOffset = 0;

        // Coordinates are 0..1 of the viewport. With height 158 and offset 1: scale
        // 154/(158*range), base 2/158, so values span pixels 2 to 156.
        if (m_DataDimensions > 0)
        {
            dataScale = m_RealHeight / (m_Rect.height * m_DataDimensions);
            valuesOffset = ((m_Offset * OffsetStep) / m_Rect.height) - (m_MinValue * dataScale);
        }
        else
        {
            // values changed for 0 at middle
            dataScale = 0;
            valuesOffset = ((m_Offset * OffsetStep) + m_RealHeight * 0.5f) / m_Rect.height;
        }

        // It seems to be necessary to do a final value++ to hide a thin black rectangle otherwise between screen borders
        // and graph start.
        //
        // -----------------------------------
        // | |                                |
        // |-|-------------------------       |
        // | |                               |
        // |---BLACK RECT--------------------|
        // |                                 |
        // -----------------------------------
        float baseX = 1 + (m_Offset / m_Rect.width);

        // X step between samples, as a full-screen quad is being draw (coordinates between 0 and 1) we should scale to
        // the screen resolution
        float stepX = PixelsPerSample / m_Rect.width;

        // Walks from the newest sample leftwards, one stepX per sample.
        var index = m_LastInsertedValueIndex;

        // I do this painful thing because the "last" value might not be the last value in the array. If the array isn't
        // full, the values might be in an arbitrary position.
        bool firstIteration = true;
        for (var i = 0; i < numValues; ++i)
        {
            localPosition.x = baseX - i * stepX;
            localPosition.y = valuesOffset + m_Values[index] * dataScale;
            // per disegnare linee
            if (firstIteration)
            {
                // The first vertex is doubled into a zero-length segment so that the following
                // GL.LINES vertices stay in start/end pairs.
                firstIteration = false;
                GL.Vertex(localPosition);
                GL.Vertex(localPosition);
            }
            else
            {
                GL.Vertex(prevLocalPosition);
                GL.Vertex(localPosition);
            }

            prevLocalPosition = localPosition;

            --index;
            if (index < 0)
            {
                index = numValues - 1;
                // After wrapping to the end of the buffer, the next segment again starts with a
                // doubled vertex, so slot 0 and the last slot are not joined.
                firstIteration = true;
            }
        }
    }
}
