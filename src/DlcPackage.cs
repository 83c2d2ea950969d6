using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// One downloadable package (a product, its box art or a sky dome) at a URL of the game's server,
/// kept in a cache folder per version, or a model's package that the free models' download
/// (impormodel) put in a file of its own. The engine stand-in has no bundle file format: a package
/// that holds an image is a bundle of that one texture; a downloaded model's file is a bundle; any
/// other package is stored and counts as cached but holds no assets.
/// </summary>
public sealed class DlcPackage
{
	private readonly string m_Url;
	private readonly int m_Version;
	private readonly GameObject m_Parent;
	private AssetBundle m_AssetBundle;
	private string m_DownloadedFile;
	private string m_DoneKey;

	/// <summary>
	/// Raised when a download ends: with the loaded asset (or null) on success, with failed set
	/// otherwise.
	/// </summary>
	public event Action<GameObject, UnityEngine.Object, string, bool> AssetLoaded;

	public DlcPackage(string url, int version, GameObject parent)
	{
		m_Url = url;
		m_Version = version;
		m_Parent = parent;
		cachedVersion = -1;
		downloadError = E_Error.None;
	}

	/// <summary>
	/// The version whose copy the cache holds, -1 for none.
	/// </summary>
	public int cachedVersion
	{
		get; set;
	}

	/// <summary>
	/// The file that the free models' download (impormodel) writes the package to; it counts once that
	/// download has set the key doneKey to 1.
	/// </summary>
	public void SetDownloadedFile(string file, string doneKey)
	{
		m_DownloadedFile = file;
		m_DoneKey = doneKey;
	}

	private string downloadedFile
	{
		get { return m_DownloadedFile != null && PlayerPrefs.GetInt(m_DoneKey) == 1 && File.Exists(m_DownloadedFile) ? m_DownloadedFile : null; }
	}

	public bool isCached
	{
		get { return (cachedVersion == m_Version && File.Exists(GetCachePath())) || downloadedFile != null; }
	}

	public bool isReady
	{
		get { return m_AssetBundle != null; }
	}

	public bool isLoadInProgress
	{
		get; private set;
	}

	public float progress
	{
		get; private set;
	}

	public E_Error downloadError
	{
		get; private set;
	}

	/// <summary>
	/// The loaded bundle; asking before a download kept it loaded throws.
	/// </summary>
	public AssetBundle assetBundle
	{
		get
		{
			if (m_AssetBundle == null)
			{
				throw new InvalidOperationException("Package not loaded: " + m_Url);
			}
			return m_AssetBundle;
		}
	}

	public void Release(bool unloadAll)
	{
		if (m_AssetBundle != null)
		{
			m_AssetBundle.Unload(unloadAll);
			m_AssetBundle = null;
		}
	}

	/// <summary>
	/// Takes the package from the cache or downloads it (storing it when useCache), loads the
	/// asset assetName of type assetType (an instance of it when instantiate) and raises
	/// AssetLoaded. The bundle stays loaded only when keepBundle.
	/// </summary>
	public IEnumerator _DownloadAssetBundle(bool forceDownload = false, string assetName = null, bool instantiate = false, bool useCache = true, Type assetType = null, bool keepBundle = false)
	{
		if (isLoadInProgress)
		{
			yield break;
		}

		isLoadInProgress = true;
		progress = 0.0f;
		downloadError = E_Error.None;

		byte[] bytes = null;
		string file = downloadedFile;
		if (file != null)
		{
			m_AssetBundle = AssetBundle.CreateFromFile(file);
		}
		else if (useCache && !forceDownload && isCached)
		{
			bytes = File.ReadAllBytes(GetCachePath());
		}
		else if (string.IsNullOrEmpty(m_Url))
		{
			downloadError = E_Error.HostNotResovled;
		}
		else
		{
			WWW www = new WWW(m_Url);
			while (!www.isDone)
			{
				progress = www.progress;
				yield return null;
			}

			if (string.IsNullOrEmpty(www.error))
			{
				bytes = www.bytes;
			}
			else
			{
				downloadError = www.error.Contains("404") ? E_Error.FileNotFound404 : E_Error.HostNotResovled;
			}
			www.Dispose();

			if (bytes != null && useCache)
			{
				string path = GetCachePath();
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllBytes(path, bytes);
				cachedVersion = m_Version;
			}
		}

		progress = 1.0f;
		isLoadInProgress = false;

		if (bytes == null && m_AssetBundle == null)
		{
			OnAssetLoaded(null, true);
			yield break;
		}

		if (m_AssetBundle == null)
		{
			m_AssetBundle = new AssetBundle();
			Texture2D texture = new Texture2D(2, 2);
			if (texture.LoadImage(bytes))
			{
				m_AssetBundle.AddAsset(assetName ?? string.Empty, texture);
			}
		}

		UnityEngine.Object asset = string.IsNullOrEmpty(assetName) ? null : m_AssetBundle.LoadAsset(assetName);
		if (asset != null && assetType != null && !assetType.IsInstanceOfType(asset))
		{
			asset = null;
		}
		if (asset != null && instantiate)
		{
			asset = UnityEngine.Object.Instantiate(asset);
		}

		if (!keepBundle)
		{
			Release(false);
		}

		OnAssetLoaded(asset, false);
	}

	private void OnAssetLoaded(UnityEngine.Object asset, bool failed)
	{
		if (AssetLoaded != null)
		{
			AssetLoaded(m_Parent, asset, m_Url, failed);
		}
	}

	private string GetCachePath()
	{
		return Path.Combine(Application.temporaryCachePath, "DLC", string.Format("{0}_{1}", CryptoUtils.CalcSHA1Hash(m_Url ?? string.Empty), m_Version));
	}
}
