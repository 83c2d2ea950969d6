/*
 * Shows the current model's saved jobs in a fixed list of five slots, and lets the user switch to
 * a job, create one by duplicating or clearing the model, or delete one. On open it reads the
 * current index and job count from GameSave and renders the main camera into a capture texture,
 * which stands as the live thumbnail of the current job; the other jobs load their stored PNG
 * thumbnails. The list asks UpdateRenderer for each slot, and a click runs ChangeJob_Coroutine,
 * which fades, saves the outgoing job, reloads or resets the model and rebuilds thumbnails. Manage
 * mode shows delete buttons, and a confirmed deletion goes through DeleteJob. On close, a cropped
 * copy of the capture is saved as the current job's thumbnail.
 */
using System;
using System.Collections;
using UnityEngine;

public sealed class GuiViewJobs : GuiView, IGuiListDataProvider
{
	/// <summary>
	/// ItemsCount returns this constant, so slots past m_JobsCount still appear, as Create or
	/// Empty.
	/// </summary>
	public const int MAX_JOBS = 5;
	private const string FADER = "Fader";
	private const string HINT = "Hint";
	private const string BUTTON_MANAGE = "ButtonManage";
	private const string BUTTON_DONE = "Button_Done";
	private const string BUTTON_CLOSE = "CloseButton";
	private const string GROUP_DONE = "DoneGroup";
	/// <summary>
	/// Render target used only by GetCurrentLiveViewTexture and created by InitRenderTargetsEtc;
	/// ReleaseTexture never destroys it.
	/// </summary>
	private RenderTexture m_JobThumbnailRenderTexture;

	// -------------------------------------------------------------------
	public Texture2D m_ThumbnailPlaceholder;

	Model m_Model;
	string m_ModelName;
	/// <summary>
	/// Both values are filled from GameSave in OnOpen; m_CurrentJob indexes the loaded job and
	/// stays below m_JobsCount.
	/// </summary>
	int m_CurrentJob;
	int m_JobsCount;

	GuiCoreList m_List;

	// -------------------------------------------------------------------

	Fader m_Fader;

	GuiButton m_ButtonManage;
	GuiButton m_ButtonDone;
	GuiButton m_ButtonClose;

	GuiBehaviour m_GroupDone;
	GuiBehaviour m_Hint;

	bool m_IsManaging;

	/// <summary>
	/// Parallel arrays with one entry per existing job, and null when not built. PrepareThumbnails
	/// does nothing while m_Thumbnails is non-null, so ReleaseThumbnails must run before a rebuild.
	/// </summary>
	Texture[] m_Thumbnails;
	Rect[] m_Mapping;

	MFCaptureCameraFX m_CameraCapture;
	/// <summary>
	/// Created once, 200 pixels wide and scaled to the screen aspect; the capture component writes
	/// the main camera image into it.
	/// </summary>
	RenderTexture m_CameraCaptureTarget;

	Material m_CameraCaptureMaterial;
	/// <summary>
	/// Appended to texture names in GetCurrentLiveViewTexture so each copy gets a distinct name.
	/// </summary>
	static int resultTextureCounter;

	// -------------------------------------------------------------------

	void IGuiListDataProvider.UpdateRenderer(int index, GuiBehaviour renderer)
	{
		GuiJobRenderer jobRenderer = (GuiJobRenderer)renderer;

		// Only existing jobs and the first free slot can be clicked, never the current one, and
		// nothing while managing. Example: with 3 jobs and current 1, slots 0, 2 and 3 are enabled
		// and slot 4 is not.
		jobRenderer.IsEnabled = index <= m_JobsCount && index != m_CurrentJob && !m_IsManaging;
		jobRenderer.IsCurrent = index == m_CurrentJob;
		jobRenderer.Type = DeduceType(index);
		jobRenderer.Texture = (index >= m_JobsCount) ? null : m_Thumbnails[index];
		jobRenderer.Mapping = (index >= m_JobsCount) ? new Rect(0f, 0f, 1f, 1f) : m_Mapping[index];

		// Hidden when only one job exists, which matches the guard in DeleteJob, so the last job
		// cannot be removed.
		jobRenderer.ButtonDelete.IsVisible = (m_JobsCount > 1 && index < m_JobsCount && m_IsManaging == true);
		// Assigning the handler replaces the previous one, so a renderer reused for another slot
		// deletes its new index.
		jobRenderer.ButtonDelete.Released = (GuiButton button) => {
			ShouldReallyDeleteJob(index);
		};
	}

