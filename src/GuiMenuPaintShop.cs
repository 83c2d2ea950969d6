/*
 * Runs the paint-shop menu. OnInitialize finds the buttons and the paints and categories panels,
 * wires their events, and subscribes to the game's ShowPaintShop event, which opens or closes both
 * panels together. OnUpdate recomputes button visibility and enabled state each frame from the
 * current model, its work group and the tutorial. The Clear and Undo buttons are refreshed only on
 * activation and on the inventory's change events. Clear and Paint All act only after the player
 * confirms in a yes/no popup.
 */
using UnityEngine;
using Common;

public class GuiMenuPaintShop : GuiMenu
{
	private GuiButton						m_ButtonAssemble = null;
	private GuiButton						m_ButtonResetZoom = null;
	private GuiButtonHidingLabel			m_ButtonClear = null;
	private GuiButtonHidingLabel			m_ButtonUndo = null;
	private GuiButton						m_ButtonPaintAll = null;
	private GuiPaintsInventory				m_PaintsInventory = null;
	private GuiPaintCategories				m_PaintCategories = null;
    private GuiButton m_ButtonCloseInventory = null;

    public GameObject Screen_Tutorial;

	private Model model
	{
		get {
			return Game.Instance.Model;
		}
	}

    /// <summary>
    /// Depends on OnInitialize having already assigned m_PaintsInventory. The paint is wiped only
    /// while the "cleatpaint" pref is still 0 and the tutorial screen is inactive. Setting the pref
    /// to 1 afterwards makes this a one-time clear. If the tutorial screen is active, the clear
    /// waits for a later Start.
    /// </summary>
    private void Start()
    {
        Screen_Tutorial = transform.Find("../Screen_Tutorial").GetComponent<Transform>().gameObject;
        if (PlayerPrefs.GetInt("cleatpaint") == 0 && !Screen_Tutorial.activeSelf)
        {
            m_PaintsInventory.UnpaintModel();
            PlayerPrefs.SetInt("cleatpaint", 1);
        }
    }

    protected override void OnInitialize()
	{
		base.OnInitialize();

		m_ButtonAssemble = GetChild<GuiButton>("button_Assemble");
		m_ButtonResetZoom = GetChild<GuiButton>("button_ResetZoom");
		m_ButtonClear = GetChild<GuiButtonHidingLabel>("button_Clear");
		m_ButtonUndo = GetChild<GuiButtonHidingLabel>("button_Undo");
		m_ButtonPaintAll = GetChild<GuiButton>("button_PaintAll");
        m_ButtonCloseInventory = GetChild<GuiButton>("scroller_Paints/CloseButton");

		// Passing true includes inactive children, so the panel is found even while it is hidden.
		// Only the first match is used.
		GuiPaintsInventory[] guiChild = GetComponentsInChildren<GuiPaintsInventory>(true);
		m_PaintsInventory = (guiChild.Length > 0) ? guiChild[0] : null;
		if (m_PaintsInventory != null)
		{
			m_PaintsInventory.OnInitialize();
		}

		GuiPaintCategories[] guiChildCategories = GetComponentsInChildren<GuiPaintCategories>(true);
		m_PaintCategories = (guiChildCategories.Length > 0) ? guiChildCategories[0] : null;
		if (m_PaintCategories != null)
		{
			m_PaintCategories.OnInitialize();
		}

		Game.Instance.ShowPaintShop += OnShowPaintShop;
		
		m_ButtonClear.Released += OnClearReleased;
		m_ButtonUndo.Released += OnUndoReleased;
		m_ButtonPaintAll.Released += OnPaintAllReleased;
		
		// Unlike the null-checked initialization above, these subscriptions need a paints
		// inventory to exist.
		m_PaintsInventory.UsedPaintCountChanged += UpdateClearButton;
		m_PaintsInventory.paintUndoManager.UndoPaintCountChanged += UpdateUndoButton;
    }

    protected override void OnDeinitialize()
	{
		if (m_PaintsInventory != null)
		{
			m_PaintsInventory.OnDeinitialize();
		}
		if (m_PaintCategories != null)
		{
			m_PaintCategories.OnDeinitialize();
		}
		// Game.Instance may already be gone during teardown, so the unsubscription is guarded.
		if (Game.Instance != null)
		{
			Game.Instance.ShowPaintShop -= OnShowPaintShop;
		}
		
		base.OnDeinitialize();
	}

	protected override void OnVisible()
	{
		base.OnVisible();
	}

	protected override void OnActivated()
	{
		// Activation is ignored while a level or the loading screen is in progress, so the hint
		// and button refresh happen on a later activation.
		if (Game.LoadingScreenActive || Game.LoadInProgress)
		{
			return;
		}
		
		base.OnActivated();

        SingletonMonoBehaviourPersistent<StaticHint>.Instance.ShowHint(5002, false, StaticHint.E_HintPriority.Low);

        // Clear and Undo otherwise change only when the inventory raises its events, so they are
        // synced here on every activation.
        UpdateClearButton();
        UpdateUndoButton();
	}

