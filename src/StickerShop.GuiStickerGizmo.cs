/*
 * Lets the user place, drag, rotate, resize and configure the sticker being edited on the
 * workbench model. Touch events go through OnHandleEvent into DoEditBegin, then DoMove or
 * DoRotateAndSize, and are committed by DoEditEnd. After each change UpdateSticker turns the
 * gizmo's screen position, rotation and size into a projector camera pose and passes it to
 * Workbench.Modify. EditInfo and AlignInfo hold the state of an ongoing drag and of a camera
 * alignment, and UpdateLayout derives button and label visibility from them. AlignToSticker moves
 * the orbit camera to a stored sticker with input disabled, then restores that sticker's size,
 * rotation, toggles and paint.
 */
using UnityEngine;
using System.Collections;

public sealed class GuiStickerGizmo : GuiControl
{
	/// <summary>
	/// State of the current touch edit. IsActive holds from DoEditBegin to DoEditEnd. IsMoving
	/// separates dragging the whole gizmo from dragging the rotate/scale handle. IsGhost marks a
	/// drag that began outside the gizmo; such a drag follows the finger unclamped until it first
	/// lies inside the allowed area.
	/// </summary>
	private struct EditInfo
	{
		public bool IsActive;
		public bool IsGhost;
		public bool IsMoving;
		public bool ReportTouch;
		public Vector2 DragOffset;
		/// <summary>
		/// Ramps up by 0.005 per move event, capped at 1, while the gizmo is held against its
		/// boundaries; times 0.1 it gives the camera pan step.
		/// </summary>
		public float CameraPanDelta;
		/// <summary>
		/// Canvas rect set through Boundaries. DoMove clamps the gizmo centre into it after
		/// deflating it, and DoRotateAndSize caps the size at twice its width.
		/// </summary>
		public Rect Bundaries;
		
		public bool IsRotatingOrSizing
		{
			get
			{
				return (IsActive && !IsMoving);
			}
		}
	}
	
	private struct AlignInfo
	{
		public bool IsActive;
		public bool IsCentered;
	}
	
	public event System.Action EditationFinished;

	[SerializeField]
	private float m_UnhideLabelsDelay = 15f;

	private GuiButton m_ButtonApply;
	private GuiButton m_ButtonDelete;
	private GuiButton m_ButtonLayerUp;
	private GuiButton m_ButtonLayerDown;
	private GuiButton m_ButtonRotateScale;
	private GuiToggle m_ButtonPassThrough;
	private GuiToggle m_ButtonTwins;
	private GuiToggle m_ButtonMirror;
	private GuiImage m_ThumbImage;
	private GuiText[] m_Labels;
	private Camera m_Projector;

	/// <summary>
	/// Committed projector orthographic size. During rotate/size the live size is this value times
	/// the gizmo width divided by m_DefaultSize.
	/// </summary>
	private float m_StickerSize = 1f;
	/// <summary>
	/// Gizmo width at the last layout change. It is the reference for the hit radius, the clamping
	/// margins and the live size ratio.
	/// </summary>
	private float m_DefaultSize;
	private float m_MinSize;
	/// <summary>
	/// Committed z rotation; the live gizmo rotation is added on top of it in UpdateSticker.
	/// </summary>
	private float m_StickerRotation;
	private bool m_IsTutorialActive;
	private bool m_WasTouched;
	private EditInfo m_EditInfo = new EditInfo();
	private AlignInfo m_AlignInfo = new AlignInfo();
	private Paint m_Paint;
	/// <summary>
	/// Time.frameCount at which the delayed render finished; -1 until then.
	/// </summary>
	private int m_DelayedStaticRenderFinishedFrame = -1;

	public int StickerId
	{
		get
		{
			return (Workbench == null) ? -1 : Workbench.ActiveStickerId;
		}
		set
		{
			SetStickerId(value);
		}
	}

	public bool IsEditing
	{
		get
		{
			return (Workbench != null && Workbench.IsEditing);
		}
	}

	public bool IsTutorialActive
	{
		set
		{
			SetIsTutorialActive(value);
		}
	}

	public Paint Paint
	{
		get
		{
			return m_Paint;
		}
		set
		{
			SetPaint(value);
		}
	}

	public Material ThumbMaterial
	{
		get
		{
			return m_ThumbImage.Material;
		}
		set
		{
			m_ThumbImage.Material = value;
		}
	}

	public Rect ThumbMapping
	{
		get
		{
			return m_ThumbImage.Mapping;
		}
		set
		{
			m_ThumbImage.Mapping = value;
		}
	}

