/*
 * Main-scene frontend that turns Game events into stack changes. A model change or box opening
 * clears the stack and rebuilds it from the tutorial screen and then game mode or the box screen.
 * The workbench, paint, sticker and photo tool events each unwind to game mode before pushing.
 * Pops trigger side effects: leaving a celebration screen opens game mode, and landing back on
 * game mode saves the model thumbnail.
 */
using UnityEngine;

public sealed class GuiFrontendMain : GuiFrontendTelrotro
{
    public const string viewName_ScreenBox = "Screen_Box";

    public const string viewName_ScreenWorkbench = "Screen_Workbench";
    public const string viewName_ScreenPaintShop = "Screen_PaintShop";
    public const string viewName_ScreenStickerStudio = "Screen_StickerShop";
    public const string viewName_ScreenPhotoStudio = "Screen_PhotoStudio";
    public const string viewName_ScreenGameMode = "Screen_GameMode";

    protected override void OnInitialize()
    {
        base.OnInitialize();

        Game.Instance.ModelPostChange += new Game.ModelPostChangeDelegate(OnModelPostChange);
        Game.Instance.ModelShowBox += new Game.ModelShowBoxDelegate(OnModelShowBox);

        Game.Instance.ShowWorkbench += new Game.ShowWorkbenchDelegate(OnShowWorkbench);
        Game.Instance.ShowPaintShop += new Game.ShowPaintShopDelegate(OnShowPaintShop);
        Game.Instance.ShowStickerShop += new Game.ShowStickerShopDelegate(OnShowStickerShop);
        Game.Instance.ShowPhotoStudio += new Game.ShowPhotoStudioDelegate(OnShowPhotoStudio);
        Game.Instance.ShowGameMode += new Game.ShowGameModeDelegate(OnShowGameMode);
    }

    /// <summary>
    /// Removing newly created delegates works because delegate removal matches on target and
    /// method; nothing is removed when Game is gone.
    /// </summary>
    protected override void OnDeinitialize()
    {
        if (!ReferenceEquals(Game.Instance, null))
        {
            Game.Instance.ModelPostChange -= new Game.ModelPostChangeDelegate(OnModelPostChange);
            Game.Instance.ModelShowBox -= new Game.ModelShowBoxDelegate(OnModelShowBox);

            Game.Instance.ShowWorkbench -= new Game.ShowWorkbenchDelegate(OnShowWorkbench);
            Game.Instance.ShowPaintShop -= new Game.ShowPaintShopDelegate(OnShowPaintShop);
            Game.Instance.ShowStickerShop -= new Game.ShowStickerShopDelegate(OnShowStickerShop);
            Game.Instance.ShowPhotoStudio -= new Game.ShowPhotoStudioDelegate(OnShowPhotoStudio);
            Game.Instance.ShowGameMode -= new Game.ShowGameModeDelegate(OnShowGameMode);
        }

        base.OnDeinitialize();
    }

    protected override void OnViewPopped(GuiView view)
    {
        // Closing either celebration screen opens game mode and requests a review.
        if (view.name == GuiMenuWorkbench.viewName_ScreenCelebrationModel ||
            view.name == GuiMenuWorkbench.viewName_ScreenCelebrationModelExpert)
        {
            if (!ReferenceEquals(Game.Instance, null))
            {
                Game.Instance.OpenGameMode();
                TelrotroUtils.AskForReview();
            }
        }

        // Checked against the stack after the pop. Landing on game mode from a screen that is not
        // a modal, jobs view or loading screen saves the thumbnail. Leaving the workbench also
        // hides the assembly manual.
        if (TopView is GuiMenuGameMode &&
            !(view is GuiViewModal) &&
            !(view is GuiViewJobs) &&
            !(view is GuiViewLoadingScreen))
        {
            if (!ReferenceEquals(Game.Instance, null))
            {
                if (view is GuiMenuWorkbench && !ReferenceEquals(Game.Instance.AssemblyManual, null))
                {
                    Game.Instance.AssemblyManual.Show(false, false);
                }

                Game.Instance.SaveModelThumb();
            }
        }

        base.OnViewPopped(view);
    }

