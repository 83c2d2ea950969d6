/*
 * Builds the photo gallery as rows of up to three entries and supplies them to a GuiScroller.
 * There is one entry for each model package that has saved photos and a matching product DLC.
 * OnInitialize wires the scroller and finds the "/EmptyGallery" group. RefreshItems rebuilds the
 * rows only while the scroller is visible, then shows the empty group when there are no rows.
 * DestroyItems releases each entry's ItemPhoto; it runs before each rebuild and on OnDeinitialize.
 * GuiPhotoGalleryRenderer reads Frontend, which Show sets, when an entry is pressed.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class GuiPhotoGalleryInventory : MonoBehaviour, IGuiListDataProvider
{
	/// <summary>
	/// This is the row width. Each scroller item holds up to this many GallerySubItems, and the row
	/// renderer builds the same number of slots.
	/// </summary>
	public const int GALLERY_ITEMS_PER_LINE = 3;

	/// <summary>
	/// Holds one gallery slot: an ItemPhoto for the package's first existing photo, the product's
	/// display-name text id, the package name and the package's photo count.
	/// </summary>
	public class GallerySubItem
	{
		public ItemPhoto m_ItemPhoto;
		public int m_ModelNameId;
		public string m_PackageName;
		public int m_PhotosCount;

		public GallerySubItem(ItemPhoto itemPhoto, int modelNameId, string packageName, int photosCount)
		{
			m_ItemPhoto = itemPhoto;
			m_ModelNameId = modelNameId;
			m_PackageName = packageName;
			m_PhotosCount = photosCount;
		}
	}
	/// <summary>
	/// Holds one scroller row, which is the list of slots shown side by side.
	/// </summary>
	public class ItemPhotos
	{
		public List<GallerySubItem> m_GallerySubItems;

		public ItemPhotos(List<GallerySubItem> subItems)
		{
			m_GallerySubItems = subItems;
		}
	}

	[HideInInspector]
	public GuiFrontend Frontend;

	private GuiTransform m_GuiTransform;

	private GuiPhotoGalleryRenderer m_CurrentItem;
	private GuiScroller m_Scroller;
	private GuiGroup m_Empty;

	private List<ItemPhotos> m_Items = new List<ItemPhotos>();

	void IGuiListDataProvider.UpdateRenderer(int index, GuiBehaviour renderer)
	{
		GuiPhotoGalleryRenderer r = renderer as GuiPhotoGalleryRenderer;
		if(null != r)
		{
			ItemPhotos item = m_Items[index];
			r.Data = item;
		}
	}

	int IGuiListDataProvider.ItemsCount { get { return m_Items.Count; } }

	public GuiTransform GuiTransform { get { return m_GuiTransform; } }

	//The currently visible item.
	public GuiPhotoGalleryRenderer currentItem
	{
		get { return m_CurrentItem; }
	}

	/// \brief Property for accessing the associated scroller.
	///
	/// Property for accessing the GuiScroller that sits on the same game object as this component.
	public GuiScroller scroller { get { return m_Scroller; } }

	private float btnWidth		{ get{ return m_Scroller.GuiTransform.Position.width; } }
	private float btnHeight		{ get{ return btnWidth; } }


	//! \name Unity
	//@{
	void Start()
	{
		m_GuiTransform = GetComponent<GuiTransform>();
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
		m_Scroller.ItemChanged += OnItemChanged;
		m_Scroller.Selection = -1;

		m_Empty = m_Scroller.GetChild<GuiGroup>("/EmptyGallery", false);
	}
	public void OnDeinitialize()
	{
		m_Scroller.DataProvider = null;
		m_Scroller.ItemChanged -= OnItemChanged;
		DestroyItems();
	}

	void OnItemChanged(GuiWidget widget, int prevValue, int currValue)
	{
		if(0<=currValue && m_Items.Count>currValue)
		{
		}
	}

	void CreateItems()
	{
		// Old rows are destroyed first, so their ItemPhoto objects are released before the list is
		// replaced.
		DestroyItems();

		PhotoMeta[] ms = PhotoMeta.LoadAll();
		m_Items = new List<ItemPhotos>(ms.Length);

		// The comparer swaps x and y, so the metas end up in descending ordinal order of
		// ModelName.
		ContainersUtils.SortAndRandomizeEqual(
			ms,
			(PhotoMeta x, PhotoMeta y) =>
			{ return string.CompareOrdinal(y.ModelName, x.ModelName); }
			);

		List<GallerySubItem> subItems = new List<GallerySubItem>();

		// The index advances when each meta is read, so each continue still moves on. For example,
		// 7 qualifying packages produce rows of 3, 3 and 1 entries.
		for(int i=0, c=ms.Length; i<c; )
		{
			PhotoMeta p = ms[i++];
			if(0 == p.ItemsCount())
				continue;

			string packageName = p.ModelName;
			// Packages with no ProductDlc of the same package name in the product index are left
			// out of the gallery.
			ProductDlc prDlc = SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance.productDlcs
				.Find((ProductDlc mdlc) => { return mdlc.ProductInfo.PackageName == packageName; } );
			if(null==prDlc)
				continue;

			if(0 < p.ItemsCount())
			{
				subItems.Add(new GallerySubItem(new ItemPhoto(p.GetExistingItem(0), packageName),
					prDlc.ProductInfo.DisplayNameId,
					packageName,
					p.ItemsCount()));
			}

			// A full row is stored and a new list is started, so no two rows share a sub-item
			// list.
			if(subItems.Count >= GALLERY_ITEMS_PER_LINE)
			{
				m_Items.Add(new ItemPhotos(subItems));
				subItems = new List<GallerySubItem>();
			}
		}
		// Any leftover entries fewer than a full row become the last row.
		if(0 < subItems.Count)
		{
			m_Items.Add(new ItemPhotos(subItems));
		}

		m_Scroller.Invalidate();
	}

	public void DestroyItems()
	{
		if(null!=m_Items && 0<m_Items.Count)
		{
			for(int lineIndex=0; lineIndex<m_Items.Count; ++lineIndex)
			{
				// Each ItemPhoto in every row is destroyed before the lists are cleared.
				for(int i=0, c=m_Items[lineIndex].m_GallerySubItems.Count; i<c; ++i)
				{
					m_Items[lineIndex].m_GallerySubItems[i].m_ItemPhoto.Destroy();
				}
				m_Items[lineIndex].m_GallerySubItems.Clear();
			}
			m_Items.Clear();
		}
		// The scroller is invalidated even when there was nothing to destroy, so it queries
		// ItemsCount again.
		m_Scroller.Invalidate();
	}

	public void Show(bool show, GuiFrontend frontend)
	{
		// Frontend is stored when hiding as well as when showing.
		Frontend = frontend;
		if(show)
		{
			m_Scroller.Selection = -1;
		}
		if(m_Scroller.IsVisible!=show)
		{
			m_Scroller.IsVisible = show;
		}
		return;
	}

	public void RefreshItems()
	{
		// A hidden gallery keeps its old rows. The empty group is still updated from whatever rows
		// remain.
		if(null != scroller && m_Scroller.IsVisible)
		{
			CreateItems();
			scroller.Invalidate();
		}
		m_Empty.IsVisible = (0==m_Items.Count);
	}
}