	public bool IsCentered
	{
		get
		{
			return m_AlignInfo.IsCentered;
		}
	}

	private StickerShop.ModelWorkbench Workbench
	{
		get
		{
			return StickerShop.Workbench;
		}
	}

	public Rect Boundaries
	{
		set
		{
			m_EditInfo.Bundaries = value;
		}
	}

	/// <summary>
	/// While hidden this only recentres the gizmo. While visible it aligns the camera to the active
	/// sticker, but only when neither an alignment nor a touch edit is running; otherwise it
	/// returns null.
	/// </summary>
	public Coroutine AlignToCenter()
	{
		if (!IsVisible)
		{
			ResetTransforms(true, false, false);
			return null;
		}
		else if (!m_AlignInfo.IsActive && !m_EditInfo.IsActive)
		{
			return AlignToSticker(StickerId);
		}
		return null;
	}

	/// <summary>
	/// Returns null for a negative or out-of-range id, or when there is no projector camera;
	/// otherwise it returns the started alignment coroutine.
	/// </summary>
	public Coroutine AlignToSticker(int stickerId)
	{
		if (stickerId < 0)
		{
			return null;
		}

		if (stickerId >= Workbench.Count)
		{
			return null;
		}

		if (m_Projector == null)
		{
			return null;
		}

		return Coroutines.Start(AlignToSticker_Coroutine(stickerId), false);
	}

	/// <summary>
	/// Each flag resets on its own. Position recentres the gizmo at the canvas middle with default
	/// size and zero gizmo rotation. Rotation clears the committed rotation, and size sets the
	/// committed and projector sizes to 1. The result is then laid out and pushed to the workbench.
	/// </summary>
	public void ResetTransforms(bool position, bool rotation, bool size)
	{
		if (position)
		{
			ResetGizmoTransforms(GuiTransform.Canvas.Size * 0.5f);
			m_AlignInfo.IsCentered = true;
		}
		
		if (rotation)
		{
			m_StickerRotation = 0f;
			GuiTransform.LocalRotation = 0f;
		}
		
		if (size)
		{
			m_StickerSize = 1f;
			m_Projector.orthographicSize = 1f;
		}
		
		UpdateLayout();
		UpdateSticker(false);
	}

	/// <summary>
	/// The touch area stays at unit scale; assigned values are ignored.
	/// </summary>
	public override Vector2 TouchAreaScale
	{
		get
		{
			return Vector2.one;
		}
		set
		{
		}
	}

	public int DelayedStaticRenderFinishedFrame
	{
		get
		{
			return m_DelayedStaticRenderFinishedFrame;
		}
	}

	/// <summary>
	/// Finds the required child controls by name and hooks their handlers; OnDeinitialize must
	/// unhook the same set. The projector is GameCamera's sticker camera, or null without a
	/// GameCamera, and most methods return early when it is null.
	/// </summary>
	protected override void OnInitialize()
	{
		base.OnInitialize();

		m_ButtonApply = GetChild<GuiButton>("button_Apply", true);
		m_ButtonDelete = GetChild<GuiButton>("button_Delete", true);
		m_ButtonLayerUp = GetChild<GuiButton>("button_Up", true);
		m_ButtonLayerDown = GetChild<GuiButton>("button_Down", true);
		m_ButtonRotateScale = GetChild<GuiButton>("button_RotateScale", true);
		m_ButtonPassThrough = GetChild<GuiToggle>("toggle_PassThrough", true);
		m_ButtonTwins = GetChild<GuiToggle>("toggle_Twins", true);
		m_ButtonMirror = GetChild<GuiToggle>("toggle_Mirror", true);
		m_ThumbImage = GetChild<GuiImage>("image_Sticker", true);
		m_Labels = GetChildren<GuiText>(false);
		m_Projector = (GameCamera.Instance != null) ? GameCamera.Instance.StickerCamera : null;

		GuiTransform.Canvas.LayoutChanged += OnLayoutChanged;
		m_ButtonApply.Released += OnApplyClicked;
		m_ButtonDelete.Released += OnDeleteClicked;
		m_ButtonLayerUp.Released += OnLayerUpClicked;
		m_ButtonLayerDown.Released += OnLayerDownClicked;
		m_ButtonRotateScale.Pressed += OnButtonClicked;
		m_ButtonPassThrough.Released += OnButtonClicked;
		m_ButtonPassThrough.ValueChanged += OnToggleChanged;
		m_ButtonTwins.Released += OnButtonClicked;
		m_ButtonTwins.ValueChanged += OnToggleChanged;
		m_ButtonMirror.Released += OnButtonClicked;
		m_ButtonMirror.ValueChanged += OnToggleChanged;

		// DoEditBegin recognises a drag started on this button through
		// GuiEvent.Current.OriginalTarget.
		m_ButtonRotateScale.InputOpacity = E_InputOpacity.Transparent;
		m_ThumbImage.IsVisible = false;
	}

