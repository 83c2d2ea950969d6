/*
 * Runs the sticker shop screen, where stickers are placed, edited, recolored and cleared on a
 * workbench (StickerShop.Workbench). The sticker category list drives the sticker inventory.
 * Selecting or dragging an inventory item adds a sticker to the workbench, or changes the one
 * being edited, and shows the gizmo over it. A short tap on the view starts a coroutine that finds
 * and reselects a placed sticker. Paint changes from Game.Instance reach m_CurrentPaint and the
 * gizmo. The m_ControlsVisible and m_ColorsVisible flags gate the color panel animations, and
 * gizmo boundaries are recomputed from the panel rects when they settle.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using static Model;


sealed public class GuiMenuStickerShop : GuiMenu
{
	// components
	GuiStickerCategories m_StickerCategories;
	GuiStickersInventory m_StickerInventory;
	GuiPaintCategories m_ColorCategories;
	GuiPaintsInventory m_ColorInventory;
	GuiStickerGizmo m_Gizmo;
	GuiButtonHidingLabel m_ButtonClear;
	GuiButtonHidingLabel m_ButtonCamera;
	GuiToggle m_ToggleColors;
	GuiButton m_HintColors;
	GuiImage m_CurrentColor;
	/// <summary>
	/// Interpolators of the color categories and color inventory panels, played together by
	/// SetVisiblityOfColors; entries may be null and are skipped there.
	/// </summary>
	GuiTransformInterpolator[] m_ColorAnimations;
	
	
	// flags
	bool m_ControlsVisible = true;
	/// <summary>
	/// Starts true and is compared with the requested state, so a repeated request does nothing
	/// unless it is forced with immediately.
	/// </summary>
	bool m_ColorsVisible = true;
	
	
	// instance data
	Paint m_CurrentPaint;
	/// <summary>
	/// Kept so that a new TouchBegin can stop a pick that is still waiting on gizmo alignment.
	/// </summary>
	Coroutine m_PickSticker;
	Coroutine m_AlignCamera;
	
	public GameObject Screen_Tutorial;
	
	
	
	// system methods
	#region System methods
	
	void Start()
	{
		// The "../" path finds a sibling of this menu under the same parent.
		Screen_Tutorial = transform.Find("../Screen_Tutorial").GetComponent<Transform>().gameObject;
		
		// PlayerPrefs.GetInt returns 0 for a missing key, so this reset runs once, the first time
		// the screen starts without the tutorial screen active. It does the same reset as a
		// confirmed Clear and then stores 1 so it does not repeat.
		if(PlayerPrefs.GetInt("cleatsticker") == 0 && !Screen_Tutorial.activeSelf)
		{
			UnselectAll(false);
			StickerShop.Workbench.DeleteAll();
			m_ColorCategories.SetDefaultCategoryAndColor();
			BlackBoard.DesiredState desire = Player.Instance.BlackBoard.Desire;
			desire.OrbitCamera.PanOffset = Vector2.zero;
			desire.OrbitCamera.TargetOffset.Offset = Vector3.zero;
			desire.OrbitCamera.Transformation.CameraReadingValues = false;
			UpdateClearButton(false);
			PlayerPrefs.SetInt("cleatsticker", 1);
		}
	}
	
	
	protected override void OnInitialize()
	{
		base.OnInitialize();
		
		
		// get components
		GameObject menu = gameObject;
		m_StickerCategories = menu.GetComponentInChildren<GuiStickerCategories>(true);
		m_StickerInventory = menu.GetComponentInChildren<GuiStickersInventory>(true);
		m_ColorCategories = menu.GetComponentInChildren<GuiPaintCategories>(true);
		m_ColorInventory = menu.GetComponentInChildren<GuiPaintsInventory>(true);
		// Start and all the handlers use these fields, so they rely on OnInitialize having filled
		// them in.
		m_Gizmo = GetChild<GuiStickerGizmo>(true);
		m_ButtonClear = GetChild<GuiButtonHidingLabel>("button_Clear", true);
		m_ButtonCamera = GetChild<GuiButtonHidingLabel>("button_Camera", true);
		m_ToggleColors = GetChild<GuiToggle>("scroller_PaintsInventory/toggle_Show", true);
		m_HintColors = m_ToggleColors.GetChild<GuiButton>("/Hint", true);
		m_CurrentColor = m_ToggleColors.GetChild<GuiImage>("Image", true);
		m_ColorAnimations = new GuiTransformInterpolator[]
		{
			m_ColorCategories.GetComponent<GuiTransformInterpolator>(),
			m_ColorInventory.GetComponent<GuiTransformInterpolator>()
		};

		
		
		// attach to events
		Frontend.Canvas.LayoutChanged += OnLayoutChanged;
		m_StickerCategories.SelectionChanged += OnStickerCategorySelected;
		m_StickerInventory.SelectionChanged += OnStickerSelected;
		m_StickerInventory.Dragging += OnStickerDragging;
		m_Gizmo.EditationFinished += OnEditationFinished;
		m_ToggleColors.ValueChanged += OnToggleColors;
		m_HintColors.Released += OnHintColorsClicked;
		m_ButtonClear.Released += OnClearClicked;
		m_ButtonCamera.Released += OnCameraClicked;
		
		
		// initialize
		m_StickerCategories.OnInitialize();
		m_StickerInventory.OnInitialize();
		m_ColorInventory.OnInitialize();
		m_ColorCategories.OnInitialize();
		m_Gizmo.IsVisible = false;
		m_HintColors.IsVisible = false;
	}
	
	
	protected override void OnDeinitialize()
	{
		// detach from events
		if(Frontend != null && Frontend.Canvas != null)
		{
			Frontend.Canvas.LayoutChanged -= OnLayoutChanged;
		}
		if(m_StickerCategories != null)
		{
			m_StickerCategories.SelectionChanged -= OnStickerCategorySelected;
		}
		if(m_StickerInventory != null)
		{
			m_StickerInventory.SelectionChanged -= OnStickerSelected;
			m_StickerInventory.Dragging -= OnStickerDragging;
		}
		if(m_Gizmo != null)
		{
			m_Gizmo.EditationFinished -= OnEditationFinished;
		}
		if(m_ButtonClear != null)
		{
			m_ButtonClear.Released -= OnClearClicked;
		}
		if(m_ButtonCamera != null)
		{
			m_ButtonCamera.Released -= OnCameraClicked;
		}
		if(m_ToggleColors != null)
		{
			m_ToggleColors.ValueChanged -= OnToggleColors;
		}
		if(m_HintColors != null)
		{
			m_HintColors.Released -= OnHintColorsClicked;
		}
		
		// dereference components
		m_StickerCategories = null;
		m_StickerInventory = null;
		m_ColorCategories = null;
		m_ColorInventory = null;
		m_Gizmo = null;
		m_ButtonClear = null;
		
		base.OnDeinitialize();
	}
	
	
	protected override void OnOpen()
	{
		base.OnOpen();

		
		// attach to events
		StickerShop.StickersLoaded += OnStickersLoaded;
		// These subscriptions last only while the menu is open and are removed in OnClosed.
		Game.Instance.PaintChanged += OnColorChanged;
		GameCamera.Instance.CameraTransformUpdate += OnWorldCameraChanged;


		// Set visibility of the inventory and categories.
		m_ColorInventory.Show(true);
		m_ColorCategories.Show(true);
		// Passing immediately=true makes the panels snap to the toggle's state even when
		// m_ColorsVisible already matches it.
		SetVisiblityOfColors(m_ToggleColors.Value, true);
		m_ColorCategories.SetDefaultCategoryAndColor();
		
		// Show close button after all was shown
		if (tutorial.inProgress) {
			// During the tutorial, the close button stays hidden until progress reaches
			// AfterStickered.
			m_StickerInventory.CloseButton.IsVisible = tutorial.progress >= Tutorial.E_Progress.AfterStickered;
		}
	}

	
	protected override void OnClosed()
	{
		// dettach from events
		CancelInvoke("SetGizmoBoundaries");
		StickerShop.StickersLoaded -= OnStickersLoaded;
		if(Game.Instance != null)
		{
			Game.Instance.PaintChanged -= OnColorChanged;
		}
		if(GameCamera.Instance != null)
		{
			GameCamera.Instance.CameraTransformUpdate -= OnWorldCameraChanged;
		}
		
		
		// reset some stuff
		m_ButtonClear.TextID = 0;
		m_HintColors.IsVisible = false;
		
		m_ColorInventory.Show(false);
		m_ColorCategories.Show(false);

		
		base.OnClosed();
	}
	
	
	protected override bool OnEscape()
	{
		// Escape closes the menu only as far as the tutorial progress allows.
		return CanBeClosedBasedUponTutorial(Tutorial.E_Progress.AfterStickered);
	}
	
	
	protected override void OnVisible()
	{
		base.OnVisible();
		
		
		UpdateClearButton(false);
		UpdateCameraButton();
		SetVisiblityOfControls(true, false);
		if(tutorial.inProgress == false)
		{
			SingletonMonoBehaviourPersistent<StaticHint>.Instance.ShowHint(1320, false, StaticHint.E_HintPriority.Low);
		}
	}
	
	
	protected override void OnHidden()
	{
		StopAllCoroutines();
		InputManager.Enabled = true;
		SetVisiblityOfControls(false, false);
		base.OnHidden();
	}
	
	
	protected override void OnHandleEvent()
	{
		base.OnHandleEvent();
		if(GuiEvent.Current.Used)
		{
			return;
		}
		
		
		if(GuiEvent.Current.InputEvent.Kind != E_EventKind.Touch)
		{
			return;
		}
		if(InputDisabled())
		{
			return;
		}
		
		
		TouchEvent te = (TouchEvent)GuiEvent.Current.InputEvent;
		// Only the first touch (Id 0) can pick stickers; other fingers are ignored.
		if(te.Id != 0)
		{
			return;
		}
		
		
		bool used = false;
		switch(GuiEvent.Current.EventType)
		{
			case GuiEvent.Type.TouchBegin :
				// A new touch stops any pick still in progress, and the touch is claimed.
				if(m_PickSticker != null)
				{
					StopCoroutine(m_PickSticker);
				}
				used = true;
				break;
				
			case GuiEvent.Type.TouchEnd :
				// A tap is a touch that moves no more than the slack (4 px or 1% of screen width,
				// whichever is larger) and lasts at most 0.4 s. For example, with a width of 1920
				// the slack is 19.2 px. Drags and long presses fall through unused.
				float slack = Mathf.Max(4.0f, Screen.width * 0.01f);
				float distance = Vector2.Distance(te.StartPosition, te.Position);
				float duration = te.EndTime - te.StartTime;
				if(distance <= slack && duration <= 0.4f)
				{
					m_PickSticker = StartCoroutine(PickSticker_Coroutine(GuiEvent.Current.Point));
					used = true;
				}
				break;
		}
		// OR-assignment keeps Used or Bubbles set if another handler already set them.
		GuiEvent.Current.Used |= used;
		GuiEvent.Current.Bubbles |= used;
	}
	
	
	bool InputDisabled()
	{
		// Input is blocked for four frames, F through F+3, where F is the gizmo's
		// DelayedStaticRenderFinishedFrame. With F = 100, frames 100 to 103 are ignored.
		return Time.frameCount >= m_Gizmo.DelayedStaticRenderFinishedFrame
			&& Time.frameCount <= m_Gizmo.DelayedStaticRenderFinishedFrame + 3;
	}
	
	
	void OnApplicationPause(bool status)
	{
		// Losing pause or focus state during editing ends the edit by clearing the gizmo's sticker
		// id.
		if(m_Gizmo.IsEditing == true)
		{
			m_Gizmo.StickerId = -1;
		}
	}
	
	
	void OnApplicationFocus(bool status)
	{
		if(m_Gizmo.IsEditing == true)
		{
			m_Gizmo.StickerId = -1;
		}
	}
	
	#endregion System methods
	
	
	
	// canvas methods
	#region Canvas methods
	
	void OnLayoutChanged(ref Rect previous, ref Rect current)
	{
		SetGizmoBoundaries();
	}
	
	
	void OnStickersLoaded()
	{
		m_StickerCategories.Invalidate();
		m_StickerInventory.Invalidate();
	}
	
	
	void OnStickerCategorySelected()
	{
		// When editing, the inventory selects its last or default item so the gizmo keeps an item;
		// otherwise the selection is cleared.
		m_StickerInventory.Category = m_StickerCategories.Selected;
		if(m_Gizmo.IsEditing == true)
		{
			m_StickerInventory.SelectLastOrDefault();
		}
		else
		{
			m_StickerInventory.UnselectAll();
		}
		m_ColorCategories.SetDefaultCategoryAndColor();
	}
	
	
	void OnStickerSelected()
	{
		Select(m_StickerInventory.Selected, false);
	}
	
	
	void OnStickerDragging(ItemSticker item)
	{
		// reset gizmo
		if(m_Gizmo.IsEditing == true)
		{
			m_Gizmo.StickerId = -1;
		}
		// Centers the gizmo on the drag point. With a size of 200x100 and a point of (500,300), it
		// lands at (400,250).
		m_Gizmo.GuiTransform.LocalPositionXY = GuiEvent.Current.Point - m_Gizmo.GuiTransform.LocalPosition.size * 0.5f;
		// Select returns false when there is no workbench or when 100 stickers are already placed;
		// the drag then stops here.
		if(Select(item, true) == false)
		{
			return;
		}
		
		
		// reset inventory.
		m_StickerInventory.Selected = item;
		// Finishes and stops the gizmo's animations, except SlideInRight and FadeOut behaviour
		// animations. The current event is then forwarded to the gizmo so it takes over the drag
		// straight away.
		Array.ForEach<GuiAnimation>(m_Gizmo.Animations, (obj) =>
		{
			GuiBehaviourAnimation anim = obj as GuiBehaviourAnimation;
			if((anim == null)
				|| (anim.Type != GuiBehaviourAnimation.AnimationType.SlideInRight
				&& anim.Type != GuiBehaviourAnimation.AnimationType.FadeOut))
			{
				obj.Complete();
				obj.Stop();
			}
		});
		(m_Gizmo as IGuiEventListener).HandleEvent();
	}
	
	
	void OnColorChanged(Paint paint)
	{
		// A null paint falls back to the first pure white paint in the paint manager. If none
		// exists, the color becomes white and m_CurrentPaint stays null.
		if(paint == null)
		{
			paint = PaintShop.Instance.paintManager.paints.Find(
				obj => obj.color == Color.white
			);
		}

		Color color = !(paint != null) ? Color.white : paint.color;
		m_CurrentPaint = paint;
		m_Gizmo.Paint = paint;
		m_CurrentColor.Color = color;
		m_StickerInventory.Color = color;
		// Changing color while the gizmo is shown counts as having seen the color hint, so the
		// hint is hidden and marked as shown.
		if(m_Gizmo.IsVisible == true && GameSave.StickerColorBubbleShown == false)
		{
			m_HintColors.IsVisible = false;
			GameSave.StickerColorBubbleShown = true;
		}
	}
	
	
	void OnWorldCameraChanged(Camera camera)
	{
		// realign gizmo if rotating
		if(Player.Instance.BlackBoard.Desire.OrbitCamera.RotationChange && m_Gizmo.IsVisible && !m_Gizmo.IsCentered)
		{
			m_Gizmo.AlignToCenter();
		}
		
		
		// update space bubble
		UpdateCameraButton();
	}
	
	
	void OnEditationFinished()
	{
		UnselectAll(true);
	}


	void OnToggleColors(GuiToggle toggle)
	{
		SetVisiblityOfColors(toggle.Value, false);
		m_HintColors.IsVisible = false;
	}


	void OnHintColorsClicked(GuiButton button)
	{
		SetVisiblityOfColors(true, false);
		m_HintColors.IsVisible = false;
	}


	void OnClearClicked(GuiButton button)
	{
		GuiViewPopupYesNoPaint popup = Frontend.PushView<GuiViewPopupYesNoPaint>();
		popup.Caption.TextID = 1301;
		popup.Text.TextID = 1304;
		// The workbench is reset only on a "yes" answer, with the same steps as the first-run
		// reset in Start.
		popup.HasClosed = (result) =>
		{
			if(result == true)
			{
				UnselectAll(false);
				StickerShop.Workbench.DeleteAll();
				m_ColorCategories.SetDefaultCategoryAndColor();
				BlackBoard.DesiredState desire = Player.Instance.BlackBoard.Desire;
				desire.OrbitCamera.PanOffset = Vector2.zero;
				desire.OrbitCamera.TargetOffset.Offset = Vector3.zero;
				desire.OrbitCamera.Transformation.CameraReadingValues = false;
				UpdateClearButton(false);
			}
		};
	}


	void OnCameraClicked(GuiButton button)
	{
		// end coroutine first.
		if(m_AlignCamera != null)
		{
			// Stops a previous alignment first, so only one coroutine changes the camera and input
			// state.
			StopCoroutine(m_AlignCamera);
		}
		m_AlignCamera = StartCoroutine(AlignCamera_Coroutine());
	}
	#endregion Canvas methods
	
	
	
	// private methods
	#region Private methods
	
	bool Select(ItemSticker item, bool dragging)
	{
		// Without a workbench nothing changes, and the caller sees false.
		if(StickerShop.Workbench == null)
		{
			return false;
		}
		
		
		// select of a new one?
		bool result = true;
		if(item != null)
		{
			// While editing, the active record's sticker is swapped through Modify instead of
			// adding a new one. The color hint appears once if the color panels are hidden outside
			// the tutorial.
			if(m_Gizmo.IsEditing == true)
			{
				// change texture based upon the item
				m_Gizmo.ThumbMapping = item.GuiMapping;
				m_Gizmo.ThumbMaterial = item.GuiMaterial;
				StickerShop.Workbench.Modify(item.Sticker);
				if(m_ColorsVisible == false
					&& Tutorial.Instance.inProgress == false
					&& GameSave.StickerColorBubbleShown == false)
				{
					m_HintColors.IsVisible = true;
					GameSave.StickerColorBubbleShown = true;
				}
			}
			else
			{
				// Do not place the sticker if we already have 100 in the workbench
				if(StickerShop.Workbench.Count >= 100)
				{
					SingletonMonoBehaviourPersistent<StaticHint>.Instance.ShowHint(1307, false, StaticHint.E_HintPriority.Low);
					UnselectAll(true);
					result = false;
					return result;
				}
				// set the new sticker
				int stickerId = StickerShop.Workbench.Add(item.Sticker, m_CurrentPaint);
				// The gizmo is hidden while it is reconfigured, then shown again. A drag keeps the
				// position set in OnStickerDragging; any other selection centers the gizmo.
				m_Gizmo.IsVisible = false;
				if(dragging == false)
				{
					m_Gizmo.AlignToCenter();
				}
				m_Gizmo.StickerId = stickerId;
				m_Gizmo.Paint = m_CurrentPaint;
				m_Gizmo.ThumbMapping = item.GuiMapping;
				m_Gizmo.ThumbMaterial = item.GuiMaterial;
				m_Gizmo.IsVisible = true;
				UpdateClearButton(false);
				// Controls are hidden while a new sticker is being edited.
				SetVisiblityOfControls(false, true);
			}
		}
		else
		{
			// reset gizmo
			m_Gizmo.IsVisible = false;
			m_Gizmo.StickerId = -1;
			m_Gizmo.ThumbMaterial = null;
			UpdateClearButton(false);
			SetVisiblityOfControls(true, true);
		}
		return result;
	}
	
	
	void UnselectAll(bool forceShowClearButtonText)
	{
		m_Gizmo.StickerId = -1;
		m_Gizmo.IsVisible = false;
		m_StickerInventory.UnselectAll();
		UpdateClearButton(forceShowClearButtonText);
		SetVisiblityOfControls(true, true);
	}
	
	
	void SetGizmoBoundaries()
	{
		// Narrows the root rect horizontally to the gap between the color panel and the sticker
		// inventory, whichever side each is on. Root 0..1000 with colors at 0..200 and inventory
		// at 800..1000 gives 200..800.
		Rect rootRect = Root.GuiTransform.LocalPosition;
		Rect colorRect = m_ColorInventory.GuiTransform.LocalPosition;
		Rect inventoryRect = m_StickerInventory.GuiTransform.LocalPosition;
		Vector2 colorCenter = colorRect.center;
		if(colorCenter.x < inventoryRect.center.x)
		{
			rootRect.xMin = Mathf.Max(rootRect.xMin, colorRect.xMax);
			rootRect.xMax = Mathf.Min(rootRect.xMax, inventoryRect.xMin);
		}
		else
		{
			rootRect.xMin = Mathf.Max(rootRect.xMin, inventoryRect.xMax);
			rootRect.xMax = Mathf.Min(rootRect.xMax, colorRect.xMin);
		}
		m_Gizmo.Boundaries = rootRect;
	}
	
	
	void SetVisiblityOfControls(bool visible, bool emitSignal)
	{
		// Returns early if nothing changed; otherwise the color panels are re-synced to the
		// toggle's current value.
		if(m_ControlsVisible == visible)
		{
			return;
		}
		
		
		m_ControlsVisible = visible;
		SetVisiblityOfColors(m_ToggleColors.Value, false);
	}


	void SetVisiblityOfColors(bool visible, bool immediately)
	{
		// Skips redundant calls unless forced. The duration comes from the last non-null
		// interpolator, and the boundary update is delayed by it so the final panel rects are
		// used. A zero duration schedules nothing.
		if(m_ColorsVisible == visible && !immediately)
		{
			return;
		}

		m_ColorsVisible = visible;
		float duration = 0;
		foreach(GuiTransformInterpolator transformAnimation in m_ColorAnimations)
		{
			if(transformAnimation == null)
			{
				continue;
			}
			if(transformAnimation.initialized == false)
			{
				transformAnimation.Initialize();
			}
			
			transformAnimation.Play(m_ColorsVisible, immediately);
			duration = transformAnimation.duration;
		}

		if(duration > 0.0f)
		{
			Invoke("SetGizmoBoundaries", duration);
		}
	}
	
	
	void UpdateClearButton(bool forceShowText)
	{
		int count = StickerShop.Workbench.Count;
		// Enabled with two or more stickers, or with exactly one that is not being edited. A count
		// of 1 with ActiveStickerId 5 disables the button.
		m_ButtonClear.IsEnabled = count > 1 || (count > 0 && StickerShop.Workbench.ActiveStickerId == -1);
		// Forcing the text turns off fade-only-on-change, so the label shows even when it is
		// unchanged.
		m_ButtonClear.FadeOnlyOnChange = forceShowText == false;
		switch(count)
		{
			case 0 :
				m_ButtonClear.TextID = 1303;
				break;
			case 1 :
				m_ButtonClear.TextID = 1306;
				break;
				
			default :
				// Three or more stickers use a localized format string filled with the count.
				m_ButtonClear.Text = string.Format(TextDatabase.Localize[1305], count);
				break;
		}
	}
	
	
	void UpdateCameraButton()
	{
		// The label follows the orbit camera's current alignment.
		m_ButtonCamera.TextID = Player.Instance.BlackBoard.Desire.OrbitCamera.ECameraAllign.ToTextID();
	}
	
	#endregion Private methods
	
	
	
	// private methods
	#region Coroutine methods
	
	IEnumerator PickSticker_Coroutine(Vector2 canvasPoint)
	{
		// Find returns -1 when nothing is hit; the default record then has a null Sticker, and
		// that leads to the no-sticker path below.
		Vector3 screenPoint = Frontend.Canvas.CanvasToScreenPoint(canvasPoint);
		int stickerId = StickerShop.Workbench.Find(screenPoint);
		StickerRecord record = stickerId != -1
			? StickerShop.Workbench[stickerId]
			: new StickerRecord();
		
		
		// Clean sticker id in state when clicking (and before the aligntment finishes)
		//  to make sure no clicks on the screen apply to the sticker shop
		m_Gizmo.StickerId = -1;
		
		// select state
		if(record.Sticker != null)
		{
			// The gizmo is shown only after it has finished aligning to the picked sticker.
			yield return m_Gizmo.AlignToSticker(stickerId);
			
			m_Gizmo.IsVisible = true;
			ItemSticker item = m_StickerInventory.Find(record.Sticker);
			m_CurrentColor.Color = !(record.Paint != null) ? Color.white : record.Paint.color;
			m_StickerInventory.Color = !(record.Paint != null) ? Color.white : record.Paint.color;
			m_StickerInventory.Selected = item;
			// Switches the sticker category so the inventory shows the picked item's category.
			m_StickerCategories.Selected = item.Category;
			m_Gizmo.ThumbMapping = item.GuiMapping;
			m_Gizmo.ThumbMaterial = item.GuiMaterial;
			
			if(record.Paint != null)
			{
				// A "BaseWhite" paint selects the default color instead of a paint category.
				if(record.Paint.name != "BaseWhite")
				{
					m_ColorCategories.SetSelectedCategory(record.Paint.category);
					m_ColorInventory.SetSelectedPaint(record.Paint);
				}
				else
				{
					m_ColorInventory.SelectDefaultColor();
				}
			}
		}
		
		// empty space state
		else if(stickerId != -1)
		{
			SingletonMonoBehaviourPersistent<StaticHint>.Instance.ShowHint(109, false, StaticHint.E_HintPriority.Low);
		}
		
		// Controls are shown only when nothing was picked. The flush keeps the tap from reaching
		// other input handlers.
		SetVisiblityOfControls(record.Sticker == null, true);
		InputManager.FlushInput();
	}


	IEnumerator AlignCamera_Coroutine()
	{
		// align gizmo if any
		if(m_Gizmo.IsVisible && !m_Gizmo.IsCentered)
		{
			// Camera alignment waits until the gizmo is centered.
			yield return m_Gizmo.AlignToCenter();
		}
		
		
		// change camera alignment
		BlackBoard.DesiredState blackboard = Player.Instance.BlackBoard.Desire;
		// Advances to the next camera alignment.
		blackboard.OrbitCamera.ECameraAllign = blackboard.OrbitCamera.ECameraAllign.Next(false, false);
		blackboard.OrbitCamera.Transformation.CameraReadingValues = false;
		
		
		// block player input until rotation stops
		do
		{
			InputManager.FlushInput();
			InputManager.Enabled = false;
			yield return null;
		}
		while(blackboard.OrbitCamera.RotationChange ||
			blackboard.OrbitCamera.ZoomChange ||
			blackboard.OrbitCamera.PanChange);
		InputManager.Enabled = true;
	}
	#endregion Coroutine methods
	
	
	
	// Tutorial methods
	#region Tutorial methods
	
	protected override void OnAdvanceTutorial(Tutorial.E_Progress progress, bool stepCompleted, bool advanceImmediately)
	{
		// The close button appears at AfterStickered or at any progress from StickeringCompleted
		// on; PopupPlaceStickerOnBoard leaves it unchanged.
		switch(progress)
		{
			case Tutorial.E_Progress.PopupPlaceStickerOnBoard :
				break;
			case Tutorial.E_Progress.AfterStickered :
				m_StickerInventory.CloseButton.IsVisible = true;
				break;
				
			default :
				if(progress >= Tutorial.E_Progress.StickeringCompleted)
				{
					m_StickerInventory.CloseButton.IsVisible = true;
				}
				break;
		}
	}
	
	#endregion Tutorial methods
}
