/*
 * Runs a product browser menu in which type toggles, layout toggles and a sub-category scroller
 * filter what is shown. A toggle press calls a Toggle*Action method, which sets the toggle states
 * and raises ProductChanged or CountChanged. OnInitialize subscribes this class's own handlers to
 * those events, so each press reaches OnProductChanged or OnCountChanged, and subclasses override
 * both. Those handlers refilter through ProductIndexLoader, refilter the active product view and
 * redraw the visible scroller, and every redraw ends with a badge refresh. OnInitialize must run
 * before OnOpen, because OnOpen raises both events and subscribes to DLC and product index events,
 * and OnClosed removes those subscriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public abstract class GuiMenuProductBase : GuiMenu, IGuiListDataProvider
{
	private GuiScroller m_ItemCatScroller;

	private GuiToggle m_ToggleOneBox;

	private GuiToggle m_ToggleFourBox;

	private GuiToggle m_ToggleNineBox;

	private GuiToggle m_ToggleBundles;

	private GuiToggle m_TogglePaints;

	private GuiToggle m_ToggleModels;

	private GuiToggle m_ToggleStickers;

	private GuiButton m_ButtonRestoreIAPs;

	private GuiText m_LabelBundles;

	private GuiText m_LabelPaints;

	private GuiText m_LabelModels;

	private GuiText m_LabelStickers;

	private GuiText m_NewBundles;

	private GuiText m_NewPaints;

	private GuiText m_NewModels;

	private GuiText m_NewStickers;

	/// <summary>
	/// Sub-category names shown in the category scroller. They are filled from ProductIndexLoader
	/// only for Model; other types get an empty list, so ItemsCount is 0.
	/// </summary>
	private List<string> m_FilterCategories;

	/// <summary>
	/// Product type last passed to RepaintPage. OnOpen reselects it so that reopening returns to
	/// the previous tab, and it starts as Model.
	/// </summary>
	protected E_ProductType m_lastMainCategory;

	protected GuiImage m_Connecting;

	protected GuiImage m_Restoring;

	protected GuiGroup m_Models;

	/// <summary>
	/// GuiProductItemBase on whichever of the three product scrollers is visible. OnCountChanged
	/// deinitializes the old one before replacing it, and OnDeinitialize sets it to null.
	/// </summary>
	protected GuiProductItemBase m_ProductsActive;

	protected GuiScrollingList m_ScrollerProductsOne;

	protected GuiScrollingList m_ScrollerProductsTwo;

	protected GuiScrollingList m_ScrollerProductsThree;

	/// <summary>
	/// Layout selector rather than an item count: 1, 2 and 3 pick the first, second and third
	/// scroller. Subclasses overwrite the default of 2 from GameSave before base initialization.
	/// </summary>
	protected int m_ItemsPerPage = 2;

	/// <summary>
	/// Passed to every ProductIndexLoader query. The collection sets it true and the shop sets it
	/// false.
	/// </summary>
	protected bool m_OnlyPurchased;

	/// <summary>
	/// Product type from the most recent OnProductChanged, reused by taozhuang.
	/// </summary>
	public E_ProductType cat1;

	/// <summary>
	/// Set in Start, so it holds whichever instance ran Start last.
	/// </summary>
	public static GuiMenuProductBase gmpb;

	/// <summary>
	/// Badge counts above this value display as "99+".
	/// </summary>
	private const int MAX_NEWS_BADGE_COUNT = 99;

	private const string SCROLLER_NAME = "scroller_ModelCategory";

	private const string TG_ONE_NAME = "/GallerySize/Border/OneBoxPage_Toggle";

	private const string TG_FOUR_NAME = "/GallerySize/Border/FourBoxPage_Toggle";

	private const string TG_NINE_NAME = "/GallerySize/Border/NineBoxPage_Toggle";

	private const string TG_MODELS_NAME = "/TopNavigation/Border/Models_Toggle";

	private const string TG_BUNDLES_NAME = "/TopNavigation/Border/Bundles_Toggle";

	private const string TG_PAINTS_NAME = "/TopNavigation/Border/Paints_Toggle";

	private const string TG_STICKERS_NAME = "/TopNavigation/Border/Stickers_Toggle";

	private const string COMMON_LABEL_NAME = "/Label";

	private const string GUI_PRODUCT_NAME_ONE = "/Models/scroller_ProductsOne";

	private const string GUI_PRODUCT_NAME_TWO = "/Models/scroller_ProductsTwo";

	private const string GUI_PRODUCT_NAME_THREE = "/Models/scroller_ProductsThree";

	private const string NEWS_LABEL_NAME = "/News/Label";

	private const string BT_RESTORE_IAPS = "/RestoreIAP";

	private const string CONNECTING = "/ConnectingStore";

	private const string RESTORING = "/RestoringTransactions";

	private const string MODELS = "/Models";

	/// <summary>
	/// Raised by the layout toggle actions with the new m_ItemsPerPage; OnCountChanged is
	/// subscribed in OnInitialize.
	/// </summary>
	public event Action<int> CountChanged;

	/// <summary>
	/// Raised by the type toggle actions; OnProductChanged is subscribed in OnInitialize.
	/// </summary>
	public event Action<E_ProductType> ProductChanged;

	/// <summary>
	/// Indices at or past the end of m_FilterCategories get "All", and renderers of any other type
	/// are left untouched.
	/// </summary>
	void IGuiListDataProvider.UpdateRenderer(int index, GuiBehaviour renderer)
	{
		GuiProductCategoryRendererBase guiProductCategoryRendererBase = renderer as GuiProductCategoryRendererBase;
		if (guiProductCategoryRendererBase == null)
		{
			return;
		}
		guiProductCategoryRendererBase.data = ((index < m_FilterCategories.Count) ? m_FilterCategories[index] : "All");
	}

	int IGuiListDataProvider.ItemsCount
	{
		get
		{
			return m_FilterCategories.Count;
		}
	}

	/// <summary>
	/// Picks a type by running its toggle action, so the toggles and the event stay in step. Any
	/// type without its own case, JinBi for example, falls back to Models.
	/// </summary>
	public void SetProductCategory(E_ProductType pcategory)
	{
		switch (pcategory)
		{
		case E_ProductType.Model:
			ToggleModelsAction();
			break;
		case E_ProductType.Bargain:
			ToggleBundlesAction();
			break;
		case E_ProductType.Paint:
			TogglePaintsAction();
			break;
		case E_ProductType.Sticker:
			ToggleStickersAction();
			break;
		default:
			ToggleModelsAction();
			break;
		}
	}

	/// <summary>
	/// Maps 1, 2 and 3 to the three layouts. Any other value, such as 0 or an out-of-range saved
	/// setting, falls back to the layout for 2.
	/// </summary>
	public void SetProductCount(int count)
	{
		switch (count)
		{
		case 1:
			ToggleOneAction();
			break;
		case 2:
			ToggleFourAction();
			break;
		case 3:
			ToggleNineAction();
			break;
		default:
			ToggleFourAction();
			break;
		}
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();
		m_ScrollerProductsOne = GetChild<GuiScroller>(GUI_PRODUCT_NAME_ONE);
		m_ScrollerProductsTwo = GetChild<GuiScroller>(GUI_PRODUCT_NAME_TWO);
		m_ScrollerProductsThree = GetChild<GuiScroller>(GUI_PRODUCT_NAME_THREE);
		// The middle scroller starts visible to match the default m_ItemsPerPage of 2, and OnOpen
		// later applies the real setting through SetProductCount.
		m_ScrollerProductsOne.IsVisible = false;
		m_ScrollerProductsTwo.IsVisible = true;
		m_ScrollerProductsThree.IsVisible = false;
		m_ProductsActive = m_ScrollerProductsTwo.GetComponent<GuiProductItemBase>();
		m_ProductsActive.OnInitialize();
		m_ItemCatScroller = GetChild<GuiScroller>(SCROLLER_NAME);
		m_ItemCatScroller.DataProvider = this;
		m_ItemCatScroller.ItemChanged += OnItemChanged;
		// -1 means no sub-category is selected; OnItemChanged maps it to "All".
		m_ItemCatScroller.Selection = -1;
		m_Models = GetChild<GuiGroup>(MODELS);
		m_ToggleOneBox = GetChild<GuiToggle>(TG_ONE_NAME);
		m_ToggleFourBox = GetChild<GuiToggle>(TG_FOUR_NAME);
		m_ToggleNineBox = GetChild<GuiToggle>(TG_NINE_NAME);
		m_ToggleOneBox.Released = delegate
		{
			ToggleOneAction();
		};
		m_ToggleFourBox.Released = delegate
		{
			ToggleFourAction();
		};
		m_ToggleNineBox.Released = delegate
		{
			ToggleNineAction();
		};
		m_ToggleBundles = GetChild<GuiToggle>(TG_BUNDLES_NAME);
		m_TogglePaints = GetChild<GuiToggle>(TG_PAINTS_NAME);
		m_ToggleModels = GetChild<GuiToggle>(TG_MODELS_NAME);
		m_ToggleStickers = GetChild<GuiToggle>(TG_STICKERS_NAME);
		// The bundles toggle and its label may be absent. Unity's bool conversion is false for a
		// missing object, so every use of either is guarded; the other toggles are used unguarded.
		if (m_ToggleBundles)
		{
			m_ToggleBundles.Released = delegate
			{
				ToggleBundlesAction();
			};
		}
		m_TogglePaints.Released = delegate
		{
			TogglePaintsAction();
		};
		m_ToggleModels.Released = delegate
		{
			ToggleModelsAction();
		};
		m_ToggleStickers.Released = delegate
		{
			ToggleStickersAction();
		};
		m_ButtonRestoreIAPs = GetChild<GuiButton>(BT_RESTORE_IAPS);
		m_ButtonRestoreIAPs.Released = delegate
		{
			ShouldRestoreIAPs();
		};
		m_ButtonRestoreIAPs.IsVisible = false;
		m_LabelBundles = GetChild<GuiText>(TG_BUNDLES_NAME + COMMON_LABEL_NAME);
		m_LabelPaints = GetChild<GuiText>(TG_PAINTS_NAME + COMMON_LABEL_NAME);
		m_LabelModels = GetChild<GuiText>(TG_MODELS_NAME + COMMON_LABEL_NAME);
		m_LabelStickers = GetChild<GuiText>(TG_STICKERS_NAME + COMMON_LABEL_NAME);
		m_NewBundles = GetChild<GuiText>(TG_BUNDLES_NAME + NEWS_LABEL_NAME);
		m_NewPaints = GetChild<GuiText>(TG_PAINTS_NAME + NEWS_LABEL_NAME);
		m_NewModels = GetChild<GuiText>(TG_MODELS_NAME + NEWS_LABEL_NAME);
		m_NewStickers = GetChild<GuiText>(TG_STICKERS_NAME + NEWS_LABEL_NAME);
		if (m_LabelBundles)
		{
			m_LabelBundles.TextID = 4021;
		}
		m_LabelPaints.TextID = 4022;
		m_LabelModels.TextID = 4020;
		m_LabelStickers.TextID = 4023;
		m_Connecting = GetChild<GuiImage>(CONNECTING);
		m_Restoring = GetChild<GuiImage>(RESTORING);
		// These subscriptions are what route toggle presses to the handlers, so a toggle action
		// has no effect on content before this point.
		ProductChanged += OnProductChanged;
		CountChanged += OnCountChanged;
		m_FilterCategories = new List<string>(1);
		m_lastMainCategory = E_ProductType.Model;
	}

	protected override void OnVisible()
	{
		// ShowContent runs on every show, resetting the overlays so the product area is visible.
		base.OnVisible();
		ShowContent();
	}

	protected override void OnDeinitialize()
	{
		// Reverses what OnInitialize set up. m_ProductsActive becomes null, which makes a later
		// RepaintPage rebuild the view through SetProductCount.
		if (m_ProductsActive != null)
		{
			m_ProductsActive.OnDeinitialize();
			m_ProductsActive = null;
		}
		ProductChanged -= OnProductChanged;
		CountChanged -= OnCountChanged;
		m_ItemCatScroller.DataProvider = null;
		m_ItemCatScroller.ItemChanged -= OnItemChanged;
		base.OnDeinitialize();
	}

	protected override void OnActivated()
	{
		base.OnActivated();
	}

	protected override void OnDeactivated()
	{
		// Halts any scroll motion on the visible product scroller before the menu deactivates.
		StopScrollers();
		base.OnDeactivated();
	}

	protected override bool OnEscape()
	{
		return false;
	}

	protected override void OnOpen()
	{
		base.OnOpen();
		// Category is applied before count. RepaintPage first refilters the current view, then
		// OnCountChanged rebuilds the view for the saved layout and filters it again.
		SetProductCategory(m_lastMainCategory);
		SetProductCount(m_ItemsPerPage);
		m_ItemCatScroller.ScrollPosition = 0f;
		m_ItemCatScroller.Selection = -1;
		// These subscriptions pair with the removals in OnClosed; opening twice without closing
		// would add the handlers twice.
		DlcManager.ProductDownloadEnd += HandleDownloadEnd;
		DlcManager.ProductDownloadStart += HandleDownloadStart;
		SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance.ProductIndexChanged += OnPiChanged;
	}

	protected override void OnClosed()
	{
		DlcManager.ProductDownloadEnd -= HandleDownloadEnd;
		DlcManager.ProductDownloadStart -= HandleDownloadStart;
		// The loader and BoxArtLoader may already be destroyed, for example during shutdown, so
		// both are checked before use.
		if (SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance != null)
		{
			SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance.ProductIndexChanged -= OnPiChanged;
		}
		if (m_ProductsActive != null)
		{
			m_ProductsActive.DestroyPages();
		}
		if (SingletonMonoBehaviourPersistent<BoxArtLoader>.Instance != null)
		{
			SingletonMonoBehaviourPersistent<BoxArtLoader>.Instance.ClearFailed();
		}
		Hub.Instance.OpenHub();
		base.OnClosed();
	}

	protected override void OnUpdate()
	{
	}

	/// <summary>
	/// The ProductChanged handler: an event of Action&lt;E_ProductType&gt; binds no method with an optional parameter.
	/// </summary>
	private void OnProductChanged(E_ProductType cat)
	{
		OnProductChanged(cat, true);
	}

	/// <summary>
	/// Only Model has sub-categories. The category scroller is rebuilt and the page is always
	/// repainted with "All", even when scrollToSTart is false and the scroller selection is kept.
	/// </summary>
	protected virtual void OnProductChanged(E_ProductType cat, bool scrollToSTart = true)
	{
		cat1 = cat;
		if (cat == E_ProductType.Model)
		{
			m_FilterCategories = SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance.GetAvailableItemsCategories(cat, m_OnlyPurchased);
		}
		else
		{
			m_FilterCategories = new List<string>(1);
		}
		m_ItemCatScroller.Invalidate();
		if (scrollToSTart)
		{
			m_ItemCatScroller.ScrollPosition = 0f;
			m_ItemCatScroller.Selection = -1;
		}
		RepaintPage("All", cat, scrollToSTart);
	}

	/// <summary>
	/// Swaps the visible scroller and the active product view. For count 3, the third scroller is
	/// shown, its component is initialized with itemsPerPage 3, filtered back to the start, then
	/// redrawn. For a count outside 1–3, visibility stays unchanged and the previous component is
	/// reinitialized.
	/// </summary>
	protected virtual void OnCountChanged(int count)
	{
		if (m_ProductsActive != null)
		{
			m_ProductsActive.OnDeinitialize();
		}
		if (count == 1)
		{
			m_ScrollerProductsOne.IsVisible = true;
			m_ScrollerProductsTwo.IsVisible = false;
			m_ScrollerProductsThree.IsVisible = false;
			m_ProductsActive = m_ScrollerProductsOne.GetComponent<GuiProductItemBase>();
		}
		else if (count == 2)
		{
			m_ScrollerProductsOne.IsVisible = false;
			m_ScrollerProductsTwo.IsVisible = true;
			m_ScrollerProductsThree.IsVisible = false;
			m_ProductsActive = m_ScrollerProductsTwo.GetComponent<GuiProductItemBase>();
		}
		else if (count == 3)
		{
			m_ScrollerProductsOne.IsVisible = false;
			m_ScrollerProductsTwo.IsVisible = false;
			m_ScrollerProductsThree.IsVisible = true;
			m_ProductsActive = m_ScrollerProductsThree.GetComponent<GuiProductItemBase>();
		}
		m_ProductsActive.OnInitialize();
		m_ProductsActive.itemsPerPage = count;
		m_ProductsActive.FilterItems(true);
		InvalidateScrollers();
	}

	/// <summary>
	/// A finished download is redrawn at once, while a started one waits two frames in
	/// _InvalidateContent.
	/// </summary>
	protected virtual void HandleDownloadEnd(ProductDlc obj)
	{
		InvalidateScrollers();
	}

	protected virtual void HandleDownloadStart(ProductDlc obj)
	{
		StartCoroutine(_InvalidateContent());
	}

	protected virtual void ShowContent()
	{
		m_Models.IsVisible = true;
		m_Connecting.IsVisible = false;
		m_Restoring.IsVisible = false;
	}

	/// <summary>
	/// The loader filter is applied first and the active view then refilters from the loader's
	/// result. With no active view, SetProductCount recreates one, and its OnCountChanged does the
	/// filtering.
	/// </summary>
	protected void RepaintPage(string icat, E_ProductType pcat, bool scrollToStart = true)
	{
		SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance.FilterItems(icat, pcat, m_OnlyPurchased);
		m_lastMainCategory = pcat;
		if (m_ProductsActive != null)
		{
			m_ProductsActive.FilterItems(scrollToStart);
			InvalidateScrollers();
		}
		else
		{
			SetProductCount(m_ItemsPerPage);
		}
	}

	/// <summary>
	/// Every enum value is seeded with 0, so the increment below never misses a key. Counts for
	/// types with no badge, such as JinBi, are computed but not shown. For example, 150 new paints
	/// display "99+", and 0 hides the badge's parent.
	/// </summary>
	protected void UpdateCategoryBadges(bool shop)
	{
		Dictionary<E_ProductType, int> dictionary = new Dictionary<E_ProductType, int>();
		E_ProductType[] array = (E_ProductType[])Enum.GetValues(typeof(E_ProductType));
		foreach (E_ProductType key in array)
		{
			dictionary[key] = 0;
		}
		if (SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance.productDlcs != null)
		{
			List<ProductDlc> productDlcs = SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance.productDlcs;
			for (int j = 0; j < productDlcs.Count; j++)
			{
				if (productDlcs[j].IsNew(false))
				{
					dictionary[productDlcs[j].ProductInfo.ProductType]++;
				}
			}
		}
		foreach (KeyValuePair<E_ProductType, int> item in dictionary)
		{
			GuiText guiText = null;
			switch (item.Key)
			{
			case E_ProductType.Model:
				guiText = m_NewModels;
				break;
			case E_ProductType.Bargain:
				guiText = m_NewBundles;
				break;
			case E_ProductType.Paint:
				guiText = m_NewPaints;
				break;
			case E_ProductType.Sticker:
				guiText = m_NewStickers;
				break;
			}
			if (guiText != null)
			{
				guiText.Text = ((item.Value <= MAX_NEWS_BADGE_COUNT) ? string.Format("{0}", item.Value) : string.Format("{0}+", MAX_NEWS_BADGE_COUNT));
				guiText.Parent.IsVisible = item.Value > 0;
			}
		}
	}

	/// <summary>
	/// Clears the new flag on every product using the given shop flag, then persists the statuses.
	/// It returns early if the loader or its product list is missing.
	/// </summary>
	protected void ClearNewsBadges(bool shop)
	{
		if (!(SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance != null) || SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance.productDlcs == null)
		{
			return;
		}
		List<ProductDlc> productDlcs = SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance.productDlcs;
		for (int i = 0; i < productDlcs.Count; i++)
		{
			productDlcs[i].ClearNew(shop);
		}
		GameSave.SaveNewStatuses(SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance.productDlcs);
	}

	/// <summary>
	/// Subclasses forward to the bool overload with their own shop flag. InvalidateScrollers calls
	/// it after every redraw.
	/// </summary>
	protected abstract void UpdateCategoryBadges();

	/// <summary>
	/// Only the visible scroller holds content, so hidden ones are skipped. Ending with a badge
	/// refresh means every redraw path also updates the badges.
	/// </summary>
	protected void InvalidateScrollers()
	{
		if (m_ScrollerProductsOne.IsVisible)
		{
			m_ScrollerProductsOne.Invalidate();
		}
		if (m_ScrollerProductsTwo.IsVisible)
		{
			m_ScrollerProductsTwo.Invalidate();
		}
		if (m_ScrollerProductsThree.IsVisible)
		{
			m_ScrollerProductsThree.Invalidate();
		}
		UpdateCategoryBadges();
	}

	protected void StopScrollers()
	{
		if (m_ScrollerProductsOne.IsVisible)
		{
			m_ScrollerProductsOne.StopScrolling();
		}
		if (m_ScrollerProductsTwo.IsVisible)
		{
			m_ScrollerProductsTwo.StopScrolling();
		}
		if (m_ScrollerProductsThree.IsVisible)
		{
			m_ScrollerProductsThree.StopScrolling();
		}
	}

	private void OnItemChanged(GuiWidget widget, int prevValue, int currValue)
	{
		// The selection index is mapped back to a name, with -1 or any out-of-range index becoming
		// "All". The product type comes from the loader's currentMainCategory.
		string icat = (currValue >= 0 && currValue < m_FilterCategories.Count) ? m_FilterCategories[currValue] : "All";
		RepaintPage(icat, SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance.currentMainCategory);
	}

	/// <summary>
	/// The three layout actions share one pattern: set the toggles, store the selector value, then
	/// raise CountChanged with it.
	/// </summary>
	private void ToggleOneAction()
	{
		ToggleProductCount(true, false, false);
		m_ItemsPerPage = 1;
		if (this.CountChanged != null)
		{
			this.CountChanged(m_ItemsPerPage);
		}
	}

	private void ToggleFourAction()
	{
		ToggleProductCount(false, true, false);
		m_ItemsPerPage = 2;
		if (this.CountChanged != null)
		{
			this.CountChanged(m_ItemsPerPage);
		}
	}

	private void ToggleNineAction()
	{
		ToggleProductCount(false, false, true);
		m_ItemsPerPage = 3;
		if (this.CountChanged != null)
		{
			this.CountChanged(m_ItemsPerPage);
		}
	}

	/// <summary>
	/// The four type actions share one pattern: set the toggles, then raise ProductChanged with the
	/// matching type.
	/// </summary>
	private void ToggleBundlesAction()
	{
		ToggleProductType(true, false, false, false);
		E_ProductType pcat = E_ProductType.Bargain;
		if (this.ProductChanged != null)
		{
			this.ProductChanged(pcat);
		}
	}

	private void ToggleModelsAction()
	{
		ToggleProductType(false, false, true, false);
		E_ProductType pcat = E_ProductType.Model;
		if (this.ProductChanged != null)
		{
			this.ProductChanged(pcat);
		}
	}

	private void TogglePaintsAction()
	{
		ToggleProductType(false, true, false, false);
		E_ProductType pcat = E_ProductType.Paint;
		if (this.ProductChanged != null)
		{
			this.ProductChanged(pcat);
		}
	}

	private void ToggleStickersAction()
	{
		ToggleProductType(false, false, false, true);
		E_ProductType pcat = E_ProductType.Sticker;
		if (this.ProductChanged != null)
		{
			this.ProductChanged(pcat);
		}
	}

	/// <summary>
	/// Parameter order is bundles, paints, models, stickers. The selected toggle is disabled so it
	/// cannot be pressed again, and the rest are enabled.
	/// </summary>
	private void ToggleProductType(bool t1, bool t2, bool t3, bool t4)
	{
		if (m_ToggleBundles)
		{
			m_ToggleBundles.Value = t1;
		}
		m_TogglePaints.Value = t2;
		m_ToggleModels.Value = t3;
		m_ToggleStickers.Value = t4;
		if (m_ToggleBundles)
		{
			m_ToggleBundles.IsEnabled = !t1;
		}
		m_TogglePaints.IsEnabled = !t2;
		m_ToggleModels.IsEnabled = !t3;
		m_ToggleStickers.IsEnabled = !t4;
	}

	/// <summary>
	/// Parameter order is one, four, nine. As with types, the selected layout toggle is disabled.
	/// </summary>
	private void ToggleProductCount(bool t1, bool t2, bool t3)
	{
		m_ToggleOneBox.Value = t1;
		m_ToggleFourBox.Value = t2;
		m_ToggleNineBox.Value = t3;
		m_ToggleOneBox.IsEnabled = !t1;
		m_ToggleFourBox.IsEnabled = !t2;
		m_ToggleNineBox.IsEnabled = !t3;
	}

	/// <summary>
	/// Waits two frames before redrawing the visible scrollers.
	/// </summary>
	private IEnumerator _InvalidateContent()
	{
		yield return null;
		yield return null;
		InvalidateScrollers();
	}

	/// <summary>
	/// On regaining focus it waits one frame and then rebuilds through OnShopInit; losing focus
	/// does nothing.
	/// </summary>
	private IEnumerator OnApplicationFocus(bool focus)
	{
		if (!focus)
		{
			yield break;
		}
		yield return null;
		OnShopInit();
	}

	private void ShouldRestoreIAPs()
	{
		_restore();
	}

	/// <summary>
	/// Resolved from native code linked into the player executable itself.
	/// </summary>
	[DllImport("__Internal")]
	private static extern void _restore();

	/// <summary>
	/// Repaints from the loader's current sub-category and main category, then shows content. The
	/// last call redraws again after ShowContent.
	/// </summary>
	private void OnShopInit()
	{
		RepaintPage(SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance.currentCategory, SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance.currentMainCategory);
		ShowContent();
		InvalidateScrollers();
	}

	/// <summary>
	/// Any product index change rebuilds the page through OnShopInit.
	/// </summary>
	private void OnPiChanged()
	{
		OnShopInit();
	}

	private void Start()
	{
		gmpb = this;
	}

	/// <summary>
	/// Repaints the cat1 type with "All" and scrolls to the start.
	/// </summary>
	public void taozhuang()
	{
		RepaintPage("All", cat1);
	}
}
