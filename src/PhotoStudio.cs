using System.Collections;
using UnityEngine;

/// <summary>
/// The photo studio: takes photos of the current model with the world camera and saves them in
/// the model's album, keeps the backgrounds and the studio's FOV, and tells the studio menu when
/// to hide its controls.
/// </summary>
public class PhotoStudio : MonoBehaviour
{
	public const string HIDE_GUI_INTERPOLATOR_NAME = "HideGui";
	public const string SWITCH_TO_LIVE_BCKG_INTERPOLATOR_NAME = "SwitchToLiveBackground";

	public delegate void SavedPhotoDelegate();
	public delegate void PhotoRenderTargetIsReadyDelegate(Texture texture);
	public delegate void HideGuiOnPhotoStudioDelegate(bool hide);

	/// <summary>
	/// Raised once the photo is in the album.
	/// </summary>
	public SavedPhotoDelegate SavedPhoto;
	/// <summary>
	/// Raised with the captured image as soon as the camera has rendered it.
	/// </summary>
	public PhotoRenderTargetIsReadyDelegate PhotoRenderTargetIsReady;
	public HideGuiOnPhotoStudioDelegate HideGuiOnPhotoStudio;

	[SerializeField]
	private float m_FlashDuration = 0.3f;

	private BackgroundManager m_BackgroundManager;
	private RenderTexture m_Capture;
	private string m_CountedModel;
	private int m_ModelPhotosCounter;
	private bool m_IsShown;

	public static PhotoStudio Instance
	{
		get;
		private set;
	}

	public BackgroundManager backgroundManager
	{
		get { return m_BackgroundManager; }
	}

	public ItemBackground selectedBackground
	{
		get;
		set;
	}

	/// <summary>
	/// The studio's FOV slider, kept while the album is open; 0.5 is the default FOV.
	/// </summary>
	public float fovSliderValue
	{
		get;
		set;
	}

	/// <summary>
	/// The number of photos in the current model's album.
	/// </summary>
	public int modelPhotosCounter
	{
		get
		{
			if (m_CountedModel != modelKey)
			{
				UpdatePhotosCountByModel();
			}
			return m_ModelPhotosCounter;
		}
	}

	public bool isShown
	{
		get { return m_IsShown; }
	}

	/// <summary>
	/// The album of a model is kept under its package name, or under its name when it has none.
	/// </summary>
	private static string modelKey
	{
		get
		{
			Model model = (Game.Instance != null) ? Game.Instance.Model : null;
			if (model == null)
			{
				return null;
			}
			return 0 >= model.AssetBundleInfo.PackageName.Length ? model.name : model.AssetBundleInfo.PackageName;
		}
	}

	void Awake()
	{
		Instance = this;
		m_BackgroundManager = new BackgroundManager();
		fovSliderValue = 0.5f;
	}

	void Start()
	{
		if (Game.Instance != null)
		{
			Game.Instance.ShowPhotoStudio += OnShowPhotoStudio;
		}
	}

	void OnDestroy()
	{
		if (Game.Instance != null)
		{
			Game.Instance.ShowPhotoStudio -= OnShowPhotoStudio;
		}
		if (m_Capture != null)
		{
			Destroy(m_Capture);
		}
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void UpdatePhotosCountByModel()
	{
		m_CountedModel = modelKey;
		m_ModelPhotosCounter = (m_CountedModel == null) ? 0 : PhotoMeta.Load(m_CountedModel).ItemsCount();
	}

	public void HideGui(bool hide)
	{
		if (HideGuiOnPhotoStudio != null)
		{
			HideGuiOnPhotoStudio(hide);
		}
	}

	/// <summary>
	/// Takes a photo of the model: the flash fades out over the captured image, and the photo and
	/// its thumbnail are saved in the model's album.
	/// </summary>
	public void CreatePhoto(GuiImage flash, GuiFrontend frontend)
	{
		// The studio menu switches this object off after each photo, and an inactive object runs
		// no coroutine.
		gameObject.SetActive(true);
		StartCoroutine(CreatePhoto_Coroutine(flash, frontend));
	}

	private void OnShowPhotoStudio(bool show)
	{
		m_IsShown = show;
		if (show)
		{
			UpdatePhotosCountByModel();
		}
	}

	private IEnumerator CreatePhoto_Coroutine(GuiImage flash, GuiFrontend frontend)
	{
		// The photo is taken of the finished frame.
		yield return new WaitForEndOfFrame();

		if (m_Capture != null)
		{
			Destroy(m_Capture);
		}
		int width = ItemPhoto.photoSizeX;
		int height = Mathf.RoundToInt(width / ItemPhoto.screenAspectRatio);
		m_Capture = new RenderTexture(width, height, 24, RenderTextureFormat.ARGB32);
		m_Capture.name = "PhotoStudio-capture";

		Camera worldCamera = GameCamera.Instance.WorldCamera;
		RenderTexture previousTarget = worldCamera.targetTexture;
		worldCamera.targetTexture = m_Capture;
		worldCamera.Render();
		worldCamera.targetTexture = previousTarget;

		if (PhotoRenderTargetIsReady != null)
		{
			PhotoRenderTargetIsReady(m_Capture);
		}

		if (flash != null)
		{
			flash.IsVisible = true;
			for (float time = 0f; time < m_FlashDuration; time += Time.deltaTime)
			{
				flash.FadeAlpha = 1f - time / m_FlashDuration;
				yield return null;
			}
			flash.IsVisible = false;
		}

		SavePhoto(m_Capture, frontend);

		if (SavedPhoto != null)
		{
			SavedPhoto();
		}
	}

	private void SavePhoto(RenderTexture capture, GuiFrontend frontend)
	{
		string key = modelKey;
		PhotoMeta meta = PhotoMeta.Load(key);
		PhotoMeta.ItemData item = meta.GetNewItem();

		Texture2D photo = RenderUtils.RenderTextureToTexture2D(capture, TextureFormat.RGB24);
		GameSave.SavePhoto(key, item.Guid, photo);
		Destroy(photo);
		Destroy(ItemPhoto.SaveThumbnail(key, item.Guid, capture));
		meta.Save();

		UpdatePhotosCountByModel();

		// One photo is 5 percent of twenty and 1 percent of a hundred.
		GameAchievements achievements = GameAchievements.Instance;
		if (!achievements.IsAchievementUnlocked(E_AchievementID.CreateTwentyPhotos))
		{
			achievements.ReportAchievement(E_AchievementID.CreateTwentyPhotos, achievements.GetAchievementProgress(E_AchievementID.CreateTwentyPhotos) + 5.0f, frontend, true);
		}
		if (!achievements.IsAchievementUnlocked(E_AchievementID.CreateHundredPhotos))
		{
			achievements.ReportAchievement(E_AchievementID.CreateHundredPhotos, achievements.GetAchievementProgress(E_AchievementID.CreateHundredPhotos) + 1.0f, frontend, true);
		}
	}
}
