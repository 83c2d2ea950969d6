/*
 * Runs the tutorial overlay. It watches camera, manual, model, inventory and screen events,
 * decides when the current step's goal is met, and calls tutorial.Advance. It also picks which
 * hint text id and finger animation to show. Subscriptions come in layers: tutorial hint events
 * from initialize to deinitialize, Game screen events from open to closed, and model, scene,
 * manual and inventory events only while visible with the tutorial in progress. Each update runs
 * UpdateStates, UpdateHint and UpdateAutoHint in that order, and m_WaitForAdvance stops the first
 * two until OnAdvanceTutorial reports the step change. The skip button asks for confirmation
 * through a popup, then skips the tutorial and loads "hub".
 */
using UnityEngine;

public sealed class GuiMenuTutorial : GuiMenu
{
    /// <summary>
    /// Camera-to-model distance, measured when the menu becomes visible and again when Orbit
    /// completes. The Zoom step compares the current distance against it.
    /// </summary>
    private float m_ZoomDistOrig;
    /// <summary>
    /// Open state of each screen, written by the Game Show* handlers only while the tutorial is in
    /// progress. UpdateStates and UpdateHint read these flags to decide whether a step is complete
    /// and whether its hint applies yet.
    /// </summary>
    private bool m_PaintShopOpen;
    private bool m_StickerShopOpen;
    private bool m_GameModeOpen;
    /// <summary>
    /// Becomes true when the manual reports right-hand page 2 finished during TurnThePage, or on
    /// visibility if progress is already past TurnThePage. Completing that step needs both this
    /// flag and LeftPageIndex &gt; 2.
    /// </summary>
    private bool m_TurnThePageDone;
    private bool m_WorkbenchOpen;
    private bool m_PhotoStudioOpen;

    [SerializeField]
    private bool SkipTutorialEnabled = true;

    [SerializeField]
    private float BeforeCloseDuration = 8f;
 
    /// <summary>
    /// Set when UpdateStates requests an advance, so neither UpdateStates nor UpdateHint acts on
    /// the old step again. OnAdvanceTutorial clears it.
    /// </summary>
    private bool m_WaitForAdvance;
    /// <summary>
    /// Last visibility passed to the hint, letting ShowHint drop repeated calls with the same
    /// value.
    /// </summary>
    private bool m_HintShown;

    /// <summary>
    /// Baselines for the Orbit and Pan steps, which finish once the camera has moved far enough
    /// away from them.
    /// </summary>
    private Quaternion m_OrbitOrigin = Quaternion.identity;
    private Vector3 m_PanOrigin = Vector3.zero;

    private const string BUTTON_SKIP_TUTORIAL = "button_SkipTutorial";
    private GuiButton m_ButtonSkipTutorial;

    private const string TUTORIAL_HINT_NAME = "tutorial_Hint";
    private TutorialFingerManager m_TutorialFingerManager;
    private TutorialHint m_TutorialHint;
    /// <summary>
    /// Starts at -1 cast to the enum, so the early return in UpdateHint does not fire on the first
    /// pass for any step with a different value. It is only updated after a finger animation
    /// starts.
    /// </summary>
    private Tutorial.E_Progress m_PrevProgress = (Tutorial.E_Progress)(-1);
    
    /// <summary>
    /// Set by the final hint of the assembly, paint, sticker and photo stages. While it is true,
    /// UpdateHint re-evaluates on every frame and the UpdateAutoHint countdown runs.
    /// </summary>
    private bool m_AutoHide = false;
    /// <summary>
    /// Time.time snapshot, refreshed on every update while m_AutoHide is false, so the countdown
    /// starts from the frame auto-hide was switched on.
    /// </summary>
    private float m_OnEndTimer = 0f;
 