	int IGuiListDataProvider.ItemsCount {
		get { return MAX_JOBS; }
	}

	// -------------------------------------------------------------------

	protected override void OnInitialize()
	{
		base.OnInitialize();

		m_List = GetChild<GuiCoreList>(true);
		m_List.DataProvider = this;
		m_List.ItemReleased += OnItemClicked;

		m_Fader = new Fader(GetChild<GuiImage>(FADER, true));

		m_Hint = GetChild(HINT, true);

		m_GroupDone = GetChild(GROUP_DONE, true);

		m_ButtonManage = GetChild<GuiButton>(BUTTON_MANAGE, true);
		m_ButtonManage.Released += OnManageClicked;

		m_ButtonDone = GetChild<GuiButton>(BUTTON_DONE, true);
		m_ButtonDone.Released += OnDoneClicked;

		m_ButtonClose = GetChild<GuiButton>(BUTTON_CLOSE, true);
		m_ButtonClose.Released += OnCloseClicked;

		// Reuses the capture component on the main camera if present, otherwise adds one.
		m_CameraCapture = Camera.main.gameObject.GetComponent<MFCaptureCameraFX>();
		if ( m_CameraCapture == null ){
			m_CameraCapture = Camera.main.gameObject.AddComponent<MFCaptureCameraFX>();
		}

		// Cleared again in OnDeinitialize with a null material and index -1 before the material is
		// destroyed.
		m_CameraCaptureMaterial = new Material(Shader.Find("Monzo/BlitTextureNoAlpha"));
		m_CameraCapture.SetBlitMaterial(m_CameraCaptureMaterial, 0);
	}

	protected override void OnDeinitialize()
	{
		m_ButtonManage.Released -= OnManageClicked;
		m_ButtonClose.Released -= OnCloseClicked;

		m_Fader.ReleaseTexture();

		m_List.DataProvider = null;
		m_List.ItemReleased -= OnItemClicked;

		if (m_CameraCaptureMaterial != null){
			m_CameraCapture.SetBlitMaterial(null, -1);
			Destroy(m_CameraCaptureMaterial);
			m_CameraCaptureMaterial = null;
		}

		base.OnDeinitialize();
	}

	protected override void OnOpen()
	{
		base.OnOpen();

		m_Model = Game.Instance.Model;
		// Saves are keyed by the asset bundle package name, or by the model object's name when
		// there is none.
		m_ModelName = string.IsNullOrEmpty(m_Model.AssetBundleInfo.PackageName) ? m_Model.name : m_Model.AssetBundleInfo.PackageName;

		GameSave.GetModelSavesInfo(m_ModelName, out m_CurrentJob, out m_JobsCount);

		if (m_CameraCaptureTarget == null){
			// Example: on a 1920x1080 screen the height is (int)(200*0.5625) = 112.
			m_CameraCaptureTarget = new RenderTexture(200, (int)(200*(Screen.height/(float)Screen.width)), 0, RenderTextureFormat.ARGB32);
		}
		m_CameraCapture.Target = m_CameraCaptureTarget;
			
		// Forces a frame into the capture target so it holds the current view before it serves as
		// the current job's thumbnail.
		Camera.main.Render();
			
		m_Fader.UpdateTexture();

		PrepareThumbnails();

		m_List.Selection = m_CurrentJob;
		m_List.Invalidate();

		UpdateButtonManage();

		GameCamera.Instance.autoRotate.isRotating = true;
	}

	protected override void OnClosed()
	{
		// Stores the live view of the job being left, cropped to the list item's aspect.
		GameSave.SaveModelThumb(m_ModelName, m_CurrentJob, CopyCameraCaptureTargetToTexture2D().EncodeToPNG());

		GameCamera.Instance.ChangeActiveStateOfPhotoCamera( false );

		if (m_CameraCapture != null){
			m_CameraCapture.Target = null;
		}
		
		// Destroys loaded thumbnails but skips the shared capture target and placeholder.
		ReleaseThumbnails();

		m_IsManaging = false;
		m_Model = null;
		m_Thumbnails = null;
		m_Mapping = null;

		base.OnClosed();
	}

