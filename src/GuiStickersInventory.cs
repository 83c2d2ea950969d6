using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stickers of one category for the sticker shop, tinted with the chosen paint. Tapping an
/// item selects it; dragging one out reports it once per drag. Selections made from code do not
/// raise SelectionChanged.
/// </summary>
public class GuiStickersInventory : MonoBehaviour, IGuiListDataProvider
{
	private const string CLOSE_BUTTON = "CloseButton";
	private const int INVALID_INDEX = -1;

	private GuiScroller m_Scroller;
	private GuiButton m_CloseButton;
	private List<ItemSticker> m_Items = new List<ItemSticker>();
	private List<ItemSticker> m_FilteredItems = new List<ItemSticker>();
	private Category m_Category = Category.None;
	private Color m_Color = Color.white;
	/// <summary>
	/// The item last picked, by the player or from code; it may be of another category.
	/// </summary>
	private ItemSticker m_LastSelected;
	private bool m_DragReported;

	public event Action SelectionChanged;
	public event Action<ItemSticker> Dragging;

	void IGuiListDataProvider.UpdateRenderer(int index, GuiBehaviour renderer)
	{
		GuiStickerRenderer itemRenderer = renderer as GuiStickerRenderer;
		if (itemRenderer == null)
		{
			return;
		}

		itemRenderer.SetData(m_FilteredItems[index], m_Color);
	}

	int IGuiListDataProvider.ItemsCount
	{
		get { return m_FilteredItems.Count; }
	}

	public GuiTransform GuiTransform
	{
		get { return m_Scroller.GuiTransform; }
	}

	public GuiButton CloseButton
	{
		get { return m_CloseButton; }
	}

	/// <summary>
	/// The category shown; Category.None shows none (the packs a category list leaves locked stay
	/// hidden).
	/// </summary>
	public Category Category
	{
		get { return m_Category; }
		set
		{
			m_Category = value;
			Filter();
		}
	}

	public Color Color
	{
		get { return m_Color; }
		set
		{
			m_Color = value;
			m_Scroller.Invalidate();
		}
	}

	public ItemSticker Selected
	{
		get
		{
			int selection = m_Scroller.Selection;
			return (selection < 0 || selection >= m_FilteredItems.Count) ? null : m_FilteredItems[selection];
		}
		set
		{
			if (value != null)
			{
				m_LastSelected = value;
			}
			m_Scroller.SetSelection(m_FilteredItems.IndexOf(value), false);
		}
	}

	public void OnInitialize()
	{
		if (m_Scroller == null)
		{
			m_Scroller = GetComponent<GuiScroller>();
		}
		m_CloseButton = m_Scroller.GetChild<GuiButton>(CLOSE_BUTTON, false);

		m_Scroller.DataProvider = this;
		m_Scroller.Selection = INVALID_INDEX;
		m_Scroller.ItemChanged += OnItemChanged;
		m_Scroller.ItemPressed += OnItemPressed;
		m_Scroller.ItemDragging += OnItemDragging;
		m_Scroller.ItemDragged += OnItemDragged;

		Invalidate();
	}

	void OnDestroy()
	{
		if (m_Scroller != null)
		{
			m_Scroller.DataProvider = null;
			m_Scroller.ItemChanged -= OnItemChanged;
			m_Scroller.ItemPressed -= OnItemPressed;
			m_Scroller.ItemDragging -= OnItemDragging;
			m_Scroller.ItemDragged -= OnItemDragged;
		}

		for (int i = 0; i < m_Items.Count; i++)
		{
			m_Items[i].Destroy();
		}
		m_Items.Clear();
		m_FilteredItems.Clear();
	}

	/// <summary>
	/// Rebuilds the items from the sticker catalogue, keeping the items of stickers still there.
	/// </summary>
	public void Invalidate()
	{
		List<ItemSticker> items = new List<ItemSticker>(StickerShop.stickers.Count);
		for (int i = 0; i < StickerShop.stickers.Count; i++)
		{
			Sticker sticker = StickerShop.stickers[i];
			ItemSticker item = Find(sticker);
			items.Add(item != null ? item : new ItemSticker(sticker));
		}
		for (int i = 0; i < m_Items.Count; i++)
		{
			if (!items.Contains(m_Items[i]))
			{
				m_Items[i].Destroy();
			}
		}
		m_Items = items;

		Filter();
	}

	public void SelectLastOrDefault()
	{
		m_Scroller.SetSelection(m_FilteredItems.IndexOf(m_LastSelected), false);
	}

	public void UnselectAll()
	{
		m_Scroller.SetSelection(INVALID_INDEX, false);
	}

	/// <summary>
	/// The item of a sticker, whatever category is shown.
	/// </summary>
	public ItemSticker Find(Sticker sticker)
	{
		return m_Items.Find(item => item.Sticker == sticker);
	}

	private void Filter()
	{
		ItemSticker selected = Selected;

		m_FilteredItems.Clear();
		for (int i = 0; i < m_Items.Count; i++)
		{
			ItemSticker item = m_Items[i];
			if (m_Category != Category.None && item.Category == m_Category)
			{
				m_FilteredItems.Add(item);
			}
		}

		m_Scroller.SetSelection(m_FilteredItems.IndexOf(selected), false);
		m_Scroller.Invalidate();
	}

	private void OnItemChanged(GuiWidget widget, int prevValue, int currValue)
	{
		ItemSticker item = Selected;
		if (item != null)
		{
			m_LastSelected = item;
		}

		if (SelectionChanged != null)
		{
			SelectionChanged();
		}
	}

	private void OnItemPressed(GuiCoreList list, GuiBehaviour renderer, int index)
	{
		m_DragReported = false;
	}

	private void OnItemDragging(GuiCoreList list, GuiBehaviour renderer, int index)
	{
		// The shop hands the rest of the touch to the gizmo, so only the start of a drag counts.
		if (m_DragReported || index < 0 || index >= m_FilteredItems.Count)
		{
			return;
		}

		m_DragReported = true;
		if (Dragging != null)
		{
			Dragging(m_FilteredItems[index]);
		}
	}

	private void OnItemDragged(GuiCoreList list, GuiBehaviour renderer, int index)
	{
		m_DragReported = false;
	}
}
