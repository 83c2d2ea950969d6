/*
 * Drives the photo editor menu as a small state machine. Browse and Manage show the photo-director
 * group, while Detail, Effects, Borders and Fullscreen show the editor group. ChangeState sets
 * every group's visibility from the target state, and state-specific work depends on the state
 * being left. Button handlers and the back action route through ChangeState. Leaving Fullscreen is
 * finished by the zoom animation's reverse-done event, which restores the remembered previous
 * state. The PhotoEditor singleton holds the selected photo, effect and border and raises the show
 * event that fills the photo list.
 */
using System.Collections;
using UnityEngine;
using Common;

public class GuiMenuPhotoEditor : GuiMenu
{
	private const int				BROWSE_PHOTOS_CAPTION = 1052;
	private const int				DELETE_PHOTOS_CAPTION = 1053;

	/// <summary>
	/// Browse and Manage belong to the director view; Detail, Effects, Borders and Fullscreen
	/// belong to the editor view.
	/// </summary>
	private enum E_PhotoEditorState
	{
		Browse,
		Manage,
		Detail,
		Effects,
		Borders,
		Fullscreen
	}
	
	[HideInInspector] public GuiImage				m_PictureImage;
	[HideInInspector] public GuiScroller			m_EditedPhotoGroup;

 	[HideInInspector] public Rect					m_OriginalPositionRect;
 
	[HideInInspector] public GuiGroup	 			m_PhotoEditorGroup;
	[HideInInspector] public GuiGroup	 			m_PhotoDirectorGroup;
	
	private GuiButton							m_ButtonFullscreen;
	private GuiImage							m_ImageFullscreen;
	private GuiImage							m_ImageFullscreen43;
	private GuiButton							m_ButtonManage = null;
	private GuiButton							m_ButtonManageDone = null;
	private GuiButton							m_ButtonShare = null;
	private GuiButton							m_ButtonEffects = null;
	private GuiButton							m_ButtonBorders = null;
	private GuiImage							m_HintContest = null;
	private GuiText								m_ModelNameCaption = null;
	private GuiText								m_CaptionDirector = null;
	private GuiGroup							m_EditButtonsGroup = null;
	private GuiGroup							m_EditEffectsGroup = null;
	public GuiGroup								m_MainButtonsGroup = null;
	private GuiGroup							m_ManageDoneGroup = null;
	private GuiImage							m_ManageDoneFade = null;
	private GuiGroup							m_HideGui = null;


	public bool									tapToDeletePhoto { get { return m_State == E_PhotoEditorState.Manage; } }
	public GuiPhotoEffectsInventory				photoEffectsInventory { get { return m_PhotoEffectsInventory; } }
	public GuiPhotoBorderInventory				photoBorderInventory {  get { return m_PhotoBordersInventory; } }
	
	private E_PhotoEditorState					m_State = E_PhotoEditorState.Browse;
	/// <summary>
	/// Updated on every ChangeState and read when the fullscreen zoom finishes reversing, so the
	/// menu returns to whatever state opened fullscreen.
	/// </summary>
	private E_PhotoEditorState					m_PreviousState = E_PhotoEditorState.Detail;

	private GuiPhotoBorderInventory				m_PhotoBordersInventory;
	private GuiPhotoEffectsInventory			m_PhotoEffectsInventory;
	private GuiPhotoEditorPhotosInventory		m_PhotoEditorPhotosInventory;

	private GuiTransformInterpolator			m_MainButtonsAnim;
	private GuiTransformInterpolator			m_ManageDoneButtonsAnim;
	private GuiTransformInterpolator			m_FullScreenZoomAnim;
	private GuiTransformInterpolator			m_FullScreenMoveAnim;