    /// <summary>
    /// Null when there is no Game instance, which is why the subscribe and unsubscribe paths check
    /// it.
    /// </summary>
    private Model model
    {
        get { 
            return Game.Instance != null ? Game.Instance.Model : null;
        }
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();

        // The hint component comes from the child group named by TUTORIAL_HINT_NAME, and the
        // finger manager from this object. Later code uses both without null checks.
        m_TutorialHint = GetChild<GuiGroup>(TUTORIAL_HINT_NAME).GetComponent<TutorialHint>();
        m_TutorialFingerManager = gameObject.GetComponent<TutorialFingerManager>();

        // Show requests from the tutorial route through OnShowTutorial, and the hint's done and
        // shown events flow back into the tutorial. These stay attached until OnDeinitialize.
        tutorial.ShowTutorial += OnShowTutorial;
        m_TutorialHint.TutorialHintDone += tutorial.OnTutorialHintDone;
        m_TutorialHint.TutorialHintIsShown += tutorial.OnTutorialHintShown;
 
        m_ButtonSkipTutorial = GetChild<GuiButton>(BUTTON_SKIP_TUTORIAL);
        // Released is assigned rather than added, so this replaces any earlier handler on the
        // button.
        m_ButtonSkipTutorial.Released = delegate (GuiButton button)
        {
            OnSkipTutorial();
        };
    }

    protected override void OnDeinitialize()
    {
        base.StopAllCoroutines();

        if (tutorial != null)
        {
            tutorial.ShowTutorial -= OnShowTutorial;
            m_TutorialHint.TutorialHintDone -= tutorial.OnTutorialHintDone;
            m_TutorialHint.TutorialHintIsShown -= tutorial.OnTutorialHintShown;
        }

        base.OnDeinitialize();
    }

    protected override void OnOpen()
    {
        base.OnOpen();

        if (Game.Instance != null)
        {
            // These five screen handlers stay attached for the whole open period, so the open
            // flags keep tracking screens while the menu is hidden. OnClosed removes the same
            // five.
            Game.Instance.ShowWorkbench += OnShowWorkbench;
            Game.Instance.ShowGameMode += OnShowGameMode;
            Game.Instance.ShowPaintShop += OnShowPaintShop;
            Game.Instance.ShowStickerShop += OnShowStickerShop;
            Game.Instance.ShowPhotoStudio += OnShowPhotoStudio;
        } 
    }

    protected override void OnClosed()
    {
        if (Game.Instance != null)
        {
            Game.Instance.ShowWorkbench -= OnShowWorkbench;
            Game.Instance.ShowGameMode -= OnShowGameMode;
            Game.Instance.ShowPaintShop -= OnShowPaintShop;
            Game.Instance.ShowStickerShop -= OnShowStickerShop;
            Game.Instance.ShowPhotoStudio -= OnShowPhotoStudio;
        } 

        base.OnClosed();
    }

    protected override void OnVisible()
    {
        base.OnVisible();

        // Model, scene, manual and inventory events are attached only when the tutorial is
        // running. OnHidden detaches them, and removes the inventory handler even if it was never
        // added.
        if (tutorial.inProgress)
        {
            if (model != null)
            {
                model.WorkGroupChanged += OnWorkGroupChanged;
                model.PaintPart += OnPaintPart;
                model.ApplySticker += OnApplySticker;
                model.ModifySticker += OnModifySticker;

                m_ZoomDistOrig = Vector3.Distance(model.transform.position, GameCamera.Instance.Transform.position);
            }

            if (Game.Instance != null)
            {
                Game.Instance.PreLoadScene += OnPreLoadScene;
                GuiInventoryRenderer.CanBePlaced += OnCanBePlaced;

                if (Game.Instance.AssemblyManual != null)
                {
                    Game.Instance.AssemblyManual.PageWasFinished += OnPageWasFinished;
                }
            }

            // Captures the camera baselines so Orbit and Pan measure movement from this moment.
            m_OrbitOrigin = GameCamera.Instance.Transform.rotation;
            m_PanOrigin = GameCamera.Instance.Pan;

            if (Player.Instance != null && Player.Instance.BlackBoard != null && Player.Instance.BlackBoard.Desire != null)
            {
                // Arms the reset flag. The ResetZoom step completes once this flag reads false
                // again.
                Player.Instance.BlackBoard.Desire.CanBeReset = true;
            }

            // Keeps the flag consistent with progress when becoming visible at a step after
            // TurnThePage.
            if (tutorial.progress > Tutorial.E_Progress.TurnThePage)
            {
                m_TurnThePageDone = true;
            }

        }
    }

