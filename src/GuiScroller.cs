using System;
using UnityEngine;

/// <summary>
/// A scrolling list that comes to rest on an item: after a drag it glides to the nearest item start, and
/// SetSelection scrolls to the selected item. Scrolled is raised when it comes to rest. While suspended
/// it neither scrolls nor moves.
/// </summary>
[AddComponentMenu("Gui/Widget/GuiScroller")]
public class GuiScroller : GuiScrollingList
{
	[SerializeField] private float m_SnapSpeed = 2000f;

	public Action Scrolled;

	[System.NonSerialized] private bool m_Snapping;
	[System.NonSerialized] private bool m_NotifyScrolled;
	[System.NonSerialized] private float m_SnapTarget;

	public bool IsSuspended
	{
		get;
		set;
	}

	/// <summary>
	/// Selects the item and scrolls to it; with notify, ItemChanged (on a change) and Scrolled follow.
	/// </summary>
	public void SetSelection(int index, bool notify)
	{
		SetSelection(index, notify, false);
	}

	/// <summary>
	/// As SetSelection(index, notify), jumping to the item at once when immediately is set.
	/// </summary>
	public void SetSelection(int index, bool notify, bool immediately)
	{
		ChangeSelection(index, notify);

		if (index < 0)
		{
			return;
		}

		SnapTo(index * ItemExtent, notify);

		if (immediately)
		{
			FinishSnap();
		}
	}

	protected override bool CanScroll
	{
		get { return !IsSuspended; }
	}

	protected override void OnScrollBegin()
	{
		base.OnScrollBegin();

		m_Snapping = false;
	}

	protected override void OnScrollEnd()
	{
		base.OnScrollEnd();

		StopScrolling();

		float extent = ItemExtent;

		SnapTo(extent > 0f ? Mathf.Round(ScrollPosition / extent) * extent : 0f, true);
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		if (!m_Snapping || IsSuspended || IsDragging)
		{
			return;
		}

		float step = m_SnapSpeed * Time.deltaTime;

		if (Mathf.Abs(m_SnapTarget - ScrollPosition) <= step)
		{
			FinishSnap();
		}
		else
		{
			SetScrollPosition(ScrollPosition + (m_SnapTarget > ScrollPosition ? step : -step));
		}
	}

	private void SnapTo(float position, bool notify)
	{
		m_SnapTarget = Mathf.Clamp(position, 0f, MaxScrollPosition);
		m_NotifyScrolled = notify;
		m_Snapping = true;
	}

	private void FinishSnap()
	{
		m_Snapping = false;

		SetScrollPosition(m_SnapTarget);

		if (m_NotifyScrolled && Scrolled != null)
		{
			Scrolled();
		}
	}
}