	protected override void OnDeinitialize()
	{
		GuiTransform.Canvas.LayoutChanged -= OnLayoutChanged;
		m_ButtonApply.Released -= OnApplyClicked;
		m_ButtonDelete.Released -= OnDeleteClicked;
		m_ButtonLayerUp.Released -= OnLayerUpClicked;
		m_ButtonLayerDown.Released -= OnLayerDownClicked;
		m_ButtonRotateScale.Pressed -= OnButtonClicked;
		m_ButtonPassThrough.Released -= OnButtonClicked;
		m_ButtonPassThrough.ValueChanged -= OnToggleChanged;
		m_ButtonTwins.Released -= OnButtonClicked;
		m_ButtonTwins.ValueChanged -= OnToggleChanged;
		m_ButtonMirror.Released -= OnButtonClicked;
		m_ButtonMirror.ValueChanged -= OnToggleChanged;

		base.OnDeinitialize();
	}

	/// <summary>
	/// Clears the touched state so the labels show again. It also subscribes to camera transform
	/// updates, so every camera move re-projects the sticker.
	/// </summary>
	protected override void OnVisible()
	{
		base.OnVisible();

		m_WasTouched = false;
		if (GameCamera.Instance != null)
		{
			GameCamera.Instance.CameraTransformUpdate += OnCameraChanged;
		}
		UpdateSticker(true);
		UpdateLayout();
	}

	/// <summary>
	/// Stops this control's coroutines, zeroes the orbit camera target offset, clears the toggles
	/// and the edit and alignment state, and recentres the gizmo unless the application is
	/// quitting.
	/// </summary>
	protected override void OnHidden()
	{
		Coroutines.Stop(this);

		if (GameCamera.Instance != null)
		{
			GameCamera.Instance.CameraTransformUpdate -= OnCameraChanged;
		}

		if (Player.Instance != null)
		{
			Player.Instance.BlackBoard.Desire.OrbitCamera.TargetOffset = new BlackBoard.S_TargetOffset()
			{
				Offset = Vector3.zero,
				CameraReadingValues = true,
			};
		}

		m_ButtonPassThrough.Value = false;
		m_ButtonTwins.Value = false;
		m_ButtonMirror.Value = false;
		m_EditInfo.IsActive = false;
		m_EditInfo.IsMoving = false;
		m_AlignInfo.IsActive = false;
		m_AlignInfo.IsCentered = false;
		m_ThumbImage.IsVisible = false;

		if (!IsQuitting)
		{
			ResetTransforms(true, false, false);
		}

		base.OnHidden();
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		// While a touch edit is active the gizmo is drawn at half alpha.
		if (m_EditInfo.IsActive)
		{
			GuiContext.TintColor.a *= 0.5f;
		}
	}

	/// <summary>
	/// Hit test is a circle, not the rect: with a default size of 200 only points within 100 units
	/// of the centre are accepted.
	/// </summary>
	protected override bool OnCanHandleEvent(ref Vector2 point)
	{
		float mainCircleRadius = m_DefaultSize * 0.5f;
		return Vector2.Distance(GuiTransform.Position.center, point) <= mainCircleRadius;
	}

	protected override bool OnAllowGainFocus(GuiControl control)
	{
		return (control != this);
	}

	/// <summary>
	/// The first touch event begins an edit. Later ones move or rotate/size, depending on how the
	/// edit began, and end or cancel commits it. Each branch marks the event used.
	/// </summary>
	protected override void OnHandleEvent()
	{
		if (m_Projector == null)
		{
			return;
		}
		
		bool eventGobbled = false;

		switch (GuiEvent.Current.EventType)
		{
		case GuiEvent.Type.TouchBegin:
		case GuiEvent.Type.TouchMoved:
		case GuiEvent.Type.TouchStationary:
			{
				if (!m_EditInfo.IsActive)
				{
					DoEditBegin();
					UpdateLayout();
				}
				else if (m_EditInfo.IsMoving)
				{
					DoMove();
				}
				else
				{
					DoRotateAndSize();
				}

				if (m_EditInfo.ReportTouch)
				{
					SetWasTouched();
				}

				UpdateSticker(false);
				eventGobbled = true;
				break;
			}
		case GuiEvent.Type.TouchCanceled:
		case GuiEvent.Type.TouchEnd:
			{
				// Read before DoEditEnd, which may delete the sticker and raise EditationFinished.
				bool editReportTouch = m_EditInfo.ReportTouch;
				DoEditEnd();

				if (editReportTouch)
				{
					SetWasTouched();
				}

				UpdateLayout();
				eventGobbled = true;
				break;
			}
		}

		// OR keeps an event already marked used by others as used.
		GuiEvent.Current.Used |= eventGobbled;
	}

