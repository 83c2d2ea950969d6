/*
 * A button that flips a stored boolean on each release and reports it through ValueChanged. While
 * the value is on, ModifyState maps the base visual state to active variants, and OnCollectStates
 * registers those extra state names.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Gui/Widget/GuiToggle")]
public class GuiToggle : GuiButton
{
	public const string STATE_ACTIVE          = "State_Active";
	public const string STATE_ACTIVE_DOWN     = "State_ActiveDown";
	public const string STATE_ACTIVE_DISABLED = "State_ActiveDisabled";

	[SerializeField] private bool m_Value = false;

	public GuiToggleHandler ValueChanged;

	public bool Value
	{
		get { return m_Value; }
		set { SetValue(value); }
	}

	protected override string ModifyState(string state)
	{
		state = base.ModifyState(state);

		if(Value == false)
		{
			return state;
		}

		// Down and disabled use their active variants only if this widget defines them, hover,
		// focus and highlight pass through, and any other state becomes State_Active.
		switch (state)
		{
		case STATE_DOWN:
			return HasState(STATE_ACTIVE_DOWN) ? STATE_ACTIVE_DOWN : state;

		case STATE_DISABLED:
			return HasState(STATE_ACTIVE_DISABLED) ? STATE_ACTIVE_DISABLED : state;

		case STATE_HOVER:
		case STATE_FOCUS:
		case STATE_HIGHLIGHT:
			return state;

		default:
			return STATE_ACTIVE;
		}
	}

	protected override List<string> OnCollectStates()
	{
		List<string> states = base.OnCollectStates() ?? new List<string>();

		states.AddRange(new string [] 
		{
			STATE_ACTIVE,
			STATE_ACTIVE_DOWN,
			STATE_ACTIVE_DISABLED,
		});

		return states;
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();

		Released += OnReleased;
	}

	protected override void OnFinalCleanup ()
	{
		ValueChanged = null;

		base.OnFinalCleanup();
	}

	private void OnReleased(GuiButton button)
	{
		Value = !Value;
	}

	private void SetValue(bool value)
	{
		// Until attached to a view, the value is only stored.
		if(View == null)
		{
			m_Value = value;
			return;
		}

		// Once in a view, only a real change stores the value and raises ValueChanged.
		if(m_Value == value)
		{
			return;
		}

		m_Value = value;

		if (ValueChanged != null)
		{
			ValueChanged(this);
		}

		SetHasChanged(false, true);
	}
}
