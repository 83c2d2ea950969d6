using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The shop's data source: the product index as GameSave keeps it, refreshed from the game's
/// server (DLC), with one ProductDlc per product and the queries the shop screens ask.
/// </summary>
public sealed class ProductIndexLoader : SingletonMonoBehaviourPersistent<ProductIndexLoader>
{
	/// <summary>
	/// Layout of the index this build reads; the server's ProductIndexVersion names the revisions
	/// its index fits.
	/// </summary>
	private const int INDEX_REVISION = 1;

	private const string ALL_CATEGORIES = "All";

	private ProductIndex m_Index;
	private Dictionary<E_ProductType, List<ProductInfo>> m_RawItems;
	private bool m_Downloading;
	private bool m_OnlyPurchased;
	private List<ProductInfo> m_Filtered;

	public event Action<bool> ProductIndexLoaded;
	public event Action ProductIndexChanged;

	public List<ProductInfo> productInfo
	{
		get; private set;
	}

	public List<ProductDlc> productDlcs
	{
		get; private set;
	}

	public int dlcVersion
	{
		get { return GameSave.dlcVersion; }
	}

	/// <summary>
	/// Set once the first Download has ended, with or without the server.
	/// </summary>
	public bool isFullyLoaded
	{
		get; private set;
	}

	public string currentCategory
	{
		get; private set;
	}

	public E_ProductType currentMainCategory
	{
		get; private set;
	}

	protected override void BaseAwake()
	{
		JsonHelpers.Register();

		m_Index = new ProductIndex();
		m_RawItems = new Dictionary<E_ProductType, List<ProductInfo>>();
		m_Filtered = new List<ProductInfo>();
		productInfo = new List<ProductInfo>();
		productDlcs = new List<ProductDlc>();
		currentCategory = ALL_CATEGORIES;
		currentMainCategory = E_ProductType.None;
	}

	/// <summary>
	/// Loads the index kept on the device, then asks the server for a newer one. A call made while
	/// a download runs waits for that one.
	/// </summary>
	public Coroutine Download()
	{
		return StartCoroutine(Download_Coroutine());
	}

	private IEnumerator Download_Coroutine()
	{
		if (m_Downloading)
		{
			while (m_Downloading)
			{
				yield return null;
			}
			yield break;
		}

		m_Downloading = true;

		if (!isFullyLoaded)
		{
			GameSave.LoadProductIndex(m_Index);
		}

		bool fromNet = false;
		string versionUrl = DLC.GetProductIndexVersionUrl();
		if (!string.IsNullOrEmpty(versionUrl))
		{
			WWW www = new WWW(versionUrl);
			while (!www.isDone)
			{
				yield return null;
			}

			ProductIndexVersion version = string.IsNullOrEmpty(www.error) ? ParseVersion(www.text) : null;
			bool compatible = version != null && version.m_CompatibleRevMin <= INDEX_REVISION && INDEX_REVISION <= version.m_CompatibleRevMax;
			if (compatible && (version.m_Version != GameSave.ProductIndexVersion || IsEmpty(m_Index)))
			{
				www = new WWW(DLC.GetProductIndexUrl(version.m_Version));
				while (!www.isDone)
				{
					yield return null;
				}

				ProductIndex index = string.IsNullOrEmpty(www.error) ? ParseIndex(www.text) : null;
				if (index != null)
				{
					m_Index = index;
					GameSave.SaveProductIndex(m_Index);
					GameSave.ProductIndexVersion = version.m_Version;
					GameSave.DLCVersion = version.m_Version;
					fromNet = true;
				}
			}
		}

		if (fromNet || !isFullyLoaded)
		{
			Rebuild();
		}

		isFullyLoaded = true;
		m_Downloading = false;

		if (ProductIndexLoaded != null)
		{
			ProductIndexLoaded(fromNet);
		}
		if (ProductIndexChanged != null)
		{
			ProductIndexChanged();
		}
	}

	public ProductInfo[] GetRawItems(E_ProductType type)
	{
		return GetTypeList(type).ToArray();
	}

	/// <summary>
	/// The item at the index among the products of its kind; null when out of range.
	/// </summary>
	public ProductInfo GetRawItem(int index, E_ProductType type)
	{
		List<ProductInfo> items = GetTypeList(type);
		return index >= 0 && index < items.Count ? items[index] : null;
	}

	/// <summary>
	/// The index of the product among the products of its kind; -1 when it is not in the index.
	/// </summary>
	public int GetRawIndex(ProductInfo info)
	{
		return info == null ? -1 : GetTypeList(info.ProductType).IndexOf(info);
	}

