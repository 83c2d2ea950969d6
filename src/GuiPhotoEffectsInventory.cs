/*
 * Feeds the photo effects list held by PhotoEditor's photoEffectManager to a GuiScroller on the
 * same object, and forwards the scroller's selection changes to PhotoEditor.SelectPhotoEffect.
 * OnInitialize must run before the other members, because it finds the scroller, registers this as
 * its data provider and change handler, and stores the list reference. OnDeinitialize removes
 * those registrations. The list is held by reference, so changes made through the manager show up
 * in ItemsCount on the scroller's next query.
 */
using System.Collections.Generic;

using UnityEngine;

public class GuiPhotoEffectsInventory : MonoBehaviour, IGuiListDataProvider
{
	private GuiScroller m_Scroller;
	private GuiPhotoEffectsRenderer m_CurrentItem;

	private List<ItemPhotoEffect> m_Items;

	/// <summary>
	/// Only GuiPhotoEffectsRenderer cells get data; other renderer types are skipped. The index is
	/// not range-checked here, so the scroller must stay within ItemsCount.
	/// </summary>
	void IGuiListDataProvider.UpdateRenderer(int index, GuiBehaviour renderer)
	{
		GuiPhotoEffectsRenderer r = renderer as GuiPhotoEffectsRenderer;
		if(null != r)
		{
			ItemPhotoEffect item = m_Items[index];
			r.Data = item;
		}
	}

	int IGuiListDataProvider.ItemsCount { get { return m_Items.Count; } }

	//The currently visible item.
	public GuiPhotoEffectsRenderer currentItem
	{
		get { return m_CurrentItem; }
	}

	/// \brief Property for accessing the associated scroller.
	///
	/// Property for accessing the GuiScroller that sits on the same game object as this component.
	public GuiScroller scroller { get { return m_Scroller; } }
	public List<ItemPhotoEffect> items { get { return m_Items; } }

	//! \name Unity
	//@{
	void Start()
	{
	}
	//@}

	void OnDestroy()
	{
	}

	public void OnInitialize()
	{
		if(null == m_Scroller)
		{
			m_Scroller = GetComponent<GuiScroller>();
		}
		m_Scroller.DataProvider = this;
		m_Scroller.ItemChanged += OnPhotoEffectChanged;
		// A selection of -1 means no effect is chosen until the user picks one.
		m_Scroller.Selection = -1;

		m_Items = PhotoEditor.Instance.photoEffectManager.photoEffects;
	}
	public void OnDeinitialize()
	{
		m_Scroller.DataProvider = null;
		m_Scroller.ItemChanged -= OnPhotoEffectChanged;
	}

	void OnPhotoEffectChanged(GuiWidget widget, int prevValue, int currValue)
	{
		// A cleared selection (-1) and indexes past the end of the list are filtered out, so only
		// a real effect index reaches PhotoEditor.
		if(0<=currValue && m_Items.Count>currValue)
		{
			PhotoEditor.Instance.SelectPhotoEffect(currValue);
		}
	}

	public void Show(bool show)
	{
		if(m_Scroller.IsVisible!=show)
		{
			m_Scroller.IsVisible = show;
			// Selection is reset on every visibility change, so reopening the list starts with
			// nothing selected.
			m_Scroller.Selection = -1;
		}
	}

	public void SelectScrollerItemByEffectId(int effectId)
	{
		// This is a linear search by effect id, and the first match wins. An id that is not in the
		// list leaves the selection as it was.
		for(int index=0, count=m_Items.Count; index<count; ++index)
		{
			if(m_Items[index].photoEffect.id==effectId)
			{
				m_Scroller.SetSelection(index, false);
				break;
			}
		}
	}
}