    protected override void OnHidden()
    {
        StopAllCoroutines();

        // Hides the hint at once and syncs m_HintShown before any handlers are detached.
        ShowHint(false, TutorialHint.E_ShowType.Immediately);
        GuiInventoryRenderer.CanBePlaced -= OnCanBePlaced;

        if (tutorial != null)
        {
            // Reports the hint as done straight to the tutorial, since the hint has just been
            // hidden here.
            tutorial.OnTutorialHintDone();

            if (model != null)
            {
                model.WorkGroupChanged -= OnWorkGroupChanged;
                model.PaintPart -= OnPaintPart;
                model.ApplySticker -= OnApplySticker;
                model.ModifySticker -= OnModifySticker;
            }

            if (Game.Instance != null)
            {
                Game.Instance.PreLoadScene -= OnPreLoadScene;

                if (Game.Instance.AssemblyManual != null)
                {
                    Game.Instance.AssemblyManual.PageWasFinished -= OnPageWasFinished;
                }
            }
        }

        // Clears auto-hide so the next visible period starts with no pending countdown.
        m_AutoHide = false;
        m_OnEndTimer = 0f;

        base.OnHidden();
    }

    protected override void OnUpdate()
    {
        // During loading nothing updates, including the base menu.
        if (Game.LoadingScreenActive || Game.LoadInProgress)
        {
            return;
        }

        base.OnUpdate(); 

        // Recomputed every frame, so the button reappears on its own if SkipTutorialEnabled
        // changes while the tutorial is unfinished.
        m_ButtonSkipTutorial.IsVisible = SkipTutorialEnabled && !tutorial.finished;

        if (!tutorial.inProgress)
        {
            return;
        }

        // The order matters: UpdateStates may set m_WaitForAdvance, which makes UpdateHint return
        // in the same frame.
        UpdateStates();
        UpdateHint();
        UpdateAutoHint();
    }

    protected override void OnAdvanceTutorial(Tutorial.E_Progress progress, bool stepCompleted, bool advanceImmediately)
    {
        // The step change re-enables UpdateStates and UpdateHint. Clearing textId stops the
        // previous step's text from carrying over.
        m_WaitForAdvance = false;
        m_TutorialHint.textId = 0;

        // Depends on enum order: auto-rotation is off for every step before SlideInventory and on
        // at SlideInventory. Later steps leave it as it is.
        if (progress < Tutorial.E_Progress.SlideInventory)
        {
            GameCamera.Instance.autoRotate.isRotating = false;
        }
        else if (progress == Tutorial.E_Progress.SlideInventory)
        {
            GameCamera.Instance.autoRotate.isRotating = true;
        }

        // Reaching End hides the hint and fingers immediately and closes the menu. The other
        // branches never close it.
        if (progress == Tutorial.E_Progress.End)
        {
            tutorial.Show(false, TutorialHint.E_ShowType.Immediately);
            m_TutorialFingerManager.StopAnimations(true);
            m_ButtonSkipTutorial.IsVisible = false;
            Close(); 
        }
        else if (advanceImmediately)
        {
            // For an immediate advance after a completed step, the hint and finger animations
            // clear without fading.
            if (stepCompleted)
            {
                tutorial.Show(false, TutorialHint.E_ShowType.Immediately);
                m_TutorialFingerManager.StopAnimations(true);
            }
        }
    }

