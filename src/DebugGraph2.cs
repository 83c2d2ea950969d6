/*
 * One scrolling line graph kept in a fixed-size ring buffer. AddValue overwrites the oldest slot,
 * keeps the running minimum and maximum with their slot indices, and recomputes the Y mapping only
 * when those bounds move. Coordinates are cached as fractions of the owning view, because Render
 * emits GL vertices in the 0..1 space set up by GL.LoadOrtho. Render must run between
 * GL.Begin(GL.LINES) and GL.End, which the owning view supplies.
 */
using UnityEngine;

public class DebugGraph2
{
    /// <summary>
    /// With these defaults the expected-range test in Refit can never pass, so the axis fits the
    /// data until SetExpectedRange is called.
    /// </summary>
    private float m_ExpectedMin = 1;
    private float m_ExpectedMax = -1;

    private Color m_Color;
    private float[] m_Values;
    private int m_InsertIndex;
    private int m_InsertedNum;
    private float m_MinValue;
    private float m_MaxValue;
    private int m_MinIndex;
    private int m_MaxIndex;

    private float m_XBase;
    private float m_XStep;
    private float m_YBase;
    private float m_YScale;
    private float m_YOff;
    private float m_Height;
    private float m_ViewHeight;

    public DebugGraph2(Color col, int pixelsPerValue, float xOff, float yOff, float width, float height, float viewWidth, float viewHeight)
    {
        // Init
        int arraySize = Mathf.FloorToInt(width / pixelsPerValue);
        // The buffer holds floor(width / pixelsPerValue) samples; for example, width 300 at 2
        // pixels per value gives 150.
        m_Color = col;
        m_Values = new float[arraySize];

        // Cache coordinates
        m_XBase = xOff / viewWidth;
        m_XStep = (float)pixelsPerValue / (float)viewWidth;
        m_YOff = yOff;
        m_Height = height;
        m_ViewHeight = viewHeight;

        Visible = true;
    }

    public bool Visible { get; set; }
    public float MinValue { get { return m_MinValue; } }
    public float MaxValue { get { return m_MaxValue; } }

    public void Reset()
    {
        m_InsertIndex = 0;
        m_InsertedNum = 0;
        m_MinValue = m_MaxValue = 0;
        m_MinIndex = m_MaxIndex = 0;
    }

    public void SetExpectedRange(float min, float max)
    {
        m_ExpectedMin = min;
        m_ExpectedMax = max;
    }

    public void AddValue(float val)
    {
        m_Values[m_InsertIndex] = val;
        if (++m_InsertedNum >= m_Values.Length) 
        {
            m_InsertedNum = m_Values.Length;
        }

        bool refit = false;

        // Recompute minimum and maximum?
        if ((m_InsertIndex == m_MinIndex) || (m_InsertIndex == m_MaxIndex))
        {
            // The slot about to be overwritten held the minimum or the maximum, so that extreme
            // may be gone. Every filled slot is rescanned to find both again.
            m_MinIndex = m_MaxIndex = 0;
            m_MinValue = m_MaxValue = m_Values[0];

            // Rebuild min-max
            for (int j = 1; j < m_InsertedNum; j++)
            {
                val = m_Values[j];
                if (val < m_MinValue)
                {
                    m_MinValue = val;
                    m_MinIndex = j;
                }
                else if (val > m_MaxValue)
                {
                    m_MaxValue = val;
                    m_MaxIndex = j;
                }
            }

            refit = true;
        }
        else if (val < m_MinValue)
        {
            refit = true;
            m_MinIndex = m_InsertIndex;
            m_MinValue = val;
        }
        else if (val > m_MaxValue)
        {
            refit = true;
            m_MaxIndex = m_InsertIndex;
            m_MaxValue = val;
        }

        // Should recompute Y-axis?
        if (refit)
        {
            Refit();
        }

        // Update insert point
        if (++m_InsertIndex == m_Values.Length)
        {
            m_InsertIndex = 0;
        }
    }

    /// <summary>
    /// Uses the expected range when all current values fit inside it, and otherwise the actual
    /// range. Example: height 100, view height 108, offset 4 and range 0..50 give a scale of
    /// 100/5400 and a base of 4/108, so 0 maps to 4/108 and 50 maps to 104/108 of the view.
    /// </summary>
    private void Refit()
    {
        float minValue;
        float extent;

        if ((m_MinValue >= m_ExpectedMin) && (m_MaxValue <= m_ExpectedMax))
        {
            minValue = m_ExpectedMin;
            extent = m_ExpectedMax - m_ExpectedMin;
        }
        else
        {
            minValue = m_MinValue;
            extent = m_MaxValue - m_MinValue;
        }

        // Compute Y-scale
        if (extent > 0)
        {
            m_YScale = m_Height / (extent * m_ViewHeight);
            m_YBase = (m_YOff / m_ViewHeight) - (minValue * m_YScale);
        }
        else
        {
            // values changed for 0 at middle
            m_YScale = 0;
            // A flat line (zero extent) is drawn at mid-height whatever its value.
            m_YBase = (m_YOff + m_Height * 0.5f) / m_ViewHeight;
        }
    }

    public void Render()
    {
        if (m_InsertedNum < 2) { return; } // Not enough values

        // Init rendering
        GL.Color(m_Color);

        // Get first indices/values
        int M = m_InsertedNum - 1;
        // j is the newest sample, one slot behind the insert point with wrap-around. It is drawn
        // at the right end, at X = base + M steps.
        int j = (m_InsertIndex > 0) ? (m_InsertIndex - 1) : M;
        float x = GetX(M);
        float y = GetY(m_Values[j]);

        // Draw remaining points
        for (int i = M; i > 0; i--)
        {
            // Each pass emits a pair of vertices, the previous point and then the next one.
            // GL.LINES therefore draws N-1 segments for N samples, walking backwards in time and
            // leftwards on screen.
            GL.Vertex3(x, y, -1);  // the same point to make a connection

            // Reset ring buffer
            if (--j < 0)
            {
                j = m_Values.Length - 1;
            }

            // Update coords
            x -= m_XStep;
            y = m_YBase + m_YScale * m_Values[j];

            GL.Vertex3(x, y, -1); // the next point
        }
    }

    private float GetX(int idx)
    {
        return m_XBase + (idx * m_XStep);
    }

    private float GetY(float val)
    {
        return m_YBase + (val * m_YScale);
    }
}