	protected override void OnVisible()
	{
		base.OnVisible();

		SingletonMonoBehaviourPersistent<StaticHint>.Instance.ShowHint(6007, false, StaticHint.E_HintPriority.Low);
	}

	protected override bool OnEscape()
	{
		GameCamera.Instance.ChangeActiveStateOfPhotoCamera(false);

		// Escape on key up while managing only leaves manage mode instead of closing the view.
		if (m_IsManaging && GuiEvent.Current.EventType == GuiEvent.Type.KeyUp)
		{
			SetIsManaging(false);
			return true;
		}

		return base.OnEscape();
	}

	// -------------------------------------------------------------------

	private void OnItemClicked(GuiCoreList list, GuiBehaviour renderer, int index)
	{
		// The current job's slot closes the view; any other slot, including Create, goes through
		// the coroutine.
		if (index == m_CurrentJob)
		{
			Close();
		}
		else
		{
			Coroutines.Start(ChangeJob_Coroutine(index), false);
		}
	}

	private void OnManageClicked(GuiButton button)
	{
		SetIsManaging(true);
	}

	private void OnDoneClicked(GuiButton button)
	{
		SetIsManaging(false);
	}

	private void OnCloseClicked(GuiButton button)
	{
		if (!m_IsManaging)
		{
			Close();
		}
		else
		{
			SetIsManaging(false);
		}
	}

	// ------------------------------------------------ SAVE MANAGEMENT ----

	private void DeleteJob(int index)
	{
		// Slots without a job and the last remaining job are ignored.
		if (index >= m_JobsCount)
		{
			return;
		}

		if (m_JobsCount <= 1)
		{
			return;
		}

		GameSave.DeleteModel(m_ModelName, index);

		// The current job's entry is normally the capture target, which ReleaseTexture skips. If
		// it was the last job, the current index steps back; otherwise later entries shift down so
		// the same index now names the next job. Example: with 4 jobs and current 1, entries 2 and
		// 3 move to 1 and 2. The arrays keep their old length, but m_JobsCount limits reads.
		if (index == m_CurrentJob)
		{
			ReleaseTexture(m_Thumbnails[m_CurrentJob]);

			if (m_CurrentJob == m_JobsCount-1)
			{
				m_CurrentJob--;
			}
			else
			{
				for (int i = m_CurrentJob; i < m_JobsCount-1; i++)
				{
					m_Thumbnails[i] = m_Thumbnails[i+1];
					m_Mapping[i] = m_Mapping[i+1];
				}
			}
			m_JobsCount--;

			if (m_JobsCount <= 1)
			{
				m_IsManaging = false;
			}

			// fromDeleted skips saving the removed job; the coroutine loads the job now at
			// m_CurrentJob.
			Coroutines.Start(ChangeJob_Coroutine(m_CurrentJob, fromDeleted: true), false);
		}
		else
		{
			// Thumbnails are rebuilt from the saves rather than shifted in place.
			ReleaseThumbnails();

			if (index < m_CurrentJob)
			{
				// Example: current 2 and job 0 deleted gives current 1.
				m_CurrentJob--;
			}
			m_JobsCount--;

			PrepareThumbnails();

			if (m_JobsCount > 1)
			{
				UpdateButtonManage();

				m_List.Invalidate();
			}
			else
			{
				// Also updates the manage button and invalidates the list.
				SetIsManaging(false);
			}
		}
	}