    private void UpdateStates()
    {
        // Goals are checked only once the step's hint is showing and no advance is pending.
        if (m_WaitForAdvance || !tutorial.hintShown)
        {
            return;
        }

        bool next = false;

        switch (tutorial.progress)
        {
            case Tutorial.E_Progress.OpenManual:
                {
                    // OpenManual completes once the manual has turned past its first left page.
                    if (Game.Instance.AssemblyManual.LeftPageIndex > 0 && !tutorial.advancing) 
                    {
                        next = true;
                    }
                }
                break;

            case Tutorial.E_Progress.Orbit:
                {
                    // If orbitAngle were 45, turning the camera 50 degrees from the baseline
                    // completes Orbit and captures the zoom baseline for the next step.
                    if (Quaternion.Angle(m_OrbitOrigin, GameCamera.Instance.Transform.rotation) >= tutorial.orbitAngle && !tutorial.advancing)
                    { 
                        next = true;
                        m_ZoomDistOrig = Vector3.Distance(model.transform.position, GameCamera.Instance.Transform.position);
                    }
                }
                break;

            case Tutorial.E_Progress.Zoom:
                {
                    float dist = Vector3.Distance(model.transform.position, GameCamera.Instance.Transform.position);

                    // Zooming either way counts. With a baseline of 10 and zoomDist 3, a distance
                    // of 6.5 or of 13.2 completes the step, while 11.0 does not.
                    if (Mathf.Abs(dist - m_ZoomDistOrig) >= tutorial.zoomDist && !tutorial.advancing)
                    { 
                        next = true;
                        // Captures the pan baseline at the moment Zoom completes, for the Pan step
                        // that follows.
                        m_PanOrigin = GameCamera.Instance.Pan;
                    }
                }
                break;

            case Tutorial.E_Progress.Pan:
                {
                    if (Vector3.Distance(m_PanOrigin, GameCamera.Instance.Pan) >= tutorial.panDist && !tutorial.advancing)
                    { 
                        next = true;
                    }
                }
                break;

            case Tutorial.E_Progress.ResetZoom:
                {
                    // Completes once something has set CanBeReset back to false after OnVisible
                    // armed it.
                    if (!Player.Instance.BlackBoard.Desire.CanBeReset && !tutorial.advancing)
                    { 
                        next = true;
                    }
                }
                break;

            case Tutorial.E_Progress.TurnThePage:
                {
                    // Needs both the page-finished flag and the manual's left page past index 2.
                    if (m_TurnThePageDone && Game.Instance.AssemblyManual.LeftPageIndex > 2 && !tutorial.advancing)
                    { 
                        next = true;
                    }
                }
                break;

            case Tutorial.E_Progress.PaintShop:
                {
                    // Screen steps complete as soon as their flag is set. Unlike the camera steps,
                    // they do not check tutorial.advancing.
                    if (m_PaintShopOpen)
                    { 
                        next = true;
                    }
                }
                break;

            case Tutorial.E_Progress.StickerShop:
                {
                    if (m_StickerShopOpen)
                    {
                        next = true;
                    }
                }
                break;

            case Tutorial.E_Progress.PhotoStudio:
                { 
                    // Both the open flag and PhotoStudio.Instance.isShown must hold.
                    if (m_PhotoStudioOpen && PhotoStudio.Instance.isShown)
                    { 
                        next = true;
                    }
                }
                break;
        }

        if (next)
        {
            // Advance is requested once. The flag stops repeated requests on later frames until
            // OnAdvanceTutorial runs.
            m_WaitForAdvance = true;
            tutorial.Advance(true, false, true);
        }

    }

