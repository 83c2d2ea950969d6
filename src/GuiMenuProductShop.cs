/*
 * Shop variant of the product menu that lists all products, because m_OnlyPurchased is false, and
 * keeps its layout in GameSave.ItemsPerPageShop. Before the base product change handling runs, it
 * shows the background that matches the type. It adds an offline overlay whose retry button shows
 * the connecting image and starts ProductIndexLoader.Download as a coroutine; ShowContent also
 * hides that overlay. Badge counts and news clearing use shop flag true.
 */
using System.Collections;
using UnityEngine;

public sealed class GuiMenuProductShop : GuiMenuProductBase
{
	private const string BUNDLES_BG = "/BgBundles";

	private const string MODELS_BG = "/BgModels";

	private const string PAINTS_BG = "/BgPaints";

	private const string STICKERS_BG = "/BgStickers";

	private const string JINBI_BG = "/BgJinBi";

	private const string OFFLINE = "/Offline";

	private const string RETRY = "/Offline/RetryButton";

	private GuiImage m_BundlesBg;

	private GuiImage m_ModelsBg;

	private GuiImage m_PaintsBg;

	private GuiImage m_StickersBg;

	private GuiImage m_JinBiBg;

	private GuiImage m_Offline;

	private GuiButton m_Retry;

	/// <summary>
	/// Records whether the active page was fully loaded at deactivation; it is reset to false on
	/// activation.
	/// </summary>
	private bool m_OnQuitFullyLoadedFlag;

	/// <summary>
	/// Holds Time.timeSinceLevelLoad at initialization and at each open, so it is a start
	/// timestamp, not a duration.
	/// </summary>
	private float m_TimeSpentInShop;

	public GuiMenuProductShop()
	{
	}

	protected override void OnInitialize()
	{
		// The shop values are set before base.OnInitialize so the base setup and the later OnOpen
		// see them.
		m_OnlyPurchased = false;
		m_BundlesBg = GetChild<GuiImage>(BUNDLES_BG);
		m_ModelsBg = GetChild<GuiImage>(MODELS_BG);
		m_PaintsBg = GetChild<GuiImage>(PAINTS_BG);
		m_StickersBg = GetChild<GuiImage>(STICKERS_BG);
		m_JinBiBg = GetChild<GuiImage>(JINBI_BG);
		m_Offline = GetChild<GuiImage>(OFFLINE);
		m_Retry = GetChild<GuiButton>(RETRY);
		m_Retry.Released += RetryConnection;
		m_TimeSpentInShop = Time.timeSinceLevelLoad;
		m_ItemsPerPage = GameSave.ItemsPerPageShop;
		base.OnInitialize();
	}

	protected override void OnVisible()
	{
		base.OnVisible();
		Hub.Instance.OpenShop();
	}

	protected override void OnHidden()
	{
		base.OnHidden();
	}

	protected override void OnDeactivated()
	{
		// Read before base deactivation stops the scrollers.
		m_OnQuitFullyLoadedFlag = m_ProductsActive.PageFullyLoaded();
		base.OnDeactivated();
	}

	protected override void OnActivated()
	{
		base.OnActivated();
		m_OnQuitFullyLoadedFlag = false;
		UpdateCategoryBadges(true);
	}

	protected override void OnOpen()
	{
		base.OnOpen();
		GameSave.ShopBubbleShown = true;
		m_TimeSpentInShop = Time.timeSinceLevelLoad;
	}

	protected override void OnClosed()
	{
		ClearNewsBadges(true);
		base.OnClosed();
	}

	protected override void OnProductChanged(E_ProductType cat, bool scrollToSTart = true)
	{
		// Known types show exactly one background. Any other type leaves the backgrounds as they
		// were.
		if (cat == E_ProductType.Model)
		{
			m_BundlesBg.IsVisible = false;
			m_ModelsBg.IsVisible = true;
			m_PaintsBg.IsVisible = false;
			m_StickersBg.IsVisible = false;
			m_JinBiBg.IsVisible = false;
		}
		else if (cat == E_ProductType.Bargain)
		{
			m_BundlesBg.IsVisible = true;
			m_ModelsBg.IsVisible = false;
			m_PaintsBg.IsVisible = false;
			m_StickersBg.IsVisible = false;
			m_JinBiBg.IsVisible = false;
		}
		else if (cat == E_ProductType.Sticker)
		{
			m_BundlesBg.IsVisible = false;
			m_ModelsBg.IsVisible = false;
			m_PaintsBg.IsVisible = false;
			m_StickersBg.IsVisible = true;
			m_JinBiBg.IsVisible = false;
		}
		else if (cat == E_ProductType.Paint)
		{
			m_BundlesBg.IsVisible = false;
			m_ModelsBg.IsVisible = false;
			m_PaintsBg.IsVisible = true;
			m_StickersBg.IsVisible = false;
			m_JinBiBg.IsVisible = false;
		}
		else if (cat == E_ProductType.JinBi)
		{
			m_BundlesBg.IsVisible = false;
			m_ModelsBg.IsVisible = false;
			m_PaintsBg.IsVisible = false;
			m_StickersBg.IsVisible = false;
			m_JinBiBg.IsVisible = true;
		}
		base.OnProductChanged(cat, scrollToSTart);
	}

	protected override void OnCountChanged(int count)
	{
		base.OnCountChanged(count);
		GameSave.ItemsPerPageShop = m_ItemsPerPage;
	}

	protected override void UpdateCategoryBadges()
	{
		UpdateCategoryBadges(true);
	}

	protected override void ShowContent()
	{
		m_Models.IsVisible = true;
		m_Offline.IsVisible = false;
		m_Connecting.IsVisible = false;
		m_Restoring.IsVisible = false;
	}

	/// <summary>
	/// Hides both the products and the offline overlay and shows the connecting image; ShowContent
	/// is what restores the product area.
	/// </summary>
	private void RetryConnection(GuiButton b)
	{
		m_Models.IsVisible = false;
		m_Offline.IsVisible = false;
		m_Connecting.IsVisible = true;
		StartCoroutine(_RetryConnection());
	}

	private IEnumerator _RetryConnection()
	{
		// Yields whatever Download returns, so this coroutine runs for as long as Unity waits on
		// that value.
		yield return SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance.Download();
	}
}