	/// <summary>
	/// An index at or past m_JobsCount is the Create slot, and a popup decides what the new job
	/// holds. The cancel path returns before input is disabled; every later path disables input and
	/// re-enables it at the end.
	/// </summary>
	private IEnumerator ChangeJob_Coroutine(int index, bool fromDeleted=false)
	{
		bool fadeScreen = true;
		bool doDuplicate = false;
		bool doOnlyPaints = false;

		if (index >= m_JobsCount)
		{
			var popup = AskUserIfDisassemblyOrClear(index);

			while (popup.IsOpen)
			{
				yield return null;
			}

			if (popup.Cancel)
			{
				yield break;
			}

			// Paint-only and duplicate both copy the current model through the fader path; the
			// remaining choice resets the model behind GuiFader. Every new job counts as a
			// duplicate for the job count.
			fadeScreen = popup.PaintjobOnly || popup.Duplicate;
			doDuplicate = true;
			doOnlyPaints = popup.PaintjobOnly;
		}

		InputManager.FlushInput();
		InputManager.Enabled = false;

		if (fadeScreen)
		{
			m_Fader.FadeAlpha = 0f;
			m_Fader.IsVisible = true;

			while (m_Fader.FadeAlpha < 1f)
			{
				// Alpha rises by 4 per second, so the fade takes about a quarter second.
				m_Fader.FadeAlpha += Time.deltaTime * 4f;
				yield return null;
			}

			yield return null;
		}
		else
		{
			yield return GuiFader.FadeIn(0.25f);
		}

		// Taken before the model changes, so it shows the job being left.
		Texture2D backup = CopyCameraCaptureTargetToTexture2D();
		float ratio = GetThumbnailRatio();

		if (!fromDeleted)
		{
			// The outgoing job and its thumbnail are saved before m_CurrentJob moves to the new
			// index.
			m_Model.Save_Json(m_CurrentJob);

			GameSave.SaveModelThumb(m_ModelName, m_CurrentJob, backup.EncodeToPNG());

			m_Thumbnails[m_CurrentJob] = backup;
			m_Mapping[m_CurrentJob] = GetThumbnailMapping(backup, ratio);

			// For a new job the index equals m_JobsCount, which is only incremented later.
			m_CurrentJob = index;

			GameSave.SetCurrentModelSave(m_ModelName, m_CurrentJob);
		}

		if (fadeScreen)
		{
			m_List.Invalidate();

			// Saving the still-loaded model under the new index makes the copy; paint-only first
			// clears paints and stickers.
			if (doDuplicate)
			{
				yield return null;

				if (doOnlyPaints)
				{
					m_Model.ResetPaints();
					m_Model.ResetStickers();
				}

				m_Model.Save_Json(m_CurrentJob);

				m_JobsCount++;
			}

			GameCamera.Instance.autoRotate.isRotating = false;
			m_CameraCapture.enabled = false;

			// Reloads the model, which now corresponds to the new current job.
			Game.Instance.Model.ResetToDefaultState();
			yield return Game.Instance.ReloadModel();

			if (Game.Instance.AssemblyManual != null)
			{
				Game.Instance.AssemblyManual.Show(false, false);
			}

			// A new job changes the array length, so the thumbnails are rebuilt; otherwise only
			// the new current entry is swapped for the live capture target.
			if (doDuplicate)
			{
				ReleaseThumbnails();

				PrepareThumbnails();
			}
			else
			{
				ReleaseTexture(m_Thumbnails[m_CurrentJob]);

				m_Thumbnails[m_CurrentJob] = m_CameraCaptureTarget;
				m_Mapping[m_CurrentJob] = GetThumbnailMapping(m_CameraCaptureTarget, ratio);
			}

			GameCamera.Instance.autoRotate.isRotating = true;
			m_CameraCapture.enabled = true;
			m_List.Invalidate();

			while (m_Fader.FadeAlpha > 0f)
			{
				m_Fader.FadeAlpha -= Time.deltaTime * 4f;
				yield return null;
			}
			m_Fader.IsVisible = false;

			m_Fader.UpdateTexture();
		}
		else
		{
			// Non-fading path: the cover is closed if open, then the model is reset, and a new job
			// grows the count and rebuilds thumbnails.
			Game.Instance.Model.ResetToDefaultState();

			if (Game.Instance.Model.Box.isCoverOpened)
			{
				yield return Game.Instance.Model.Box.OpenCloseCover(false, false);
			}

			yield return Game.Instance.ResetModel();

			if (doDuplicate)
			{
				m_JobsCount++;

				ReleaseThumbnails();

				PrepareThumbnails();

				m_List.Invalidate();
			}

			GuiFader.FadeOut(0.25f);
		}

		UpdateButtonManage();

		yield return null;

		// OnClosed clears m_Model, so the view may have closed while the coroutine ran.
		if (m_Model != null)
		{
			m_Model.RefreshStickers();
			yield return null;
			yield return null;
		}

		InputManager.Enabled = true;
	}

