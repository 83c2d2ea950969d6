using UnityEngine;

/// <summary>
/// A list that scrolls: dragging along it moves the items with the touch, and on release they glide on and
/// slow down. Only the visible items (FirstVisible..LastVisible) have renderers.
/// </summary>
[AddComponentMenu("Gui/Widget/GuiScrollingList")]
public class GuiScrollingList : GuiCoreList
{
	[SerializeField] private float m_Deceleration = 5f;

	[System.NonSerialized] private float m_ScrollPosition;
	[System.NonSerialized] private float m_Velocity;

	/// <summary>
	/// How far the list is scrolled, in canvas points from its start.
	/// </summary>
	public float ScrollPosition
	{
		get { return m_ScrollPosition; }
		set
		{
			m_Velocity = 0f;
			SetScrollPosition(value);
		}
	}

	public int FirstVisible
	{
		get { return FirstVisibleItem; }
	}

	public int LastVisible
	{
		get { return LastVisibleItem; }
	}

	/// <summary>
	/// True while a touch drags the list.
	/// </summary>
	public bool IsDragging
	{
		get { return TouchMode == E_TouchMode.Scroll; }
	}

	public void StopScrolling()
	{
		m_Velocity = 0f;
	}

	protected float MaxScrollPosition
	{
		get { return Mathf.Max(0f, ItemsCount * ItemExtent - ViewportLength); }
	}

	protected override float ScrollOffset
	{
		get { return m_ScrollPosition; }
	}

	protected override bool CanScroll
	{
		get { return true; }
	}

	protected void SetScrollPosition(float position)
	{
		position = Mathf.Clamp(position, 0f, MaxScrollPosition);

		if (position == m_ScrollPosition)
		{
			return;
		}

		m_ScrollPosition = position;

		LayoutItems();
	}

	protected override void OnScrollBegin()
	{
		base.OnScrollBegin();

		m_Velocity = 0f;
	}

	protected override void OnScrollDrag(float delta)
	{
		base.OnScrollDrag(delta);

		SetScrollPosition(m_ScrollPosition - delta);

		m_Velocity = Time.deltaTime > 0f ? -delta / Time.deltaTime : 0f;
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		if (IsDragging || m_Velocity == 0f)
		{
			return;
		}

		SetScrollPosition(m_ScrollPosition + m_Velocity * Time.deltaTime);

		m_Velocity *= (float)System.Math.Exp(-m_Deceleration * Time.deltaTime);

		// Stops at an end, or once slower than one point a second.
		if (Mathf.Abs(m_Velocity) < 1f || m_ScrollPosition <= 0f || m_ScrollPosition >= MaxScrollPosition)
		{
			m_Velocity = 0f;
		}
	}
}
