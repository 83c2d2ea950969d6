/*
 * Reveals a GuiText letter by letter. OnStart saves the current text and its text ID, then clears
 * the displayed text. HOTween drives Progress from 0 to 1, and each step shows a prefix of the
 * saved text. OnComplete restores the original by ID when one was set, otherwise by string.
 */
using UnityEngine;

using Holoville.HOTween;

[RequireComponent(typeof(GuiText))]
public class GuiTextAnimation : GuiAnimation
{
    private GuiText m_Text;
    private float   m_Progress;

    private int     m_CachedTextID;
    private string  m_CachedText;

    [SerializeField]
    [Range(0.001f, 1f)]
    private float m_Delay = 0.025f;

    public GuiText Text
    {
        get
        {
            // Re-reads Behaviour whenever the cached reference no longer matches it.
            if (m_Text == null || m_Text != this.Behaviour)
            {
                m_Text = this.Behaviour as GuiText;
            }

            return m_Text;
        }
    }

    public float Progress
    {
        get { return m_Progress; }
        set
        {
            m_Progress = value;

            var progress = m_Progress;

            // Negative values use their magnitude and values above 1 their reciprocal. For
            // example, 2 becomes 0.5, so 5 of 10 characters show.
            if (progress < 0f)
            {
                progress = Mathf.Abs(progress);
            }
            else
            if (progress > 1f)
            {
                progress = 1f / progress;
            }

            var length = Mathf.Clamp(Mathf.RoundToInt(m_CachedText.Length * progress), 0, m_CachedText.Length);

            Text.Text = m_CachedText.Substring(0, length);
        }
    }

    public GuiTextAnimation()
    {
        this.Easing = EaseType.Linear;
    }

    protected override Tweener OnStart()
    {
        m_CachedTextID = this.Text.TextID;
        m_CachedText   = this.Text.Text;

        if (m_CachedTextID == 0 && string.IsNullOrEmpty(m_CachedText))
        {
            return null;
        }

        this.Text.Text = string.Empty;
        this.Progress  = 0f;

        // Duration grows with text length: 40 characters at the default 0.025 take 1 second.
        return HOTween.To(this, m_Delay * m_CachedText.Length, "Progress", 1f);
    }

    protected override void OnComplete()
    {
        if (m_CachedTextID == 0 && string.IsNullOrEmpty(m_CachedText))
        {
            return;
        }

        if (m_CachedTextID != 0)
        {
            this.Text.TextID = m_CachedTextID;
        }
        else
        {
            this.Text.Text = m_CachedText;
        }

        m_CachedTextID   = 0;
        m_CachedText     = string.Empty;
    }
}