	/// <summary>
	/// Whether the product can be used without a download: built in, or its package cached. A
	/// bundle is in the cache when all its items are.
	/// </summary>
	public bool IsInCache(ProductInfo info)
	{
		if (info == null)
		{
			return false;
		}

		BargainInfo bargain = info as BargainInfo;
		if (bargain != null)
		{
			return GetBundleItems(bargain).TrueForAll(IsInCache);
		}

		if (TelrotroUtils.IsTutorialModel(info) || TelrotroUtils.IsBuiltInProduct(info))
		{
			return true;
		}

		ProductDlc dlc = FindDlc(info);
		return dlc != null && dlc.dlcPackage.isCached;
	}

	public bool IsInCache(int index, E_ProductType type, out bool isDownloading)
	{
		ProductInfo info = GetRawItem(index, type);
		ProductDlc dlc = FindDlc(info);
		isDownloading = dlc != null && (dlc.pending || dlc.dlcPackage.isLoadInProgress);
		return IsInCache(info);
	}

	/// <summary>
	/// Bought: a store transaction names the product, or the key that a purchase writes under its
	/// package name is set.
	/// </summary>
	public bool IsPurchased(ProductInfo info)
	{
		if (info == null)
		{
			return false;
		}

		IAP.Transaction[] transactions = GameSave.IAPs;
		for (int i = 0; transactions != null && i < transactions.Length; i++)
		{
			string[] ids = transactions[i].ProductIds;
			if (ids != null && Array.Exists(ids, id => !string.IsNullOrEmpty(id) && (id == info.ProductId || id == info.ProductIdGooglePlay || id == info.ProductIdAppleAppStore)))
			{
				return true;
			}
		}

		return PlayerPrefs.GetInt(info.PackageName) == 1;
	}

	/// <summary>
	/// Free products, except voucher products, which are free only once won as a gift.
	/// </summary>
	public bool IsFree(ProductInfo info)
	{
		return info != null && info.Free && (!info.HasVoucher || IsGift(info));
	}

	public bool IsGift(ProductInfo info)
	{
		return info != null && info.HasVoucher && SingletonMonoBehaviourPersistent<VoucherManager>.Instance.RewardOwned(info.PackageName);
	}

	public bool IsNew(ProductInfo info, bool shop)
	{
		ProductDlc dlc = FindDlc(info);
		return dlc != null && dlc.IsNew(shop);
	}

	public bool IsComingSoon(ProductInfo info)
	{
		return info != null && info.ComingSoon;
	}

	public bool IsPartOfBundle(ProductInfo info)
	{
		return info != null && m_Index.bargainInfo.Exists(bargain => bargain.BargainItemInfo != null &&
			bargain.BargainItemInfo.Exists(item => item.ItemType == info.ProductType && item.PackageName == info.PackageName));
	}

	/// <summary>
	/// Whether the player already owns (bought or free) every item of the bundle.
	/// </summary>
	public bool AllInBundlePurchased(BargainInfo bargain)
	{
		return GetBundleItems(bargain).TrueForAll(item => IsPurchased(item) || IsFree(item));
	}

	/// <summary>
	/// The offer of the game settings that runs now for the product; the default offer when none.
	/// </summary>
	public bool HasValidOffer(ProductInfo info, out ShopSettings.ProductOffer offer)
	{
		DateTime now = CloudDateTime.UtcNow;
		offer = Array.Find(GameSettings.Shop.Offers, item => info != null && item.PackageName == info.PackageName && item.IsValidAt(now));
		return !string.IsNullOrEmpty(offer.PackageName);
	}

	/// <summary>
	/// Chooses the visible products that GetFilteredItems serves: of the kind (None for any), of
	/// the category ("All" for any) and, when onlyPurchased, only those the player owns.
	/// </summary>
	public void FilterItems(string category, E_ProductType type, bool onlyPurchased)
	{
		currentCategory = string.IsNullOrEmpty(category) ? ALL_CATEGORIES : category;
		currentMainCategory = type;
		m_OnlyPurchased = onlyPurchased;

		m_Filtered = productInfo.FindAll(item => IsShown(item, type, onlyPurchased) &&
			(currentCategory == ALL_CATEGORIES || item.Category == currentCategory));
	}

	/// <summary>
	/// The filtered products of the kind; None gives all of them.
	/// </summary>
	public ProductInfo[] GetFilteredItems(E_ProductType type)
	{
		return m_Filtered.FindAll(item => type == E_ProductType.None || item.ProductType == type).ToArray();
	}

	public int GetFilteredCount(E_ProductType type)
	{
		return type == E_ProductType.None ? m_Filtered.Count : m_Filtered.FindAll(item => item.ProductType == type).Count;
	}