    private void UpdateHint()
    { 
        if (m_WaitForAdvance)
        {
            return;
        }

        // The hint is re-evaluated only on a step change or while auto-hide is active. Otherwise
        // the last hint that started its animation stays up.
        if (m_PrevProgress == tutorial.progress && !m_AutoHide)
        {
            return;
        }


        // Each step maps to a text id, or to 0 while the screen the step belongs to is not open. A
        // 0 hides the hint until that screen opens.
        switch (tutorial.progress)
        {
            case Tutorial.E_Progress.Start:
                {
                    m_TutorialHint.textId = 2500;
                }
                break;

            case Tutorial.E_Progress.OpenBox:
                {
                    m_TutorialHint.textId = 2501;
                }
                break;

            case Tutorial.E_Progress.StartAssembly:
                {
                    m_TutorialHint.textId = 2502;
                }
                break;

            case Tutorial.E_Progress.OpenManual:
                {
                    // OpenManual needs both the workbench and the assembly manual to be shown.
                    m_TutorialHint.textId = !m_WorkbenchOpen || !Game.Instance.AssemblyManual.isShown ? 0 : 2508;
                }
                break;

            case Tutorial.E_Progress.DragPart:
                { 
                    m_TutorialHint.textId = !m_WorkbenchOpen ? 0 : 2503;
                }
                break;

            case Tutorial.E_Progress.Orbit:
                {
                    m_TutorialHint.textId = !m_WorkbenchOpen ? 0 : 2504;
                }
                break;

            case Tutorial.E_Progress.Zoom:
                {
                    m_TutorialHint.textId = !m_WorkbenchOpen ? 0 : 2505;
                }
                break;

            case Tutorial.E_Progress.Pan:
                {
                    m_TutorialHint.textId = !m_WorkbenchOpen ? 0 : 2506;
                }
                break;

            case Tutorial.E_Progress.ResetZoom:
                { 
                    m_TutorialHint.textId = !m_WorkbenchOpen ? 0 : 2507;
                }
                break;

            case Tutorial.E_Progress.ConnectFirstPart:
                {
                    m_TutorialHint.textId = !m_WorkbenchOpen ? 0 : 2511;
                }
                break;

            case Tutorial.E_Progress.SlideInventory:
                {
                    m_TutorialHint.textId = !m_WorkbenchOpen ? 0 : 2533;
                }
                break;

            case Tutorial.E_Progress.TurnThePage:
                {
                    m_TutorialHint.textId = !m_WorkbenchOpen ? 0 : 2534;
                }
                break;

            case Tutorial.E_Progress.AssembleWholeModel:
                { 
                    m_TutorialHint.textId = !m_WorkbenchOpen ? 0 : 2546;
                    // This is the closing hint of assembly. m_AutoHide makes it re-evaluate every
                    // frame and time out through UpdateAutoHint.
                    m_AutoHide = true;
                }
                break;

            case Tutorial.E_Progress.PaintShop:
                {
                    // The paint-shop hint waits until the model is complete, no celebration is
                    // pending or open, and the game mode screen is open.
                    m_TutorialHint.textId = !model.completed || model.celebrationShouldBeOpened || model.celebrationOpen || !m_GameModeOpen ? 0 : 2518;
                }
                break;

            case Tutorial.E_Progress.PaintFirstPart:
                {
                    m_TutorialHint.textId = !m_PaintShopOpen ? 0 : 2519;
                }
                break;

            case Tutorial.E_Progress.AfterPainted:
                {
                    m_TutorialHint.textId = !m_PaintShopOpen ? 0 : 2547;
                    m_AutoHide = true;
                }
                break;

            case Tutorial.E_Progress.StickerShop:
                {
                    m_TutorialHint.textId = !m_GameModeOpen ? 0 : 2536;
                }
                break;

            case Tutorial.E_Progress.DragSticker:
                {
                    m_TutorialHint.textId = !m_StickerShopOpen ? 0 : 2537;
                }
                break;

            case Tutorial.E_Progress.ApplySticker:
                {
                    m_TutorialHint.textId = !m_StickerShopOpen ? 0 : 2538;
                }
                break;

            case Tutorial.E_Progress.AfterStickered:
                {
                    m_TutorialHint.textId = !m_StickerShopOpen ? 0 : 2548;
                    m_AutoHide = true;
                }
                break;

            case Tutorial.E_Progress.PhotoStudio:
                {
                    m_TutorialHint.textId = !m_GameModeOpen ? 0 : 2539;
                }
                break;

            case Tutorial.E_Progress.InPhotoStudio:
                {
                    m_TutorialHint.textId = !m_PhotoStudioOpen ? 0 : 2549;
                    m_AutoHide = true;
                }
                break;

            case Tutorial.E_Progress.MainMenu:
                {
                    // Hidden while the photo editor is shown or the game mode screen is closed.
                    m_TutorialHint.textId = PhotoEditor.Instance.isShown || !m_GameModeOpen ? 0 : 2529;
                }
                break;

            case Tutorial.E_Progress.End:
                {
                    m_TutorialHint.textId = 2532;
                }
                break;

            default:
                {
                    m_TutorialHint.textId = 0;
                }
                break;
        } 

        // Any id above 0 shows the hint with a green fade; 0 hides it.
        bool show = (m_TutorialHint.textId > 0);
        ShowHint(show, TutorialHint.E_ShowType.GreenFade); 

        if (show)
        {
            // m_PrevProgress is stored only if the finger animation starts. If it does not start,
            // the step is retried on the next frame.
            show = m_TutorialFingerManager.StartAnimation();

            if (show)
            {
                m_PrevProgress = tutorial.progress;
            }
        } 
    }