	/// <summary>
	/// Minimum size is 10% of the canvas width but never below 100: a 1920-wide canvas gives 192,
	/// an 800-wide one gives 100.
	/// </summary>
	private void OnLayoutChanged(ref Rect previous, ref Rect current)
	{
		m_DefaultSize = GuiTransform.Position.width;
		m_MinSize = Mathf.Max(GuiTransform.Canvas.Size.x * 0.1f, 100f);
	}

	/// <summary>
	/// A camera move re-projects the sticker and resets intersection data.
	/// </summary>
	private void OnCameraChanged(Camera camera)
	{
		SetWasTouched();
		UpdateSticker(true);
	}

	/// <summary>
	/// Setting -1 stops editing and raises EditationFinished through SetStickerId.
	/// </summary>
	private void OnApplyClicked(GuiButton button)
	{
		SetWasTouched();
		StickerId = -1;
	}

	/// <summary>
	/// Works only while editing. DoEditEnd also calls it with a null button when a dragged sticker
	/// is dropped off the model.
	/// </summary>
	private void OnDeleteClicked(GuiButton button)
	{
		if (!IsEditing)
		{
			return;
		}

		Workbench.Delete();

		if (EditationFinished != null)
		{
			EditationFinished();
		}
	}

	private void OnLayerUpClicked(GuiButton button)
	{
		if (!IsEditing)
		{
			return;
		}
		
		Workbench.MoveUp();
		SetWasTouched();
		UpdateLayout();
	}

	private void OnLayerDownClicked(GuiButton button)
	{
		if (!IsEditing)
		{
			return;
		}
		
		Workbench.MoveDown();
		SetWasTouched();
		UpdateLayout();
	}

	/// <summary>
	/// Shared by the rotate/scale press and the toggle releases: it marks an interaction and
	/// refreshes the layout.
	/// </summary>
	private void OnButtonClicked(GuiButton button)
	{
		SetWasTouched();
		UpdateLayout();
	}

	/// <summary>
	/// Toggle values are read by UpdateSticker and passed straight to Workbench.Modify.
	/// </summary>
	private void OnToggleChanged(GuiToggle toggle)
	{
		UpdateSticker(false);
	}

	/// <summary>
	/// No-op for the current id. Otherwise it stops the current edit before starting the new one.
	/// If the gizmo is hidden, StartEditing gets true and a coroutine waits for visibility to
	/// process the delayed render texture. An id of -1 only raises EditationFinished.
	/// </summary>
	private void SetStickerId(int stickerId)
	{
		if (stickerId == StickerId)
		{
			return;
		}

		Workbench.StopEditing();

		if (stickerId != -1)
		{
			Workbench.StartEditing(stickerId, !IsVisible);
			if (!IsVisible)
			{
				Coroutines.Start(this, ProcessDelayedStaticRender_Coroutine(), false);
			}
		}
		else if (EditationFinished != null)
		{
			EditationFinished();
		}

		SetHasChanged(false, true);
	}

	private void SetPaint(Paint paint)
	{
		m_Paint = paint;
		UpdateSticker(false);
	}

	private void SetIsTutorialActive(bool state)
	{
		if (m_IsTutorialActive == state)
		{
			return;
		}

		m_IsTutorialActive = state;
		UpdateLayout();
	}

	/// <summary>
	/// Restarts the label timer on each interaction. The Invoke name must match the ResetWasTouched
	/// method.
	/// </summary>
	private void SetWasTouched()
	{
		m_WasTouched = true;

		if (m_UnhideLabelsDelay > 0f)
		{
			CancelInvoke("ResetWasTouched");
			Invoke("ResetWasTouched", m_UnhideLabelsDelay);
		}
	}

	private void ResetWasTouched()
	{
		if (!m_WasTouched)
		{
			return;
		}

		m_WasTouched = false;
		UpdateLayout();
	}