	/// <summary>
	/// The categories, in index order, that hold a visible product of the kind.
	/// </summary>
	public List<string> GetAvailableItemsCategories(E_ProductType type, bool onlyPurchased)
	{
		List<string> categories = new List<string>();
		for (int i = 0; i < productInfo.Count; i++)
		{
			ProductInfo item = productInfo[i];
			if (IsShown(item, type, onlyPurchased) && !string.IsNullOrEmpty(item.Category) && !categories.Contains(item.Category))
			{
				categories.Add(item.Category);
			}
		}
		return categories;
	}

	private bool IsShown(ProductInfo item, E_ProductType type, bool onlyPurchased)
	{
		return item.Visible &&
			(type == E_ProductType.None || item.ProductType == type) &&
			(!onlyPurchased || IsPurchased(item) || IsFree(item));
	}

	/// <summary>
	/// Replaces the products and their ProductDlc objects with those of the index and restores
	/// their badges and cache state.
	/// </summary>
	private void Rebuild()
	{
		for (int i = 0; i < productDlcs.Count; i++)
		{
			Destroy(productDlcs[i].gameObject);
		}

		m_RawItems.Clear();
		m_RawItems[E_ProductType.Model] = m_Index.modelInfo.ConvertAll(item => (ProductInfo)item);
		m_RawItems[E_ProductType.Bargain] = m_Index.bargainInfo.ConvertAll(item => (ProductInfo)item);
		m_RawItems[E_ProductType.Paint] = m_Index.paintInfo.ConvertAll(item => (ProductInfo)item);
		m_RawItems[E_ProductType.Sticker] = m_Index.stickerInfo.ConvertAll(item => (ProductInfo)item);

		List<ProductInfo> infos = new List<ProductInfo>();
		infos.AddRange(m_RawItems[E_ProductType.Model]);
		infos.AddRange(m_RawItems[E_ProductType.Bargain]);
		infos.AddRange(m_RawItems[E_ProductType.Paint]);
		infos.AddRange(m_RawItems[E_ProductType.Sticker]);

		List<ProductDlc> dlcs = new List<ProductDlc>(infos.Count);
		for (int i = 0; i < infos.Count; i++)
		{
			GameObject go = new GameObject(infos[i].PackageName);
			go.transform.parent = transform;
			ProductDlc dlc = go.AddComponent<ProductDlc>();
			dlc.Init(infos[i], dlcVersion);
			dlcs.Add(dlc);
		}

		GameSave.LoadProductFlagsAndCacheStatus(dlcs);

		// A built-in model's box art ships with its asset in Resources, not with the index.
		foreach (ProductInfo info in infos)
		{
			GameObject asset = TelrotroUtils.IsBuiltInProduct(info) ? Resources.Load<GameObject>(info.PackageName) : null;
			Model model = asset != null ? asset.GetComponent<Model>() : null;
			if (model != null && model.AssetBundleInfo != null)
			{
				info.BoxArt = model.AssetBundleInfo.BoxArt;
			}
		}

		productInfo = infos;
		productDlcs = dlcs;
		FilterItems(currentCategory, currentMainCategory, m_OnlyPurchased);
	}

	/// <summary>
	/// The products of one kind in index order; empty for a kind the index has none of.
	/// </summary>
	private List<ProductInfo> GetTypeList(E_ProductType type)
	{
		List<ProductInfo> items;
		return m_RawItems.TryGetValue(type, out items) ? items : new List<ProductInfo>();
	}

	private List<ProductInfo> GetBundleItems(BargainInfo bargain)
	{
		List<ProductInfo> items = new List<ProductInfo>();
		if (bargain == null || bargain.BargainItemInfo == null)
		{
			return items;
		}

		for (int i = 0; i < bargain.BargainItemInfo.Count; i++)
		{
			BargainItemInfo entry = bargain.BargainItemInfo[i];
			ProductInfo found = GetTypeList(entry.ItemType).Find(item => item.PackageName == entry.PackageName);
			if (found != null)
			{
				items.Add(found);
			}
		}
		return items;
	}

	private ProductDlc FindDlc(ProductInfo info)
	{
		return info == null ? null : productDlcs.Find(dlc => dlc.ProductInfo == info);
	}

	private static bool IsEmpty(ProductIndex index)
	{
		return index.bargainInfo.Count == 0 && index.modelInfo.Count == 0 && index.paintInfo.Count == 0 && index.stickerInfo.Count == 0;
	}

	private static ProductIndexVersion ParseVersion(string json)
	{
		try
		{
			return ProductIndexVersion.FromJson(json);
		}
		catch (JsonException e)
		{
			Debug.Log("ProductIndexVersion: " + e.Message);
			return null;
		}
	}

	private static ProductIndex ParseIndex(string json)
	{
		try
		{
			return JsonMapper.ToObject<ProductIndex>(json);
		}
		catch (JsonException e)
		{
			Debug.Log("ProductIndex: " + e.Message);
			return null;
		}
	}
}
