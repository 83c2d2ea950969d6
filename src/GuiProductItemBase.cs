/*
 * Splits the filtered product list from ProductIndexLoader into pages for a scroller. A
 * GuiListProductProvider holds the pages, each scroller item is one page, and each page is handed
 * to a GuiProductItemRendererBase. OnInitialize creates the provider and registers with the
 * scroller. Update passes the current filtered items to the provider every frame, and FilterItems
 * rebuilds the pages. OnDisable destroys the pages, and OnDeinitialize disposes the provider. If
 * no DefaultMaterial is set, the component removes itself at Start.
 */
using UnityEngine;

public abstract class GuiProductItemBase : MonoBehaviour, IGuiListDataProvider
{
	public const int ONE_PAGE_ITEM_COUNT = 1;
	public const int FOUR_PAGE_ITEM_COUNT = 2;
	public const int NINE_PAGE_ITEM_COUNT = 3;

	[SerializeField]
	protected Material	DefaultMaterial;

	private GuiScrollingList m_Scroller;
	private GuiListProductProvider<GuiProductItemRendererBase> m_DataProvider;
	private int m_ActualPageItemCount = ONE_PAGE_ITEM_COUNT;

	protected abstract void BaseOnEnable();
	protected abstract void BaseOnDisable();

	void IGuiListDataProvider.UpdateRenderer(int index, GuiBehaviour renderer)
	{
		GuiProductItemRendererBase r = renderer as GuiProductItemRendererBase;
		if(r == null)
		{
			return;
		}

		if(m_DataProvider == null)
		{
			return;
		}

		// itemsPerPage is assigned before data because the renderer's data setter calls OnData
		// immediately.
		PageData pageData = m_DataProvider.UpdateRenderer(index, r);
		r.itemsPerPage = this.itemsPerPage;
		r.data = pageData;
	}

	/// <summary>
	/// This reports 0 before OnInitialize and after OnDeinitialize.
	/// </summary>
	int IGuiListDataProvider.ItemsCount { get { return (m_DataProvider==null) ? 0 : m_DataProvider.ItemsCount; } }

	public int itemsPerPage
	{
		private get
		{
			return	m_ActualPageItemCount;
		}
		set
		{
			// The value is kept even before the provider exists, and OnInitialize passes it on.
			m_ActualPageItemCount = value;
			if(m_DataProvider != null)
			{
				m_DataProvider.itemsPerPage = m_ActualPageItemCount;
			}
		}
	}

	private void Start()
	{
		if(DefaultMaterial == null)
		{
			// Without a default material there is nothing to show on tiles, so the component
			// removes itself.
			Destroy(this);
		}
	}

	private void OnEnable()
	{
		this.BaseOnEnable();
	}

	private void OnDisable()
	{
		if(m_DataProvider != null)
		{
			m_DataProvider.DestroyPages();
		}

		this.BaseOnDisable();
	}

	private void Update()
	{
		if(m_DataProvider == null)
		{
			return;
		}

		// The provider receives the current filtered list every frame, so changes in the product
		// index reach the pages without a rebuild.
		ProductInfo[] items = SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance.GetFilteredItems(E_ProductType.None);
		m_DataProvider.Update(items);
	}

	public virtual void OnInitialize()
	{
		if(m_Scroller == null)
		{
			m_Scroller = GetComponent<GuiScroller>();
		}

		m_DataProvider = new GuiListProductProvider<GuiProductItemRendererBase>();
		m_DataProvider.scroller = m_Scroller;
		m_DataProvider.defaultMaterial = DefaultMaterial;
		m_DataProvider.itemsPerPage = m_ActualPageItemCount;

		m_Scroller.DataProvider = this;
		m_Scroller.ItemChanged += OnItemChanged;
		m_Scroller.Selection = -1;
	}

	public virtual void OnDeinitialize()
	{
		if(null!=m_DataProvider)
		{
			m_DataProvider.Dispose();
			m_DataProvider = null;
		}

		m_Scroller.DataProvider = null;
		m_Scroller.ItemChanged -= OnItemChanged;
	}

	public virtual void FilterItems(bool scrollToStart = true)
	{
		// Scrolling is stopped before the pages are rebuilt. This method needs OnInitialize to
		// have created the provider.
		m_Scroller.StopScrolling();
		this.DestroyItems();
		this.CreateItems();

		// Passing false keeps the current scroll position and selection.
		if(scrollToStart)
		{
			m_Scroller.ScrollPosition = 0.0f;
			m_Scroller.Selection = -1;
		}
	}

	public void DestroyPages()
	{
		if(m_DataProvider != null)
		{
			m_DataProvider.DestroyPages();
		}
	}

	public bool PageFullyLoaded()
	{
		if(m_DataProvider == null)
			return false;

		return	m_DataProvider.IsPageLoaded();
	}

	protected virtual void CreateItems()
	{
		m_DataProvider.CreatePages(GetPageCount());
	}

	protected virtual void DestroyItems()
	{
		m_DataProvider.DestroyPages();
	}

	private int GetPageCount()
	{
		// Float division rounds a partial last page up. For example, 10 filtered products at 3 per
		// page give ceil(3.33) = 4 pages.
		return	Mathf.CeilToInt((float)SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance.GetFilteredCount(E_ProductType.None) / (float)this.itemsPerPage);
	}

	private void OnItemChanged(GuiWidget widget, int prevValue, int currValue)
	{
	}
}

/// <summary>
/// This collection variant does no extra work on enable or disable.
/// </summary>
public sealed class GuiProductItemCollection : GuiProductItemBase
{
	protected override void BaseOnEnable()
	{
	}
	protected override void BaseOnDisable()
	{
	}
}