	// -------------------------------------------------------------------

	private GuiJobRenderer.E_Type DeduceType(int index)
	{
		// Existing jobs are Used, the first free slot is Create except in manage mode, and all
		// others are Empty.
		if (index < m_JobsCount)
		{
			return GuiJobRenderer.E_Type.Used;
		}

		if (index == m_JobsCount && !m_IsManaging)
		{
			return GuiJobRenderer.E_Type.Create;
		}

		return GuiJobRenderer.E_Type.Empty;
	}

	private void PrepareThumbnails()
	{
		if (m_Thumbnails != null)
		{
			return;
		}

		m_Thumbnails = new Texture[m_JobsCount];
		m_Mapping = new Rect[m_JobsCount];

		float ratio = GetThumbnailRatio();

		for (int i = 0; i < m_JobsCount; i++)
		{
			// The current job shows the live capture target; others load from saves, and a missing
			// thumbnail falls back to the placeholder.
			var texture = (i == m_CurrentJob) ? m_CameraCaptureTarget : (Texture)GameSave.LoadModelThumb(m_ModelName, i);
			var thumbnail = (texture != null) ? texture : m_ThumbnailPlaceholder;

			m_Thumbnails[i] = thumbnail;
			m_Mapping[i] = GetThumbnailMapping(thumbnail, ratio);
		}
	}

	private float GetThumbnailRatio()
	{
		var size = m_List.ItemRenderer.GuiTransform.LocalPosition.size;
		// Width over height of a list item, or 1 when the height is zero.
		return (size.y > 0f) ? (size.x / size.y) : 1f;
	}

	private static Rect GetThumbnailMapping(Texture thumbnail, float ratio)
	{
		// Crops horizontally to the item's aspect. Example: ratio 1.5 and a 200x112 thumbnail give
		// width 1.5*0.56 = 0.84 and x = 0.08, the centred 84%.
		float width = (thumbnail != null && thumbnail.width > 0) ? ratio * ((float)thumbnail.height / (float)thumbnail.width) : 1f;
		return new Rect((1f - width) * 0.5f, 0f, width, 1f);
	}

	private void ReleaseThumbnails()
	{
		foreach (var thumbnail in m_Thumbnails)
		{
			ReleaseTexture(thumbnail);
		}

		m_Thumbnails = null;
	}

	private void ReleaseTexture(Texture texture)
	{
		// Shared textures are owned elsewhere and must survive; only per-job copies are destroyed.
		if (texture == m_CameraCaptureTarget) return;
		if (texture == m_ThumbnailPlaceholder) return;
		if (texture == m_JobThumbnailRenderTexture) return;
		Destroy(texture);
	}

	private Texture2D CopyCameraCaptureTargetToTexture2D()
	{
		// ReadPixels reads from the active render texture, so it is swapped in and restored
		// afterwards.
		RenderTexture previous = RenderTexture.active;
		RenderTexture.active = m_CameraCaptureTarget;

		var item = m_List.ItemRenderer.GuiTransform.LocalPosition;
		var size = item.size;
		// Crops to the item aspect, capped at the capture width. Example: a 200x112 capture and a
		// 150x100 item give min(200, 168) = 168, read from x = floor(16) = 16.
		int width = (size.y > 0f) ? Mathf.Min(m_CameraCaptureTarget.width, (int)((float)m_CameraCaptureTarget.height * (size.x / size.y))) : m_CameraCaptureTarget.width;

		var texture = new Texture2D(width, m_CameraCaptureTarget.height, TextureFormat.RGB24, false); // RGB
		texture.ReadPixels(new Rect(Mathf.Floor((m_CameraCaptureTarget.width - width) * 0.5f), 0, width, m_CameraCaptureTarget.height), 0, 0);
		texture.Apply();

		RenderTexture.active = previous;

		return texture;
	}

	// -------------------------------------------------------------------

