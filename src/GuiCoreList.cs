using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row or column of items (horizontal when Orientation says so, or when Any and the list is wider than
/// tall). The list clones a renderer per visible item from its template (ItemRenderer, or its first child
/// widget) and asks its DataProvider to fill each one. A tap on an enabled item selects it; a touch moving
/// across the list on a draggable renderer drags the item.
/// </summary>
[AddComponentMenu("Gui/Widget/GuiCoreList")]
public class GuiCoreList : GuiControl
{
	public delegate void ItemChangedHandler(GuiWidget widget, int previous, int current);
	public delegate void ItemHandler(GuiCoreList list, GuiBehaviour renderer, int index);

	protected enum E_TouchMode
	{
		None,
		Scroll,
		Drag,
	}

	[SerializeField] private GuiBehaviour m_ItemRenderer;
	[SerializeField] private GuiOrientation m_Orientation = GuiOrientation.Any;
	[SerializeField] private float m_Spacing;
	[SerializeField] private float m_DragThreshold = 10f;

	/// <summary>
	/// Raised when the selection changes: the list, the previous and the new item (-1 is none).
	/// </summary>
	public ItemChangedHandler ItemChanged;
	public ItemHandler ItemPressed;
	public ItemHandler ItemReleased;
	public ItemHandler ItemDragging;
	public ItemHandler ItemDragged;

	[System.NonSerialized] private IGuiListDataProvider m_DataProvider;
	[System.NonSerialized] private int m_Selection = -1;
	[System.NonSerialized] private int m_Count;
	[System.NonSerialized] private bool m_Dirty = true;
	[System.NonSerialized] private List<GuiBehaviour> m_Renderers = new List<GuiBehaviour>();
	[System.NonSerialized] private List<int> m_RendererItems = new List<int>();
	[System.NonSerialized] private E_TouchMode m_TouchMode;
	[System.NonSerialized] private bool m_Touching;
	[System.NonSerialized] private Vector2 m_TouchStart;
	[System.NonSerialized] private Vector2 m_TouchLast;
	[System.NonSerialized] private GuiBehaviour m_TouchRenderer;
	[System.NonSerialized] private int m_TouchItem = -1;

	public IGuiListDataProvider DataProvider
	{
		get { return m_DataProvider; }
		set
		{
			m_DataProvider = value;
			m_Dirty = true;
		}
	}

	/// <summary>
	/// The selected item, -1 for none; setting a different item raises ItemChanged, clearing it (-1) does not: the
	/// callers that clear it repaint for "no selection" themselves.
	/// </summary>
	public int Selection
	{
		get { return m_Selection; }
		set { ChangeSelection(value, value != -1); }
	}

	/// <summary>
	/// The template the renderers are cloned from.
	/// </summary>
	public GuiBehaviour ItemRenderer
	{
		get { return m_ItemRenderer; }
	}

	/// <summary>
	/// The canvas rect of an item, whether shown or not.
	/// </summary>
	public Rect GetItemPosition(int index)
	{
		Rect rect = GetItemLocalRect(index);
		Rect origin = GuiTransform.Position;

		rect.x += origin.x;
		rect.y += origin.y;

		return rect;
	}

	/// <summary>
	/// Counts the items again and has every visible item filled again.
	/// </summary>
	public void Invalidate()
	{
		m_Dirty = false;

		m_Count = m_DataProvider != null ? m_DataProvider.ItemsCount : 0;

		for (int i = 0; i < m_RendererItems.Count; ++i)
		{
			m_RendererItems[i] = -1;
		}

		LayoutItems();
	}

	// LAYOUT ----------------------------------------------------------------------------------------------------------

	protected int ItemsCount
	{
		get { return m_Count; }
	}

	protected bool IsHorizontal
	{
		get
		{
			Rect rect = GuiTransform.LocalPosition;

			return m_Orientation == GuiOrientation.Horizontal || (m_Orientation == GuiOrientation.Any && rect.width >= rect.height);
		}
	}

	/// <summary>
	/// The length an item takes along the list, spacing included.
	/// </summary>
	protected float ItemExtent
	{
		get
		{
			if (m_ItemRenderer == null)
			{
				return 0f;
			}

			Rect rect = m_ItemRenderer.GuiTransform.LocalPosition;

			return (IsHorizontal ? rect.width : rect.height) + m_Spacing;
		}
	}

	/// <summary>
	/// The length of the list's rect along its direction.
	/// </summary>
	protected float ViewportLength
	{
		get
		{
			Rect rect = GuiTransform.LocalPosition;

			return IsHorizontal ? rect.width : rect.height;
		}
	}

	/// <summary>
	/// How far the items are moved back along the list; a plain list does not scroll.
	/// </summary>
	protected virtual float ScrollOffset
	{
		get { return 0f; }
	}

	protected int FirstVisibleItem
	{
		get
		{
			float extent = ItemExtent;

			if (m_Count == 0 || extent <= 0f)
			{
				return 0;
			}

			return Mathf.Clamp(Mathf.FloorToInt(ScrollOffset / extent), 0, m_Count - 1);
		}
	}

	protected int LastVisibleItem
	{
		get
		{
			float extent = ItemExtent;

			if (m_Count == 0 || extent <= 0f)
			{
				return -1;
			}

			return Mathf.Clamp(Mathf.CeilToInt((ScrollOffset + ViewportLength) / extent) - 1, -1, m_Count - 1);
		}
	}

	/// <summary>
	/// Places the renderers on the visible items; a renderer moved to another item is filled again.
	/// </summary>
	protected void LayoutItems()
	{
		if (m_ItemRenderer == null)
		{
			return;
		}

		int first = FirstVisibleItem;
		int count = LastVisibleItem - first + 1;

		while (m_Renderers.Count < count)
		{
			GuiBehaviour renderer = m_ItemRenderer.Instantiate();

			renderer.Name = m_ItemRenderer.Name + m_Renderers.Count;
			m_Renderers.Add(renderer);
			m_RendererItems.Add(-1);
		}

		for (int i = 0; i < m_Renderers.Count; ++i)
		{
			GuiBehaviour renderer = m_Renderers[i];

			if (i >= count)
			{
				m_RendererItems[i] = -1;
				SetRendererItem(renderer, -1);
				renderer.IsVisible = false;
				continue;
			}

			int index = first + i;

			renderer.GuiTransform.LocalPosition = GetItemLocalRect(index);
			renderer.IsVisible = true;

			if (m_RendererItems[i] != index)
			{
				m_RendererItems[i] = index;
				SetRendererItem(renderer, index);

				if (m_DataProvider != null)
				{
					m_DataProvider.UpdateRenderer(index, renderer);
				}
			}
		}
	}

	// INPUT -----------------------------------------------------------------------------------------------------------

	protected E_TouchMode TouchMode
	{
		get { return m_TouchMode; }
	}

	/// <summary>
	/// Whether a touch moving along the list scrolls it.
	/// </summary>
	protected virtual bool CanScroll
	{
		get { return false; }
	}

	protected virtual void OnScrollBegin()
	{
	}

	/// <summary>
	/// The touch moved by the given distance along the list while scrolling it.
	/// </summary>
	protected virtual void OnScrollDrag(float delta)
	{
	}

	protected virtual void OnScrollEnd()
	{
	}

	// OVERRIDES -------------------------------------------------------------------------------------------------------

	protected override void OnInitialize()
	{
		base.OnInitialize();

		if (m_ItemRenderer == null)
		{
			GuiWidget[] children = GetChildren<GuiWidget>(false);

			m_ItemRenderer = children.Length > 0 ? children[0] : null;
		}

		// The template only lends its layout and is cloned; it is never shown itself.
		if (m_ItemRenderer != null)
		{
			m_ItemRenderer.IsVisible = false;
		}
	}

	protected override void OnDeinitialize()
	{
		m_DataProvider = null;

		base.OnDeinitialize();
	}

	protected override void OnFinalCleanup()
	{
		ItemChanged = null;
		ItemPressed = null;
		ItemReleased = null;
		ItemDragging = null;
		ItemDragged = null;

		base.OnFinalCleanup();
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		if (m_Dirty)
		{
			Invalidate();
		}
	}

	protected override void OnHidden()
	{
		m_Touching = false;
		m_TouchMode = E_TouchMode.None;

		base.OnHidden();
	}

	protected override void OnHandleEvent()
	{
		base.OnHandleEvent();

		if (!IsEnabled)
		{
			return;
		}

		GuiEvent evt = GuiEvent.Current;

		switch (evt.EventType)
		{
		case GuiEvent.Type.TouchBegin:
			m_Touching = true;
			m_TouchMode = E_TouchMode.None;
			m_TouchStart = evt.Point;
			m_TouchLast = evt.Point;
			m_TouchItem = FindItem(evt.OriginalTarget, evt.Point, out m_TouchRenderer);

			if (m_TouchRenderer != null && ItemPressed != null)
			{
				ItemPressed(this, m_TouchRenderer, m_TouchItem);
			}

			evt.Used = true;
			break;

		case GuiEvent.Type.TouchMoved:
		case GuiEvent.Type.TouchStationary:
			if (!m_Touching)
			{
				return;
			}

			if (m_TouchMode == E_TouchMode.None)
			{
				Vector2 moved = evt.Point - m_TouchStart;
				float along = Mathf.Abs(IsHorizontal ? moved.x : moved.y);
				float across = Mathf.Abs(IsHorizontal ? moved.y : moved.x);
				GuiListDraggableItemRenderer draggable = m_TouchRenderer as GuiListDraggableItemRenderer;

				if (draggable != null && draggable.IsDraggable && across > m_DragThreshold && across > along)
				{
					m_TouchMode = E_TouchMode.Drag;
					evt.TakeOver(this);
				}
				else if (CanScroll && along > m_DragThreshold)
				{
					m_TouchMode = E_TouchMode.Scroll;
					evt.TakeOver(this);
					OnScrollBegin();
				}
			}

			if (m_TouchMode == E_TouchMode.Drag)
			{
				if (ItemDragging != null)
				{
					ItemDragging(this, m_TouchRenderer, m_TouchItem);
				}
			}
			else if (m_TouchMode == E_TouchMode.Scroll)
			{
				Vector2 delta = evt.Point - m_TouchLast;

				OnScrollDrag(IsHorizontal ? delta.x : delta.y);
			}

			m_TouchLast = evt.Point;
			evt.Used = true;
			break;

		case GuiEvent.Type.TouchEnd:
		case GuiEvent.Type.TouchCanceled:
			if (!m_Touching)
			{
				return;
			}

			E_TouchMode mode = m_TouchMode;

			m_Touching = false;
			m_TouchMode = E_TouchMode.None;

			if (mode == E_TouchMode.Drag)
			{
				if (ItemDragged != null)
				{
					ItemDragged(this, m_TouchRenderer, m_TouchItem);
				}
			}
			else if (mode == E_TouchMode.Scroll)
			{
				OnScrollEnd();
			}
			else if (evt.EventType == GuiEvent.Type.TouchEnd && m_TouchRenderer != null &&
				m_TouchRenderer.GuiTransform.Position.Contains(evt.Point))
			{
				GuiBehaviour renderer = m_TouchRenderer;
				int index = m_TouchItem;

				Selection = index;

				if (ItemReleased != null)
				{
					ItemReleased(this, renderer, index);
				}
			}

			evt.Used = true;
			break;
		}
	}

	// PRIVATE ---------------------------------------------------------------------------------------------------------

	protected void ChangeSelection(int selection, bool notify)
	{
		if (selection == m_Selection)
		{
			return;
		}

		int previous = m_Selection;

		m_Selection = selection;

		if (notify && ItemChanged != null)
		{
			ItemChanged(this, previous, selection);
		}
	}

	/// <summary>
	/// The item rect relative to the list: the template's rect moved along the list by the item's place.
	/// </summary>
	private Rect GetItemLocalRect(int index)
	{
		if (m_ItemRenderer == null)
		{
			return new Rect();
		}

		Rect rect = m_ItemRenderer.GuiTransform.LocalPosition;
		float offset = index * ItemExtent - ScrollOffset;

		if (IsHorizontal)
		{
			rect.x += offset;
		}
		else
		{
			rect.y += offset;
		}

		return rect;
	}

	/// <summary>
	/// The shown, enabled item a touch is on: the one whose renderer holds the touched element, or else the
	/// one under the point.
	/// </summary>
	private int FindItem(GuiBehaviour target, Vector2 point, out GuiBehaviour found)
	{
		for (int i = 0; i < m_Renderers.Count; ++i)
		{
			GuiBehaviour renderer = m_Renderers[i];
			bool holds = IsUnder(target, renderer);

			if (m_RendererItems[i] < 0 || !renderer.IsVisible)
			{
				continue;
			}

			if (holds || (target == this && renderer.GuiTransform.Position.Contains(point)))
			{
				GuiControl control = renderer as GuiControl;

				if (control != null && !control.IsEnabled)
				{
					break;
				}

				found = renderer;
				return m_RendererItems[i];
			}
		}

		found = null;
		return -1;
	}

	private static bool IsUnder(GuiBehaviour element, GuiBehaviour renderer)
	{
		for (Transform it = element != null ? element.transform : null; it != null; it = it.parent)
		{
			if (it == renderer.transform)
			{
				return true;
			}
		}

		return false;
	}

	private static void SetRendererItem(GuiBehaviour renderer, int index)
	{
		GuiListItemRenderer itemRenderer = renderer as GuiListItemRenderer;

		if (itemRenderer != null)
		{
			itemRenderer.SetItemIndex_Internal(index);
		}
	}
}
