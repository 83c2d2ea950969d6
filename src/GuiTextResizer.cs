/*
 * Resizes a target GuiTransform to fit a GuiText along one axis. Start fixes the orientation and
 * minimal extent and records the padding between text and target. It then waits until the text has
 * rendered and subscribes to TextChanged. Each text change re-enables the component, so Update
 * resizes once and disables it again.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(GuiText))]
public class GuiTextResizer : MonoBehaviour
{
    [SerializeField]
    private GuiOrientation m_GuiOrientation = GuiOrientation.Vertical;

    [SerializeField]
    private float m_MinimalHeight;

    [SerializeField]
    private GuiTransform m_Target;

    private GuiText     m_Text;
    private RectOffset  m_Padding;
    private bool        m_Started;

    IEnumerator Start()
    {
        m_Text                      = GetComponent<GuiText>();
        m_Text.TextAutoSize         = TextAutoSize.Overflow;

        // Any becomes Horizontal for single-line text, otherwise Vertical. An explicit orientation
        // forces a matching text style.
        switch (m_GuiOrientation)
        {
        case GuiOrientation.Any:
            m_GuiOrientation = (m_Text.TextStyle == TextStyle.SingleLine) ? GuiOrientation.Horizontal : GuiOrientation.Vertical;
            break;

        case GuiOrientation.Horizontal:
            m_Text.TextStyle = (m_Text.TextStyle == TextStyle.SingleLine) ? (m_Text.TextStyle) : (TextStyle.SingleLine);
            break;

         case GuiOrientation.Vertical:
            m_Text.TextStyle = (m_Text.TextStyle == TextStyle.SingleLine) ? (TextStyle.MultiLinesDown) : (m_Text.TextStyle);
            break;
        }

        if (m_MinimalHeight <= 0f)
        {
            // Despite its name, the minimal value is a width when the orientation is horizontal.
            m_MinimalHeight = (m_GuiOrientation != GuiOrientation.Vertical) ? m_Text.GuiTransform.LocalPosition.width : m_Text.GuiTransform.LocalPosition.height;
        }
        
        m_Target = m_Target ?? m_Text.Parent.GuiTransform;

        var textPosition    = m_Text.GuiTransform.LocalPosition;
        var targetPosition  = m_Target.LocalPosition;

        // Padding is the distance from each edge of the text to the matching edge of the target,
        // preserved when resizing.
        m_Padding = new RectOffset(
            (int)(textPosition.xMin),
            (int)(targetPosition.width - textPosition.xMax),
            (int)(textPosition.yMin),
            (int)(targetPosition.height - textPosition.yMax));

        while (!m_Text.WasRendered)
        {
            yield return null;
        }

        m_Text.TextChanged += OnTextChanged;

        m_Started = true;
    }

    void Update()
    {
        if (!m_Started)
        {
            return;
        }

        DoResize();

        // Disabling stops further resizes until OnTextChanged enables the component again.
        enabled = false;
    }

    void OnDestroy()
    {
        if (m_Text != null)
        {
            m_Text.TextChanged -= OnTextChanged;
        }
    }

    void OnTextChanged(GuiText text)
    {
        enabled = true;
    }

    void DoResize()
    {
        var oldRect = m_Target.LocalPosition;
        var newRect = oldRect;

        if (m_GuiOrientation == GuiOrientation.Horizontal)
        {
            newRect.width = m_Padding.left + Mathf.Max(m_MinimalHeight, m_Text.TextOutline.x) + m_Padding.right;

            var left = m_Target.Constraints.HasFlag(GuiConstraints.Left);
            var right = m_Target.Constraints.HasFlag(GuiConstraints.Right);

            // With both or neither constraint, the center is kept. For example, x 100 and width
            // 200 resized to 300 gives x 50.
            if (left == right)
            {
                newRect.x = oldRect.center.x - newRect.width * 0.5f;
            }
            else
            if (left)
            {
                newRect.x = oldRect.x;
            }
            else
            {
                newRect.x = oldRect.xMax - newRect.width;
            }
        }
        else
        {
            // The text's outline height, but never less than the minimal value, plus the vertical
            // padding.
            newRect.height = m_Padding.top + Mathf.Max(m_MinimalHeight, m_Text.TextOutline.y) + m_Padding.bottom;

            var top     = m_Target.Constraints.HasFlag(GuiConstraints.Top);
            var bottom  = m_Target.Constraints.HasFlag(GuiConstraints.Bottom);

            if (top == bottom)
            {
                newRect.y = oldRect.center.y - newRect.height * 0.5f;
            }
            else
            if (top)
            {
                newRect.y = oldRect.y;
            }
            else
            {
                newRect.y = oldRect.yMax - newRect.height;
            }
        }

        m_Target.LocalPosition = newRect;
    }
}