    private void UpdateAutoHint()
    {
        if (m_AutoHide)
        {  
            // Closes once BeforeCloseDuration has passed since auto-hide began, but waits while an
            // advance is in flight.
            if (Time.time - m_OnEndTimer > BeforeCloseDuration && !tutorial.advancing)
            {
                CloseAutoHint();
            }
        }
        else
        {
            m_OnEndTimer = Time.time;
        }
    }

    private void CloseAutoHint()
    {
        if (m_AutoHide)
        {
            // Hides without a fade and ends auto-hide, which restarts the timer refresh in
            // UpdateAutoHint.
            ShowHint(false, TutorialHint.E_ShowType.Immediately);
            m_AutoHide = false;
        }
    }

    private void OnCanBePlaced(bool yesNo, GuiInventoryRenderer rnd)
    {
        // Only the renderer named ItemRenderer2 becoming placeable during SlideInventory counts.
        // The handler detaches itself first so this subscription advances just once.
        if (yesNo && rnd.Name == "ItemRenderer2" && tutorial.progress == Tutorial.E_Progress.SlideInventory)
        { 
            GuiInventoryRenderer.CanBePlaced -= OnCanBePlaced;
            tutorial.Advance(true, false, true);    
        }
    }  

    private void ShowHint(bool show, TutorialHint.E_ShowType showType = TutorialHint.E_ShowType.GreenFade)
    {
        // Repeated calls with the same visibility are ignored, so per-frame calls from UpdateHint
        // do not restart the hint's fade.
        if (m_HintShown == show)
        {
            return;
        }

        m_HintShown = show;
        m_TutorialHint.Show(show, showType);
    }

    private void OnShowTutorial(bool show, TutorialHint.E_ShowType showType)
    { 
        ShowHint(show, showType);

        if (!show)
        {
            // Tells StopAnimations whether the hide was immediate.
            m_TutorialFingerManager.StopAnimations(showType == TutorialHint.E_ShowType.Immediately);
        } 
    }

    private void OnWorkGroupChanged(Group workGroup, Group addedGroup, E_ChangeWG_Reason reason)
    {
        if (!tutorial.inProgress)
        {
            return;
        }

        switch (tutorial.progress) 
        {
            // Any work-group change advances these two steps, whatever its reason.
            case Tutorial.E_Progress.ConnectFirstPart:
            case Tutorial.E_Progress.TurnThePage:
                { 
                    tutorial.Advance(true, false, true);
                }
                break;

            case Tutorial.E_Progress.AssembleWholeModel:
                { 
                    // Assembly ends only when the model reports completed. Its auto-hint is closed
                    // before advancing.
                    if (model.completed)
                    {
                        CloseAutoHint();
                        tutorial.Advance(true, true, true);
                    }
                }
                break;

            case Tutorial.E_Progress.DragPart:
                {  
                    if (reason == E_ChangeWG_Reason.PartCreate)
                    {
                        tutorial.Advance(true, false, true);
                    }

                    // The orbit baseline is re-captured on every change during DragPart, so Orbit
                    // measures rotation from the last drag.
                    m_OrbitOrigin = GameCamera.Instance.Transform.rotation;
                }
                break;
        } 
    }

    private void OnPaintPart(Part part, SubPart subPart, int materialIndex, Material paintedMaterial, MaterialGroup materialGroup, ref Paint paint)
    {
        if (!tutorial.inProgress)
        {
            return;
        }

        // Ignores paint events while a step change is already in flight, so one paint cannot
        // advance twice.
        if (tutorial.advancing)
        {
            return;
        }

        if (tutorial.progress == Tutorial.E_Progress.PaintFirstPart)
        {
            tutorial.Advance(true, false, true);
        }
    }

    private void OnApplySticker(Model.StickerRecord sticker)
    {
        if (!tutorial.inProgress)
        {
            return;
        }

        if (tutorial.advancing)
        {
            return;
        }

        if (tutorial.progress == Tutorial.E_Progress.ApplySticker)
        {
            tutorial.Advance(true, false, true);
        }
    }

