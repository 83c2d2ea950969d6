using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A control that is pressed by a touch and released over it. Its look is a set of state children
/// (State_Down, State_Disabled …): the one of the current state is shown, the others hidden; its text is
/// the GuiText child named Label.
/// </summary>
[AddComponentMenu("Gui/Widget/GuiButton")]
public class GuiButton : GuiControl
{
	public const string STATE_NORMAL    = "State_Normal";
	public const string STATE_DOWN      = "State_Down";
	public const string STATE_DISABLED  = "State_Disabled";
	public const string STATE_HOVER     = "State_Hover";
	public const string STATE_FOCUS     = "State_Focus";
	public const string STATE_HIGHLIGHT = "State_Highlight";

	public const string LABEL = "Label";

	/// <summary>
	/// Raised when a touch ends over the enabled, visible button it began on.
	/// </summary>
	public GuiButtonHandler Released;

	/// <summary>
	/// Raised when a touch begins on the button.
	/// </summary>
	public GuiButtonHandler Pressed;

	[System.NonSerialized] private bool m_Pressed;
	[System.NonSerialized] private bool m_Inside;
	[System.NonSerialized] private List<string> m_States;

	public string Text
	{
		get
		{
			GuiText label = GetLabel(LABEL);

			return label != null ? label.Text : string.Empty;
		}
		set { SetText(LABEL, value); }
	}

	public int TextID
	{
		get
		{
			GuiText label = GetLabel(LABEL);

			return label != null ? label.TextID : 0;
		}
		set { SetTextID(LABEL, value); }
	}

	/// <summary>
	/// True while a touch that began on the button is held over it.
	/// </summary>
	public bool IsPressed
	{
		get { return m_Pressed && m_Inside; }
	}

	/// <summary>
	/// Maps the button's state to the state child that shows it.
	/// </summary>
	protected virtual string ModifyState(string state)
	{
		return state;
	}

	/// <summary>
	/// The names of the state children the button switches between.
	/// </summary>
	protected virtual List<string> OnCollectStates()
	{
		return new List<string>
		{
			STATE_NORMAL,
			STATE_DOWN,
			STATE_DISABLED,
			STATE_HOVER,
			STATE_FOCUS,
			STATE_HIGHLIGHT,
		};
	}

	protected bool HasState(string state)
	{
		return GetState(state) != null;
	}

	protected GuiText GetLabel(string label)
	{
		return GetChild<GuiText>(label, false);
	}

	protected void SetText(string label, string text)
	{
		GuiText guiText = GetLabel(label);

		if (guiText != null)
		{
			bool changed = guiText.TextID != 0 || guiText.Text != (text ?? string.Empty);

			guiText.Text = text;

			OnLabelSet_Internal(changed);
		}
	}

	protected void SetTextID(string label, int id)
	{
		GuiText guiText = GetLabel(label);

		if (guiText != null)
		{
			bool changed = guiText.TextID != id;

			guiText.TextID = id;

			OnLabelSet_Internal(changed);
		}
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();

		m_States = OnCollectStates() ?? new List<string>();

		RefreshState();
	}

	protected override void OnVisible()
	{
		base.OnVisible();

		RefreshState();
	}

	protected override void OnHidden()
	{
		m_Pressed = false;
		m_Inside = false;

		base.OnHidden();
	}

	protected override void OnHandleEvent()
	{
		base.OnHandleEvent();

		GuiEvent evt = GuiEvent.Current;

		switch (evt.EventType)
		{
		case GuiEvent.Type.TouchBegin:
			// A touch a control below already took is left to it.
			if (evt.Used || !IsEnabled)
			{
				return;
			}

			m_Pressed = true;
			m_Inside = true;
			evt.Used = true;

			RefreshState();

			if (Pressed != null)
			{
				// A copy, because the handler may change the delegate.
				GuiButtonHandler pressed = Pressed;
				pressed(this);
			}
			break;

		case GuiEvent.Type.TouchMoved:
		case GuiEvent.Type.TouchStationary:
			if (!m_Pressed)
			{
				return;
			}

			m_Inside = CanHandleEvent_Internal(evt.Point);
			evt.Used = true;

			RefreshState();
			break;

		case GuiEvent.Type.TouchEnd:
			if (!m_Pressed)
			{
				return;
			}

			bool inside = CanHandleEvent_Internal(evt.Point);

			m_Pressed = false;
			m_Inside = false;
			evt.Used = true;

			RefreshState();

			if (inside && IsEnabled && IsVisible && Released != null)
			{
				GuiButtonHandler released = Released;
				released(this);
			}
			break;

		case GuiEvent.Type.TouchCanceled:
			if (m_Pressed)
			{
				m_Pressed = false;
				m_Inside = false;

				RefreshState();
			}
			break;
		}
	}

	/// <summary>
	/// Called after a label's text is set, telling whether it changed.
	/// </summary>
	internal virtual void OnLabelSet_Internal(bool changed)
	{
	}

	internal override void OnRefresh_Internal()
	{
		RefreshState();
	}

	/// <summary>
	/// Shows the state child of the current state and hides the other state children.
	/// </summary>
	private void RefreshState()
	{
		if (m_States == null)
		{
			return;
		}

		string state = ModifyState(!IsEnabled ? STATE_DISABLED : (IsPressed ? STATE_DOWN : STATE_NORMAL));

		foreach (string it in m_States)
		{
			GameObject child = GetState(it);

			if (child != null && child.activeSelf != (it == state))
			{
				child.SetActive(it == state);
			}
		}
	}

	private GameObject GetState(string state)
	{
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);

			if (child.name == state)
			{
				return child.gameObject;
			}
		}

		return null;
	}
}
