/*
 * Base list renderer for a category entry. It shows one string in both the idle and highlight
 * state labels; the two sealed subclasses add nothing to it. Setting data calls OnData only when
 * the value changes, so an override of OnData is not called again for a repeated value. Clearing
 * sets data back to an empty string.
 */
using UnityEngine;

public abstract class GuiProductCategoryRendererBase : GuiListItemRenderer
{
	private const string PSTATE_IDLE		= "/State_Idle/Label";
	private const string PSTATE_HIGHLIGHT	= "/State_Highlight/Label";

	private GuiText m_Label_Idle;
	private GuiText m_Label_Highlight;


	private string m_Data = string.Empty;

	public string data
	{
		get { return m_Data; }
		set
		{
			// An equal string skips the redraw, so clearing a renderer that never got data leaves
			// its labels untouched.
			if(value != m_Data)
			{
				m_Data = value;
				OnData();
			}
		}
	}

	protected override void OnClearData()
	{
		this.data = string.Empty;
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();

		m_Label_Idle = GetChild<GuiText>(PSTATE_IDLE);
		m_Label_Highlight = GetChild<GuiText>(PSTATE_HIGHLIGHT);
	}

	protected override void OnDeinitialize()
	{
		m_Label_Idle = null;
		m_Label_Highlight = null;
		base.OnDeinitialize();
	}

	protected virtual void OnData()
	{
		m_Label_Idle.Text = this.data;
		// The highlight label copies the idle label, so both states always show the same text.
		m_Label_Highlight.Text = m_Label_Idle.Text;
	}
}

public sealed class GuiProductCategoryRendererCollection : GuiProductCategoryRendererBase
{
}

public sealed class GuiProductCategoryRendererShop : GuiProductCategoryRendererBase
{
}
