/*
 * Turns child toggles whose names start with the toggle prefix into tabs, ordered along the bar's
 * longer side. Selecting a tab pops the frontend back to this bar's view, opens the screen named
 * after the toggle's suffix (through HandleChange or else by pushing it), then raises Changed. The
 * selected toggle is disabled and the previous one re-enabled, and m_Switching makes the handler
 * ignore the value changes it causes itself.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuiTabBar : GuiWidget
{
	private const string SCREEN_FORMAT = "Screen_{0}";
	private const string TOGGLE_PREFIX = "Toggle_";

	[SerializeField] private bool m_ActivateFirstOnVisible = false;

	private List<GuiToggle> m_Toggles = new List<GuiToggle>();
	private string m_Active;
	private GuiToggle m_LastToggle;
	private bool m_Switching;

	public event Action<GuiView> Changed = delegate {};
	public Func<string, GuiView> HandleChange;

	public bool ActivateFirstOnVisible
	{
		get { return m_ActivateFirstOnVisible; }
	}

	public void Open(int pageIdx)
	{
		// An index past either end snaps to the first or last tab, e.g. 5 on three tabs opens
		// index 2; setting Value raises ValueChanged, so the switch runs through ToggleHandler.
		pageIdx = Mathf.Clamp(pageIdx, 0, m_Toggles.Count - 1);
		m_Toggles[pageIdx].Value = true;
	}

	public void Open(string pageName)
	{
		int selected = m_Toggles.FindIndex(obj => obj.Name == pageName);

		if(selected != -1)
		{
			Open(selected);
		}
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();

		GuiToggle[] toggles = GetChildren<GuiToggle>(true);

		foreach(GuiToggle toggle in toggles)
		{
			if(toggle.Name.StartsWith(TOGGLE_PREFIX))
			{
				m_Toggles.Add(toggle);

				toggle.ValueChanged += ToggleHandler;
			}
		}

		// A bar at least as wide as it is tall orders tabs by x, otherwise by y.
		bool isHorizontal = this.GuiTransform.LocalPosition.width >= this.GuiTransform.LocalPosition.height;

		m_Toggles.Sort((x,y) =>
		{
			return isHorizontal ?
				x.GuiTransform.LocalPosition.x.CompareTo(y.GuiTransform.LocalPosition.x) :
				x.GuiTransform.LocalPosition.y.CompareTo(y.GuiTransform.LocalPosition.y);
		});
	}

	protected override void OnVisible()
	{
		base.OnVisible();

		var active = GetActiveToggle();

		if(active != null)
		{
			active.Value = true;
		}
	}

	protected override void OnHidden()
	{
		if(m_LastToggle != null)
		{
			// Re-enabling and clearing the selected tab makes setting it true on the next show a
			// real change that fires the handler again.
			m_LastToggle.IsEnabled = true;
			m_LastToggle.Value = false;

			m_LastToggle = null;
		}

		base.OnHidden();
	}

	protected override void OnDeinitialize()
	{
		foreach(GuiToggle toggle in m_Toggles)
		{
			toggle.ValueChanged -= ToggleHandler;
		}

		base.OnDeinitialize();
	}

	private void ToggleHandler(GuiToggle toggle)
	{
		if(m_Switching)
		{
			return;
		}

		m_Switching = true;

		// For a toggle named Toggle_Shop the screen is Screen_Shop.
		var screen = string.Format(SCREEN_FORMAT, toggle.Name.Substring(TOGGLE_PREFIX.Length));

		if(toggle.IsEnabled == true && toggle.Value == true)
		{
			if(m_LastToggle != null)
			{
				m_LastToggle.Value = false;
				m_LastToggle.IsEnabled = true;
			}

			m_LastToggle = toggle;
			toggle.IsEnabled = false;

			View.Frontend.PopViewsUntil(View, true);

			var next = HandleChange == null ? null : HandleChange(screen);

			if(next == null)
			{
				next = View.Frontend.PushView(screen);
			}

			if(next is IGuiTabbedView)
			{
				((IGuiTabbedView)next).Owner = this;
			}

			if(next != null)
			{
				Changed(next);
			}

			m_Active = toggle.Name;
		}
		else if(toggle.IsEnabled == false && m_LastToggle == toggle)
		{
			// The disabled current tab was switched off; put it back on.
			toggle.Value = true;
		}
		else if(toggle.IsEnabled == false && m_LastToggle != toggle)
		{
			// Any other disabled toggle is forced back off.
			toggle.Value = false;
		}

		m_Switching = false;
	}

	private GuiToggle GetActiveToggle()
	{
		GuiToggle active = null;

		if(m_ActivateFirstOnVisible == false)
		{
			// Reopens the last selected tab; if none matches, the first tab is used.
			active = m_Toggles.Find(obj => obj.Name == m_Active);
		}

		if(active == null && m_Toggles.Count > 0)
		{
			active = m_Toggles[0];
		}

		return active;
	}
}
