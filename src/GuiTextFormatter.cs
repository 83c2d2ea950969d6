/*
 * Lets a GuiText be wrapped in a localized format string. While enabled, it installs OnFormatText
 * as the text's formatter, and on language change or TextID assignment it reloads the format text
 * from TextDatabase.
 */
using UnityEngine;

[RequireComponent(typeof(GuiText))]
[ExecuteInEditMode]
public sealed class GuiTextFormatter : MonoBehaviour
{
    [SerializeField]
    [LocalizedTextID]
    private int m_FormatTextID;
    private string m_FormatText;

    public int TextID
    {
        get { return m_FormatTextID; }
        set
        {
            if (m_FormatTextID == value)
            {
                return;
            }

            m_FormatTextID = value;

            OnLanguageChanged();
        }
    }

    void OnEnable()
    {
        RegisterHandlers();
    }

    void OnDisable()
    {
        UnregisterHandlers();
    }

    void OnDestroy()
    {
        UnregisterHandlers();
    }

    /// <summary>
    /// With no format ID the text passes through unchanged. Otherwise the text fills the format's
    /// {0} placeholder.
    /// </summary>
    string OnFormatText(string text)
    {
        if (m_FormatTextID == 0)
        {
            return text;
        }

        return string.Format(m_FormatText, text);
    }

    void OnLanguageChanged()
    {
        // ID 0 maps to an empty format rather than a database lookup.
        this.m_FormatText = m_FormatTextID != 0 ? TextDatabase.Localize[m_FormatTextID] : string.Empty;
    }

    void RegisterHandlers()
    {
        TextDatabase.LanguageChanged += OnLanguageChanged;

        var text = GetComponent<GuiText>();
        if (text != null)
        {
            text.Formatter = OnFormatText;
        }
    }

    void UnregisterHandlers()
    {

        var text = GetComponent<GuiText>();
        if (text != null)
        {
            text.Formatter = null;
        }

        TextDatabase.LanguageChanged -= OnLanguageChanged;
    }
}
