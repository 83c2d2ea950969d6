/*
 * Drives the workbench screen where a model is assembled. OnInitialize looks up its buttons,
 * inventory and tap-point template, then subscribes to Game and Player events, and
 * OnModelPreChange moves the per-model ShowHint and WorkGroupChanged subscriptions from the old
 * model to the new one. When a work-group change leaves a model completed or its current bag
 * assembled, OnWorkGroupChanged records unlock flags and achievements and starts a coroutine that
 * pushes a celebration view once no tap part can still be placed. OnUpdate runs every frame to set
 * the progress bar, button visibility and whether the assembly manual is shown. OnDeinitialize and
 * OnHidden remove the subscriptions made in OnInitialize and OnVisible.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Most lifecycle overrides call their base version first; OnDeinitialize calls it last, after
/// every unsubscription and coroutine stop.
/// </summary>
public class GuiMenuWorkbench : GuiMenuSimple
{	
	
	/// <summary>
	/// Pushed by ShowCelebration when a model is completed, and by Celeb for the second celebration
	/// button; it is also the only view that can trigger the easter-egg popup.
	/// </summary>
	public static readonly string viewName_ScreenCelebrationModel = "Screen_CelebrationFinishedModel";
	public static readonly string viewName_ScreenCelebrationModelExpert = "Screen_CelebrationFinishedModelExpert";
	/// <summary>
	/// Pushed when a bag is assembled but the model is not yet complete.
	/// </summary>
	private static readonly string viewName_ScreenCelebrationBag = "Screen_CelebrationFinishedBag";
	/// <summary>
	/// Compared with the model's AssetBundleInfo.Category to decide whether a first build counts
	/// toward the CompleteFiveDaVinci achievement.
	/// </summary>
	private const string CategoryDaVinci = "DaVinci";
	private const int invalidIndex = -1;

	/// <summary>
	/// Icon is activated together with exactly one of icon_1 to icon_11 when a model listed in
	/// OnWorkGroupChanged is completed and its flag is not yet set.
	/// </summary>
	public GameObject Icon;
	public GameObject icon_1;
	public GameObject icon_2;
	public GameObject icon_3;
	public GameObject icon_4;
	public GameObject icon_5;
	public GameObject icon_6;
	public GameObject icon_7;
	public GameObject icon_8;
	public GameObject icon_9;
	public GameObject icon_10;
	public GameObject icon_11;
	
	protected override void OnInitialize()
	{
		base.OnInitialize();

		// m_HintActive is static, so this resets the hint state shared by every instance and read
		// through HintShown.
		m_HintActive = false;

		m_ButtonBoxView = GetChild<GuiButton>("button_BoxView");
		m_ButtonAssemble = GetChild<GuiButton>("button_Assemble");
		m_ButtonAssemblePage = GetChild<GuiButton>("button_AssemblePage");
		m_ButtonPutBack = GetChild<GuiButton>("button_PutBack");
		m_ButtonMyModels = GetChild<GuiButton>("button_MyModels");
		m_Hint = GetChild<GuiGroup>("text_Hint");
		m_HintText = m_Hint.GetChild<GuiText>("Label");
		m_ProgressBar = GetChild<GuiProgressBar>("progressBar");
		
		m_Hint.IsVisible = false;
		
		m_ButtonCloseInventory = GetChild<GuiButton>("scroller_Inventory/CloseButton");
		
		m_HintAnimation = m_Hint.GetComponent<GuiTransformInterpolator>();
		
		m_AnimatedItemImage = GetChild<GuiImage>("AnimatedItemImage");
		m_AnimatedItemImage.IsVisible = false;
		
		m_ManualCheck = GetChild<GuiGroup>("image_ManualCheck");
		m_AnimScript = m_ManualCheck.GetComponent<GuiManualCheckAnim>();
		
		// The manual-check animation's last page is reset before switching to the box view.
		m_ButtonBoxView.Released = delegate (GuiButton button)
		{
			m_AnimScript.ResetLastPage();
			Game.Instance.OpenBoxView();
		};
		
		m_ButtonAssemble.Released = delegate(GuiButton button)
		{
			// Assembling is ignored when there is no model or it is already complete.
			if (model == null || model.completed)
				return;
			
			// When the tutorial is still advancing, this press does nothing at all. Otherwise the
			// tutorial is stepped forward until it reaches AssembleModel, and stepped once more
			// with all three flags true if it is still before AssembleRest.
			bool bAdvanceTutorial = true;
			if (!tutorial.finished)
			{
				if (tutorial.advancing)
				{
					bAdvanceTutorial = false;
				}
				else
				{	// advance through the end of the tutorial if the user presses Assemble,
					// and make sure the assembly is done in the rest of the model
					while (tutorial.progress < Tutorial.E_Progress.AssembleModel)
						tutorial.Advance();
					if (tutorial.progress < Tutorial.E_Progress.AssembleRest)
						tutorial.Advance(true, true, true); // skip assembly animation
				}
			}
			
			// do not assemble at the same time as the tutorial advancing to the next tutorial progress
			// - would otherwise cause errors
			if (bAdvanceTutorial)
			{
				// Full assembly passes false, while the page button passes true to the same
				// method. The inventory buttons are destroyed afterwards.
				model.AssembleAll(false);
				m_Inventory.DestroyButtons();
			}
		};
		
		
		m_ButtonAssemblePage.Released = delegate(GuiButton button)
		{
			if (model == null || model.completed)
				return;
			
			model.AssembleAll(true);
		};
		
		// The true argument includes inactive children. Only the first inventory found is used,
		// and it is initialized and deinitialized from here rather than on its own.
		GuiInventory[] inventories = GetComponentsInChildren<GuiInventory>(true);
		m_Inventory = inventories.Length > 0 ? inventories[0] : null;
		if (m_Inventory != null)
			m_Inventory.OnInitialize();
		
		m_TapPointButton = GetChild<GuiButton>("button_TapPoint");
		// The template button's parent group is what _UpdateTapPoints shows or hides as a whole.
		m_TapPointButtonParent = m_TapPointButton.GuiTransform.Parent.GetComponent<GuiGroup>();
		m_TapPointButton.IsVisible = false;
		
		// Each of these four handlers is removed again in OnDeinitialize.
		Game.Instance.ShowWorkbench += OnShowWorkbench;
		Game.Instance.ModelPreChange += OnModelPreChange;
		Game.Instance.ModelPostChange += OnModelPostChange;
		Game.Instance.ModelShowBox += OnModelShowBox;
		
		Player.Instance.DragEnds += OnDragEnds;
		
		if (m_ButtonMyModels != null)
		{
			// The button is shown only when more than one model is available, for example two or
			// more.
			List<ProductBase> availableModels = TelrotroUtils.GetAvailableModels(Game.Instance.transform.root);
			m_ButtonMyModels.IsVisible = availableModels != null && availableModels.Count > 1;
		}

		m_ButtonCeleb1 = GetChild<GuiButton>("button_Celeb1");
		m_ButtonCeleb1.Released += Celeb;
		
		m_ButtonCeleb2 = GetChild<GuiButton>("button_Celeb2");
		m_ButtonCeleb2.Released += Celeb;

		// All four buttons start hidden here; after that, OnUpdate sets the put-back button's
		// enabled state and visibility every frame.
		m_ButtonAssemble.IsVisible = false;
		m_ButtonAssemblePage.IsVisible = false;
		m_ButtonMyModels.IsVisible = false;
		m_ButtonPutBack.IsVisible = false;
		
	}

	/// <summary>
	/// Read from Game.Instance on every access, so it follows model switches and may be null.
	/// </summary>
	Model model
	{
		get { return Game.Instance.Model; }
	}
	
	public GuiInventory Inventory
	{
		get { return m_Inventory; }
		private set {}
	}
	
	protected override void OnDeinitialize()
	{	
		if (m_Inventory != null)
			m_Inventory.OnDeinitialize();
		
		// Each unsubscription first checks that its singleton still exists.
		if (null != Player.Instance && Player.Instance.DragEnds != null)
			Player.Instance.DragEnds -= OnDragEnds;
		
		if (Game.Instance != null)
		{
			Game.Instance.ModelPostChange -= OnModelPostChange;
			Game.Instance.ModelPreChange -= OnModelPreChange;	
			Game.Instance.ShowWorkbench -= OnShowWorkbench;
			Game.Instance.ModelShowBox -= OnModelShowBox;
		}
		
		ReleaseTapPoints();
		
		// Stops any pending celebration or tap-point coroutine started by this menu.
		StopAllCoroutines();
		
		m_ButtonCeleb1.Released -= Celeb;
		m_ButtonCeleb2.Released -= Celeb;

		base.OnDeinitialize();
	}

	protected override void OnActivated()
	{
		// During loading, activation is skipped entirely, including the base call and the
		// inventory repaint.
		if (Game.LoadingScreenActive || Game.LoadInProgress)
			return;

		// The workbench is on top again, so no celebration is open over it.
		if (model)
			model.celebrationOpen = false;

		base.OnActivated();

		if (m_Inventory != null)
		{
			m_Inventory.RepaintButtons();
			m_Inventory.NullDragTest();	
		}

		// The hint is considered only for an incomplete boxed model whose current bag is not yet
		// assembled, and only while the manual's left page index is below 1, for example 0.
		bool bCanConsiderShowingAssemblyHint =
			model && !model.completed && model.hasBox && model.Box.currentBag && !model.Box.currentBag.assembled;
		bCanConsiderShowingAssemblyHint &= Game.Instance.AssemblyManual.LeftPageIndex < 1;
		if (bCanConsiderShowingAssemblyHint)
		{
			SingletonMonoBehaviourPersistent<StaticHint>.Instance.ShowHint(StaticHint.E_Hint.AssemblyHintOld, false, StaticHint.E_HintPriority.Low);
		}
	}
	
	protected override void OnVisible()
	{
		base.OnVisible();

		// Camera callbacks are attached only while the menu is visible; OnHidden removes them.
		GameCamera.Instance.CameraTransformUpdate += OnCameraUpdate;
		GameCamera.Instance.OnCameraUpdateFinished += OnCameraUpdateFinished;
	}
	
	protected override void OnHidden()
	{
		base.OnHidden();
		
		if (GameCamera.Instance != null)
		{
			GameCamera.Instance.CameraTransformUpdate -= OnCameraUpdate;
			GameCamera.Instance.OnCameraUpdateFinished -= OnCameraUpdateFinished;
		}

		if (GameGui.Instance != null)
		{
			// Hiding the workbench also hides the model-choice GUI.
			GameGui.Instance.ChooseModel.Show(false);
		}

		StopAllCoroutines();
	}
	
	protected override bool OnEscape()
	{
		return CanBeClosedBasedUponTutorial(Tutorial.E_Progress.PaintShop);
	}
	
	protected override void OnClosed()
	{
		base.OnClosed();

		// Nor once it is closed: a closed celebration leads to game mode, and the workbench under it closes.
		if (model)
			model.celebrationOpen = false;
	}
	
	/// <summary>
	/// Subscribed per model in OnModelPreChange. Achievements for a completed model are processed
	/// even while loading, before the load check returns.
	/// </summary>
	void OnWorkGroupChanged(Group workGroup, Group addedGroup, E_ChangeWG_Reason reason)
	{
		if (model.completed)
			ProcessBuildingAchievements();

		if (Game.LoadInProgress)
			return;
		
		if (workGroup == null || addedGroup == null)
			return;

		// A change into the work group itself is handled only when caused by a drop into the work
		// group or by AssembleAll.
		if (addedGroup.isWorkGroup && reason != E_ChangeWG_Reason.DropInWorkGroup &&
			reason != E_ChangeWG_Reason.AssembleAll)
			return;

		if (model.completed)
		{
			GameSave.AnyModelWasBuiltEver = true;
			
			// The package name takes precedence; if it is empty, the model object's name is used
			// instead.
			string temp_Model;
			if (0 < model.AssetBundleInfo.PackageName.Length)
				temp_Model = model.AssetBundleInfo.PackageName;
			else
				temp_Model = model.name;
			
			// Each case is guarded by its own PlayerPrefs key, so its body runs only while that
			// key is not 1; it then sets that key and a second key to 1 and shows Icon plus the
			// case's icon. A name with no case leaves everything unchanged.
			switch (temp_Model) {
			case "DodgeViper_prefab":
				if (PlayerPrefs.GetInt ("ClockFordT") != 1) {
					PlayerPrefs.SetInt ("ClockFordT", 1);
					PlayerPrefs.SetInt ("FordT", 1);
					Icon.SetActive (true);
					icon_1.SetActive (true);
				}
				break;
			case "Excavator":
				if (PlayerPrefs.GetInt ("ClockCarbage") != 1) {
					PlayerPrefs.SetInt ("ClockCarbage", 1);
					PlayerPrefs.SetInt ("Garbage_truck", 1);
					Icon.SetActive (true);
					icon_2.SetActive (true);
				}
				break;
			case "DinoStegosaurus":
				if (PlayerPrefs.GetInt ("ClockTriceratops") != 1) {
					PlayerPrefs.SetInt ("ClockTriceratops", 1);
					PlayerPrefs.SetInt ("DinoTriceratops", 1);
					Icon.SetActive (true);
					icon_3.SetActive (true);
				}
				break;
			case "ReciprocatingMotion":
				if (PlayerPrefs.GetInt ("ClockWaterSaw") != 1) {
					PlayerPrefs.SetInt ("ClockWaterSaw", 1);
					PlayerPrefs.SetInt ("WaterSaw", 1);
					Icon.SetActive (true);
					icon_4.SetActive (true);
				}
				break;
			case "PaddleBoat":
				if (PlayerPrefs.GetInt ("ClockPillarLifter") != 1) {
					PlayerPrefs.SetInt ("ClockPillarLifter", 1);
					PlayerPrefs.SetInt ("PillarLifter", 1);
					Icon.SetActive (true);
					icon_5.SetActive (true);
				}
				break;
			case "MirrorPolishingMachine":
				if (PlayerPrefs.GetInt ("ClockPaddleBoat") != 1) {
					PlayerPrefs.SetInt ("ClockPaddleBoat", 1);
					PlayerPrefs.SetInt ("PaddleBoat", 1);
					Icon.SetActive (true);
					icon_6.SetActive (true);
				}
				break;
			case "MirrorGrinding":
				if (PlayerPrefs.GetInt ("ClockMirrorPolishingMachine") != 1) {
					PlayerPrefs.SetInt ("ClockMirrorPolishingMachine", 1);
					PlayerPrefs.SetInt ("MirrorPolishingMachine", 1);
					Icon.SetActive (true);
					icon_7.SetActive (true);
				}
				break;
			case "LanternSystem":
				if (PlayerPrefs.GetInt ("ClockMirrorDrinding") != 1) {
					PlayerPrefs.SetInt ("ClockMirrorDrinding", 1);
					PlayerPrefs.SetInt ("MirrorGrinding", 1);
					Icon.SetActive (true);
					icon_8.SetActive (true);
				}
				break;
			case "Hammer":
				if (PlayerPrefs.GetInt ("ClockLandternSystem") != 1) {
					PlayerPrefs.SetInt ("ClockLandternSystem", 1);
					PlayerPrefs.SetInt ("LanternSystem", 1);
					Icon.SetActive (true);
					icon_9.SetActive (true);
				}
				break;
			case "CatapultL1":
				if (PlayerPrefs.GetInt ("ClockDrill") != 1) {
					PlayerPrefs.SetInt ("ClockDrill", 1);
					PlayerPrefs.SetInt ("Drill", 1);
					Icon.SetActive (true);
					icon_10.SetActive (true);
				}
				break;
			case "AlternateRotation":
				if (PlayerPrefs.GetInt ("ClockCatapultL1") != 1) {
					PlayerPrefs.SetInt ("ClockCatapultL1", 1);
					PlayerPrefs.SetInt ("CatapultL1", 1);
					Icon.SetActive (true);
					icon_11.SetActive (true);
				}
				break;
			}
			
			// In expert mode, the expert celebration is shown only when UpdateVouchers returns
			// true for the product's package name; in every other case the standard model
			// celebration is used.
			if (Game.Instance.AssemblyManual != null && Game.Instance.AssemblyManual.book != null && Game.Instance.AssemblyManual.book.ExpertMode)
			{
				if (SingletonMonoBehaviourPersistent<VoucherManager>.Instance.UpdateVouchers(model.ProductInfo.PackageName))
				{
					ShowCelebration(viewName_ScreenCelebrationModelExpert, 0.4f);
				}
				else
				{
					ShowCelebration(viewName_ScreenCelebrationModel, 0.4f);
				}
			}
			else
			{
				ShowCelebration(viewName_ScreenCelebrationModel, 0.4f);
			}
		}
		else if (model.hasBox && model.Box.currentBag.assembled && !addedGroup.isWorkGroup)
		{
			// Bag celebration: the model is incomplete, its current bag is assembled, and the
			// added group is not the work group.
			ShowCelebration(viewName_ScreenCelebrationBag, 0.4f);
		}
	}

	/// <summary>
	/// The pending flag is set before the coroutine starts, so OnUpdate hides the box-view button
	/// for the whole wait.
	/// </summary>
	private void ShowCelebration(string viewName, float delay)
	{
		model.celebrationShouldBeOpened = true;
		StartCoroutine(_ShowCelebration(viewName, delay));
	}
	
	void OnShowWorkbench(bool show)
	{
		if (show)
		{
			m_Inventory.Show(show);
			Game.Instance.ModelPartSelector.PrepareRenderTextureForAreaScan(/* don't show angles */ 0);
		}
	}

	IEnumerator _ShowCelebration(string viewName, float delay)
	{
		// Don't show the celebration until all parts have been placed. This
		// check is necessary for e.g. the Lunar Rover, where the tap points
		// in the middle are turned visible with a delay.
		while (!AllTapPartsPlaced())
			yield return null;

		// Every caller in this class passes 0.4 seconds.
		if (delay > 0.0f)
		{
			yield return new WaitForSeconds(delay);
		}
		
		// After the push, the model's pending flag is cleared and its open flag is set;
		// OnActivated and OnClosed clear the open flag again.
		Frontend.PushView(viewName);
		// The celebration is open now, no longer pending; the model's animations wait until it closes.
		model.celebrationShouldBeOpened = false;
		model.celebrationOpen = true;
		
		// show blue death easter egg in 1/200 cases, but only for standard celebration screen
		if ((viewName_ScreenCelebrationModel == viewName) && (Random.value < 1.0f/200.0f))
		{
			GuiFrontendTelrotro.ShowScreen <GuiViewPopupBlueDeath>();
		}
	}
	
	/// <summary>
	/// Returns true when no tap part has both an available tap point and its required parts in
	/// place. An empty TapParts list therefore returns true.
	/// </summary>
	bool AllTapPartsPlaced()
	{
		List <TapPart> tapParts = model.TapParts;
		return tapParts.FindIndex(delegate(TapPart tapPart) {
			// check whether there are available tap points (i.e. the model is done being assembled),
			// *and* the part can be placed at the moment (i.e. any required parts are in place)
			return tapPart.availableTapPoints.Count > 0 && tapPart.CheckRequiredParts();
		}) == -1;
	}
	
	void OnModelPreChange(Model oldModel, Model newModel)
	{
		// Any visible hint is hidden before the model changes.
		OnShowHint(false, 0);
		
		if (oldModel)
		{
			oldModel.ShowHint -= OnShowHint;
			oldModel.WorkGroupChanged -= OnWorkGroupChanged;
		}
		
		if (newModel)
		{
			newModel.ShowHint += OnShowHint;
			newModel.WorkGroupChanged += OnWorkGroupChanged;
		}

		// Tap-point records store indexes into a model's TapParts list, so they are destroyed
		// whenever the model or its box changes.
		ReleaseTapPoints();
	}
	
	void OnModelShowBox(Model newModel, bool reallyOpen)
	{
		ReleaseTapPoints();
	}
	
	void OnDragEnds(Group originalGroup, Group draggedGroup, bool successfullyPlaced)
	{
		// A successful drop on a completed model can also award building achievements.
		if (model.completed)
		{
			if (successfullyPlaced)
				ProcessBuildingAchievements();
		}
	}

	/// <summary>
	/// The model's own achievement is reported at 100 if it is still locked. For a DaVinci model's
	/// first build, 20 is added to the CompleteFiveDaVinci progress, so five first builds give 5 ×
	/// 20 = 100. WasBuiltEver makes each model count only once.
	/// </summary>
	void ProcessBuildingAchievements()
	{	
		E_AchievementID id;
		if (GameAchievementsModels.GetAchievementIdFromModel(model, out id))
		{
			if (! GameAchievements.Instance.IsAchievementUnlocked(id))
				GameAchievements.Instance.ReportAchievement(id, 100.0f, Frontend, true);
		}
		if (! model.WasBuiltEver)
		{
			if (string.Compare(CategoryDaVinci, model.AssetBundleInfo.Category) == 0)
			{
				float d = GameAchievements.Instance.GetAchievementProgress(E_AchievementID.CompleteFiveDaVinci);
				d += 20f;
				if (! GameAchievements.Instance.IsAchievementUnlocked(E_AchievementID.CompleteFiveDaVinci))
					GameAchievements.Instance.ReportAchievement(E_AchievementID.CompleteFiveDaVinci, d, Frontend, true);
			}
			model.WasBuiltEver = true;
		}
	}
	
	/// <summary>
	/// Each button is detached from its parent, made visible and destroyed immediately. The list is
	/// then set to null, so later calls return at once until it is built again.
	/// </summary>
	void ReleaseTapPoints()
	{
		if (m_TapPointButtonInstances == null)
			return;

		for (int i = 0; i < m_TapPointButtonInstances.Count; ++i)
		{
			m_TapPointButtonInstances[i].m_Button.GuiTransform.Parent = null;
			m_TapPointButtonInstances[i].m_Button.IsVisible = true;
			m_TapPointButtonInstances[i].m_Button.DestroyImmediate();
		}
		
		m_TapPointButtonInstances.Clear();
		m_TapPointButtonInstances = null;
	}
	
	void OnModelPostChange(Model newModel)
	{}
	
	/// <summary>
	/// Looks for an available tap point whose TapPointA name matches the record. On success, the
	/// record's button is hidden and that part's visible tap points are refreshed.
	/// </summary>
	bool PlaceTapPoint(Model model, TapPointRecord tpr)
	{
		TapPart part = model.TapParts[tpr.m_TapPartIndex];

		bool success = part.Place(part.availableTapPoints.Find(
														 delegate(TapPart.TapPoint tp) {
															 return tp.TapPointA.name == tpr.m_TapPointName; }), true);
		if (success)
		{
			tpr.m_Button.IsVisible = false;
			UpdateVisibleTapPoints(tpr.m_TapPartIndex);
		}
		
		return success;
	}
	
	void OnCameraUpdate(Camera camera)
	{}
	
	void OnCameraUpdateFinished(Camera camera)
	{}
	
	/// <summary>
	/// Returns null when the part reports no change. Otherwise it returns the records for visible,
	/// non-transparent tap points that have a matching button, matched by part index and tap-point
	/// name.
	/// </summary>
	List<TapPointRecord> UpdateVisibleTapPoints(int tapPartIndex)
	{
		TapPart part = model.TapParts[tapPartIndex];
		
		bool changed = part.UpdateVisibleTapPoints();
		
		if (! changed)
			return null;		
		
		List <TapPointRecord> visibleTpr = new List<TapPointRecord>();
		
		for (int i = 0; i < part.visibleTapPointCount; ++i)
		{
			if (part.IsTransparent(i))
				continue;
			
			string tapPointName = part.GetVisibleTapPointName(i);
			
			// O(n^2)
			TapPointRecord tpr = m_TapPointButtonInstances.Find(
				delegate (TapPointRecord rec)
				{
					return rec.m_TapPartIndex == tapPartIndex && rec.m_TapPointName == tapPointName;
				});

			if (tpr == null)
				continue;
			
			visibleTpr.Add(tpr);
		}
		return visibleTpr;
	}
	
	void UpdateTapPoints()
	{
		StartCoroutine(_UpdateTapPoints());
	}
	
	/// <summary>
	/// Gathers the changed records from every tap part and builds one bound per record in the same
	/// order, so index i of additionalBounds matches visibleTpr[i]. It then waits for the
	/// selector's visibility check and places only the buttons whose bound has at least one visible
	/// pixel. If there are no records, the parent group is hidden again.
	/// </summary>
	IEnumerator _UpdateTapPoints()
	{
		List <TapPointRecord> visibleTpr = new List<TapPointRecord>();
		
		m_TapPointButtonParent.IsVisible = true;
		
		for (int i = 0; i < model.TapParts.Count; ++i)
		{
			List <TapPointRecord> tmp_visibleTpr = UpdateVisibleTapPoints(i);
			if (tmp_visibleTpr != null && tmp_visibleTpr.Count > 0)
			{
				visibleTpr.AddRange(tmp_visibleTpr);
			}
		}
	
		if (visibleTpr.Count == 0)
		{
			m_TapPointButtonParent.IsVisible = false;
			yield break;
		}
		
		List <ModelPartSelector.AdditionalBound> additionalBounds = new List<ModelPartSelector.AdditionalBound>(visibleTpr.Count);
		for (int i = 0; i < visibleTpr.Count; ++i)
		{
			ModelPartSelector.AdditionalBound ab = new ModelPartSelector.AdditionalBound();
			ab.m_Transform = model.TapParts[visibleTpr[i].m_TapPartIndex].TapPoints.Find(
					delegate (Transform tp) { return tp.name == visibleTpr[i].m_TapPointName; });
			ab.m_Size = model.TapParts[visibleTpr[i].m_TapPartIndex].Mesh.bounds.size;
				
			additionalBounds.Add(ab);
		}
		
		yield return Game.Instance.ModelPartSelector.CheckAdditionalPartsVisibility(additionalBounds);	

		for (int i = 0; i < additionalBounds.Count; ++i)
		{
			if (additionalBounds[i].m_VisiblePixels < 1)
				continue;
		
			TapPointRecord tpr = visibleTpr[i];
			GuiButton button = tpr.m_Button;
			
			Vector3 worldPos = model.TapParts[tpr.m_TapPartIndex].GetVisibleTapPoint(tpr.m_TapPointName).position;
			// The tap point's world position is converted to canvas coordinates, and the button is
			// centered on that point.
			Vector2 canvasPos = button.GuiTransform.Canvas.WorldToCanvasPoint(worldPos);

			button.IsVisible = true;
			button.GuiTransform.MoveCenterTo(canvasPos.x, canvasPos.y);
		}
	}
	
	/// <summary>
	/// Static, so the value is shared across every workbench instance.
	/// </summary>
	public static bool HintShown { 
		get { return m_HintActive; }
	}
		
	/// <summary>
	/// Showing restarts the animation with the new text ID, but only when an interpolator exists.
	/// Hiding a visible hint plays the animation in reverse and leaves the flags to OnHideHint. Any
	/// other hide takes effect at once.
	/// </summary>
	void OnShowHint(bool show, int textId)
	{
		if (show)
		{
			if (null != m_HintAnimation)
			{
				m_HintAnimation.Stop();
				
				m_HintActive = show;
				m_Hint.IsVisible = show;
				m_HintText.TextID = textId;
			
				m_HintAnimation.Play();
			}
		}
		else if (null != m_HintAnimation && m_Hint.IsVisible)
		{
			m_HintAnimation.Play(true);
			m_HintAnimation.InterpolatorReverseDone += OnHideHint;
		}
		else
		{
			m_Hint.IsVisible = show;
			m_HintActive = show;
		}
	}
	
	/// <summary>
	/// Removes itself, so it runs once for each reverse playback.
	/// </summary>
	void OnHideHint(GuiTransformInterpolator interpolator)
	{
		m_HintAnimation.InterpolatorReverseDone -= OnHideHint;
		m_Hint.IsVisible = false;
		m_HintActive = false;
	}
	
	protected override void OnUpdate()
	{	
	    bool bNoProgressTutorial1 = true;

		if (Game.LoadingScreenActive || Game.LoadInProgress)
			return;

		base.OnUpdate();

		// GetProgress is scaled by 0.01, so 75 becomes 0.75; the bar is set only when that value
		// differs noticeably from the current one.
		float progress = model == null ? 0.0f : model.GetProgress() * 0.01f;
		
		if (!Mathf.Approximately(m_ProgressBar.Value, progress))
			m_ProgressBar.SetValue(progress);
		
		bool modelCompleted = model && model.completed;
		// True when an unboxed model is complete, or when a boxed model's current bag is
		// assembled.
		bool worldmodel_bag_opened = (model && ((!model.hasBox && modelCompleted == true) ||
		                                        (model.hasBox && model.Box.currentBag != null && model.Box.currentBag.assembled)));
		bool cant_groups = (model == null || (model.WorkGroup == null || model.WorkGroup.empty));
		// Put-back is enabled only with a non-empty work group, an incomplete model, no assembled
		// bag and the game in Workbench mode.
		bool put_back_button_enabled = !cant_groups && !modelCompleted && !worldmodel_bag_opened && Game.Instance.mode == Game.E_Mode.Workbench;

		bool manual_shown = Game.Instance.AssemblyManual && Game.Instance.AssemblyManual.isShown;
		bool book_gui_shown = GameGui.Instance.ChooseModel.isShown;
		
		m_ButtonPutBack.IsEnabled = put_back_button_enabled;
		// bNoProgressTutorial1 is true, so the button is visible exactly when the book is in
		// expert mode.
		m_ButtonPutBack.IsVisible = bNoProgressTutorial1==Game.Instance.AssemblyManual.book.ExpertMode;

		// Early in the tutorial, the book GUI is treated as shown so that the manual is not
		// opened.
		if (tutorial.inProgress && tutorial.progress < Tutorial.E_Progress.OpenManual)
			book_gui_shown = true; // suppress open book gui in beginning of the tutorial
		
		m_ButtonCloseInventory.IsVisible = tutorial.finished || !(tutorial.progress < Tutorial.E_Progress.GoToWorld);
		
		// The manual is hidden while the book GUI is shown, and shown while neither of them is
		// open.
		if (book_gui_shown && manual_shown == true)
			Game.Instance.AssemblyManual.Show(false, false);
		else if (!book_gui_shown && manual_shown == false && Game.Instance.AssemblyManual)
			Game.Instance.AssemblyManual.Show(true, true);
		
		// Offered only between bags: the model is incomplete, the current bag is assembled, some
		// bag is still unassembled, and no celebration is pending.
		m_ButtonBoxView.IsVisible = model != null && !model.completed
			&& model.hasBox && !model.Box.allBagsAssembled && model.Box.currentBag != null && model.Box.currentBag.assembled
			&& !model.celebrationShouldBeOpened;
	}
	
	/// <summary>
	/// A button whose name contains "Celeb2" shows the model celebration; any other name shows the
	/// bag celebration. The model's pending flag is not set on this path.
	/// </summary>
	void Celeb(GuiButton button)
	{
		string viewName = viewName_ScreenCelebrationBag;
		
		if (button.Name.Contains("Celeb2"))
			viewName = viewName_ScreenCelebrationModel;
		
		StartCoroutine(_ShowCelebration(viewName, 0.4f));
	}
	
	private GuiButton m_ButtonBoxView;
	private GuiButton m_ButtonAssemble;
	private GuiButton m_ButtonAssemblePage;
	private GuiButton m_ButtonPutBack;
	private GuiGroup m_Hint;
	private GuiText m_HintText;
	private GuiTransformInterpolator m_HintAnimation;
	private GuiButton m_ButtonMyModels;
	private GuiProgressBar m_ProgressBar;

	[HideInInspector]
	public GuiImage m_AnimatedItemImage;

	[HideInInspector]
	public GuiGroup m_ManualCheck;
	private GuiManualCheckAnim m_AnimScript;

	private GuiInventory m_Inventory;
	private GuiButton m_ButtonCloseInventory;
	
	private GuiGroup m_TapPointButtonParent;
	
	/// <summary>
	/// Links one tap-point button to the index of its tap part and to the tap point's name.
	/// </summary>
	class TapPointRecord
	{
		public TapPointRecord(GuiButton button, int tapPartIndex, string tapPointName)
		{
			m_Button  = button;
			m_TapPartIndex  = tapPartIndex;
			m_TapPointName = tapPointName;
		}
		
		public GuiButton m_Button;
		public int m_TapPartIndex;
		public string m_TapPointName;
	}
	
	private GuiButton m_TapPointButton;
	/// <summary>
	/// Null until records are built; ReleaseTapPoints destroys the buttons and resets this to null.
	/// </summary>
	private FastList<TapPointRecord> m_TapPointButtonInstances;
	
	private static bool m_HintActive;

	private GuiButton m_ButtonCeleb1;
	private GuiButton m_ButtonCeleb2;
}
