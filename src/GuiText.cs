using System;
using UnityEngine;

/// <summary>
/// A text, given directly or as a text ID that is localized and follows language changes. Its rendered size
/// (TextOutline) is measured with its font each frame the text has changed while visible.
/// </summary>
[AddComponentMenu("Gui/Widget/GuiText")]
public class GuiText : GuiWidget
{
	[SerializeField] private string m_Text = string.Empty;
	[SerializeField, LocalizedTextID] private int m_TextID;
	[SerializeField] private Color m_Color = Color.white;
	[SerializeField] private TextStyle m_TextStyle = TextStyle.SingleLine;
	[SerializeField] private TextAutoSize m_TextAutoSize = TextAutoSize.Shrink;
	[SerializeField] private GuiFont m_Font;
	[SerializeField] private int m_FontSize = 13;

	[NonSerialized] private Vector2 m_Outline;
	[NonSerialized] private bool m_WasRendered;
	[NonSerialized] private bool m_Measured;
	[NonSerialized] private Func<string, string> m_Formatter;

	/// <summary>
	/// Raised when the text shown changes.
	/// </summary>
	public event Action<GuiText> TextChanged;

	/// <summary>
	/// Setting a text drops the text ID, so the text no longer follows the language.
	/// </summary>
	public string Text
	{
		get { return m_Text; }
		set
		{
			m_TextID = 0;
			SetText(value);
		}
	}

	/// <summary>
	/// The localized text ID; 0 is none and clears the text.
	/// </summary>
	public int TextID
	{
		get { return m_TextID; }
		set
		{
			m_TextID = value;
			SetText(value != 0 ? TextDatabase.Localize[value] : string.Empty);
		}
	}

	public Color Color
	{
		get { return m_Color; }
		set { m_Color = value; }
	}

	public TextStyle TextStyle
	{
		get { return m_TextStyle; }
		set
		{
			m_TextStyle = value;
			m_Measured = false;
		}
	}

	public TextAutoSize TextAutoSize
	{
		get { return m_TextAutoSize; }
		set
		{
			m_TextAutoSize = value;
			m_Measured = false;
		}
	}

	/// <summary>
	/// Turns the text into the text shown (null shows it as it is).
	/// </summary>
	public Func<string, string> Formatter
	{
		get { return m_Formatter; }
		set
		{
			m_Formatter = value;
			m_Measured = false;
		}
	}

	/// <summary>
	/// The size of the text as last rendered, in canvas points.
	/// </summary>
	public Vector2 TextOutline
	{
		get { return m_Outline; }
	}

	public bool WasRendered
	{
		get { return m_WasRendered; }
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();

		if (m_Font != null)
		{
			m_Font.Initialize_Internal();
			m_Font.Invalidated_Internal += OnFontInvalidated;
		}

		// Subscribing localizes the text ID at once.
		TextDatabase.LanguageChanged += OnLanguageChanged;
	}

	protected override void OnDeinitialize()
	{
		TextDatabase.LanguageChanged -= OnLanguageChanged;

		if (m_Font != null)
		{
			m_Font.Invalidated_Internal -= OnFontInvalidated;
		}

		base.OnDeinitialize();
	}

	protected override void OnFinalCleanup()
	{
		TextChanged = null;
		m_Formatter = null;

		base.OnFinalCleanup();
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		if (!m_Measured)
		{
			Measure();
		}
	}

	private void OnLanguageChanged()
	{
		if (m_TextID != 0)
		{
			SetText(TextDatabase.Localize[m_TextID]);
		}
	}

	private void OnFontInvalidated()
	{
		m_Measured = false;
	}

	private void SetText(string text)
	{
		text = text ?? string.Empty;

		if (text == m_Text)
		{
			return;
		}

		m_Text = text;
		m_Measured = false;

		if (TextChanged != null)
		{
			TextChanged(this);
		}
	}

	/// <summary>
	/// Lays the shown text out in the rect: one line, or lines broken at the rect width. Shrink scales the
	/// size down to fit the rect.
	/// </summary>
	private void Measure()
	{
		string text = m_Formatter != null ? m_Formatter(m_Text) : m_Text;
		Rect rect = GuiTransform.LocalPosition;
		float lineWidth = 0f;
		float width = 0f;
		int lines = 1;

		if (m_Font != null)
		{
			m_Font.PrepareGlyphs(text, m_FontSize, FontStyle.Normal);
		}

		foreach (char ch in text)
		{
			if (ch == '\n')
			{
				width = Mathf.Max(width, lineWidth);
				lineWidth = 0f;
				++lines;
				continue;
			}

			float advance = GetAdvance(ch);

			if (m_TextStyle != TextStyle.SingleLine && rect.width > 0f && lineWidth + advance > rect.width)
			{
				width = Mathf.Max(width, lineWidth);
				lineWidth = 0f;
				++lines;
			}

			lineWidth += advance;
		}

		Vector2 outline = new Vector2(Mathf.Max(width, lineWidth), lines * m_FontSize);

		if (m_TextAutoSize == TextAutoSize.Shrink && outline.x > 0f && outline.y > 0f && rect.width > 0f && rect.height > 0f)
		{
			outline *= Mathf.Min(1f, Mathf.Min(rect.width / outline.x, rect.height / outline.y));
		}

		m_Outline = outline;
		m_Measured = true;
		m_WasRendered = true;
	}

	/// <summary>
	/// The advance of a letter; half the size for a letter the font lacks, or with no font.
	/// </summary>
	private float GetAdvance(char ch)
	{
		GuiGlyph glyph;

		if (m_Font != null && m_Font.GetGlyph(ch, m_FontSize, FontStyle.Normal, out glyph))
		{
			return glyph.Advance;
		}

		return m_FontSize * 0.5f;
	}
}
