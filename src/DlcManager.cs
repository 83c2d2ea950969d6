/*
 * Queues DLC packages for products found in the product index and downloads them one at a time,
 * driven from Update. DownloadProduct(string) resolves a product, or each item of a bargain
 * bundle, to ProductDlc entries and appends new ones to the active list. Update walks that list by
 * m_Index, and PrepareDownload starts a coroutine for each entry that is neither finished nor
 * failed. The static start and end events set and clear m_DownloadCoroRunning and advance m_Index,
 * so only one download runs at a time. Reloading the product index cancels everything and resets
 * the queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Wrapper class over DLC loading operations. Encapsulates enough code
/// to enable clients to download DLC packages.
/// </summary>
public sealed class DlcManager : SingletonMonoBehaviourPersistent<DlcManager>
{
  #region Constants

  /// <summary>
  /// Upper bound for the Unity cache size: 4L &lt;&lt; 30 is 4 GiB (4,294,967,296 bytes).
  /// </summary>
  private const long MAX_CACHE_SIZE = 4L << 30;

  #endregion

  #region Fields

  /// <summary>
  /// Every package queued since the last cancel, in request order; entries are removed only by
  /// CancelAllDownloading, so finished ones stay here and are skipped by index.
  /// </summary>
  private List<ProductDlc> m_activeDownloads;
  private List<ProductDlc> m_failedDownloads;
  private List<ProductDlc> m_finishedDownloads;

  /// <summary>
  /// Position in m_activeDownloads that Update hands to PrepareDownload next; advanced by
  /// HandleDownloadEnd or when a finished or failed entry is skipped.
  /// </summary>
  private int m_Index;
  private bool m_DownloadCoroRunning;

  /// <summary>
  /// Set by the space check in DownloadProduct(string); while false, Update starts nothing until a
  /// later request or a cancel sets it again.
  /// </summary>
  private bool m_SpaceAvailable;
  /// <summary>
  /// Raised when a package is appended, so that once m_Index passes the end Update restarts the
  /// scan from 0 to reach items added behind it.
  /// </summary>
  private bool m_NewItems;
  /// <summary>
  /// True while Update is scanning the queue, when failed and finished entries are skipped; after a
  /// pass with nothing new it turns false, and a later PrepareDownload of a failed package retries
  /// it directly.
  /// </summary>
  private bool m_AutoDownload;

  #endregion

  #region Events

  /// <summary>
  /// Raised around each coroutine download; the handlers subscribed in BaseAwake set the running
  /// flag and advance m_Index.
  /// </summary>
  public static event Action<ProductDlc> ProductDownloadStart;
  public static event Action<ProductDlc> ProductDownloadEnd;

  #endregion

  #region Properties

  public bool HasDownloads
  {
    // Also counts finished and failed entries, since the list is cleared only on cancel.
    get { return m_activeDownloads.Count > 0; }
  }

  public bool HasActiveDownloads
  {
    get { return AnyDownloadInProgress(); }
  }

  public int DownloadsCount
  {
    get { return m_activeDownloads.Count; }
  }

  #endregion

  #region Protected Methods

  protected override void BaseAwake()
  {
    m_activeDownloads = new List<ProductDlc>();
    m_failedDownloads = new List<ProductDlc>();
    m_finishedDownloads = new List<ProductDlc>();

    m_Index = 0;
    m_DownloadCoroRunning = false;

    m_SpaceAvailable = true;
    m_NewItems = false;
    m_AutoDownload = true;

    ProductDownloadStart += HandleDownloadStart;
    ProductDownloadEnd += HandleDownloadEnd;

    ProductIndexLoader.Instance.ProductIndexLoaded += OnPilLoaded;
  }

  protected override void BaseDestroy()
  {
    if (ProductIndexLoader.Instance != null)
      ProductIndexLoader.Instance.ProductIndexLoaded -= OnPilLoaded;
    CancelAllDownloading();

    ProductDownloadStart -= HandleDownloadStart;
    ProductDownloadEnd -= HandleDownloadEnd;
  }

  #endregion

  #region Unity

  /// <summary>
  /// Does one step per frame when not blocked: the entry at m_Index is passed to PrepareDownload,
  /// which starts or skips it. Example: queue [A,B]; C is added while B runs, so after B m_Index is
  /// 2 and m_NewItems is set; the scan restarts at 0, skips finished A and B, and starts C.
  /// </summary>
  private void Update()
  {
    if (!HasDownloads)
      return;

    if (!m_SpaceAvailable)
      return;

    if (m_DownloadCoroRunning)
      return;

    if (m_Index < m_activeDownloads.Count)
      PrepareDownload(m_activeDownloads[m_Index]);
    else
      if (m_NewItems)
      {
        m_NewItems = false;
        m_Index = 0;
        m_AutoDownload = true;
      }
      else
        m_AutoDownload = false;
  }

  #endregion

  #region Methods

  /// <summary>
  /// Get the download queue.
  /// </summary>
  /// <returns>Returns the download queue if there are pending downloads,
  /// otherwise returns null.</returns>
  public ProductDlc[] GetDownloadQueue()
  {
    return HasDownloads ? m_activeDownloads.ToArray() : null;
  }

  /// <summary>
  /// Download a DLC package.
  /// </summary>
  /// <param name="productId">Product id from the product index file.</param>
  public void DownloadProduct(string productId)
  {
    if (string.IsNullOrEmpty(productId))
      return;

    CollectDlcs(productId);

    // Re-evaluated after each request; the check also shows the free-space dialog either way.
    m_SpaceAvailable = RequiredSpaceAvailable();
  }

  #endregion

  /// <summary>
  /// Resizes the Unity cache to free disk plus what the cache already occupies, capped at
  /// MAX_CACHE_SIZE, then returns the cache's free space minus the uncompressed size of packages
  /// currently loading. Example: 1 GiB free disk plus 0.5 GiB cached gives a 1.5 GiB limit.
  /// </summary>
  public long GetCacheFreeSpace()
  {
    long freeSpace = NativeUtils.GetFreeDiskspace();
    freeSpace += Caching.spaceOccupied;
    Caching.maximumAvailableDiskSpace = (freeSpace <= MAX_CACHE_SIZE ? freeSpace : MAX_CACHE_SIZE);
    long reqSpace = Caching.spaceFree;

    if (!HasDownloads)
      return reqSpace;

    for (int i = 0; i < m_activeDownloads.Count; i++)
      if (m_activeDownloads[i].dlcPackage.isLoadInProgress)
        reqSpace -= m_activeDownloads[i].ProductInfo.PackageSize.Uncompressed;

    return reqSpace;
  }

  #region Private Methods

  /// <summary>
  /// A reloaded product index drops the whole queue, whichever source it came from.
  /// </summary>
  private void OnPilLoaded(bool fromNet)
  {
    CancelAllDownloading();
  }

  /// <summary>
  /// Stops this manager's coroutines and each queued package's own coroutines before clearing the
  /// lists, then restores the flags BaseAwake sets, so Update starts over with an empty queue.
  /// </summary>
  private void CancelAllDownloading()
  {
    StopAllCoroutines();

    for (int i = 0; i < m_activeDownloads.Count; i++)
      if (m_activeDownloads[i] != null)
      {
        m_activeDownloads[i].StopAllCoroutines();
        m_activeDownloads[i].pending = false;
      }

    m_activeDownloads.Clear();
    m_failedDownloads.Clear();
    m_finishedDownloads.Clear();

    m_Index = 0;
    m_DownloadCoroRunning = false;

    m_NewItems = false;
    m_SpaceAvailable = true;
    m_AutoDownload = true;
  }

  /// <summary>
  /// Collect all product dlc packages.
  /// </summary>
  /// <param name="productId">Product id.</param>
  private void CollectDlcs(string productId)
  {
    // Only the first product with a matching id is used, and an unknown id queues nothing; a
    // bargain with an item list queues each item's package instead of its own.
    ProductInfo pi = ProductIndexLoader.Instance.productInfo.Find(delegate (ProductInfo itempi)
    {
      return itempi.ProductId.Equals(productId);
    });
    if (pi != null)
    {
      BargainInfo bi = pi as BargainInfo;
      if (bi != null && bi.BargainItemInfo != null)
      {
        for (int j = 0; j < bi.BargainItemInfo.Count; j++)
          PrepareDownload(bi.BargainItemInfo[j].PackageName);
      }
      else
        PrepareDownload(pi.PackageName);
    }
  }

  /// <summary>
  /// Download a product dlc package.
  /// </summary>
  /// <param name="dlc">Product dlc.</param>
  /// <returns></returns>
  private IEnumerator DownloadProduct(ProductDlc dlc)
  {
    // Success means the bundle is cached or ready after the download and one extra frame; its new
    // flag is then cleared and saved, and it moves from failed to finished. On failure the error
    // is shown and it stays in the failed list for a later retry. ProductDownloadEnd fires in both
    // cases, advancing m_Index.
    if (dlc != null)
    {
      dlc.pending = false;
      ProductDownloadStart(dlc);
      yield return dlc.Download(false, true);
      yield return null;
      if (!dlc.dlcPackage.isCached && !dlc.dlcPackage.isReady)
      {
        GuiFrontendTelrotro.ShowError(dlc.dlcPackage.downloadError);
        if (!m_failedDownloads.Contains(dlc))
          m_failedDownloads.Add(dlc);
      }
      else
      {
        dlc.ClearNew(true);
        dlc.SetNew(false);
        GameSave.SaveNewStatuses(ProductIndexLoader.Instance.productDlcs);
        if (!m_finishedDownloads.Contains(dlc))
          m_finishedDownloads.Add(dlc);
        if (m_failedDownloads.Contains(dlc))
          m_failedDownloads.Remove(dlc);
      }
      ProductDownloadEnd(dlc);
    }
  }

  /// <summary>
  /// Validates whether required space is available on the device for caching.
  /// </summary>
  /// <returns>True if space available, otherwise false.</returns>
  private bool RequiredSpaceAvailable()
  {
    // Sums the uncompressed sizes of queued packages neither loading nor cached (loading ones are
    // already subtracted in GetCacheFreeSpace) and compares them with free cache space. It passes
    // only with more than 1 MiB to spare: needing 100 MiB with 100.5 MiB free gives -0.5 MiB,
    // which fails and reports a shortfall of 0.
    long minSpace = 0L;
    ProductDlc[] pkgs = m_activeDownloads.ToArray();
    if (pkgs == null)
      return true;

    for (int i = 0; i < pkgs.Length; i++)
    {
      ProductDlc pkg = pkgs[i];
      if (!pkg.dlcPackage.isLoadInProgress && !pkg.dlcPackage.isCached)
        minSpace += pkg.ProductInfo.PackageSize.Uncompressed;
    }

    minSpace -= GetCacheFreeSpace();

    if (minSpace < -1L * (1 << 20))
    {
      GuiFrontendTelrotro.ShowFreeSpaceError(-1L, false);
      return true;
    }
    else
    {
      GuiFrontendTelrotro.ShowFreeSpaceError((minSpace >= 0) ? minSpace : 0L, true);
      return false;
    }
  }

  private void HandleDownloadStart(ProductDlc pkg)
  {
    m_DownloadCoroRunning = true;
  }

  private void HandleDownloadEnd(ProductDlc pkg)
  {
    m_Index++;
    m_DownloadCoroRunning = false;
  }

  /// <summary>
  /// Unlike HasDownloads, counts only entries still pending or loading.
  /// </summary>
  private bool AnyDownloadInProgress()
  {
    if (!HasDownloads) return false;
    bool result = false;
    for (int i = 0; i < m_activeDownloads.Count; i++)
      if (m_activeDownloads[i].pending || m_activeDownloads[i].dlcPackage.isLoadInProgress)
      {
        result = true;
        break;
      }
    return result;
  }

  private void PrepareDownload(string packageName)
  {
    PrepareDownload(ProductIndexLoader.Instance.productDlcs.Find(delegate (ProductDlc dlc) 
    {
      return dlc.packageName.Equals(packageName);
    }));
  }

  /// <summary>
  /// A failed package is skipped during an automatic pass and retried otherwise. An unseen one is
  /// marked pending and appended, and Update starts it later. A queued one starts if it has not
  /// finished, and is skipped during an automatic pass if it has. Nothing starts while another
  /// download runs.
  /// </summary>
  private void PrepareDownload(ProductDlc pkg)
  {
    if (pkg == null)
      return;

    if (m_failedDownloads.Contains(pkg))
    {
      if (!m_DownloadCoroRunning)
      {
        if (m_AutoDownload)
          m_Index++;
        else
          StartCoroutine(DownloadProduct(pkg));
      }
      return;
    }

    if (!m_activeDownloads.Contains(pkg))
    {
      pkg.pending = true;
      m_activeDownloads.Add(pkg);
      m_NewItems = true;
    }
    else
      if (!m_DownloadCoroRunning)
    {
      if (!m_finishedDownloads.Contains(pkg))
        StartCoroutine(DownloadProduct(pkg));
      else
        if (m_AutoDownload)
          m_Index++;
    }
  }

  #endregion
}