	/// <summary>
	/// Touching the gizmo body moves it and keeps the grab offset from its centre. Touching the
	/// rotate/scale handle resizes and rotates, with the offset taken from the middle of the right
	/// edge. A touch anywhere else starts a ghost move that does not report a touch; the sticker
	/// sits a quarter of the gizmo height away from the finger on y.
	/// </summary>
	private void DoEditBegin()
	{
		if (m_EditInfo.IsActive)
		{
			return;
		}

		Rect bounds = GuiTransform.Position;
		
		if (GuiEvent.Current.OriginalTarget == this)
		{
			m_EditInfo.IsMoving = true;
			m_EditInfo.ReportTouch = true;
			m_EditInfo.DragOffset.x = bounds.center.x - GuiEvent.Current.Point.x;
			m_EditInfo.DragOffset.y = bounds.center.y - GuiEvent.Current.Point.y;
		}
		else if (GuiEvent.Current.OriginalTarget == m_ButtonRotateScale)
		{
			m_EditInfo.IsMoving = false;
			m_EditInfo.ReportTouch = true;
			m_EditInfo.DragOffset.x = bounds.xMax - GuiEvent.Current.Point.x;
			m_EditInfo.DragOffset.y = bounds.center.y - GuiEvent.Current.Point.y;
		}
		else
		{
			m_EditInfo.IsGhost = true;
			m_EditInfo.IsMoving = true;
			m_EditInfo.ReportTouch = false;
			m_EditInfo.DragOffset.x = 0f;
			m_EditInfo.DragOffset.y = bounds.height * -0.25f;
			// Hands the current event to this control so the rest of the gesture reaches
			// OnHandleEvent.
			GuiEvent.Current.TakeOver(this);
		}

		m_EditInfo.IsActive = true;
	}

	/// <summary>
	/// After rotate/size, the resulting projector size and z rotation become the committed values
	/// and the gizmo returns to its default size at its current centre, so the live ratio is 1
	/// again. A move that ends off the model deletes the sticker and zeroes the camera pan;
	/// otherwise the orbit camera retargets onto the sticker.
	/// </summary>
	private void DoEditEnd()
	{
		if (!m_EditInfo.IsActive)
		{
			return;
		}

		if (m_EditInfo.IsRotatingOrSizing)
		{
			m_StickerSize = m_Projector.orthographicSize;
			m_StickerRotation = m_Projector.transform.localRotation.eulerAngles.z;
			ResetGizmoTransforms(GuiTransform.Position.center);
		}
		else if (!DoesIntersectModel())
		{
			OnDeleteClicked(null);
			Player.Instance.BlackBoard.Desire.OrbitCamera.PanOffset = Vector2.zero;
		}
		else
		{
			SetCameraOrbitTarget(StickerId);
			m_AlignInfo.IsCentered = false;
		}

		m_EditInfo.IsActive = false;
		m_EditInfo.IsGhost = false;
		m_EditInfo.IsMoving = false;
	}

	/// <summary>
	/// Clamps the centre into Bundaries deflated by 0.45 of the default size. While clamped (and
	/// not a ghost) it pans the camera towards the overshoot with a growing step: a delta of 0.5
	/// becomes 0.505, giving a pan of 0.0505. A ghost stays unclamped until the finger first lies
	/// inside.
	/// </summary>
	private void DoMove()
	{
		if (!m_EditInfo.IsActive)
		{
			return;
		}

		Rect bounds = GuiTransform.Position;
		Rect gizmoBoundaries = RectExtension.Deflate(m_EditInfo.Bundaries, m_DefaultSize * 0.45f);
		Vector2 currentPoint = GuiEvent.Current.Point + m_EditInfo.DragOffset;
		Vector2 snapPoint = new Vector2(
			Mathf.Clamp(currentPoint.x, gizmoBoundaries.xMin, gizmoBoundaries.xMax),
			Mathf.Clamp(currentPoint.y, gizmoBoundaries.yMin, gizmoBoundaries.yMax));

		gizmoBoundaries = RectExtension.Deflate(gizmoBoundaries, m_DefaultSize * 0.5f);

		if (snapPoint != currentPoint && !m_EditInfo.IsGhost)
		{
			m_EditInfo.CameraPanDelta = Mathf.Clamp01(m_EditInfo.CameraPanDelta + 0.005f);

			BlackBoard.DesiredState desiredState = Player.Instance.BlackBoard.Desire;
			float panForce = m_EditInfo.CameraPanDelta * 0.1f;
			
			// Overshoot to the right (snap.x below current.x) pans +x. Overshoot with snap.y below
			// current.y pans -y, so the y signs are the reverse of x.
			if (snapPoint.x > currentPoint.x)
			{
				desiredState.OrbitCamera.PanOffset.x -= panForce;
			}
			else if (snapPoint.x < currentPoint.x)
			{
				desiredState.OrbitCamera.PanOffset.x += panForce;
			}
				
			if (snapPoint.y > currentPoint.y)
			{
				desiredState.OrbitCamera.PanOffset.y += panForce;
			}
			else if (snapPoint.y < currentPoint.y)
			{
				desiredState.OrbitCamera.PanOffset.y -= panForce;
			}
		}
		else
		{
			// Resets the ramp whenever the point is inside or the drag is a ghost.
			m_EditInfo.CameraPanDelta = 0f;

			if (snapPoint == currentPoint)
			{
				m_EditInfo.IsGhost = false;
			}
		}
		
		bounds.center = (m_EditInfo.IsGhost) ? currentPoint : snapPoint;
		GuiTransform.LocalPosition = GuiTransform.CanvasToLocalPosition(bounds);
	}

