using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// A product of the index together with its downloadable package and its "new" badges.
/// ProductIndexLoader makes one per product.
/// </summary>
public sealed class ProductDlc : ProductBase
{
	/// <summary>
	/// Where the product still shows as new; kept per product by GameSave.
	/// </summary>
	[Flags]
	public enum E_NewStatus
	{
		None			= 0,
		NewInCollection	= 0x01,
		NewInShop		= 0x02,
	}

	private ProductInfo m_ProductInfo;

	public override ProductInfo ProductInfo
	{
		get { return m_ProductInfo; }
	}

	public string packageName
	{
		get { return m_ProductInfo.PackageName; }
	}

	public E_NewStatus NewStatus
	{
		get; set;
	}

	public DlcPackage dlcPackage
	{
		get; private set;
	}

	/// <summary>
	/// The model built from the package once it is loaded.
	/// </summary>
	public Model model
	{
		get; private set;
	}

	/// <summary>
	/// Waiting in the download queue.
	/// </summary>
	public bool pending
	{
		get; set;
	}

	public void Init(ProductInfo info, int dlcVersion)
	{
		m_ProductInfo = info;
		dlcPackage = new DlcPackage(DLC.GetProductUrl(dlcVersion, info), info.Version, gameObject);
		dlcPackage.AssetLoaded += OnAssetLoaded;
		// The free models' download (impormodel) writes the package to persistentDataPath/PackageName.unity3d and
		// sets PackageName + "1" when done.
		dlcPackage.SetDownloadedFile(Path.Combine(Application.persistentDataPath, info.PackageName + ".unity3d"), info.PackageName + "1");
	}

	public bool IsNew()
	{
		return NewStatus != E_NewStatus.None;
	}

	public bool IsNew(bool shop)
	{
		return (NewStatus & GetFlag(shop)) != 0;
	}

	public void SetNew(bool shop)
	{
		NewStatus |= GetFlag(shop);
	}

	public void ClearNew(bool shop)
	{
		NewStatus &= ~GetFlag(shop);
	}

	/// <summary>
	/// Downloads the package into the cache and, when loadModel, builds the model from it.
	/// </summary>
	public Coroutine Download(bool loadModel = true, bool useCache = true)
	{
		return StartCoroutine(Download_Coroutine(loadModel, useCache));
	}

	private IEnumerator Download_Coroutine(bool loadModel, bool useCache)
	{
		yield return StartCoroutine(dlcPackage._DownloadAssetBundle(assetName: loadModel ? m_ProductInfo.MainAssetName : null, instantiate: loadModel, useCache: useCache, assetType: typeof(GameObject)));

		if (dlcPackage.isCached)
		{
			GameSave.SetProductCachedVersion(m_ProductInfo.ProductId, dlcPackage.cachedVersion);
		}
	}

	private void OnAssetLoaded(GameObject parent, UnityEngine.Object asset, string url, bool failed)
	{
		GameObject instance = asset as GameObject;
		if (instance != null)
		{
			model = instance.GetComponent<Model>();
		}
	}

	private static E_NewStatus GetFlag(bool shop)
	{
		return shop ? E_NewStatus.NewInShop : E_NewStatus.NewInCollection;
	}
}
