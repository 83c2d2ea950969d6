/*
 * Runs the game mode menu, whose child buttons open the workbench, paint shop, sticker shop, photo
 * studio, jobs list, a disassembly prompt and VR mode. OnInitialize finds the children by name and
 * binds their Released handlers, so it must run before the activation, visibility and update hooks
 * use those fields. While a tutorial is in progress, OnUpdate reveals buttons one step at a time
 * according to tutorial progress, and OnAdvanceTutorial shows everything at End and saves the
 * tutorial model into a job slot. Disassembly and VR mode run as coroutines that put a fade or a
 * loading screen around the model reset or the VR switch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;


public sealed class GuiMenuGameMode : GuiMenuSimple
{
	#region Constants

	public const string BUTTON_PAINT_SHOP = "button_PaintShop";
	public const string BUTTON_STICKER_SHOP = "button_StickerShop";
	public const string BUTTON_PHOTO_STUDIO = "button_PhotoStudio";
	public const string BUTTON_HUB = "button_Hub";
	public const string BUTTON_VR = "button_VR";

	/// <summary>
	/// Looked up under the sticker shop button rather than under this menu, as OnInitialize shows.
	/// </summary>
	private const string STICKERS_NOT_AVAILABLE	= "/button_StickersNotAvailable";
	private const string BUTTON_WORKBENCH		= "button_Workbench";
	private const string BUTTON_JOBS			= "button_Jobs";
	private const string BUTTON_DISASSEMBLE		= "button_Disassemble";
	private const string TOP_BACKGROUND			= "TopBackground";

	#endregion

	#region Unity Fields

	#endregion

	#region Public Properties

	#endregion

	#region Private Fields

	public static GuiMenuGameMode gmgm;

	#region GuiElements

	private GuiButton m_ButtonWorkbench = null;
	private GuiButton m_ButtonPaintShop = null;
	private GuiButton m_ButtonStickerShop = null;
	private GuiButton m_ButtonStickersNotAvailable = null;
	private GuiButton m_ButtonPhotoStudio = null;
	private GuiButton m_ButtonHub = null;
	private GuiButton m_ButtonJobs = null;
	private GuiImage m_ImageTopBackground = null;
	private GuiButton m_ButtonDisassemble = null;
	private GuiButton m_ButtonVR = null;

	#endregion

	#endregion

	#region Methods

	#region Properties

	/// <summary>
	/// Read from Game.Instance on every access, so it follows the current model, including after
	/// ResetModel swaps state.
	/// </summary>
	private Model model
	{
		get { return Game.Instance.Model; }
	}

	#endregion

	protected override void OnInitialize()
	{
		base.OnInitialize();

		m_ButtonWorkbench = this.GetChild<GuiButton>(BUTTON_WORKBENCH);
		m_ButtonPaintShop = this.GetChild<GuiButton>(BUTTON_PAINT_SHOP);
		m_ButtonStickerShop = this.GetChild<GuiButton>(BUTTON_STICKER_SHOP);
		// The hint is a child of the sticker shop button, so that button must exist before this
		// lookup.
		m_ButtonStickersNotAvailable = m_ButtonStickerShop.GetChild<GuiButton>(STICKERS_NOT_AVAILABLE);
		m_ButtonPhotoStudio = this.GetChild<GuiButton>(BUTTON_PHOTO_STUDIO);
		m_ButtonHub = this.GetChild<GuiButton>(BUTTON_HUB);
		m_ButtonJobs = this.GetChild<GuiButton>(BUTTON_JOBS);
		m_ImageTopBackground = this.GetChild<GuiImage>(TOP_BACKGROUND);

		m_ButtonWorkbench.Released = button => OnButtonWorkbench();
		m_ButtonPaintShop.Released = button => OnButtonPaintShop();
		m_ButtonStickerShop.Released = button => OnButtonStickerShop();
		// Tapping the hint hides it, and this also ends ShowQuickHint_Coroutine early, because
		// both of its loops check IsVisible.
		m_ButtonStickersNotAvailable.Released = button => button.IsVisible = false;
		m_ButtonPhotoStudio.Released = button => OnButtonPhotoStudio();
		m_ButtonJobs.Released = button => OnButtonJobs();

		m_ButtonDisassemble = this.GetChild<GuiButton>(BUTTON_DISASSEMBLE);
		m_ButtonDisassemble.Released = button => ShouldReallyDisassemble();

		m_ButtonVR = this.GetChild<GuiButton>(BUTTON_VR);
		m_ButtonVR.Released = button => Coroutines.Start(_OpenVRMode());

	}



	protected override void OnDeinitialize()
	{
		base.OnDeinitialize();
	}

	protected override void OnActivated()
	{
        // While a load is running, activation is skipped entirely, including base.OnActivated,
        // OpenGameMode and the jobs refresh.
        if (Game.LoadingScreenActive || Game.LoadInProgress)
            return;

        base.OnActivated();

		Game.Instance.OpenGameMode();

		UpdateButtonJobs();
	}

	protected override void OnVisible()
	{
		base.OnVisible();

		// The hint always starts hidden. Jobs is hidden here and may be shown again by
		// UpdateButtonJobs or at tutorial End. VR needs device support, and it also needs either
		// no tutorial or a finished one.
		m_ButtonStickersNotAvailable.IsVisible = false;
		m_ButtonJobs.IsVisible = false;

		//	vr button
		m_ButtonVR.IsVisible = CardboardManager.VRModeSupported && (SingletonMonoBehaviourPersistent<Tutorial>.Instance == null || SingletonMonoBehaviourPersistent<Tutorial>.Instance.finished);
	}

	protected override void OnUpdate()
	{
        if (Game.LoadingScreenActive || Game.LoadInProgress)
            return;

        base.OnUpdate();

		// A missing model converts to false, so the workbench is disabled then. The tutorial
		// branches below can override this on the same frame.
		m_ButtonWorkbench.IsEnabled = model && !model.completed;

        // The branches depend on the enum order of the steps. Each == step reveals its new button
        // only when the tutorial is not advancing, and each <= range covers the steps after it up
        // to its explanation. For example, at StickerShop while advancing, the workbench and paint
        // shop show but the sticker shop stays as it was.
        if (tutorial.inProgress)
        {
            // While the tutorial is advancing, the button for the current step is not revealed
            // yet. Buttons already shown keep their state.
            var paused = tutorial.advancing;

            if (tutorial.progress <= Tutorial.E_Progress.Controls)
            {
                m_ButtonWorkbench.IsVisible = true;
                m_ButtonWorkbench.IsEnabled = false;

                m_ButtonPaintShop.IsVisible = false;
                m_ButtonStickerShop.IsVisible = false;
                m_ButtonPhotoStudio.IsVisible = false;
                m_ButtonHub.IsVisible = false;
                m_ImageTopBackground.IsVisible = false;
            }
            else if (tutorial.progress == Tutorial.E_Progress.PaintShop)
            {
                m_ButtonWorkbench.IsEnabled = false;
                m_ButtonWorkbench.IsVisible = true;

                if (!paused)
                    m_ButtonPaintShop.IsVisible = true;

                m_ButtonStickerShop.IsVisible = false;
                m_ButtonPhotoStudio.IsVisible = false;
                m_ButtonHub.IsVisible = false;
                m_ImageTopBackground.IsVisible = false;
            }
            else if (tutorial.progress <= Tutorial.E_Progress.PaintShopExplanation)
            {
                m_ButtonWorkbench.IsEnabled = false;
                m_ButtonWorkbench.IsVisible = true;

                m_ButtonPaintShop.IsVisible = true;
                m_ButtonPaintShop.IsEnabled = true;

                m_ButtonStickerShop.IsVisible = false;
                m_ButtonPhotoStudio.IsVisible = false;
                m_ButtonHub.IsVisible = false;
                m_ImageTopBackground.IsVisible = false;
            }
            else if (tutorial.progress == Tutorial.E_Progress.StickerShop)
            {
                m_ButtonWorkbench.IsEnabled = false;
                m_ButtonWorkbench.IsVisible = true;
                m_ButtonPaintShop.IsVisible = true;
                m_ButtonPaintShop.IsEnabled = true;

                if (!paused)
                    m_ButtonStickerShop.IsVisible = true;

                m_ButtonPhotoStudio.IsVisible = false;
                m_ButtonHub.IsVisible = false;
                m_ImageTopBackground.IsVisible = false;
            }
            else if ( tutorial.progress <= Tutorial.E_Progress.StickerShopExplanation)
            {
                m_ButtonWorkbench.IsEnabled = false;
                m_ButtonWorkbench.IsVisible = true;

                m_ButtonPaintShop.IsVisible = true;
                m_ButtonPaintShop.IsEnabled = true;

                m_ButtonStickerShop.IsVisible = true;
                m_ButtonStickerShop.IsEnabled = true;

                m_ButtonPhotoStudio.IsVisible = false;
                m_ButtonHub.IsVisible = false;
                m_ImageTopBackground.IsVisible = false;
            }
            else if (tutorial.progress == Tutorial.E_Progress.PhotoStudio)
            {
                m_ButtonWorkbench.IsEnabled = false;
                m_ButtonWorkbench.IsVisible = true;
                m_ButtonPaintShop.IsVisible = true;
                m_ButtonPaintShop.IsEnabled = true;
                m_ButtonStickerShop.IsVisible = true;
                m_ButtonStickerShop.IsEnabled = true;

                if (!paused)
                    m_ButtonPhotoStudio.IsVisible = true;

                m_ButtonHub.IsVisible = false;
                m_ImageTopBackground.IsVisible = false;
            }
            else if ( tutorial.progress <= Tutorial.E_Progress.PhotoStudioExplanation)
            {
                m_ButtonWorkbench.IsEnabled = false;
                m_ButtonWorkbench.IsVisible = true;

                m_ButtonPaintShop.IsVisible = true;
                m_ButtonPaintShop.IsEnabled = true;

                m_ButtonStickerShop.IsVisible = true;
                m_ButtonStickerShop.IsEnabled = true;

                m_ButtonPhotoStudio.IsVisible = true;
                m_ButtonPhotoStudio.IsEnabled = true;

                m_ButtonHub.IsVisible = false;
                m_ImageTopBackground.IsVisible = false;
            }
            else if (tutorial.progress == Tutorial.E_Progress.MainMenu)
            {
                // At MainMenu only the hub and the top background are set. The other buttons keep
                // what earlier frames left, and a progress past MainMenu matches no branch.
                if (!paused)
                {
                    m_ButtonHub.IsVisible = true;
                    m_ImageTopBackground.IsVisible = true;
                }
            }

            // Jobs and disassembly stay hidden for every tutorial step until OnAdvanceTutorial
            // reaches End.
            m_ButtonJobs.IsVisible = false;
            m_ButtonDisassemble.IsVisible = false;
        }
	}

	protected override bool OnEscape()
	{
		// After the tutorial, escape loads the hub only on key up. Other event types return false,
		// unhandled, and during the tutorial the base class decides.
		if (this.tutorial.finished)
		{
			if (GuiEvent.Current.EventType == GuiEvent.Type.KeyUp)
			{
				Game.Instance.LoadScene("hub");
				return true;
			}
			else
				return false;
		}
		else
			return base.OnEscape();
	}

	//-------------------------------------------------------------------------

	private void OnButtonWorkbench()
	{
		// Clicks are dropped while an unfinished tutorial is advancing between steps, and the same
		// guard is used by the other shop handlers.
		if (!this.tutorial.finished && this.tutorial.advancing)
			return;

		Game.Instance.OpenWorkbench();
	}

	private void OnButtonPaintShop()
	{
		if (!this.tutorial.finished && this.tutorial.advancing)
			return;

		Game.Instance.OpenPaintShop();
	}

	private void OnButtonStickerShop()
	{
		if (!this.tutorial.finished && this.tutorial.advancing)
			return;

		// The sticker shop opens only for a completed model. Otherwise the not-available hint
		// flashes.
		if (!Game.Instance.Model.completed)
		{
			StartCoroutine(ShowQuickHint_Coroutine(m_ButtonStickersNotAvailable));
		}
		else
			Game.Instance.OpenStickerShop();
	}

	private void OnButtonPhotoStudio()
	{
		if (!this.tutorial.finished && this.tutorial.advancing)
			return;

		Game.Instance.OpenPhotoStudio();
	}

	private void OnButtonJobs()
	{
		Frontend.PushView<GuiViewJobs>();
	}

	//-------------------------------------------------------------------------

	private void UpdateButtonJobs()
	{
		Model model = Game.Instance.Model;
		// Falls back to the model's name when the bundle package name is null or empty.
		string packageName = string.IsNullOrEmpty(model.AssetBundleInfo.PackageName) ? model.name : model.AssetBundleInfo.PackageName;

		int currentSlot, totalSlotsAvailable;
		GameSave.GetModelSavesInfo(packageName, out currentSlot, out totalSlotsAvailable);

		// && binds tighter than ||. With 0 slots the button is hidden. With 1 slot it shows only
		// if the model was ever built. With 2 or more slots it always shows, and the label is the
		// slot count.
		m_ButtonJobs.IsVisible = totalSlotsAvailable == 1 && model.WasBuiltEver || totalSlotsAvailable > 1;
		m_ButtonJobs.Text = totalSlotsAvailable.ToString();
	}

	protected override void OnAdvanceTutorial(Tutorial.E_Progress progress, bool stepCompleted, bool advanceImmediately)
	{
		if (progress == Tutorial.E_Progress.End)
		{
			// At End, every button is enabled and shown, including jobs and disassembly, which
			// OnUpdate hid throughout the tutorial.
			m_ButtonWorkbench.IsEnabled = true;
			m_ButtonPaintShop.IsEnabled = true;
			m_ButtonStickerShop.IsEnabled = true;
			m_ButtonPhotoStudio.IsEnabled = true;

			m_ButtonWorkbench.IsVisible = true;
			m_ButtonPaintShop.IsVisible = true;
			m_ButtonStickerShop.IsVisible = true;
			m_ButtonPhotoStudio.IsVisible = true;
			m_ButtonHub.IsVisible = true;
			m_ImageTopBackground.IsVisible = true;

			m_ButtonJobs.IsVisible = true;
			m_ButtonDisassemble.IsVisible = true;

			int currentSlot;
			int totalSlotsAvailable;
			// Slots are counted for the tutorial's start model, not through the package-name
			// lookup used by UpdateButtonJobs.
			GameSave.GetModelSavesInfo(tutorial.startModel, out currentSlot, out totalSlotsAvailable);
			// With fewer than GuiViewJobs.MAX_JOBS slots the tutorial model is saved into the slot
			// numbered by the current count; with MAX_JOBS or more the first slot is set instead.
			if (totalSlotsAvailable < GuiViewJobs.MAX_JOBS)
            {
				model.Save_Json(totalSlotsAvailable);
            }
			else
            {
				GameSave.SetFirstSaveModelSlot();
            }
		}
	}

	private IEnumerator ShowQuickHint_Coroutine(GuiButton hint)
	{
		// If the hint is already showing, a second run is not started, so two coroutines never
		// fade the same hint.
		if (hint.IsVisible)
			yield break;

		// Alpha is reset because an earlier run leaves it near zero when it hides the hint at the
		// end.
		hint.FadeAlpha = 1f;
		hint.IsVisible = true;

		// Holds for about 4 seconds of accumulated frame time, roughly 240 frames at 60 fps,
		// unless the hint is tapped away.
		for (float delay = 4f; delay > 0 && hint.IsVisible; delay -= Time.deltaTime)
			yield return null;

		// Alpha follows a tween from 1 to 0 over 1 second. The loop stops when elapsed reaches 1
		// or when the hint is dismissed.
		TweenVar tween = new TweenVar(1f, 0f, 1f, EaseType.EaseOutSine);
		while (tween.elapsed < 1f && hint.IsVisible)
		{
			tween.Update(Time.deltaTime, true);
			hint.FadeAlpha = tween.value;
			yield return null;
		}

		hint.IsVisible = false;
	}

	private void ShouldReallyDisassemble()
	{
		// If the popup cannot be pushed or cast to a usable view, nothing else happens.
		GuiViewPopupYesNoPaint popup = (GuiViewPopupYesNoPaint)Frontend.PushView("Popup_DisassemblyYesNo");

		if (popup.FastIsNull())
			return;

		popup.Caption.TextID = 1013;
		popup.Text.TextID = 1014;

		// The model is disassembled only when the popup closes with a true result. Any other
		// answer leaves it untouched.
		popup.HasClosed += result =>
		{
			if (result)
				Coroutines.Start(_DisassembleModel());
		};
	}

	internal IEnumerator _DisassembleModel()
	{
		// Waits for the 0.25 s fade-in to finish before resetting the model, so the reset and the
		// box setup happen behind it.
		yield return GuiFader.FadeIn(0.25f);

		var game = Game.Instance;
		yield return game.ResetModel();

		// The box cover is closed without animation before the box view opens.
		model.Box.OpenCloseCover(false, false);
		game.OpenBoxView();

		// One frame passes before the fade-out starts, and the fade-out is not awaited.
		yield return null;

		GuiFader.FadeOut(0.25f);
	}

	private IEnumerator _OpenVRMode()
	{
		// Pending input is flushed and input is disabled while the loading screen runs, then
		// enabled again just before VR mode is switched on.
		InputManager.FlushInput();
		InputManager.Enabled = false;

		GuiViewLoadingScreen.SetLoadingTarget(GuiViewLoadingScreen.E_LoadingTarget.Cardboard);
		var ls = Frontend.PushView<GuiViewLoadingScreen>();
		// Waits for the loading screen's ShowForInterval coroutine to complete before popping the
		// view.
		yield return StartCoroutine(ls.ShowForInterval(2, 5));

		Frontend.PopView<GuiViewLoadingScreen>();

		InputManager.Enabled = true;

		Game.Instance.CardboardManager.VRModeActive = true;
	}
	#endregion
}