	/// <summary>
	/// The distance from the centre to the offset pointer is half the new width, clamped. Once the
	/// projector size is at most 0.025 the minimum is the current width, and once it is at least 2
	/// the maximum is the current width, so the size can no longer shrink or grow. Example: a
	/// pointer 150 units right of the centre gives width 300 and angle 0; a pointer at y +100 gives
	/// atan2 90°, so the angle is -90.
	/// </summary>
	private void DoRotateAndSize()
	{
		if (!m_EditInfo.IsActive)
		{
			return;
		}

		Rect bounds = GuiTransform.Position;
		Rect innerBoundaries = m_EditInfo.Bundaries;
		Vector2 currentPoint = GuiEvent.Current.Point + m_EditInfo.DragOffset;

		float originalSize = m_Projector.orthographicSize;
		float minSize = (originalSize > 0.025f) ? m_MinSize : bounds.width;
		float maxSize = (originalSize < 2f) ? innerBoundaries.width * 2f : bounds.width;
		float distance = Vector2.Distance(currentPoint, bounds.center);
		Vector2 previousCenter = bounds.center;

		bounds.width = Mathf.Clamp(distance * 2f, minSize, maxSize);
		bounds.height = bounds.width;
		bounds.center = previousCenter;

		float gizmoX = currentPoint.x - bounds.center.x;
		float gizmoY = currentPoint.y - bounds.center.y;
		float gizmoAngle = -Mathf.Atan2(gizmoY, gizmoX) * 180f / Mathf.PI;
	
		GuiTransform.LocalRotation = gizmoAngle;
		GuiTransform.LocalPosition = GuiTransform.CanvasToLocalPosition(bounds);
		// Counter-rotates the handle so it keeps its own orientation while the gizmo turns.
		m_ButtonRotateScale.GuiTransform.LocalRotation = -gizmoAngle;
	}

	/// <summary>
	/// Runs only while editing with a projector. The angle is the committed rotation plus the live
	/// rotation. During rotate/size the size is scaled by the width ratio and then clamped to
	/// 0.025–2: committed 0.8 with width 300 against a default of 200 gives 1.2. Horizontal
	/// rotation is allowed only in Custom camera align. The projector's local z is sent as
	/// thickness.
	/// </summary>
	private void UpdateSticker(bool resetIntersectionData = false)
	{
		if (!IsEditing)
		{
			return;
		}

		if (m_Projector == null)
		{
			return;
		}

		Camera worldCamera = GameCamera.Instance.WorldCamera;
		BlackBoard.DesiredState desiredState = Player.Instance.BlackBoard.Desire;
		bool allowHorizontalRotation = (desiredState.OrbitCamera.ECameraAllign == E_CameraAlign.Custom);
		Bounds modelBounds = Game.Instance.Model.WorkGroup.bounds;
		Vector2 stickerPosition = GuiTransform.Canvas.CanvasToScreenPoint(GuiTransform.Position.center);

		float stickerAngle = m_StickerRotation + GuiTransform.LocalRotation;
		float stickerSize = (m_EditInfo.IsRotatingOrSizing) ? m_StickerSize * (GuiTransform.Position.width / m_DefaultSize) : m_StickerSize;
		float stickerZoom = Mathf.Clamp(stickerSize, 0.025f, 2f);

		// The thumbnail shows only while the ray through the gizmo centre misses the model.
		m_ThumbImage.IsVisible = !DoesIntersectModel();
		StickerUtility.AlignProjector(m_Projector, worldCamera, modelBounds, stickerPosition, stickerAngle, stickerZoom, allowHorizontalRotation, true, resetIntersectionData);

		Transform projectorTransform = m_Projector.transform;
		float thickness = projectorTransform.localPosition.z;

		Workbench.Modify(projectorTransform.position, projectorTransform.rotation, m_Projector.orthographicSize, thickness, desiredState.OrbitCamera.ECameraAllign, m_Paint, m_ButtonPassThrough.Value, m_ButtonTwins.Value, m_ButtonMirror.Value);
	}