    /// <summary>
    /// Runs every frame independently of OnEscape, so a released Escape key always triggers this
    /// call.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            tishi.ti.tishi2();
        }
    }

 
    protected override void OnInitialize()
	{
		base.OnInitialize();
		
		m_HideGui = GetChild<GuiGroup>("HideGui");
		m_buttonBack = GetChild<GuiButton>("/HideGui/CloseButton", true);

		m_EditedPhotoGroup = GetChild<GuiScroller>("EditedPhotoGroup");

		m_ButtonManage = GetChild<GuiButton>("button_Manage");
		m_ButtonManageDone = GetChild<GuiButton>("button_Done");
		m_ButtonEffects = GetChild<GuiButton>("button_Effects");
		m_ButtonBorders = GetChild<GuiButton>("button_Frames");
		m_ButtonShare = GetChild<GuiButton>("button_Share");
		m_HintContest = m_ButtonShare.GetChild<GuiImage>("HintContest");
		m_ButtonFullscreen = GetChild<GuiButton>("ButtonFullscreen");
		m_ImageFullscreen = GetChild<GuiImage>("ImageFullscreen");
		m_ImageFullscreen43 = GetChild<GuiImage>("ImageFullscreen43");
		m_ModelNameCaption = GetChild<GuiText>("Caption");
		m_CaptionDirector = GetChild<GuiText>("CaptionDirector");
		m_PhotoEditorGroup = GetChild<GuiGroup>("PhotoEditor");
		m_PhotoDirectorGroup = GetChild<GuiGroup>("PhotoDirector");
		m_MainButtonsGroup = GetChild<GuiGroup>("PhotoDirector/MainButtonsGroup");
		m_ManageDoneGroup = GetChild<GuiGroup>("PhotoDirector/DoneGroup/Group");
		m_ManageDoneFade = GetChild<GuiImage>("PhotoDirector/DoneGroup/Fade");
		m_EditButtonsGroup = GetChild<GuiGroup>("PhotoEditor/MainButtonsGroup");
		m_EditEffectsGroup = GetChild<GuiGroup>("PhotoEditor/EditGroup");

		m_MainButtonsAnim = GuiTransformInterpolator.FindByName(m_MainButtonsGroup, "DoPrdeleAZ5");
        m_ManageDoneButtonsAnim = GuiTransformInterpolator.FindByName(m_ManageDoneGroup, "DoPrdeleAZ5");
 		m_FullScreenZoomAnim = GuiTransformInterpolator.FindByName(m_ButtonFullscreen, "ScaleIn");
		m_FullScreenMoveAnim = GuiTransformInterpolator.FindByName(m_ButtonFullscreen, "MoveIn");

		m_PhotoEditorGroup.IsVisible = false;
		m_PhotoDirectorGroup.IsVisible = true;

		m_OriginalPositionRect = m_EditedPhotoGroup.GuiTransform.LocalPosition;



        
		// Released is assigned with =, so each handler replaces any set earlier rather than adding
		// to it.
		m_buttonBack.Released = (button) =>
			{
				ButtonBack();
			};
			
		m_ButtonManage.Released = (button) =>
			{
				ButtonManagePhotos();
			};
			
		// Done leaves Manage through ButtonBack, which maps Manage to Browse.
		m_ButtonManageDone.Released = (button) =>
			{
				ButtonBack();
			};
			
		m_ButtonFullscreen.Released = (button) =>
			{
                ButtonBack();
			};
			
		m_ButtonEffects.Released = (button) =>
			{
				ButtonEffects();
			};
			
		m_ButtonBorders.Released = (button) =>
			{
				ButtonBorders();
			};

		m_ButtonShare.Released = (button) =>
			{
				ButtonShare();
			};

		// Completes leaving fullscreen. For example, going Detail to Fullscreen stores Detail as
		// previous, and the reverse-done event calls ChangeState(Detail).
		m_FullScreenZoomAnim.InterpolatorReverseDone += (interpolator) =>
			{
				ChangeState(m_PreviousState);
			};
			
		// Each inventory is looked up including inactive children, and only the first match is
		// initialized.
		GuiPhotoBorderInventory[] photoBordersInventory = GetComponentsInChildren<GuiPhotoBorderInventory>(true);
		m_PhotoBordersInventory = (photoBordersInventory.Length > 0) ? photoBordersInventory[0] : null;
		if (null != m_PhotoBordersInventory)
		{
			m_PhotoBordersInventory.OnInitialize();
		}

		GuiPhotoEffectsInventory[] photoEffectsInventory = GetComponentsInChildren<GuiPhotoEffectsInventory>(true);
		m_PhotoEffectsInventory = (photoEffectsInventory.Length > 0) ? photoEffectsInventory[0] : null;
		if (null != m_PhotoEffectsInventory)
		{
			m_PhotoEffectsInventory.OnInitialize();
		}

		GuiPhotoEditorPhotosInventory[] photoEditorPhotosInventory = GetComponentsInChildren<GuiPhotoEditorPhotosInventory>(true);
		m_PhotoEditorPhotosInventory = (photoEditorPhotosInventory.Length > 0) ? photoEditorPhotosInventory[0] : null;
		if (null != m_PhotoEditorPhotosInventory)
		{
			m_PhotoEditorPhotosInventory.OnInitialize();
		}

		PhotoEditor.Instance.ShowPhotoEditor += OnShowPhotoEditor;

		m_State = E_PhotoEditorState.Browse;
	}

	protected override void OnDeinitialize()
	{
		if (null != PhotoEditor.Instance)
		{
			PhotoEditor.Instance.ShowPhotoEditor -= OnShowPhotoEditor;
		}

        base.OnDeinitialize();
	}

	protected override void OnVisible()
	{
		// On the first call, initOnly prepares the Done-group animation without the normal play.
		// Entering Browse then resets groups, selection and caption.
		base.OnVisible();

		PlayManageDoneButtonsHidingAnim(false, true);
		
		ChangeState(E_PhotoEditorState.Browse);
		m_HintContest.IsVisible = Contest.Instance.IsActiveNow;
	}

	protected override void OnHidden()
	{
		base.OnHidden();
	}

	/// <summary>
	/// Handles only key-up events and reports them as consumed by returning true.
	/// </summary>
	protected override bool OnEscape()
	{
		if (GuiEvent.Current.EventType == GuiEvent.Type.KeyUp)
		{
			ButtonBack();
			return true;
			
		}
		return false;
	}

	public void ShowFullscreenImage(ItemPhoto item)
	{
        // A photo narrower than 3:2 uses the 4:3 image. For example, 1024x768 gives 1.333, which
        // is below 1.5, while 1500x1000 gives exactly 1.5 and uses the standard image. The unused
        // image's material is cleared because ChangeState shows each image only when it has a
        // material.
        float ratio = (float)item.textureFull.width / (float)item.textureFull.height;
        if (1.5f > ratio) // 3:2 default
        {
            m_ImageFullscreen.Material = null;
            m_ImageFullscreen43.Material = item.materialRender;
        }
        else
        {
            m_ImageFullscreen43.Material = null;
            m_ImageFullscreen.Material = item.materialRender;
        }

		ChangeState(E_PhotoEditorState.Fullscreen);
	}

	public void ShowPhotoEdit(int item)
	{
		// After changing the selection, Scrolled is invoked by hand so its listeners react as if
		// the user had scrolled.
		m_EditedPhotoGroup.SetSelection(item, false, true);
		if (null != m_EditedPhotoGroup.Scrolled)
		{
			m_EditedPhotoGroup.Scrolled();
		}
		
		ChangeState(E_PhotoEditorState.Detail);
	}
	
	public void AllPhotosDeleted()
	{
		// In the hub scene, deleting every photo closes the editor entirely; elsewhere the menu
		// returns to the browse grid.
		if (Application.loadedLevelName == "hub")
		{
			PhotoEditor.Instance.Show(false, Frontend, 0, string.Empty);
		}
		else
		{
			ChangeState(E_PhotoEditorState.Browse);
		}
	}
	
	/// <summary>
	/// Re-renders the icons and re-selects the current entry, but only when Effects or Borders is
	/// open; other states are left as they are.
	/// </summary>
	public void RefreshState()
	{
		switch (m_State)
		{
		case E_PhotoEditorState.Effects:
			PhotoEditor.Instance.RenderEffectIcons();
			m_PhotoEffectsInventory.Show(true);
			m_PhotoEffectsInventory.SelectScrollerItemByEffectId(PhotoEditor.Instance.selectedPhotoEffectId);
			break;
			
		case E_PhotoEditorState.Borders:
			PhotoEditor.Instance.RenderBorderIcons();
            m_PhotoBordersInventory.Show(true);
			m_PhotoBordersInventory.SelectScrollerItemByBorderId(PhotoEditor.Instance.selectedPhotoBorderId);
			break;
		}
	}
	
	/// <summary>
	/// Sets the model caption and hands the package name to the photo list. The effect and border
	/// panels start hidden.
	/// </summary>
	private void OnShowPhotoEditor(bool show, int modelNameId, string packageName)
	{
		m_ModelNameCaption.TextID = modelNameId;
        m_PhotoEditorPhotosInventory.Show(show, packageName);
        m_PhotoEffectsInventory.Show(false);
        m_PhotoBordersInventory.Show(false);
	}

	private void ChangeState(E_PhotoEditorState newState)
	{
        // Every visibility flag is derived from newState alone, so each call fully overwrites the
        // previous layout.
        m_buttonBack.IsVisible = (newState != E_PhotoEditorState.Fullscreen);
		m_EditButtonsGroup.IsVisible = (newState == E_PhotoEditorState.Detail);
		m_EditEffectsGroup.IsVisible = ((newState == E_PhotoEditorState.Borders) || (newState == E_PhotoEditorState.Effects));
		m_ButtonFullscreen.IsVisible = (newState == E_PhotoEditorState.Fullscreen);
		m_ImageFullscreen.IsVisible = ((newState == E_PhotoEditorState.Fullscreen) && (null != m_ImageFullscreen.Material));
		m_ImageFullscreen43.IsVisible = ((newState == E_PhotoEditorState.Fullscreen) && (null != m_ImageFullscreen43.Material));
		m_HideGui.IsVisible = (newState != E_PhotoEditorState.Fullscreen);
		
		m_PhotoEditorGroup.IsVisible = ((newState == E_PhotoEditorState.Borders) || (newState == E_PhotoEditorState.Effects) || (newState == E_PhotoEditorState.Detail) || (newState == E_PhotoEditorState.Fullscreen));
		m_PhotoDirectorGroup.IsVisible = ((newState == E_PhotoEditorState.Manage) || (newState == E_PhotoEditorState.Browse));
		// Both panels are closed first, and only the Effects or Borders case below reopens one.
		m_PhotoEffectsInventory.Show(false);
		m_PhotoBordersInventory.Show(false);
		
		switch (newState)
		{
		case E_PhotoEditorState.Browse:
			// These checks read m_State before it is updated at the end, so they see the state
			// being left. Coming from Manage reverses the hide animations and fade.
			if (m_State == E_PhotoEditorState.Manage)
			{
				PlayMainButtonsHidingAnim(true);
				PlayManageDoneButtonsHidingAnim(false);
				m_ManageDoneFade.IsVisible = false;
				m_PhotoEditorPhotosInventory.scrollerGrid.SetSelection(m_PhotoEditorPhotosInventory.scrollerGrid.Selection, true);
			}
			// Leaving Detail saves the edited thumbnail before the selection below is cleared.
			if (m_State == E_PhotoEditorState.Detail)
			{
				UpdatePhotoThumbnail();
			}

			// Browse has no selected photo, effect or border.
			PhotoEditor.Instance.selectedItemPhoto = null;
			PhotoEditor.Instance.selectedPhotoBorder = null;
			PhotoEditor.Instance.selectedPhotoEffect = null;
			m_CaptionDirector.TextID = BROWSE_PHOTOS_CAPTION;
			break;
			
		case E_PhotoEditorState.Manage:
			m_PhotoEditorPhotosInventory.scrollerGrid.SetSelection(m_PhotoEditorPhotosInventory.scrollerGrid.Selection, true);
			m_ManageDoneFade.IsVisible = true;
			PlayMainButtonsHidingAnim(false);
			PlayManageDoneButtonsHidingAnim(true);
			m_CaptionDirector.TextID = DELETE_PHOTOS_CAPTION;
			break;
			
		case E_PhotoEditorState.Detail:
			break;
			
		case E_PhotoEditorState.Effects:
			PhotoEditor.Instance.RenderEffectIcons();
			m_PhotoEffectsInventory.Show(true);
			m_PhotoEffectsInventory.SelectScrollerItemByEffectId(PhotoEditor.Instance.selectedPhotoEffectId);
			break;
			
		case E_PhotoEditorState.Borders:
			PhotoEditor.Instance.RenderBorderIcons();
			m_PhotoBordersInventory.Show(true);
			m_PhotoBordersInventory.SelectScrollerItemByBorderId(PhotoEditor.Instance.selectedPhotoBorderId);
			break;
			
		// Fullscreen only starts the show animation here; the previous state is stored below for
		// the way back.
		case E_PhotoEditorState.Fullscreen:
			PlayFullscreenShowAnim(false);
			break;
		}
		
		// This must stay after the switch. Calling with the current state makes previous and
		// current equal.
		m_PreviousState = m_State;
		m_State = newState;
	}
	
	private void PlayMainButtonsHidingAnim(bool reverse)
	{
		// The interpolator is initialized lazily on first use.
		if (!m_MainButtonsAnim.initialized)
		{
			m_MainButtonsAnim.Initialize();
		}
		m_MainButtonsAnim.Play(reverse, false);
	}
	
	private void PlayManageDoneButtonsHidingAnim(bool reverse, bool initOnly = false)
	{
		// The first call initializes and plays once with true as the second argument. With
		// initOnly, that is all that happens.
		if (!m_ManageDoneButtonsAnim.initialized)
		{
			m_ManageDoneButtonsAnim.Initialize();
			m_ManageDoneButtonsAnim.Play(reverse, true);
		}
		if (!initOnly)
		{
			m_ManageDoneButtonsAnim.Play(reverse, false);
		}
	}
	
	private void PlayFullscreenShowAnim(bool reverse)
	{
		if (!m_FullScreenZoomAnim.initialized)
		{
			m_FullScreenZoomAnim.Initialize();
		}
		// The move target is computed only on first initialization: the button's rect is
		// recentered on the edited photo group's center. Later layout changes do not update it.
		if (!m_FullScreenMoveAnim.initialized)
		{
			m_FullScreenMoveAnim.Initialize();
			Rect r = m_ButtonFullscreen.GuiTransform.LocalPosition;
			r.center = m_EditedPhotoGroup.GuiTransform.LocalPosition.center;
			m_FullScreenMoveAnim.SetTargetPos(r);
		}
		
		// Zoom and move play in opposite directions. A reverse zoom raises
		// InterpolatorReverseDone, which restores the previous state.
		m_FullScreenZoomAnim.Play(reverse, false);
		m_FullScreenMoveAnim.Play(!reverse, false);
	}

	private void UpdatePhotoThumbnail()
	{
		ItemPhoto item = PhotoEditor.Instance.selectedItemPhoto;
		if (item != null)
		{
			// Saves the upgraded thumbnail, then drops the full-size texture and material
			// references held by the item.
			item.UpgradeAndSaveThumbnail();
			item.materialFull = null;
			item.textureFull = null;
		}
	}
	
	private void ButtonPicture()
	{
		ItemPhoto item = PhotoEditor.Instance.selectedItemPhoto;
		if (item != null)
		{
			ShowFullscreenImage(item);
		}	
	}
	
	private void ButtonEffects()
	{
		ChangeState(E_PhotoEditorState.Effects);
	}

	private void ButtonBorders()
	{
		ChangeState(E_PhotoEditorState.Borders);
	}
	
	private void ButtonBack()
	{
		// Each state steps back one level: Manage and Detail go to Browse, Effects and Borders go
		// to Detail, and Browse closes the editor. Fullscreen changes state only after the reverse
		// animation ends.
		switch (m_State)
		{
		case E_PhotoEditorState.Browse:
			PhotoEditor.Instance.Show(false, Frontend, 0, string.Empty);
			break;
		case E_PhotoEditorState.Manage:
			ChangeState(E_PhotoEditorState.Browse);
			break;
		case E_PhotoEditorState.Detail:
			ChangeState(E_PhotoEditorState.Browse);
			break;
		case E_PhotoEditorState.Effects:
			ChangeState(E_PhotoEditorState.Detail);
			break;
		case E_PhotoEditorState.Borders:
			ChangeState(E_PhotoEditorState.Detail);
			break;
		case E_PhotoEditorState.Fullscreen:
			PlayFullscreenShowAnim(true);
			break;
		}
        // Called after every case, whichever state was active.
        tishi.ti.tishi2();
    }

	private void ButtonShare()
	{
		GuiView popup = Frontend.PushView<GuiViewPopupShare>();
		// Achievements are updated when the share popup is pushed, whatever the player then does
		// in it.
		ProcessAchievements();
	}
	
	private void ProcessAchievements()
	{
		if (!GameAchievements.Instance.IsAchievementUnlocked(E_AchievementID.SharePhoto))
		{
			GameAchievements.Instance.ReportAchievement(E_AchievementID.SharePhoto, 100.0f, Frontend, true);
		}
		
		// Progress is reported on the same scale as the 100 given for the single-share
		// achievement. At 5 per share, twenty shares reach 100; for example, three shares give 15.
		float value = GameAchievements.Instance.GetAchievementProgress(E_AchievementID.ShareTwentyPhotos);
		value += 5.0f;
		if (!GameAchievements.Instance.IsAchievementUnlocked(E_AchievementID.ShareTwentyPhotos))
		{
			GameAchievements.Instance.ReportAchievement(E_AchievementID.ShareTwentyPhotos, value, Frontend, true);
		}
		
		float value2 = GameAchievements.Instance.GetAchievementProgress(E_AchievementID.ShareHundredPhotos);
		// At 1 per share, a hundred shares reach 100.
		value2 += 1.0f;
		if (!GameAchievements.Instance.IsAchievementUnlocked(E_AchievementID.ShareHundredPhotos))
		{
			GameAchievements.Instance.ReportAchievement(E_AchievementID.ShareHundredPhotos, value2, Frontend, true);
		}
	}

	private void ButtonManagePhotos()
	{
		ChangeState(E_PhotoEditorState.Manage);
	}

	private IEnumerator OnApplicationFocus(bool focus)
	{
		// Waits until the end of the frame before refreshing.
		yield return new WaitForEndOfFrame();
		
		if (focus)
		{
			// On regaining focus, the photo list and both icon sets are rebuilt. The selected
			// photo's current effect and border are then re-applied through its SetDesired calls.
			m_PhotoEditorPhotosInventory.RefreshState();
			PhotoEditor.Instance.RenderBorderIcons();
			PhotoEditor.Instance.RenderEffectIcons();
			
			ItemPhoto item = PhotoEditor.Instance.selectedItemPhoto;
			if (item != null)
			{
				item.SetDesiredEffect(item.effectId);
				item.SetDesiredBorder(item.borderId);
			}
		}
    }
}