	struct Fader
	{
		/// <summary>
		/// Wraps the fader image; the original material, mapping and colour are cached so they can
		/// be restored.
		/// </summary>
		private readonly GuiImage m_Image;

		private readonly Material m_CachedMaterial;
		private readonly Rect m_CachedMapping;
		private readonly Color m_CachedColor;
		/// <summary>
		/// Static, so each cloned material gets a distinct name.
		/// </summary>
		private static int m_NextMaterialIndex = 0;

		public Fader(GuiImage image)
		{
			m_Image = image;
			m_Image.FadeAlpha = 0f;
			m_Image.IsVisible = false;

			m_CachedMaterial = m_Image.Material;
			m_CachedMapping = m_Image.Mapping;
			m_CachedColor = m_Image.Color;
		}

		public bool IsVisible
		{
			get { return m_Image.IsVisible; }
			set { m_Image.IsVisible = value; }
		}

		public float FadeAlpha
		{
			get { return m_Image.FadeAlpha; }
			set { m_Image.FadeAlpha = value; }
		}

		public void UpdateTexture()
		{
			UpdateTexture(false);
		}

		public void ReleaseTexture()
		{
			UpdateTexture(true);
		}

		private void UpdateTexture(bool clean)
		{
			Material previous = null;

			// Clean mode, or no camera or background, restores the cached look.
			Texture backgroundTexture = (!clean && GameCamera.Instance != null) ? GameCamera.Instance.Background.BackgroundTexture : null;

	        if (backgroundTexture == null)
			{
	            previous = m_Image.Material;
				m_Image.Material = m_CachedMaterial;
				m_Image.Mapping = m_CachedMapping;
	            m_Image.Color = m_CachedColor;
			}
			else
			if (backgroundTexture.name != m_Image.Material.mainTexture.name)
			{
	            // Only runs when the background's name differs from the current texture's, so an
	            // unchanged background is not cloned again; the clone is shown dimmed to 0.4 grey.
	            previous = m_Image.Material;

                var material = new Material(m_CachedMaterial); 
	            material.name = string.Format("{0}_{1}_{2}", m_CachedMaterial.name, backgroundTexture.name, m_NextMaterialIndex);
				material.mainTexture = CloneTexture(backgroundTexture);
                m_NextMaterialIndex++;

				m_Image.Material = material;
				m_Image.Mapping = new Rect(0, 0, 1, 1);
	            m_Image.Color = new Color(0.4f, 0.4f, 0.4f);
			}

			// release the previous material
			if (previous != null && previous != m_CachedMaterial)
			{
				// The replaced material and its cloned texture are destroyed, but never the cached
				// original.
				UnityEngine.Object.Destroy(previous.mainTexture);
				UnityEngine.Object.Destroy(previous);
			}
		}

		private Texture2D CloneTexture(Texture source)
		{
			if (source == null) return null;

			// The active buffers are saved, the source is blitted into a temporary texture and
			// read back, then the buffers are restored.
			RenderBuffer activeColorBuffer = Graphics.activeColorBuffer;
			RenderBuffer activeDepthBuffer = Graphics.activeDepthBuffer;

			var temporaryRenderTexture = RenderTexture.GetTemporary(source.width, source.height, 0);

			Graphics.SetRenderTarget(temporaryRenderTexture);
			Graphics.Blit(source, temporaryRenderTexture);

			var result = new Texture2D(source.width, source.height, TextureFormat.ARGB32, false);
			result.ReadPixels(new Rect(0f, 0f, (float)source.width, (float)source.height), 0, 0);
			result.Apply();
			// Keeping the source name lets the name comparison in UpdateTexture detect an
			// unchanged background.
			result.name = source.name;

			Graphics.SetRenderTarget(activeColorBuffer, activeDepthBuffer);

			RenderTexture.ReleaseTemporary(temporaryRenderTexture);

			return result;
		}
	}