	/// <summary>
	/// Runs only while visible. Buttons are enabled only when no edit is active. Their visibility
	/// depends on the ghost, rotate/size and tutorial states, and Twins also needs a model axis of
	/// symmetry. Labels with an interpolator vanish at once for a ghost; otherwise they play one
	/// way when untouched and the other way when touched.
	/// </summary>
	private void UpdateLayout()
	{
		if (!IsVisible)
		{
			return;
		}

		bool isActive = m_EditInfo.IsActive;
		bool isGhost = m_EditInfo.IsGhost;
		bool isRotatingOrSizing = m_EditInfo.IsRotatingOrSizing;
		bool isInTutorial = m_IsTutorialActive;
		bool supportsTwins = (!isRotatingOrSizing && Game.Instance.Model.AxisOfSymmetry != E_AxisOfSymmetry.None);

		UpdateButton(m_ButtonApply, !isGhost && !isRotatingOrSizing, !isActive);
		UpdateButton(m_ButtonDelete, !isGhost && !isRotatingOrSizing, !isActive);
		UpdateButton(m_ButtonRotateScale, !isGhost, !isActive);
		UpdateButton(m_ButtonLayerUp, !isGhost && !isRotatingOrSizing && !isInTutorial, !isActive);
		UpdateButton(m_ButtonLayerDown, !isGhost && !isRotatingOrSizing && !isInTutorial, !isActive);
		UpdateButton(m_ButtonPassThrough, !isGhost && !isRotatingOrSizing && !isInTutorial, !isActive);
		UpdateButton(m_ButtonTwins, !isGhost && supportsTwins && !isInTutorial, !isActive);
		UpdateButton(m_ButtonMirror, !isGhost && !isRotatingOrSizing && !isInTutorial, !isActive);

		foreach (GuiText label in m_Labels)
		{
			GuiTransformInterpolator interpolator = label.GetComponent<GuiTransformInterpolator>();

			if (interpolator == null)
			{
				continue;
			}

			if (isGhost)
			{
				label.FadeAlpha = 0f;
			}
			else if (!m_WasTouched)
			{
				if (label.FadeAlpha < 1f)
				{
					interpolator.Play(false, false);
				}
			}
			else if (label.FadeAlpha > 0f)
			{
				interpolator.Play(true, false);
			}
		}

		SetHasChanged(true, true);
	}

	private void UpdateButton(GuiButton button, bool visible, bool enabled)
	{
		button.IsEnabled = enabled;
		button.IsVisible = visible;
	}

	/// <summary>
	/// Returns the gizmo to default size and zero rotation at the given centre; the committed
	/// rotation carries the orientation instead.
	/// </summary>
	private void ResetGizmoTransforms(Vector2 center)
	{
		Rect bounds = GuiTransform.Position;
		bounds.width = m_DefaultSize;
		bounds.height = m_DefaultSize;
		bounds.center = center;

		GuiTransform.LocalPosition = GuiTransform.CanvasToLocalPosition(bounds);
		GuiTransform.LocalRotation = 0f;
		m_ButtonRotateScale.GuiTransform.LocalRotation = 0f;
	}

	/// <summary>
	/// The orbit target is the point where the screen ray through the sticker's projector position
	/// hits the model, or that position when nothing is hit, taken relative to the model position.
	/// No new target is written when the offset is unchanged.
	/// </summary>
	private void SetCameraOrbitTarget(int stickerId)
	{
		Model.StickerRecord stickerRecord = Workbench[stickerId];
		Camera worldCamera = GameCamera.Instance.WorldCamera;
		BlackBoard.DesiredState desiredState = Player.Instance.BlackBoard.Desire;
		Vector3 modelPosition = Game.Instance.Model.WorkGroup.position;
		Vector3 stickerPoint = stickerRecord.Projector.Position;
		Vector2 stickerScreen = worldCamera.WorldToScreenPoint(stickerPoint);
		Vector3 intersectionPoint;

		if (!Workbench.Intersection(stickerScreen, out intersectionPoint))
		{
			intersectionPoint = stickerPoint;
		}
		
		Vector3 orbitOffset = intersectionPoint - modelPosition;

		if (orbitOffset == desiredState.OrbitCamera.TargetOffset.Offset)
		{
			return;
		}

		desiredState.OrbitCamera.TargetOffset = new BlackBoard.S_TargetOffset()
		{
			Offset = intersectionPoint - modelPosition,
			CameraReadingValues = true,
		};
	}