	protected override void OnHidden()
	{
		base.OnHidden();
	}

	protected override bool OnEscape()
	{
        return CanBeClosedBasedUponTutorial(Tutorial.E_Progress.AfterPainted);
    }

    /// <summary>
    /// Shows or hides the paints and categories panels together, then prepares the part selector's
    /// area-scan render texture.
    /// </summary>
    private void OnShowPaintShop(bool show)
	{
		m_PaintsInventory.Show(show);
		m_PaintCategories.Show(show);

        Game.Instance.ModelPartSelector.PrepareRenderTextureForAreaScan(0);
	}

	protected override void OnUpdate()
	{
		// Skips the per-frame update while loading, so button states are held at their last
		// values.
		if (Game.LoadingScreenActive || Game.LoadInProgress)
		{
			return;
		}
		
		base.OnUpdate();
		
		bool		completed = (model && model.completed);
		// Without a box, assembled equals completed. With a box, it needs a current bag that is
		// itself assembled. For example, a boxed model whose current bag is null counts as not
		// assembled, so Assemble stays enabled.
		bool		assembled = (model && (!model.hasBox && completed != false || (model.hasBox && (model.Box.currentBag != null && model.Box.currentBag.assembled))));
		// A missing model counts as an empty work group. This hides Paint All and disables Reset
		// Zoom.
		bool		emptyWorkGroup = (!model || ((model.WorkGroup == null || model.WorkGroup.empty)));
		bool		isModelChooserShown = GameGui.Instance.ChooseModel.isShown;
        bool        canBeReset = Player.Instance.BlackBoard.Desire.CanBeReset;

        m_ButtonResetZoom.IsEnabled = emptyWorkGroup ? false : canBeReset;
        m_ButtonAssemble.IsEnabled = model && !assembled;
		m_ButtonAssemble.IsVisible = !isModelChooserShown;
		m_ButtonResetZoom.IsVisible = !isModelChooserShown;
		m_ButtonPaintAll.IsVisible = !emptyWorkGroup;


		// While the tutorial runs, the inventory close button stays hidden until progress reaches
		// DontHoldHorizontal2. After the tutorial finishes, this method leaves it untouched.
		if (!tutorial.finished)
		{
			if (tutorial.progress < Tutorial.E_Progress.DontHoldHorizontal2)
			{
				m_ButtonCloseInventory.IsVisible = false;
			}
			else
			{
				m_ButtonCloseInventory.IsVisible = true;
			}
		}
	}

	private void UpdateClearButton()
	{
		m_ButtonClear.IsEnabled = m_PaintsInventory.isAnyPaintUsed;
	}

	private void UpdateUndoButton()
	{
		m_ButtonUndo.IsEnabled = m_PaintsInventory.paintUndoManager.isUndoAvailable;
	}

	private void OnClearReleased(GuiButton button)
	{
		ShouldReallyUnpaintModel();
	}

	private void OnUndoReleased(GuiButton button)
	{
		m_PaintsInventory.paintUndoManager.UndoPaint();
	}
	
	private void OnPaintAllReleased(GuiButton button)
	{
		ShouldReallyPaintAll();
	}
	
	/// <summary>
	/// If the popup cannot be pushed, the method returns with no effect. Otherwise the model is
	/// unpainted only when the popup closes with a yes result.
	/// </summary>
	private void ShouldReallyUnpaintModel()
	{
		GuiViewPopupYesNoPaint		popup = Frontend.PushView<GuiViewPopupYesNoPaint>();
		
		if (popup.FastIsNull())
		{
			return;
		}
		
		popup.Caption.TextID = 1015;			// Remove paint
		popup.Text.TextID = 1016;			// Remove paint from the whole model?
		popup.HasClosed += (result) =>
		{
			if (result)
			{
				m_PaintsInventory.UnpaintModel();
			}
		};
	}
	
	/// <summary>
	/// Same confirm flow as the clear popup, but a yes paints the whole model with the currently
	/// selected color.
	/// </summary>
	private void ShouldReallyPaintAll()
	{
		GuiViewPopupYesNoPaint		popup = Frontend.PushView<GuiViewPopupYesNoPaint>();
		
		if (popup.FastIsNull())
		{
			return;
		}
		
		popup.Caption.TextID = 1024;			// Paint all
		popup.Text.TextID = 1023;			// Paint whole model?
		popup.HasClosed += (result) =>
		{
			if (result)
			{
				m_PaintsInventory.PaintWholeModelCurrentColor();
			}
		};
	}

    protected override void OnAdvanceTutorial(Tutorial.E_Progress progress, bool stepCompleted, bool advanceImmediately)
    {
		// Reaching the tutorial's End step reveals the close button that OnUpdate kept hidden
		// during the earlier steps.
		if (progress == Tutorial.E_Progress.End)
		{
			m_ButtonCloseInventory.IsVisible = true;
		}
    }
}
