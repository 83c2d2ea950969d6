using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Feeds the scroller one photo border per list entry, each shown with its icon render, and
/// forwards scroller selection to the photo editor.
/// </summary>
public class GuiPhotoBorderInventory : MonoBehaviour, IGuiListDataProvider
{
	private GuiScroller m_Scroller;

	private List<ItemPhotoBorder> m_Items;

	static private long photoBorderPostfixCounter = 0;

	/// <summary>
	/// The renderers are plain list items: the border's icon goes on their image, through one
	/// material per border made from the image's template.
	/// </summary>
	void IGuiListDataProvider.UpdateRenderer(int index, GuiBehaviour renderer)
	{
		GuiImage image = renderer.GetChild<GuiImage>(false);
		if(null == image)
		{
			return;
		}

		ItemPhotoBorder item = m_Items[index];
		if(null == item.m_Material && null != image.Material)
		{
			item.m_Material = new Material(image.Material);
			item.m_Material.name += "_" + photoBorderPostfixCounter;
			++photoBorderPostfixCounter;
			item.m_Material.mainTexture = item.photoBorder.textureRender;
		}
		if(null != item.m_Material)
		{
			image.Material = item.m_Material;
		}
		image.IsVisible = true;
	}

	int IGuiListDataProvider.ItemsCount { get { return m_Items.Count; } }

	/// <summary>
	/// The scroller is looked up only once. Items come from the photo effect manager, so this must
	/// run after the editor exists.
	/// </summary>
	public void OnInitialize()
	{
		if(null == m_Scroller)
		{
			m_Scroller = GetComponent<GuiScroller>();
		}
		m_Scroller.DataProvider = this;
		m_Scroller.ItemChanged += OnPhotoBorderChanged;
		// A selection of -1 means nothing is selected, so no border is applied on open.
		m_Scroller.Selection = -1;

		m_Items = PhotoEditor.Instance.photoEffectManager.photoBorders;
	}

	void OnDestroy()
	{
		if(null != m_Scroller)
		{
			m_Scroller.DataProvider = null;
			m_Scroller.ItemChanged -= OnPhotoBorderChanged;
		}
	}

	void OnPhotoBorderChanged(GuiWidget widget, int prevValue, int currValue)
	{
		// Negative or out-of-range indices, such as the -1 reset, are ignored.
		if(0<=currValue && m_Items.Count>currValue)
		{
			PhotoEditor.Instance.SelectPhotoBorder(currValue);
		}
	}

	public void Show(bool show)
	{
		if(m_Scroller.IsVisible!=show)
		{
			m_Scroller.IsVisible = show;
			// Clearing the selection on every visibility change lets the same border be picked
			// again after reopening.
			m_Scroller.Selection = -1;
		}
	}

	public void SelectScrollerItemByBorderId(int borderId)
	{
		for(int index=0, count=m_Items.Count; index<count; ++index)
		{
			if(m_Items[index].photoBorder.id==borderId)
			{
				m_Scroller.SetSelection(index, false);
				break;
			}
		}
	}
}