	/// <summary>
	/// Casts the ray through the gizmo centre and uses the committed size, not the live one.
	/// </summary>
	private bool DoesIntersectModel()
	{
		Vector2 stickerCenter = GuiTransform.Canvas.CanvasToScreenPoint(GuiTransform.Position.center);
		Camera worldCamera = GameCamera.Instance.WorldCamera;
		Ray stickerRay = worldCamera.ScreenPointToRay(stickerCenter);

		return Workbench.Intersect(stickerRay, m_StickerSize);
	}

	/// <summary>
	/// Places the camera behind the projector along its forward axis, at the stored distance or 10
	/// units, and waits while the camera still reads values. During that wait input is disabled and
	/// the gizmo tracks the sticker's screen point. Afterwards it restores the stored camera align
	/// and notifies listeners if the align changed with no rotation change pending.
	/// </summary>
	private IEnumerator AlignToSticker_Coroutine(int stickerId)
	{
		Model.StickerRecord record = Workbench[stickerId];
		Camera worldCamera = GameCamera.Instance.WorldCamera;
		BlackBoard.DesiredState blackBoard = Player.Instance.BlackBoard.Desire;
		Vector3 projectorPosition = record.Projector.Position;
		Quaternion projectorRotation = record.Projector.Rotation;
		float cameraDistance = (record.Camera.Distance > 0f) ? record.Camera.Distance : 10f;
		Vector3 cameraDirection = projectorRotation * Vector3.forward;
		Vector3 cameraPosition = projectorPosition - cameraDirection * cameraDistance;
		// Captured before SetStickerId changes StickerId.
		bool stickerChanged = (StickerId != stickerId);

		SetStickerId(stickerId);

		blackBoard.OrbitCamera.Transformation = new BlackBoard.S_Transformation()
		{
			CameraPos = cameraPosition,
			CameraDir = cameraDirection,
			CameraReadingValues = true,
		};

		SetCameraOrbitTarget(stickerId);

		InputManager.FlushInput();
		InputManager.Enabled = false;
		m_AlignInfo.IsActive = true;

		while (blackBoard.OrbitCamera.Transformation.CameraReadingValues)
		{
			yield return null;

			if (IsVisible)
			{
				Vector2 stickerScreen = worldCamera.WorldToScreenPoint(projectorPosition);
				ResetGizmoTransforms(GuiTransform.Canvas.ScreenToCanvasPoint(stickerScreen));
			}
		}

		if (blackBoard.OrbitCamera.ECameraAllign != record.Camera.Align)
		{
			blackBoard.OrbitCamera.ECameraAllign = record.Camera.Align;

			if (!blackBoard.OrbitCamera.RotationChange && GameCamera.Instance.CameraTransformUpdate != null)
			{
				GameCamera.Instance.CameraTransformUpdate(GameCamera.Instance.CurrentCamera);
			}
		}

		InputManager.Enabled = true;
		m_AlignInfo.IsActive = false;
		m_AlignInfo.IsCentered = true;

		// Set before reading eulerAngles.z, so m_StickerRotation matches the stored sticker.
		m_Projector.transform.rotation = projectorRotation;

		// Size, toggles and paint are reloaded only when switching to another sticker; re-aligning
		// the same one keeps current edits.
		if (stickerChanged)
		{
			m_StickerSize = record.Projector.Size;
			m_StickerRotation = m_Projector.transform.localRotation.eulerAngles.z;
			m_ButtonPassThrough.Value = record.PassThrough;
			m_ButtonTwins.Value = record.Twins;
			m_ButtonMirror.Value = record.Mirror;
			m_Paint = record.Paint;
		}
		
		UpdateLayout();
		UpdateSticker(false);
	}

	/// <summary>
	/// Waits until visible, then two more frames, then until animations end, before processing the
	/// delayed render texture. The recorded frame lets callers check completion through
	/// DelayedStaticRenderFinishedFrame.
	/// </summary>
	private IEnumerator ProcessDelayedStaticRender_Coroutine()
	{
		while (!IsVisible)
		{
			yield return null;
		}

		yield return null;
		yield return null;

		while (HasActiveAnimation)
		{
			yield return null;
		}

		Workbench.ProcessDelayedRenderTexture();
		m_DelayedStaticRenderFinishedFrame = Time.frameCount;
	}
}