	private GuiViewPopupNewJob AskUserIfDisassemblyOrClear(int index)
	{
		var popup = Frontend.PushView<GuiViewPopupNewJob>();

		var popupGroup = popup.GetChild<GuiBehaviour>("/Group", false);

		// popup position
		{
			var groupRect = popupGroup.GuiTransform.Position;
			var itemRect = m_List.GetItemPosition(index);
			
			// The group is placed left of the item, offset by half its own size plus 10% of the
			// item size, and kept vertically inside the canvas.
			var offset = new Vector2(groupRect.width * 0.5f + itemRect.width * 0.1f, groupRect.height * 0.5f + itemRect.height * 0.1f);

			groupRect.center = new Vector2(itemRect.xMin - offset.x, Mathf.Clamp(itemRect.center.y, offset.y, Frontend.Canvas.Size.y - offset.y));

			popupGroup.GuiTransform.LocalPosition = popupGroup.GuiTransform.CanvasToLocalPosition(groupRect);
		}

		// arrow position
		{
			var popupArrow = popupGroup.GetChild<GuiBehaviour>("/arrow", false);
			var arrowRect = popupArrow.GuiTransform.Position;
			var itemRect = m_List.GetItemPosition(index);
			
			// Only the arrow's vertical centre moves, to line up with the item.
			arrowRect.center = new Vector2(arrowRect.center.x, itemRect.center.y);

			popupArrow.GuiTransform.LocalPosition = popupArrow.GuiTransform.CanvasToLocalPosition(arrowRect);
		}

		return popup;
	}

	private void ShouldReallyDeleteJob(int index)
	{
		var popup = Frontend.PushView<GuiViewPopupYesNoGoToTheShop>();
		// The confirmation opens at the item's centre, and DeleteJob runs only on a positive
		// result.
		popup.initPosition = m_List.GetItemPosition(index).center;
		popup.Caption.TextID = 6009;
		popup.HasClosed += (bool result) =>
		{
			if (result)
			{
				DeleteJob(index);
			}
		};
	}

	void InitRenderTargetsEtc()
	{
		if (null == m_JobThumbnailRenderTexture)
		{
			// Same size as the capture target but with a 24-bit depth buffer.
			m_JobThumbnailRenderTexture = new RenderTexture(200, (int)(200*(Screen.height/(float)Screen.width)), 24, RenderTextureFormat.ARGB32);
			m_JobThumbnailRenderTexture.name = "JobThumbnailRenderTexture";
		}
	}

	void DeinitRenderTargetsEtc()
	{
		if (null != m_JobThumbnailRenderTexture)
		{
			Destroy(m_JobThumbnailRenderTexture);
			m_JobThumbnailRenderTexture = null;
		}
	}

	Texture2D GetCurrentLiveViewTexture(bool onlyRender)
	{
		Texture2D retVal = null;

		// Requires InitRenderTargetsEtc first; with onlyRender it renders and returns null,
		// otherwise it returns a named RGB copy.
		GameCamera.Instance.RenderScreenPhoto(m_JobThumbnailRenderTexture);

		if (!onlyRender)
		{
			retVal = new Texture2D(m_JobThumbnailRenderTexture.width, m_JobThumbnailRenderTexture.height, TextureFormat.RGB24, false); // RGB
			retVal.name = "JobThumbnailTexture" + (resultTextureCounter).ToString();
			resultTextureCounter++;

			RenderTexture previous = RenderTexture.active;
			RenderTexture.active = m_JobThumbnailRenderTexture;

			retVal.ReadPixels(new Rect(0f, 0f, (float)(retVal.width), (float)(retVal.height)), 0, 0);
			retVal.Apply();

			RenderTexture.active = previous;
		}

		return retVal;
	}

	// -------------------------------------------------------------------

	void SetIsManaging(bool state)
	{
		m_IsManaging = state;

		if (m_IsManaging)
		{
			// Entering manage mode resets the static hint.
			SingletonMonoBehaviourPersistent<StaticHint>.Instance.Reset();
		}

		UpdateButtonManage();

		m_List.Invalidate();
	}

	void UpdateButtonManage()
	{
		// The manage button's parent shows only with more than one job outside manage mode; the
		// hint and Done group show only while managing.
		m_ButtonManage.Parent.IsVisible = (m_JobsCount > 1 && !m_IsManaging);
		m_Hint.IsVisible = m_IsManaging;
		m_GroupDone.IsVisible = m_IsManaging;
	}
}