    private void OnModifySticker(Model.StickerRecord sticker)
    {
        if (!tutorial.inProgress)
        {
            return;
        }

        if (tutorial.advancing)
        {
            return;
        }

        if (tutorial.progress == Tutorial.E_Progress.DragSticker)
        {
            tutorial.Advance(true, false, true);
        }
    }

    private void OnSkipTutorial()
    {
        if (tutorial.advancing)
        {
            return;
        }

        // Ignores the press while a skip popup is already stacked, so only one confirmation can be
        // open.
        if (GuiFrontendTelrotro.IsStacked<GuiViewPopupSkipTutorial>())
        {
            return;
        }

        GuiViewPopupSkipTutorial popup = GuiFrontendTelrotro.ShowScreen<GuiViewPopupSkipTutorial>();

        if (popup != null)
        {
            // Removing the handler before adding it keeps a single subscription if the same popup
            // instance is returned again.
            popup.WaitForUserResponse -= OnSkipTutorialResponse;
            popup.WaitForUserResponse += OnSkipTutorialResponse; 
        }
    }

    private void OnSkipTutorialResponse(bool accepted)
    {
        if (accepted)
        {
            // On confirmation the tutorial is skipped, the button is hidden, and the hub scene is
            // loaded. Declining does nothing.
            SingletonMonoBehaviourPersistent<Tutorial>.Instance.Skip();
            m_ButtonSkipTutorial.IsVisible = false;

            if (Game.Instance != null)
            {
                Game.Instance.LoadScene("hub");
            }
        }
    }

    private void OnShowPaintShop(bool st)
    {
        if (!tutorial.inProgress)
        {
            return;
        }

        m_PaintShopOpen = st;

        // Closing the paint shop during AfterPainted ends that stage. The sticker and photo
        // handlers below follow the same pattern.
        if (!st && tutorial.progress == Tutorial.E_Progress.AfterPainted)
        {
            CloseAutoHint();
            tutorial.Advance(true, true, true);
        }
    }

    private void OnShowPhotoStudio(bool st)
    {
        if (!tutorial.inProgress)
        {
            return;
        }

        m_PhotoStudioOpen = st;

        if (!st && tutorial.progress == Tutorial.E_Progress.InPhotoStudio)
        {
            CloseAutoHint();
            tutorial.Advance(true, true, true);
        }
    }

    private void OnShowStickerShop(bool st)
    {
        if (!tutorial.inProgress)
        {
            return;
        }

        m_StickerShopOpen = st;

        if (!st && tutorial.progress == Tutorial.E_Progress.AfterStickered)
        {
            CloseAutoHint();
            tutorial.Advance(true, true, true);
        }
    }

    private void OnShowGameMode(bool st)
    {
        if (!tutorial.inProgress)
        {
            return;
        }

        m_GameModeOpen = st;

        // During MainMenu the hint follows the game mode screen directly, with a normal fade.
        if (tutorial.progress == Tutorial.E_Progress.MainMenu)
        {
            ShowHint(m_GameModeOpen, TutorialHint.E_ShowType.NormalFade);
        } 
    }

    private void OnPageWasFinished(bool leftPage, int finishedIndex)
    {
        if (!tutorial.inProgress)
        {
            return;
        }

        // Only right-hand page 2 finishing during TurnThePage sets the flag.
        if (finishedIndex == 2 && !leftPage && tutorial.progress == Tutorial.E_Progress.TurnThePage)
        {
            m_TurnThePageDone = true;
        }
    }

    private void OnPreLoadScene(string name)
    {
        // Loading "hub" while at MainMenu advances the tutorial, whichever path started the load.
        if (name == "hub" && tutorial.progress == Tutorial.E_Progress.MainMenu)
        {
            tutorial.Advance(true, true, true);
        }
    }

    private void OnShowWorkbench(bool st)
    {
        // Unlike the other screen handlers, this one has no in-progress check, so the workbench
        // state is tracked whenever the menu is open.
        m_WorkbenchOpen = st;
    }
}
