/*
 * Drives the photo share popup. OnVisible fills the caption, message and thumbnail from the photo
 * selected in PhotoEditor. It also adds or removes the contest option to match the current contest
 * state. The share list uses this class as its data provider: each button is bound to an option,
 * and pressing it encodes the photo as PNG or JPEG and dispatches it through MFImageSharing.
 * MFImageSharing is opened in OnInitialize and closed in OnDeinitialize. A static upload flag,
 * reset by a static callback, keeps the Facebook button disabled while a post is in flight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using SharedObjects;

public class GuiViewPopupShare : GuiView, IGuiListDataProvider
{
	/// <summary>
	/// Product, effect and border names captured in OnVisible for the currently shown photo.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	private struct AnalyticsInfo
	{
		public string productId;
		public string effectName;
		public string borderName;
	}
	
	/// <summary>
	/// Member names double as lookup strings: "Icon_" plus the name finds a button's icon child,
	/// and the name is passed to MFImageSharing as the target app, so renaming a member changes
	/// both lookups.
	/// </summary>
	private enum E_ShareOption
	{
		Facebook = 0,
		Instagram,
		Twitter,
		GooglePlus,
		Tumblr,
		Pinterest,
		SystemDialog,
		PhotoGallery,
		Contest,
		Share,
	}

	/// <summary>
	/// imageQuality defaults to int.MaxValue, which ButtonShare treats as "encode as PNG"; any
	/// other value is the JPEG quality.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	private struct ShareOptionInfo
	{
		public E_ShareOption option;
		public int textID;
		public int imageQuality;

		public ShareOptionInfo(E_ShareOption option, int textID, int imageQuality = int.MaxValue)
		{
			this.option = option;
			this.textID = textID;
			this.imageQuality = imageQuality;
		}
	};

	private GuiText m_Caption;
	private GuiImage m_ImageThumbnail;
	private GuiTextInput m_TextInputMessage;
	private GuiList m_ShareButtonGuiList;
	private Rect m_ImageThumbnailRect;
	private List<ShareOptionInfo> availableShareOptions;
	private string m_ModelName;
	private string m_HashTag;

	private AnalyticsInfo m_AnalyticsInfo;

	/// <summary>
	/// Static so the upload state outlives this popup instance and can be cleared by the static
	/// OnFBPostResult.
	/// </summary>
	private static bool m_UploadingToFB = false;
	private static AnalyticsInfo m_AnalyticsInfoUploading;

	/// <summary>
	/// The layout rect is read only once, so repeated showings start from the original size rather
	/// than a previously narrowed one.
	/// </summary>
	private bool m_ImageThumbnailRectDirty = true;
	
	/// <summary>
	/// Renderers that are not GuiButtons, or indexes past the option count, are left untouched.
	/// </summary>
	void IGuiListDataProvider.UpdateRenderer(int index, GuiBehaviour renderer)
	{
		GuiButton guiButton = renderer as GuiButton;
		if (guiButton != null && index < availableShareOptions.Count)
		{
			ShareOptionInfo soi = availableShareOptions[index];

			// soi is a struct copy taken per call, so each button's handler keeps its own option
			// even when the list is rebound later.
			guiButton.Released = delegate(GuiButton button)
			{
				ButtonShare(button, soi.option);
			};

			guiButton.TextID = soi.textID;

			string shareButtonImageName = "Icon_" + soi.option.ToString();
			GuiImage guiImage = guiButton.GetChild<GuiImage>(shareButtonImageName);
			if (guiImage != null)
			{
				guiImage.IsVisible = true;
			}

			// While a Facebook upload runs, the button shows text 1066 and is disabled; it is
			// re-enabled on the next rebind once the flag clears.
			if (soi.option == E_ShareOption.Facebook)
			{
				if (m_UploadingToFB)
				{
					guiButton.TextID = 1066;
					guiButton.IsEnabled = false;
				}
				else
				{
					guiButton.IsEnabled = true;
				}
			}
		}
	}

	int IGuiListDataProvider.ItemsCount
	{
		get
		{
			return availableShareOptions.Count;
		}
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();

		m_Caption = GetChild<GuiText>("CaptionLabel");
		m_ImageThumbnail = GetChild<GuiImage>("ImageThumbnail");
		m_TextInputMessage = GetChild<GuiTextInput>("ShareTextInput");
		m_ShareButtonGuiList = GetChild<GuiList>("ShareButtonList");
		m_ShareButtonGuiList.DataProvider = this;
		m_ShareButtonGuiList.IsFocusable = false;

		// Paired with MFImageSharing.Close in OnDeinitialize.
		MFImageSharing.Init();
		GetAvailableShareOptions();
	}
	

	protected override void OnDeinitialize()
	{
		MFImageSharing.Close();
		
		base.OnDeinitialize();
	}

	protected override void OnVisible()
	{
		base.OnVisible();
		
		string modelName = PhotoEditor.Instance.selectedItemPhoto.modelName;
		ModelInfo modelInfo = GetModelInfo(modelName);
		if (modelInfo != null)
		{
			m_ModelName = TextDatabase.Localize[modelInfo.DisplayNameId];
			m_HashTag = AddHashSymbol(modelInfo.HashTag);
			m_AnalyticsInfo.productId = modelInfo.ProductId;
		}
		else
		{
			m_ModelName = modelName;
			m_HashTag = null;
			m_AnalyticsInfo.productId = modelName;
		}
		
		m_Caption.Text = string.Format(TextDatabase.Localize[1067], m_ModelName);
		m_TextInputMessage.Text = AddHashtags(string.Format(TextDatabase.Localize[1068], m_ModelName), false);
		m_ImageThumbnail.Material = PhotoEditor.Instance.selectedItemPhoto.materialRender;

		// Caches the layout rect the first time only; see m_ImageThumbnailRectDirty.
		if (m_ImageThumbnailRectDirty)
		{
			m_ImageThumbnailRectDirty = false;
			m_ImageThumbnailRect = m_ImageThumbnail.GuiTransform.LocalPosition;
		}
		Rect imageThumbnailRect = m_ImageThumbnailRect;
		float thumbnailAspectRatio = (float) PhotoEditor.Instance.selectedItemPhoto.textureFull.width / (float) PhotoEditor.Instance.selectedItemPhoto.textureFull.height;
		// Photos narrower than 3:2 get a thumbnail width of height × aspect, centred in the
		// original slot. Example: a 300×200 slot and a 4:3 photo give aspect 1.333, width 266.7,
		// and x shifted by 16.7.
		if (1.5f > thumbnailAspectRatio)
		{
			float sizeX = imageThumbnailRect.width;
			imageThumbnailRect.width = imageThumbnailRect.height * thumbnailAspectRatio;
			imageThumbnailRect.x += (sizeX - imageThumbnailRect.width) * 0.5f;
		}
		m_ImageThumbnail.GuiTransform.LocalPosition = imageThumbnailRect;

		int effectId = PhotoEditor.Instance.selectedItemPhoto.effectIdDesire;
		m_AnalyticsInfo.effectName = PhotoEditor.Instance.photoEffectManager.FindPhotoEffect(effectId).photoEffect.name;

		int borderId = PhotoEditor.Instance.selectedItemPhoto.borderIdDesire;
		m_AnalyticsInfo.borderName = PhotoEditor.Instance.photoEffectManager.FindPhotoBorder(borderId).photoBorder.name;

		// The contest option is appended with JPEG quality 90 only if absent, and removed when no
		// contest is active, so it never appears twice.
		int contestIndex = availableShareOptions.FindIndex(item => item.option == E_ShareOption.Contest);
		if (Contest.Instance.IsActiveNow)
		{
			if (contestIndex < 0)
			{
				availableShareOptions.Insert(availableShareOptions.Count, new ShareOptionInfo(E_ShareOption.Contest, 1085, 90));
			}
		}
		else
		{
			if (contestIndex >= 0)
			{
				availableShareOptions.RemoveAt(contestIndex);
			}
		}
	}

	/// <summary>
	/// Tries the fully loaded product index first, then the current game's model (without comparing
	/// packageName), then the tutorial model when its package name matches. Otherwise it returns
	/// null.
	/// </summary>
	private static ModelInfo GetModelInfo(string packageName)
	{
		if (SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance.isFullyLoaded)
		{
			return SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance.productInfo.Find(
				mi => mi.PackageName == packageName) as ModelInfo;
		}
		else if (Game.Instance != null && Game.Instance.Model != null)
		{
			return Game.Instance.Model.AssetBundleInfo;
		}
		else if (PersistentInfo.Instance.tutorialModelInfo != null && PersistentInfo.Instance.tutorialModelInfo.PackageName == packageName)
		{
			return PersistentInfo.Instance.tutorialModelInfo;
		}

		return null;
	}

	private void GetAvailableShareOptions()
	{
		// Only these two options are built here; Contest is added later by OnVisible.
		availableShareOptions = new List<ShareOptionInfo>
		{
			new ShareOptionInfo(E_ShareOption.PhotoGallery, 1061),
			new ShareOptionInfo(E_ShareOption.SystemDialog, 2103),
		};
	}

	private void ButtonShare(GuiButton button, E_ShareOption shareOption)
	{
		// Facebook gets the message exactly as typed; every other option gets the hashtags
		// appended if missing.
		string message = (shareOption == E_ShareOption.Facebook) ? m_TextInputMessage.Text : AddHashtags(m_TextInputMessage.Text);
		int imageQuality = availableShareOptions.Find(soi => soi.option == shareOption).imageQuality;

		// Options left at the default int.MaxValue quality are encoded as PNG.
		bool saveAsPNG = (imageQuality == int.MaxValue);
	
		float textureAspectRatio = (float) PhotoEditor.Instance.selectedItemPhoto.textureFull.width / (float) PhotoEditor.Instance.selectedItemPhoto.textureFull.height;
		float renderAspectRatio = (float) PhotoEditor.Instance.selectedItemPhoto.textureRender.width / (float) PhotoEditor.Instance.selectedItemPhoto.textureRender.height;

		RenderTexture photoTexture = PhotoEditor.Instance.selectedItemPhoto.textureRender;
		// Instagram gets a square texture, height by height, rendered afresh. Other options
		// re-render at full size only when the full and render aspect ratios differ by more than
		// 0.05. Example: 1600×1200 (1.333) against 1024×1024 (1.0) differ by 0.333, so the photo
		// is re-rendered.
		if (shareOption == E_ShareOption.Instagram)
		{
			photoTexture = RenderTexture.GetTemporary(PhotoEditor.Instance.selectedItemPhoto.textureFull.height, PhotoEditor.Instance.selectedItemPhoto.textureFull.height, 0, RenderTextureFormat.ARGB32);
			PhotoEditor.Instance.RenderPhoto(true, PhotoEditor.Instance.selectedItemPhoto, PhotoEditor.Instance.selectedPhotoEffect, PhotoEditor.Instance.selectedPhotoBorder, photoTexture);
		}
		else if (0.05f < Mathf.Abs(textureAspectRatio - renderAspectRatio))
		{
			photoTexture = RenderTexture.GetTemporary(PhotoEditor.Instance.selectedItemPhoto.textureFull.width, PhotoEditor.Instance.selectedItemPhoto.textureFull.height, 0, RenderTextureFormat.ARGB32);
			PhotoEditor.Instance.RenderPhoto(true, PhotoEditor.Instance.selectedItemPhoto, PhotoEditor.Instance.selectedPhotoEffect, PhotoEditor.Instance.selectedPhotoBorder, photoTexture);
		}

		byte[] image = (saveAsPNG) ? photoTexture.RenderTextureToPngImage() : photoTexture.RenderTextureToJpegImage(imageQuality);
		string photoToSharePath = Application.persistentDataPath + "/Monzo_photo" + ((saveAsPNG) ? ".png" : ".jpg");

		// Only a temporary texture created above is released; the photo's own render texture is
		// left as is.
		if (photoTexture != PhotoEditor.Instance.selectedItemPhoto.textureRender)
		{
			RenderTexture.ReleaseTemporary(photoTexture);
			photoTexture = null;
		}

		ButtonShare_Android(shareOption, message, image, photoToSharePath);

		// Forces a full garbage collection once the encoded image and temporary texture are out of
		// use here.
		GC.Collect();
	}

	/// <summary>
	/// The containment checks ignore case. Example: with m_HashTag "#tag", the message "Look #Tag"
	/// is left without a second tag. Passing false appends both tags unconditionally, as OnVisible
	/// does for freshly built text.
	/// </summary>
	private string AddHashtags(string message, bool checkIfContains = true)
	{
		if (!string.IsNullOrEmpty(m_HashTag) && (!checkIfContains || !message.ToLower().Contains(m_HashTag.ToLower())))
		{
			message += " " + m_HashTag;
		}

		if (!checkIfContains || !message.ToLower().Contains("#模型世界"))
		{
			message += " #模型世界";
		}

		return message;
	}

	/// <summary>
	/// Prefixes '#' when missing, so "tank" becomes "#tank". Null, empty or already prefixed values
	/// are returned unchanged.
	/// </summary>
	private static string AddHashSymbol(string hashTag)
	{
		if (!string.IsNullOrEmpty(hashTag) && hashTag[0] != '#')
		{
			return '#' + hashTag;
		}
		else
		{
			return hashTag;
		}
	}

	/// <summary>
	/// Any write exception is swallowed and reported as false, and callers then skip sharing.
	/// </summary>
	private static bool WriteImage(string path, byte[] bytes)
	{
		try
		{
			File.WriteAllBytes(path, bytes);
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}
	

	
	private bool IsShareAppAvailable(E_ShareOption app)
	{
		return IsShareAppInstalledAndroid(app);
	}
	
	private void SaveImageToPhotoAlbumSucceeded()
	{
		GuiViewPopupToast popupInfo = Frontend.GetView<GuiViewPopupToast>();
		if (!popupInfo.FastIsNull())
		{
			popupInfo.ShowToast(1070);
		}
	}

	private void SaveImageToPhotoAlbumFailed(string error)
	{
		GuiViewPopupToast popupInfo = Frontend.GetView<GuiViewPopupToast>();
		if (!popupInfo.FastIsNull())
		{
			popupInfo.ShowToast(string.Format(TextDatabase.Localize[1071], error));
		}
	}
	
	private void ButtonShare_Android(E_ShareOption shareOption, string message, byte[] image, string photoToSharePath)
	{
		switch (shareOption)
		{
			case E_ShareOption.PhotoGallery:
			{
				try
				{
					// Saved under a timestamped name to the external pictures folder and passed to
					// the media scanner. The bytes are PNG here because the gallery option keeps
					// the default quality.
					string path = MFImageSharing.GetExternalStoragePicturesFilepath(@"Monzo", m_ModelName + " " + DateTime.Now.ToString(@"yyyy_MM_dd_HH_mm_ss_ff") + @".png");
					System.IO.File.WriteAllBytes(path, image);
					MFImageSharing.InvokeMediaScanner(path);
					SaveImageToPhotoAlbumSucceeded();
				}
				catch (System.Exception e)
				{
					SaveImageToPhotoAlbumFailed(e.Message);
				}
				break;
			}
			case E_ShareOption.Facebook:
			{
				break;
			}
			case E_ShareOption.Instagram:
			case E_ShareOption.Twitter:
			case E_ShareOption.GooglePlus:
			case E_ShareOption.Tumblr:
			case E_ShareOption.Pinterest:
			case E_ShareOption.SystemDialog:
			{
				// The image is written to the app's persistent path first; the share intent is
				// only launched if that write succeeded.
				if (WriteImage(photoToSharePath, image))
				{
					string messageHashed = "#模型世界 " + m_ModelName;
					ShareDialogAndroidPlugin(message, messageHashed, TextDatabase.Localize[1069], photoToSharePath, shareOption);
				}
				break;
			}
			case E_ShareOption.Contest:
			{
				if (WriteImage(photoToSharePath, image))
				{
					// Sends the photo by email to the contest address from GameSettings.
					MFImageSharing.NativeIntentEmail(GameSettings.Generic.EmailContest, m_ModelName, message, photoToSharePath, TextDatabase.Localize[1092]);
				}
				break;
			}
		}
	}
	
	private void ShareDialogAndroidPlugin(string text, string subject, string chooserText, string pathToImage, E_ShareOption option)
	{
		// SystemDialog opens the generic chooser; the other options pass their enum name as the
		// specific target app.
		if (option == E_ShareOption.PhotoGallery)
		{
			return;
		}

		if (option == E_ShareOption.SystemDialog)
		{
			MFImageSharing.NativeIntentWithoutUsedApps(pathToImage, text, subject, chooserText);
		}
		else
		{
			MFImageSharing.NativeIntentSpecificApp(option.ToString(), pathToImage, text, subject, chooserText);
		}
	}

	private bool IsShareAppInstalledAndroid(E_ShareOption app)
	{
		// PhotoGallery and SystemDialog always report false. Other options are queried by enum
		// name for the image/jpeg type.
		if (app == E_ShareOption.PhotoGallery || app == E_ShareOption.SystemDialog)
		{
			return false;
		}
		return MFImageSharing.IsShareTargetAvailable(app.ToString(), @"image/jpeg");
	}
	
	/// <summary>
	/// Logs in with publish_actions first when posting isn't yet allowed, and stops if it still
	/// isn't allowed after login. The upload flag is set and the list invalidated before posting,
	/// so the Facebook button redraws disabled. The outcome arrives in OnFBPostResult.
	/// </summary>
	private IEnumerator PostImageFB_Coroutine(string text, byte[] image, string target)
	{
		if (!CanPostToFB())
		{
			yield return StartCoroutine(LoginFB_Coroutine("publish_actions"));
			if (!CanPostToFB())
			{
				yield break;
			}
		}

		m_UploadingToFB = true;
		// Snapshot of the current photo's analytics info, kept for the duration of the upload.
		m_AnalyticsInfoUploading = m_AnalyticsInfo;
		m_ShareButtonGuiList.Invalidate();
		yield return FacebookPlugin.Instance.PostImage(text, image, target, OnFBPostResult);
	}

	private IEnumerator LoginFB_Coroutine(string scopes = null)
	{
		// Input is blocked while the plugin initialises and logs in, and restored afterwards
		// whatever the outcome.
		InputManager.Enabled = false;
		yield return FacebookPlugin.Instance.Init(null);
		yield return FacebookPlugin.Instance.Login(scopes, null);
		InputManager.Enabled = true;
		
		if (!FacebookPlugin.Instance.IsLoggedIn)
		{
			GuiViewPopupToast toast = Frontend.GetView<GuiViewPopupToast>();
			// A user cancel shows toast 1091; any other failure shows the plugin state and last
			// error.
			if (FacebookPlugin.Instance.PluginState == SocialPlugin.State.USER_CANCELED)
			{
				if (!toast.FastIsNull())
				{
					toast.ShowToast(1091);
				}
			}
			else
			{
				if (!toast.FastIsNull())
				{
					toast.ShowToast(string.Format(TextDatabase.Localize[1074], FacebookPlugin.Instance.PluginState, FacebookPlugin.Instance.LastError));
				}
			}
			yield break;
		}
	}

	private static bool CanPostToFB()
	{
		const bool hasPermission = true;
		// Posting requires both an active login and the publish_actions permission.
		return FacebookPlugin.Instance.IsLoggedIn && FacebookPlugin.Instance.HasPermission("publish_actions") == hasPermission;
	}

	private static void OnFBPostResult(SocialPlugin.State state, string error)
	{
		// Static, so it looks up the screens through GuiFrontendTelrotro instead of using an
		// instance.
		GuiViewPopupToast toast = GuiFrontendTelrotro.GetScreen<GuiViewPopupToast>();
		if (state != SocialPlugin.State.SUCCESS)
		{
			if (!toast.FastIsNull())
			{
				toast.ShowToast(string.Format(TextDatabase.Localize[1072], state, error));
			}
		}
		else
		{
			if (!toast.FastIsNull())
			{
				toast.ShowToast(1073);
			}
		}
		
		// Clears the static upload state whatever the result.
		m_UploadingToFB = false;
		m_AnalyticsInfoUploading.productId = null;
		m_AnalyticsInfoUploading.effectName = null;
		m_AnalyticsInfoUploading.borderName = null;

		// Rebinding the popup's list, if it is still open, re-enables the Facebook button.
		GuiViewPopupShare sharePopup = GuiFrontendTelrotro.GetScreen<GuiViewPopupShare>();
		if (!sharePopup.FastIsNull())
		{
			sharePopup.GetChild<GuiList>().Invalidate();
		}
	}
}
