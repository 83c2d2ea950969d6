/*
 * Downloads one asset bundle per dome listed in the gameplay settings and instantiates domes for a
 * chosen model. When settings are synchronized, OnDomesReloaded drops the current dome and
 * packages, creates a DlcPackage per dome spec, and maps each supported model name to its dome
 * names. Downloads then run one after another, each AssetLoaded callback starting the next, and
 * DownloadingFinished fires after the last. PrepareDome selects a model and instantiates its first
 * dome, SwitchDome cycles through that model's domes, and ReleaseDome must run before another
 * model is prepared.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class DomeLoader : SingletonMonoBehaviourPersistent<DomeLoader>
{
  #region Static Fields

  /// <summary>
  /// Invoked when the chain of dome downloads ends, including when there are no domes; failed
  /// downloads do not stop the chain.
  /// </summary>
  public static Action DownloadingFinished;

  #endregion

  #region Fields

  /// <summary>
  /// Parallel to GameSettings.Gameplay.Domes: index i holds the bundle for dome spec i, which
  /// HasAllDownloaded and InstantiateDome rely on.
  /// </summary>
  private DlcPackage[] m_DlcPackages;
  private int m_DownloadIndex;

  /// <summary>
  /// Non-null while a model is prepared; PrepareDome fails until ReleaseDome clears it.
  /// </summary>
  private string m_ActiveModel;
  private GameObject m_InstantiatedDome;
  /// <summary>
  /// Maps a model name to the names of domes listing it as supported, in settings order and without
  /// duplicates.
  /// </summary>
  private Dictionary<string, List<string>> m_ModelDomes;
  private List<string> m_AvailableDomes;
  private int m_DomeIndex;

  #endregion

  public void Init()
  {
    // Runs the same rebuild as GameSettings.Changed; does nothing unless settings are
    // synchronized.
    OnDomesReloaded();
  }

  /// <summary>
  /// Whether all domes supporting the package have been downloaded.
  /// </summary>
  /// <param name="pckgName">The name of the package.</param>
  public bool HasAllDownloaded(string pckgName)
  {
    if (string.IsNullOrEmpty(pckgName))
      return false;

    if (m_DlcPackages == null)
      return false;

    bool result = true;
    bool downloadRequired = false;
    // Walks the specs backward and stops at the first supporting dome not yet cached. The answer
    // is true only if at least one dome supports the package and all of them are cached; with
    // domes X cached and Y not, both supporting it, it is false.
    for (int i = GameSettings.Gameplay.Domes.Length; i > 0 && result != false; i--)
      if (Array.Exists(GameSettings.Gameplay.Domes[i - 1].SupportedModels, delegate (string item) { return string.Equals(item, pckgName); }))
      {
        downloadRequired = true;
        if (!m_DlcPackages[i - 1].isCached)
          result = false;
      }

    return downloadRequired && result;
  }

  /// <summary>
  /// Prepares the dome for loading.
  /// </summary>
  /// <returns>True if successfull, false otherwise.</returns>
  /// <param name="pckgName">Name of the package.</param>
  public bool PrepareDome(string pckgName, out GameObject skydome)
  {
    skydome = null;
    if (!string.IsNullOrEmpty(m_ActiveModel))
      return false;

    if (string.IsNullOrEmpty(pckgName))
      return false;

    if (m_ModelDomes.ContainsKey(pckgName))
    {
      // The model stays active even when instantiation returns null, so callers still need
      // ReleaseDome.
      m_ActiveModel = pckgName;
      m_AvailableDomes = m_ModelDomes[m_ActiveModel];
      m_DomeIndex = 0;
      skydome = InstantiateDome(m_AvailableDomes[m_DomeIndex]);
      return skydome != null;
    }

    return false;
  }

  public bool SwitchDome(out GameObject skydome)
  {
    skydome = null;
    if (string.IsNullOrEmpty(m_ActiveModel))
      return false;

    int prevIndex = m_DomeIndex;
    // Cycles through the model's domes: with three domes index 2 wraps to 0. With one dome the
    // index stays put and the existing instance is returned without re-instantiating.
    if ((m_DomeIndex + 1) < m_AvailableDomes.Count)
      m_DomeIndex++;
    else
      m_DomeIndex = 0;

    if (prevIndex != m_DomeIndex)
    {
      if (m_InstantiatedDome != null)
        Destroy(m_InstantiatedDome);
      skydome = InstantiateDome(m_AvailableDomes[m_DomeIndex]);
    }
    else
      skydome = m_InstantiatedDome;

    return skydome != null;
  }

  /// <summary>
  /// Releases the instantiated sky dome object.
  /// </summary>
  public void ReleaseDome()
  {
    if (string.IsNullOrEmpty(m_ActiveModel))
      return;

    if (m_InstantiatedDome != null)
    {
      Destroy(m_InstantiatedDome);
      m_InstantiatedDome = null;
    }

    m_ActiveModel = null;
    m_AvailableDomes = null;
  }

  #region Protected Methods

  protected override void BaseAwake()
  {
    m_DlcPackages = null;
    m_DownloadIndex = 0;
    m_ModelDomes = new Dictionary<string, List<string>>();
    m_AvailableDomes = null;
    m_DomeIndex = 0;
    GameSettings.Changed += OnDomesReloaded;
  }

  protected override void BaseDestroy()
  {
    GameSettings.Changed -= OnDomesReloaded;
    ReleaseDome();
    ReleaseDlcPackages();
  }

  #endregion

  #region Private Methods

  private void OnDomesReloaded()
  {
    if (GameSettings.IsSynchronized)
    {
      ReleaseDome();
      ReleaseDlcPackages();
      CreateDlcPackages();
    }
  }

  private void ReleaseDlcPackages()
  {
    if (m_DlcPackages != null)
    {
      for (int i = m_DlcPackages.Length; i > 0; i--)
      {
        int index = i - 1;
        if (m_DlcPackages[index] != null)
        {
          // Unsubscribed before release so this package can no longer call OnDomeLoaded.
          m_DlcPackages[index].AssetLoaded -= OnDomeLoaded;
          m_DlcPackages[index].Release(false);
          m_DlcPackages[index] = null;
        }
      }
      m_DlcPackages = null;
    }
    m_DownloadIndex = 0;
    // Cleared here because CreateDlcPackages rebuilds the map together with the packages.
    m_ModelDomes.Clear();
  }

  private void CreateDlcPackages()
  {
    GameplaySettings.DomeSpec[] domes = GameSettings.Gameplay.Domes;
    int dlcsNumber = domes.Length;
    int version = ProductIndexLoader.Instance.dlcVersion;

    m_DlcPackages = new DlcPackage[dlcsNumber];
    for (int i = 0; i < dlcsNumber; i++)
    {
      // The product index's DLC version is used both in the URL and as the cached version.
      string url = DLC.GetDomeUrl(version, domes[i].DomeName);
      m_DlcPackages[i] = new DlcPackage(url, version, gameObject);
      m_DlcPackages[i].AssetLoaded += OnDomeLoaded;
      m_DlcPackages[i].cachedVersion = version;
      PrepareModelData(domes[i]);
    }

    // Only the first package starts here; OnDomeLoaded starts each following one.
    if (dlcsNumber > 0)
      StartCoroutine(m_DlcPackages[m_DownloadIndex]._DownloadAssetBundle(false, null, false, true, null, true));
    else if (DownloadingFinished != null)
      DownloadingFinished();
  }

  private void OnDomeLoaded(GameObject parent, UnityEngine.Object asset, string url, bool failed)
  {
    // Advances whatever the failed flag says, so one failing dome does not block the rest.
    m_DownloadIndex++;
    if (m_DownloadIndex < m_DlcPackages.Length)
      StartCoroutine(m_DlcPackages[m_DownloadIndex]._DownloadAssetBundle(false, null, false, true, null, true));
    else if (DownloadingFinished != null)
      DownloadingFinished();
  }

  private void PrepareModelData(GameplaySettings.DomeSpec spec)
  {
    string[] models = spec.SupportedModels;
    if (models == null)
      return;

    for (int i = models.Length; i > 0; i--)
    {
      string modelName = models[i - 1];
      if (!m_ModelDomes.ContainsKey(modelName))
        m_ModelDomes.Add(modelName, new List<string>());

      ContainersUtils.AddUnique(m_ModelDomes[modelName], spec.DomeName);
    }
  }

  private GameObject InstantiateDome(string dome)
  {
    // The spec's index doubles as the package index, matching the order CreateDlcPackages built
    // them in; any exception while loading or instantiating yields null.
    int id = Array.FindIndex(GameSettings.Gameplay.Domes, delegate (GameplaySettings.DomeSpec item) { return string.Equals(dome, item.DomeName); });
    if (id < 0)
      return null;

    try
    {
      // Only the latest instance is tracked, and ReleaseDome and SwitchDome destroy it.
      m_InstantiatedDome = Instantiate(m_DlcPackages[id].assetBundle.LoadAsset(dome)) as GameObject;
      return m_InstantiatedDome;
    }
    catch (Exception)
    {
      return null;
    }
  }

  #endregion
}
