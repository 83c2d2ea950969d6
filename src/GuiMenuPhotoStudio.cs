/*
 * Runs the photo-studio screen: it finds its child controls once, wires their handlers and
 * subscribes to Game and PhotoStudio events. Each frame it turns the slider and touch state into a
 * camera FOV desire and timed GUI hide/show calls. A shot disables the shoot and album buttons.
 * The render-target callback then shows the captured image, and the saved-photo callback animates
 * it away and re-enables the buttons. Switching the live background plays paired interpolators on
 * the close button and the scroller, and both stay disabled until the transition ends. On open,
 * per-model camera orbits are read from settings for the camera button to cycle through.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The lifecycle hooks come in pairs: OnInitialize/OnDeinitialize add and remove the long-lived
/// event handlers, OnVisible/OnHidden do the same for the input-controller events, and
/// OnOpen/OnClosed for the camera and settings events.
/// </summary>
public class GuiMenuPhotoStudio : GuiMenuSimple
{
	public const string BUTTON_SHOOT = "button_Shoot";
	public const string BUTTON_PHOTO_ALBUM = "button_PhotoAlbum";
	public const string IMG_HINT_CONTEST = "button_PhotoAlbum/HintContest";

	protected const string BUTTON_CAPTURE_PHOTO = "CloseLiveBackground";
	protected const string TOGGLE_FOV = "toggle_Fov";
	protected const string TOGGLE_CROSS_SECTION = "toggle_CrossSection";
	protected const string BUTTON_ANIM_ACTIONS = "button_AnimActions";
	protected const string BUTTON_RESET_ZOOM = "button_ResetZoom";
	protected const string SLIDER_FOV = "slider_Fov";
	protected const string TEXT_PHOTO_COUNTER = "PhotoCounter";
	protected const string IMG_FLASH = "Flash";
	protected const string SCROLLER_NAME_BG = "scroller_Backgrounds";
	protected const string IMG_CAPTURE_PHOTO = "capturedPhotoImage";
	protected const string BUTTON_HIDING_LABEL = "button_Camera";
	protected const string BUTTON_CLOSE_INVENTORY = "scroller_Backgrounds/CloseButton";
	protected const string TEXT_CAPTION = "Caption";
 	protected const string IMG_BACKGROUND = "UpperBackground";
	protected const string IMG_HINT_PHOTO = "Hint";

	/// <summary>
	/// Delays in seconds, counted down in OnUpdate before PhotoStudio.HideGui(true) or
	/// HideGui(false) is called.
	/// </summary>
	private const float GUI_HIDE_TIME = 0.1f;
	private const float GUI_SHOW_TIME = 0.7f;
	private const float PHOTO_FADEIN_TIME = 0.0f;
	private const float PHOTO_MAIN_TIME = 0.4f;
	private const float PHOTO_FADEOUT_TIME = 0.0f;
	private const int INVALID_INDEX = -1;
	/// <summary>
	/// Assigned to the camera button's TextID on every OnVisible.
	/// </summary>
	private const int PREDEFINED_TEXT_ID = 2007008;
	
	private GuiToggle m_ToggleHideGui = null;
	private GuiToggle m_ToggleFov = null;
	private GuiToggle m_ToggleCrossSection = null;
	private GuiButton m_ButtonAnimActions = null;
	private GuiButton m_ButtonPhotoAlbum = null;
	private GuiImage m_HintContest = null;
	private GuiButton m_ButtonShoot = null;
	
	private GuiSlider m_SliderFov = null;
	/// <summary>
	/// Cleared by DisableResetFOV, which OpenPhotoAlbum calls, so the next OnHidden keeps the
	/// slider and FOV desire instead of resetting them; OnHidden sets it back to true afterwards.
	/// </summary>
	private bool m_CanResetFov = true;
	/// <summary>
	/// Eased each frame toward PhotoStudio's stored slider value and snapped to it when close
	/// enough.
	/// </summary>
	private float m_FovValue = 0.5f;

	private GuiText m_PhotosCounter = null;
	private GuiImage m_Flash = null;

	private GuiScroller m_Scroller = null;
	private GuiPhotoBackgroudsInventory m_PhotoBackgroundInventory = null;

	private GuiImage m_CapturedPhotoImage = null;
	private Material m_OriginalCapturedPhotoMat = null;
	
	private GuiButton m_CloseLiveBackground = null;

	private GuiButtonHidingLabel m_ButtonCamera = null;
	private GuiButton m_ButtonCloseInventory = null;
	private GuiText m_LabelCaption = null;

	private GuiImage m_Background = null;

	private GuiImage m_ShootHint = null;

	private BlackBoard m_BlackBoard = null;

	/// <summary>
	/// A positive value means that countdown is pending; zero or below means idle.
	/// </summary>
	private float m_HideGuiTimer = 0.0f;
	private float m_ShowGuiTimer = 0.0f;

	/// <summary>
	/// m_GuiHideTouch follows input start/end; m_GuiHidden records the last state OnUpdate reacted
	/// to, so each timer is armed once per transition rather than every frame.
	/// </summary>
	private bool m_GuiHideTouch = false;
	private bool m_GuiHidden = false;

	private bool m_FirstPhotoTaken = false;

	private GuiImageHiddingAnim m_HiddingImageAnimation = null;
	
	/// <summary>
	/// m_liveBackgroundOn mirrors the last SwitchToLiveBackground request; m_liveBackgroundLast is
	/// set when the live background is turned on and is consumed by one Escape press.
	/// </summary>
	bool m_liveBackgroundOn;
	bool m_liveBackgroundLast = false;

	private Model model
	{
		get
		{
			return Game.Instance.Model;
		}
	}

	/// <summary>
	/// Inverts the slider, so a raw slider value of 0.2 reads as 0.8 and setting 0.8 stores 0.2;
	/// 0.5 maps to itself.
	/// </summary>
	float sliderValue
	{
		get
		{
			return 1.0f - m_SliderFov.Value;
		}

		set
		{
			m_SliderFov.SetValue(1.0f - value);
		}
	}

	/// <summary>
	/// m_OrbitIndexer indexes m_PhotoOrbits, with -1 meaning no orbit is picked yet; m_LastAlign
	/// lets SetCameraAlign detect leaving the Predefined alignment.
	/// </summary>
	private List<OrbitData> m_PhotoOrbits = new List<OrbitData>();
	private int m_OrbitIndexer = INVALID_INDEX;
	private E_CameraAlign m_LastAlign = E_CameraAlign.Custom;

	protected override void OnInitialize()
	{
		base.OnInitialize();

		// The constant holds the close-live-background button's name; this is the only child
		// lookup here that is null-checked before a handler is attached.
		m_CloseLiveBackground = GetChild<GuiButton>(BUTTON_CAPTURE_PHOTO);
		if(m_CloseLiveBackground != null)
		{
			m_CloseLiveBackground.Released =
				delegate(GuiButton button)
				{
					CloseLiveBackground();
				};
		}

		m_ToggleFov = GetChild<GuiToggle>(TOGGLE_FOV);
		m_ToggleCrossSection = GetChild<GuiToggle>(TOGGLE_CROSS_SECTION);
		// The common workshop menus' cross-section toggle shows the model's cut, as the backgrounds panel's toggle does.
		m_ToggleCrossSection.ValueChanged = toggle =>
		{
			Model model = Game.Instance.Model;
			if (model != null && model.CrossSectionMgr && model.CrossSectionMgr.isAvailable)
			{
				model.CrossSectionMgr.ShowCrossSection(toggle.Value);
			}
		};
		m_ButtonAnimActions = GetChild<GuiButton>(BUTTON_ANIM_ACTIONS);
		m_ButtonPhotoAlbum = GetChild<GuiButton>(BUTTON_PHOTO_ALBUM);
		m_HintContest = GetChild<GuiImage>(IMG_HINT_CONTEST);
		m_ButtonShoot = GetChild<GuiButton>(BUTTON_SHOOT);

		// The shoot hint is a child of the shoot button, so the button has to be found first.
		m_ShootHint = m_ButtonShoot.GetChild<GuiImage>(IMG_HINT_PHOTO);

		m_SliderFov = GetChild<GuiSlider>(SLIDER_FOV);

		m_PhotosCounter = GetChild<GuiText>(TEXT_PHOTO_COUNTER);
		m_Flash = GetChild<GuiImage>(IMG_FLASH);

		m_Scroller = GetChild<GuiScroller>(SCROLLER_NAME_BG);

		m_CapturedPhotoImage = GetChild<GuiImage>(IMG_CAPTURE_PHOTO);
		// The original material is kept so each capture can clone it and ResetPhotoAnimation can
		// put it back.
		m_OriginalCapturedPhotoMat = m_CapturedPhotoImage.Material;


		m_ButtonCloseInventory = GetChild<GuiButton>(BUTTON_CLOSE_INVENTORY);
		m_LabelCaption = GetChild<GuiText>(TEXT_CAPTION);
		m_Background = GetChild<GuiImage>(IMG_BACKGROUND);
		m_ButtonCamera = GetChild<GuiButtonHidingLabel>(BUTTON_HIDING_LABEL);
		// Added with += and removed in OnDeinitialize; the button stays hidden until OnVisible
		// finds orbits.
		m_ButtonCamera.Released += OnCameraClicked;
		m_ButtonCamera.IsVisible = false;

		var prevRect = m_CapturedPhotoImage.GuiTransform.LocalPosition; // image initial base on the screen size, so need to recalculare it for current screen
		// Height follows the current screen aspect, e.g. a width of 400 with an aspect of 16/9
		// gives a height of 225.
		prevRect.height = prevRect.width / ItemPhoto.screenAspectRatio;
		m_CapturedPhotoImage.GuiTransform.LocalPosition = prevRect;
		m_CapturedPhotoImage.IsVisible = false;
		
		m_ButtonPhotoAlbum.Released =
			delegate(GuiButton button)
			{
				OpenPhotoAlbum();
			};
		
		m_ButtonShoot.Released =
			delegate(GuiButton button)
			{
				ShootPhoto();
			};
		
		float value = 0.5f;
		
		// 0.5 is the midpoint, which the inverting setter leaves unchanged.
		sliderValue = value;

		m_BlackBoard = Player.Instance.BlackBoard;

		// Inactive children are included; only the first inventory found is used, and it is
		// initialized and deinitialized by this menu.
		GuiPhotoBackgroudsInventory[] pbi = GetComponentsInChildren<GuiPhotoBackgroudsInventory>(true);
		m_PhotoBackgroundInventory = 0 < pbi.Length ? pbi[0] : null;
		if (null != m_PhotoBackgroundInventory)
		{
			m_PhotoBackgroundInventory.OnInitialize();
		}
		
		// All four subscriptions are removed in OnDeinitialize.
		Game.Instance.ShowPhotoStudio += OnShowPhotoStudio;
		PhotoStudio.Instance.SavedPhoto += OnSavedPhoto;
		PhotoStudio.Instance.PhotoRenderTargetIsReady += OnPhotoRenderTargetIsReady;
		PhotoStudio.Instance.HideGuiOnPhotoStudio += OnHideGuiOnPhotoStudio;

		// Created once and reused for every photo: PlayNewPhotoAnim starts it and OnUpdate
		// advances it.
		m_HiddingImageAnimation = new GuiImageHiddingAnim(m_CapturedPhotoImage, 1.0f, 0.0f, PHOTO_MAIN_TIME, 0.0f);
	}
	
	protected override void OnDeinitialize()
	{
		// Each removal is guarded by null checks on the owning instance and on the event itself.
		if (null != Game.Instance && Game.Instance.ShowPhotoStudio != null)
		{
			Game.Instance.ShowPhotoStudio -= OnShowPhotoStudio;
		}
		
		if (null != PhotoStudio.Instance && PhotoStudio.Instance.SavedPhoto != null)
		{
			PhotoStudio.Instance.SavedPhoto -= OnSavedPhoto;
		}

		if (null != PhotoStudio.Instance && PhotoStudio.Instance.PhotoRenderTargetIsReady != null)
		{
			PhotoStudio.Instance.PhotoRenderTargetIsReady -= OnPhotoRenderTargetIsReady;
		}
		
		if (null != PhotoStudio.Instance && PhotoStudio.Instance.HideGuiOnPhotoStudio != null)
		{
			PhotoStudio.Instance.HideGuiOnPhotoStudio -= OnHideGuiOnPhotoStudio;
		}
	
		if (null != m_PhotoBackgroundInventory)
		{
			m_PhotoBackgroundInventory.OnDeinitialize();
		}

		if( this.m_ButtonCamera != null )
		{
			this.m_ButtonCamera.Released -= OnCameraClicked;
		}
		
		base.OnDeinitialize();
	}

	protected override void OnVisible()
	{
		base.OnVisible();

		RefreshPhotosCounter();

		// The slider is restored from PhotoStudio's stored value, and m_FovValue is set to match
		// so the easing does not start from a stale value.
		sliderValue = PhotoStudio.Instance.fovSliderValue;
		m_FovValue = PhotoStudio.Instance.fovSliderValue;

		GuiTransformInterpolator interpolator = null;
		interpolator = GuiTransformInterpolator.FindByName(m_CloseLiveBackground, PhotoStudio.SWITCH_TO_LIVE_BCKG_INTERPOLATOR_NAME);
		// The close button's live-background interpolator is set up and played only the first
		// time; the scroller's interpolators are only initialized here.
		if(interpolator!=null && !interpolator.initialized)
		{
			interpolator.Initialize();
			interpolator.Play(false, false);
		}
		interpolator = GuiTransformInterpolator.FindByName(m_Scroller, PhotoStudio.HIDE_GUI_INTERPOLATOR_NAME);
		if(interpolator!=null && !interpolator.initialized)
		{
			interpolator.Initialize();
		}
		interpolator = GuiTransformInterpolator.FindByName(m_Scroller, PhotoStudio.SWITCH_TO_LIVE_BCKG_INTERPOLATOR_NAME);
		if(interpolator!=null && !interpolator.initialized)
		{
			interpolator.Initialize();
		}

		// These are re-initialized on every show, and each control must carry a
		// GuiTransformInterpolator because the result is not null-checked.
		m_ToggleFov.GetComponent<GuiTransformInterpolator>().Initialize();
		m_ButtonPhotoAlbum.GetComponent<GuiTransformInterpolator>().Initialize();
		m_ButtonShoot.GetComponent<GuiTransformInterpolator>().Initialize();
		m_ButtonCamera.GetComponent<GuiTransformInterpolator>().Initialize();
		m_ToggleCrossSection.GetComponent<GuiTransformInterpolator>().Initialize();
		m_ButtonAnimActions.GetComponent<GuiTransformInterpolator>().Initialize();
		m_SliderFov.GetComponent<GuiTransformInterpolator>().Initialize();

		// Forces the live background off immediately so each visit starts with the scroller
		// showing.
		SwitchToLiveBackground(false, true);

		// These handlers are removed in OnHidden, so each show adds them exactly once.
		Player.Instance.photoStudioInputController.PhotoStudioInputStart += OnPhotoStudioInputStart;
		Player.Instance.photoStudioInputController.PhotoStudioInputEnd += OnPhotoStudioInputEnd;

		m_OrbitIndexer = INVALID_INDEX;
		m_ButtonCamera.TextID = PREDEFINED_TEXT_ID;
		// m_PhotoOrbits is filled by OnOpen and by settings changes, so the button appears only
		// for models that have orbit data.
		m_ButtonCamera.IsVisible = (m_PhotoOrbits.Count > 0) ? true : false;
	}

	protected override void OnHidden()
	{
		// Unless DisableResetFOV was called, the slider goes back to 0.5 and the FOV desire to 0,
		// which matches OnUpdate's mapping of 0.5 to 0.5*2-1 = 0.
		if (m_CanResetFov)
		{
			sliderValue = 0.5f;
			m_BlackBoard.Desire.FOV = 0.0f;
		}
		m_CanResetFov = true;

		if(Player.Instance != null && Player.Instance.photoStudioInputController != null)
		{
			if( Player.Instance.photoStudioInputController.PhotoStudioInputStart != null )
			{
				Player.Instance.photoStudioInputController.PhotoStudioInputStart -= OnPhotoStudioInputStart;
			}
			
			if( Player.Instance.photoStudioInputController.PhotoStudioInputEnd != null )
			{
				Player.Instance.photoStudioInputController.PhotoStudioInputEnd -= OnPhotoStudioInputEnd;
			}
		}
		
		// Stopping the coroutines can cut PlayNewPhotoAnim short, so ResetPhotoAnimation is called
		// directly to hide the image and re-enable the buttons.
		StopAllCoroutines();
		ResetPhotoAnimation();
		SwitchToLiveBackground(false, true);

		base.OnHidden();
	}

	protected override void OnUpdate()
	{
		if (Game.LoadingScreenActive || Game.LoadInProgress)
		{
			return;
		}
		
		base.OnUpdate();


		if (!tutorial.finished)
		{
			// Until the tutorial finishes, the close-inventory button appears only once progress
			// reaches ChangeBackground.
			m_ButtonCloseInventory.IsVisible = (Tutorial.E_Progress.ChangeBackground <= tutorial.progress);
			if (m_FirstPhotoTaken && m_ShootHint.IsVisible)
			{
				m_ShootHint.IsVisible = false;
			}
		}

		m_SliderFov.IsVisible = m_ToggleFov.Value;
		
		// Maps the slider's 0..1 range onto a -1..1 FOV desire; a slider reading of 0.75 gives
		// 0.5.
		m_BlackBoard.Desire.FOV = sliderValue * 2.0f - 1.0f;
		
		PhotoStudio.Instance.fovSliderValue = sliderValue;
		
		// At 60 fps the factor is about 0.067, so roughly 6.7% of the remaining gap closes each
		// frame; once the gap is under 0.002 the value snaps.
		m_FovValue = Mathf.Lerp(m_FovValue, PhotoStudio.Instance.fovSliderValue, Time.deltaTime * 4.0f);
		
		if (Mathf.Abs(m_FovValue - PhotoStudio.Instance.fovSliderValue) < 0.002f)
		{
			m_FovValue = PhotoStudio.Instance.fovSliderValue;
		}
		
		// Edge detection: input start arms a 0.1 s hide; input end arms a 0.7 s show and cancels
		// any pending hide.
		if (m_GuiHideTouch == true)
		{
			if (m_GuiHidden == false)
			{
				m_HideGuiTimer = GUI_HIDE_TIME;
				
				m_GuiHidden = true;
			}
		}
		else
		{	
			if (m_GuiHidden == true)
			{
				m_ShowGuiTimer = GUI_SHOW_TIME;
				m_HideGuiTimer = 0.0f;
				
				m_GuiHidden = false;
			}
		}
		
		// The show countdown is frozen while a hide is pending. If a touch starts during a pending
		// show, the expiring hide cancels that show instead of calling HideGui(true), and the GUI
		// stays hidden.
		if (0.0f < m_HideGuiTimer)
		{
			m_HideGuiTimer -= Time.deltaTime;
			
			if (0.0f > m_HideGuiTimer)
			{
				if (0.0f < m_ShowGuiTimer)
				{
					m_ShowGuiTimer = 0.0f;
				}
				else
				{
					PhotoStudio.Instance.HideGui(true);
				}
			}
		}
		else if (0.0f < m_ShowGuiTimer)
		{
			m_ShowGuiTimer -= Time.deltaTime;
			
			if (0.0f > m_ShowGuiTimer)
			{
				PhotoStudio.Instance.HideGui(false);
			}
		}

		// Advances the captured-photo animation started by PlayNewPhotoAnim.
		m_HiddingImageAnimation.Update(Time.deltaTime);
	}

	protected override bool OnEscape()
	{
		// Escape first closes an active live background and consumes the key press.
		if (m_liveBackgroundOn || (GameCamera.Instance && GameCamera.Instance.Background && GameCamera.Instance.Background.IsLiveBackgroundOn()))
		{
			CloseLiveBackground();
			return true;
		}
		// After the live background has been on, one further Escape press is swallowed, which
		// clears the flag.
		if (m_liveBackgroundLast)
		{
			m_liveBackgroundLast = false;
			return true;
		}

		return CanBeClosedBasedUponTutorial(Tutorial.E_Progress.InPhotoStudio);
	}

	protected override void OnOpen()
	{
		base.OnOpen();

		SetCameraAlign(Player.Instance.BlackBoard.Desire.OrbitCamera.ECameraAllign);
		GameCamera.Instance.CameraTransformUpdate += OnCameraChanged;
		GameSettings.Changed += OnSettingsChanged;
		CheckPredefinedOrbitsFromSettings();
	}

	protected override void OnClosed()
	{
		if (GameCamera.Instance != null)
		{
			GameCamera.Instance.CameraTransformUpdate -= OnCameraChanged;
		}
		GameSettings.Changed -= OnSettingsChanged;
		SetCameraAlign(E_CameraAlign.Custom);        // reset orbit
		base.OnClosed();
	}

	private void RefreshPhotosCounter()
	{
		// Counts above 99 show as "99+", e.g. 150. A zero count hides the counter and disables the
		// album button; a positive count does not re-enable it here.
		if (0 < PhotoStudio.Instance.modelPhotosCounter)
		{
			if (99 < PhotoStudio.Instance.modelPhotosCounter)
			{
				m_PhotosCounter.Text = "99+";
			}
			else
			{
				m_PhotosCounter.Text = PhotoStudio.Instance.modelPhotosCounter.ToString();
			}
			
			m_PhotosCounter.IsVisible = true;
		}
		else
		{
			m_ButtonPhotoAlbum.IsEnabled = false;
			m_PhotosCounter.IsVisible = false;
		}
	}
	
	private void OnShowPhotoStudio(bool show)
	{
		if (null != m_PhotoBackgroundInventory)
		{
			m_PhotoBackgroundInventory.Show(show);
		}
		
		RefreshPhotosCounter();
	}

	private void OnSavedPhoto()
	{
		// The GameObject is activated first because Unity cannot start a coroutine on an inactive
		// object.
		gameObject.SetActive(true);
		
		StartCoroutine(PlayNewPhotoAnim());

		// Reports the achievement at 100 percent only when the user is logged in and the
		// achievement is not yet unlocked.
		if(GameAchievements.Instance.IsUserLogged() && !GameAchievements.Instance.IsAchievementUnlocked(E_AchievementID.CreatePhoto))
		{
			GameAchievements.Instance.ReportAchievement(E_AchievementID.CreatePhoto, 100.0f, Frontend, true);
		}
	}

	private void OnHideGuiOnPhotoStudio(bool hide)
	{
		// Hiding is ignored while the tutorial is running.
		if (tutorial.inProgress)
		{
			return;
		}
		
		GuiTransformInterpolator interpolator = null;

		interpolator = GuiTransformInterpolator.FindByName(m_ToggleFov, PhotoStudio.HIDE_GUI_INTERPOLATOR_NAME);
		if(interpolator!=null)
		{
			interpolator.Play(hide);
		}
		interpolator = GuiTransformInterpolator.FindByName(m_SliderFov, PhotoStudio.HIDE_GUI_INTERPOLATOR_NAME);
		// The FOV slider is animated only while it is visible.
		if(interpolator!=null && m_SliderFov.IsVisible)
		{
			interpolator.Play(hide);
		}
		interpolator = GuiTransformInterpolator.FindByName(m_ButtonPhotoAlbum, PhotoStudio.HIDE_GUI_INTERPOLATOR_NAME);
		if(interpolator!=null)
		{
			interpolator.Play(hide);
		}
		interpolator = GuiTransformInterpolator.FindByName(m_ButtonShoot, PhotoStudio.HIDE_GUI_INTERPOLATOR_NAME);
		if(interpolator!=null)
		{
			interpolator.Play(hide);
		}
		interpolator = GuiTransformInterpolator.FindByName(m_ButtonAnimActions, PhotoStudio.HIDE_GUI_INTERPOLATOR_NAME);
		if(interpolator!=null)
		{
			interpolator.Play(hide);
		}
		interpolator = GuiTransformInterpolator.FindByName(m_ToggleCrossSection, PhotoStudio.HIDE_GUI_INTERPOLATOR_NAME);
		if(interpolator!=null)
		{
			interpolator.Play(hide);
		}
		interpolator = GuiTransformInterpolator.FindByName(m_ButtonCamera, PhotoStudio.HIDE_GUI_INTERPOLATOR_NAME);
		if(interpolator!=null)
		{
			interpolator.Play(hide);
		}
		interpolator = GuiTransformInterpolator.FindByName(m_Scroller, PhotoStudio.HIDE_GUI_INTERPOLATOR_NAME);
		if(interpolator!=null)
		{
			interpolator.Play(hide);
		}
		interpolator = GuiTransformInterpolator.FindByName(m_Background, PhotoStudio.HIDE_GUI_INTERPOLATOR_NAME);
		if(interpolator!=null)
		{
			interpolator.Play(hide);
		}
		interpolator = GuiTransformInterpolator.FindByName(m_LabelCaption, PhotoStudio.HIDE_GUI_INTERPOLATOR_NAME);
		if(interpolator!=null)
		{
			interpolator.Play(hide);
		}
		interpolator = GuiTransformInterpolator.FindByName(m_CloseLiveBackground, PhotoStudio.HIDE_GUI_INTERPOLATOR_NAME);
		if(interpolator!=null)
		{
			interpolator.Play(hide);
		}	
	}
	
	private void OnPhotoStudioInputStart()
	{
		m_GuiHideTouch = true;
	}
	
	private void OnPhotoStudioInputEnd()
	{
		m_GuiHideTouch = false;
		
		// OnUpdate sets m_GuiHidden once it sees an input start, so this passes only when no
		// update has handled the input; only such a brief input turns the FOV toggle off.
		if (false == m_GuiHidden && 0.0f >= m_HideGuiTimer && 0.0f >= m_ShowGuiTimer)
		{
			m_ToggleFov.Value = false;
		}
	}
	
	private void OpenPhotoAlbum()
	{
		DisableResetFOV();
	
		// An empty package name falls back to the model's object name.
		string modelId = 0 >= model.AssetBundleInfo.PackageName.Length ? model.name : model.AssetBundleInfo.PackageName;

		PhotoEditor.Instance.Show(true, Frontend, model.AssetBundleInfo.DisplayNameId, modelId);

		// The model is reset after its display name and id have been passed to the editor.
		model.ResetToDefaultState();

		m_HintContest.IsVisible = false;
	}
	
	private void CloseLiveBackground()
	{
		SwitchToLiveBackground(false, false);
	}

	/// <summary>
	/// Both controls are disabled, and one handler is attached to both the forward and reverse
	/// completion events; that handler detaches itself and re-enables the controls. The scroller
	/// plays the opposite direction to the close button.
	/// </summary>
	public void SwitchToLiveBackground(bool liveBackgroundOn, bool immediately)
	{
		m_liveBackgroundOn = liveBackgroundOn;

		GuiTransformInterpolator interpolator = null;

		interpolator = GuiTransformInterpolator.FindByName(m_CloseLiveBackground, PhotoStudio.SWITCH_TO_LIVE_BCKG_INTERPOLATOR_NAME);
		if(interpolator!=null)
		{
			interpolator.InterpolatorDone += OnSwitchToLiveBackgroundInterpolatorDone;
			interpolator.InterpolatorReverseDone += OnSwitchToLiveBackgroundInterpolatorDone;
			m_CloseLiveBackground.IsEnabled = false;
			m_Scroller.IsEnabled = false;
			interpolator.Play(liveBackgroundOn, immediately);
		}
		interpolator = GuiTransformInterpolator.FindByName(m_Scroller, PhotoStudio.SWITCH_TO_LIVE_BCKG_INTERPOLATOR_NAME);
		if(interpolator!=null)
		{
			interpolator.Play(!liveBackgroundOn, immediately);
		}

		// Turning on calls the background only if it is not already on; turning off always passes
		// through.
		if (liveBackgroundOn)
		{
			m_liveBackgroundLast = m_liveBackgroundOn;

			if(GameCamera.Instance != null && GameCamera.Instance.Background != null 
				&& !GameCamera.Instance.Background.IsLiveBackgroundOn())
			{
				GameCamera.Instance.Background.TurnOnLiveBackground(liveBackgroundOn, false);
			}
		}
		else
		{
			if(GameCamera.Instance != null && GameCamera.Instance.Background != null)
			{
				GameCamera.Instance.Background.TurnOnLiveBackground(liveBackgroundOn, false);
			}
		}
	}

	private void OnSwitchToLiveBackgroundInterpolatorDone(GuiTransformInterpolator interpolator)
	{
		interpolator.InterpolatorDone -= OnSwitchToLiveBackgroundInterpolatorDone;
		interpolator.InterpolatorReverseDone -= OnSwitchToLiveBackgroundInterpolatorDone;

		m_CloseLiveBackground.IsEnabled = true;
		m_Scroller.IsEnabled = true;
		// The scroller selection is cleared to -1 after each switch.
		m_Scroller.Selection = INVALID_INDEX;
	}

	private void ShootPhoto()
	{
		// Both buttons stay disabled until ResetPhotoAnimation runs after the saved-photo
		// animation or on hide.
		m_ButtonShoot.IsEnabled = false;
		m_ButtonPhotoAlbum.IsEnabled = false;
		
		PhotoStudio.Instance.CreatePhoto(m_Flash, Frontend);
		
		m_FirstPhotoTaken = true;
		m_HintContest.IsVisible = false;
	}
	
	private void ResetZoom()
	{
		sliderValue = 0.5f;
		
		m_BlackBoard.Desire.ResetPan = true;
		m_BlackBoard.Desire.ResetZoom = true;
	}

	public void DisableResetFOV()
	{
		m_CanResetFov = false;
	}
	
	private void OnPhotoRenderTargetIsReady(Texture texture)
	{
		// A fresh copy of the original material holds each photo's texture, so the original is
		// never changed; ResetPhotoAnimation puts the original back.
		m_CapturedPhotoImage.Material = new Material(m_OriginalCapturedPhotoMat);
		m_CapturedPhotoImage.Material.SetTexture("_MainTex", texture);
		m_CapturedPhotoImage.Mapping = new Rect(0, 0, 1, 1);
		Rect prevPos = m_CapturedPhotoImage.GuiTransform.LocalPosition;
		// Centers the full-texture image on the canvas before the animation moves it.
		prevPos.center = Frontend.Canvas.Size / 2.0f;
		m_CapturedPhotoImage.GuiTransform.LocalPosition = prevPos;
		m_CapturedPhotoImage.IsVisible = true;
		m_CapturedPhotoImage.FadeAlpha = 1.0f;
	}

	private IEnumerator PlayNewPhotoAnim()
	{
		// Passes the album button's centre, 0.05 times the image's scale, -170 and the image's
		// full scale; the coroutine then waits TotalDuration before cleaning up.
		m_HiddingImageAnimation.Start(m_ButtonPhotoAlbum.GuiTransform.LocalPosition.center,
									  m_CapturedPhotoImage.GuiTransform.LocalScale * 0.05f,
									  -170.0f,
									  m_CapturedPhotoImage.GuiTransform.LocalScale);
		
		yield return new WaitForSeconds(m_HiddingImageAnimation.TotalDuration);
		
		ResetPhotoAnimation();
		
		RefreshPhotosCounter();
		
		// After the animation, the PhotoStudio object is deactivated and the contest hint reflects
		// whether a contest is active.
		PhotoStudio.Instance.gameObject.SetActive(false);
		m_HintContest.IsVisible = Contest.Instance.IsActiveNow;
	}

	private void ResetPhotoAnimation()
	{
		m_CapturedPhotoImage.IsVisible = false;
		m_CapturedPhotoImage.Material = m_OriginalCapturedPhotoMat;
		
		m_ButtonShoot.IsEnabled = true;
		m_ButtonPhotoAlbum.IsEnabled = true;
	}

	protected override void OnAdvanceTutorial(Tutorial.E_Progress progress, bool stepCompleted, bool advanceImmediately)
	{
		// Before the Camera step, the shoot hint shows until the first photo is taken; from that
		// step on it is hidden and the close-inventory button is shown.
		if (progress < Tutorial.E_Progress.Camera)
		{
			if (m_FirstPhotoTaken)
			{
				m_ShootHint.IsVisible = false;
			}
			else
			{
				m_ShootHint.IsVisible = true;
			}
		}
		else
		{
			m_ButtonCloseInventory.IsVisible = true;

			m_ShootHint.IsVisible = false;
		}
	}
	
	private void OnCameraChanged(Camera camera)
	{
		SetCameraAlign(Player.Instance.BlackBoard.Desire.OrbitCamera.ECameraAllign);
	}

	private void OnCameraClicked(GuiButton button)
	{
		ref BlackBoard.S_OrbitCamera orbit = ref Player.Instance.BlackBoard.Desire.OrbitCamera;
		// Cycles through the orbits: with 3 orbits, index -1 becomes 0 and the label shows "1/3",
		// and index 2 wraps back to 0.
		OrbitData data = (m_OrbitIndexer < m_PhotoOrbits.Count - 1) ? m_PhotoOrbits[++m_OrbitIndexer] :
										((m_OrbitIndexer >= m_PhotoOrbits.Count - 1) ? m_PhotoOrbits[m_OrbitIndexer = 0] : new OrbitData());
		orbit.PredefinedOrbit = data;
		m_ButtonCamera.Text = string.Format("{0}/{1}", m_OrbitIndexer + 1, m_PhotoOrbits.Count);
		SetCameraAlign(E_CameraAlign.Predefined);
	}

	private void SetCameraAlign(E_CameraAlign align)
	{
		Player.Instance.BlackBoard.Desire.OrbitCamera.ECameraAllign = align;
		// Leaving Predefined steps the index back one, so the next click re-selects the same orbit
		// (1 becomes 0, then the click's increment gives 1 again); the label is cleared.
		if(align != E_CameraAlign.Predefined && m_LastAlign == E_CameraAlign.Predefined)
		{
			m_OrbitIndexer = (m_OrbitIndexer >= 0) ? --m_OrbitIndexer : INVALID_INDEX;
			m_ButtonCamera.Text = string.Empty;
		}
		m_LastAlign = align;
	}

	private void OnSettingsChanged()
	{
		CheckPredefinedOrbitsFromSettings();
	}

	private void CheckPredefinedOrbitsFromSettings()
	{
		// The list is cleared and the index reset before any early return, so a failed lookup
		// leaves no orbits and the camera button hidden on the next OnVisible.
		m_PhotoOrbits.Clear();
		m_OrbitIndexer = INVALID_INDEX;
		if (!GameSettings.IsSynchronized || this.model == null || this.model.AssetBundleInfo == null) { return; }
		// Only models with a non-empty WorkGroup use orbits.
		bool isNotUGC = this.model.WorkGroup == null || this.model.WorkGroup.empty;
		int OrbitsDataCount = GameSettings.Gameplay.Orbits.Length;

		if (isNotUGC || OrbitsDataCount <= 0) { return; }
		
		GameplaySettings.OrbitSpec[] orbits = GameSettings.Gameplay.Orbits;
		// Takes the first spec whose SupportedModel is non-empty and equals the model's package
		// name.
		GameplaySettings.OrbitSpec specs = System.Array.Find(orbits, item => (!string.IsNullOrEmpty(item.SupportedModel) && item.SupportedModel == model.AssetBundleInfo.PackageName));
		if(string.IsNullOrEmpty(specs.SupportedModel) || specs.Data == null || specs.Data.Length <= 0) { return; }

		for (int i = 0; i < specs.Data.Length; i++)
		{
			// Only entries whose Single array holds at least two values are kept.
			bool isValid = specs.Data[i].Single != null && specs.Data[i].Single.Length >= 2;
			if(isValid)
			{
				m_PhotoOrbits.Add(specs.Data[i]);
			}
		}
	}
}