    private void OnModelPostChange(Model newModel)
    {
        // Ignored while a jobs view is on top or VR is already active.
        if (TopView is GuiViewJobs || Game.Instance.CardboardManager.VRModeActive)
        {
            return;
        }

        // The stack is cleared and the tutorial screen goes first if needed. Then VR is switched
        // on, or game mode is pushed.
        PopAllViews(false);
        PushTutorial();

        if (MonzoBase.VRMode)
        {
            Game.Instance.CardboardManager.VRModeActive = true;
        }
        else
        {
            PushView(viewName_ScreenGameMode);
        }

        var tutorialProgress = SingletonMonoBehaviourPersistent<Tutorial>.Instance.progress;

        // Opens at most one tool, and the first match wins. The workbench opens for an unfinished
        // model unless the tutorial has reached painting, and never in VR; otherwise the paint,
        // sticker or photo studio opens on matching unfinished-tutorial steps. The < test relies
        // on E_Progress order. For example, with an incomplete model and the tutorial at
        // PaintFirstPart, the workbench test fails and the paint shop opens.
        var showWorkbench = (Game.Instance.Model != null && !Game.Instance.Model.completed);
        showWorkbench &= !SingletonMonoBehaviourPersistent<Tutorial>.Instance.inProgress || tutorialProgress < Tutorial.E_Progress.PaintFirstPart;
        showWorkbench &= !MonzoBase.VRMode;

        if (showWorkbench)
        {
            Game.Instance.OpenWorkbench();
            return;
        }

        var showPaintShop = !SingletonMonoBehaviourPersistent<Tutorial>.Instance.finished &&
            (tutorialProgress == Tutorial.E_Progress.PaintFirstPart || tutorialProgress == Tutorial.E_Progress.AfterPainted);
        if (showPaintShop)
        {
            Game.Instance.OpenPaintShop();
            return;
        }

        var showStickerShop = !SingletonMonoBehaviourPersistent<Tutorial>.Instance.finished &&
            (tutorialProgress == Tutorial.E_Progress.DragSticker || tutorialProgress == Tutorial.E_Progress.ApplySticker || tutorialProgress == Tutorial.E_Progress.AfterStickered);
        if (showStickerShop)
        {
            Game.Instance.OpenStickerShop();
            return;
        }

        var showPhotoStudio = !SingletonMonoBehaviourPersistent<Tutorial>.Instance.finished &&
            tutorialProgress == Tutorial.E_Progress.InPhotoStudio;
        if (showPhotoStudio)
        {
            Game.Instance.OpenPhotoStudio();
            return;
        }
    }

    /// <summary>
    /// Only reallyOpen rebuilds the stack; false does nothing here.
    /// </summary>
    private void OnModelShowBox(Model newModel, bool reallyOpen)
    {
        if (reallyOpen)
        {
            PopAllViews(false);
            PushTutorial();
            PushView(viewName_ScreenBox);
        }
    }

    private void OnShowGameMode(bool show)
    {
        if (show)
        {
            PopViewsUntil(viewName_ScreenGameMode, false);
        }
    }

    private void OnShowWorkbench(bool show)
    {
        ShowFromGameMode(viewName_ScreenWorkbench, show);
    }

    private void OnShowPaintShop(bool show)
    {
        ShowFromGameMode(viewName_ScreenPaintShop, show);
    }

    private void OnShowStickerShop(bool show)
    {
        ShowFromGameMode(viewName_ScreenStickerStudio, show);
    }

    private void OnShowPhotoStudio(bool show)
    {
        ShowFromGameMode(viewName_ScreenPhotoStudio, show);
    }

    /// <summary>
    /// Shared by the four tool events: unwind to game mode, then push the tool. A show value of
    /// false does nothing here.
    /// </summary>
    private void ShowFromGameMode(string viewName, bool show)
    {
        if (show)
        {
            PopViewsUntil(viewName_ScreenGameMode, false);
            PushView(viewName);
        }
    }

    /// <summary>
    /// Clears the whole stack. When the editor closes, game mode is pushed and
    /// Game.ShowPhotoStudio(true) is invoked; that reaches OnShowPhotoStudio, which pushes the
    /// photo studio above game mode.
    /// </summary>
    protected override void OnShowPhotoEditor(bool show, int modelNameId, string packageName)
    {
        PopAllViews(false);

        if (show)
        {
            PushView(viewName_ScreenPhotoEditor);
        }
        else
        {
            PushView(viewName_ScreenGameMode);
            Game.Instance.ShowPhotoStudio(true);
        }
    }

    /// <summary>
    /// Pushes the tutorial screen only while the tutorial runs, and never a second copy.
    /// </summary>
    protected override void PushTutorial()
    {
        if (!SingletonMonoBehaviourPersistent<Tutorial>.Instance.inProgress)
        {
            return;
        }

        if (Contains(viewName_ScreenTutorial))
        {
            return;
        }

        PushView(viewName_ScreenTutorial);
    }

    protected override void OnAppFocus()
    {
    }

    protected override void OnAppPause()
    {
    }
}
