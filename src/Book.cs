/*
 * Shows an assembly manual as a book whose pages curl under the finger, fixed in front of the main
 * camera, and keeps page turning in step with assembly progress. Each frame SetInput stores a
 * touch in book space, ProcessInput turns it into a page drag, a scale step or an automatic close,
 * PageFlipping folds the pages along a cut line, ProcessBookTranformation animates the scale, and
 * ComputeMVPs sends matrices and cut lines to the page materials. Chapter content goes from
 * ManualContent through manualChapterIndex into SetContentsOfBook, which fills m_PageTextures;
 * StartPageFlip and FinishPageFlip map m_LeftPageIndex onto those textures. The progress indices
 * kept in ManualChapter are read and written by FinishPageFlip, RefreshRequiredParts and
 * OnWorkGroupChanged, which publish the parts the player must add next through RequiredParts.
 * InitBook runs in Awake and must come first, because it computes the bounds and corners and finds
 * the page objects that every other method uses.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using ModelElements;
using UnityEngine;
using UnityEngine.UI;

public class Book : MonoBehaviour
{
	/// <summary>
	/// Signature for publishing the parts to add next; handlers receive the m_PageRequiredParts and
	/// m_PageRequiredMultiParts list objects themselves, which are cleared and refilled in place on
	/// later refreshes.
	/// </summary>
	public delegate void RequiredPartsDelegate(List<Part> parts, List<MultiPart> multiParts);
	/// <summary>
	/// Raised at the end of FinishPageFlip with the new left page index, which is -1 while the book
	/// is closed on its cover.
	/// </summary>
	public delegate void PageWasTurnedDelegate(int leftPageIndex);
	/// <summary>
	/// The flag is true when the finished page is the one on the left of the current spread and
	/// false when it is a right-hand page.
	/// </summary>
	public delegate void PageItemsAssembledDelegate(bool leftPage, int finishedIndex);
	public delegate void HintNotifyDelegate(int index, bool force, int priority);

	/// <summary>
	/// Each of these is checked for null before it is invoked, so having no subscriber is allowed.
	/// </summary>
	public PageWasTurnedDelegate PageWasTurned;
	public RequiredPartsDelegate RequiredParts;
	public PageItemsAssembledDelegate PageItemsAssembled;
	public HintNotifyDelegate HintNotify;

	/// <summary>
	/// When true, Start negates m11 of the cached projection matrix, which flips the book
	/// vertically in every MVP built by ComputeMVPs; Start also sets it when the game camera has an
	/// enabled colour correction effect.
	/// </summary>
	public bool m_InvertBook = false;

	/// <summary>
	/// Setting non-null content selects chapter 0 through the manualChapterIndex setter, which
	/// loads that chapter's pages; setting null only clears ManualChapter and leaves the current
	/// page textures in place.
	/// </summary>
	public AssemblyManualContent ManualContent
	{
		get { return m_ManualContent; }
		private set
		{
			m_ManualContent = value;
			if (null == m_ManualContent)
			{
				ManualChapter = null;
			}
			else
			{
				manualChapterIndex = 0;
			}
		}
	}

	/// <summary>
	/// Restores the chapter's saved leftPageIndex before rebuilding the textures, so the
	/// FinishPageFlip inside SetContentsOfBook shows the page the chapter was last left on. With no
	/// chapters or an index at or above the count, an empty book with a single null texture is
	/// loaded instead.
	/// </summary>
	public int manualChapterIndex
	{
		get { return m_ManualChapterIndex; }
		set
		{
			m_ManualChapterIndex = value;

			if (null == ManualContent)
			{
				ManualChapter = null;
			}
			else if (0 < ManualContent.Chapters.Count && m_ManualChapterIndex < ManualContent.Chapters.Count)
			{
				ManualChapter = ManualContent.Chapters[m_ManualChapterIndex];
				m_LeftPageIndex = ManualChapter.leftPageIndex;

				SetContentsOfBook(ManualChapter.Pages, ManualChapter.Papers);
			}
			else
			{
				SetContentsOfBook(new List<ManualPage>(), new List<ManualPaper>());
			}

			// Expert mode collects the requirements of all pages at once instead of one page at a
			// time.
			if (ExpertMode)
			{
				// fill expert required parts
				FillExpertModeRequiredParts();
			}
		}
	}

	/// <summary>
	/// Reads the touch state that ScanAndConvertInputPosition updates each frame; the empty setter
	/// means assignments through the property have no effect.
	/// </summary>
	[HideInInspector]
	public bool IsTouch
	{
		get
		{
			return m_TouchInfo.m_IsTouch;
		}
		private set { }
	}

	public bool ExpertMode
	{
		get
		{
			return m_ExpertMode;
		}
		set
		{
			m_ExpertMode = value;
		}
	}

	/// <summary>
	/// Recomputed by SetContentsOfBook: true as soon as any manual page has a positive HintTextId.
	/// </summary>
	public bool HintsIcluded
	{
		get
		{
			return m_HintsIncluded;
		}
		private set { }
	}

	/// <summary>
	/// Gives the book's bottom-left corner in camera space: the bounds corner plus the book
	/// translation divided by the current scale. If the camera's field of view differs from the one
	/// captured in InitBook by more than 0.1 degrees, the point is scaled by
	/// tan(fov/2)/tan(fixedFov/2); for example 60 against 40 gives 0.577/0.364, about 1.59. The
	/// constant converts degrees to radians.
	/// </summary>
	public Vector3 leftDownCorner
	{
		get
		{
			Vector3 translatedCorner = m_LBCornerPosition + m_TransformBook / m_ActualScale;

			//If fov has been changed
			if (Mathf.Abs(m_FixedFov - m_Camera.fieldOfView) > 0.1f)
				translatedCorner *= Mathf.Tan(0.0174532924f * m_Camera.fieldOfView * 0.5f)
				/ Mathf.Tan(0.0174532924f * m_FixedFov * 0.5f);

			return translatedCorner;
		}
	}

	/// <summary>
	/// Same computation as leftDownCorner, applied to the top-right corner of the bounds.
	/// </summary>
	public Vector3 rightUpCorner
	{
		get
		{
			Vector3 translatedCorner = m_RTCornerPosition + m_TransformBook / m_ActualScale;

			//If fov has been changed
			if (Mathf.Abs(m_FixedFov - m_Camera.fieldOfView) > 0.1f)
				translatedCorner *= Mathf.Tan(0.0174532924f * m_Camera.fieldOfView * 0.5f)
				/ Mathf.Tan(0.0174532924f * m_FixedFov * 0.5f);

			return translatedCorner;
		}
	}

	/// <summary>
	/// A closed book shows only its right half, so with m_LeftPageIndex at -1 the bottom spine
	/// point is used as the left edge instead of the bounds' bottom-left corner.
	/// </summary>
	public Vector3 leftDownBook
	{
		get
		{
			Vector3 translatedCorner = (m_LeftPageIndex != -1 ? m_LBCornerPosition : m_BookCorners[2]) + m_TransformBook / m_ActualScale;

			//If fov has been changed
			if (Mathf.Abs(m_FixedFov - m_Camera.fieldOfView) > 0.1f)
				translatedCorner *= Mathf.Tan(0.0174532924f * m_Camera.fieldOfView * 0.5f)
				/ Mathf.Tan(0.0174532924f * m_FixedFov * 0.5f);

			return translatedCorner;
		}
	}

	/// <summary>
	/// Exposes the list object kept by ClearRequiredPartsAndMultiParts, so holders of this
	/// reference see every later refill.
	/// </summary>
	public List<Part> pageRequiredParts
	{
		get
		{
			return m_PageRequiredParts;
		}
	}

	public List<MultiPart> pageRequiredMultiParts
	{
		get
		{
			return m_PageRequiredMultiParts;
		}
	}

	/// <summary>
	/// The fixed Z tilt in degrees that InitBook applies to the book and UpdateResizeHelper applies
	/// to the helper offset.
	/// </summary>
	public float actualSlipRotation
	{
		get
		{
			return BOOK_ROTATION_Z;
		}
	}

	/// <summary>
	/// Width of the open spread divided by its height; ComputeBounds derives the width from the
	/// fitted height with it.
	/// </summary>
	public float m_BookWidthRatio = 1.6f;
	/// <summary>
	/// ComputeBounds moves the top-right anchor inward by these values, read as percentages of the
	/// visible plane's diagonal.
	/// </summary>
	public Vector2 m_UpperLeftCornerShift = Vector2.zero;

	/// <summary>
	/// InitBook overwrites this with 2, so SwitchShaderBehaviour selects the USE_PS_SHADOWS keyword
	/// unless it is later raised above 3.
	/// </summary>
	public float m_PageTessellationFactor = 16.0f;
	/// <summary>
	/// Smoothing rate per second for the dragged corner and the scale spring; it is capped at
	/// 1/deltaTime so one frame never moves past the target.
	/// </summary>
	public float m_PageSpeedFactor = 12.0f;

	/// <summary>
	/// Lower bound for m_ActualScale, and also the divisor of the slide applied along the diagonal
	/// in ProcessBookTranformation.
	/// </summary>
	public float m_BookMinimalScale = 0.2f;
	public float m_ShadowGradientLenghtFactor = 0.3f;
	/// <summary>
	/// Page shaders receive 1 minus this value, so 0.8 is passed on as 0.2 and as 0.3 for the right
	/// page's 1.5 factor; m_ShadowIntensityMax limits the extra darkening added while a page turns.
	/// </summary>
	public float m_ShadowIntensity = 0.8f;
	public float m_ShadowIntensityMax = 0.9f;
	/// <summary>
	/// InitBook copies this, negated, into m_ZBufferFix.z, the small step that separates the
	/// stacked page layers.
	/// </summary>
	public float m_ZBufferDistance = 0.00023f;
	
	public bool m_CanRenderDebugDraw = true;

	/// <summary>
	/// Texture index of the visible left page; -1 means the book is closed and only the cover is
	/// shown on the right. Committed turns step it by two from -1, giving 1, 3, 5 and so on, with
	/// each spread showing this index and the next one.
	/// </summary>
	[HideInInspector]
	// Index of left page
	public int m_LeftPageIndex = -1;
	/// <summary>
	/// Book scale between m_BookMinimalScale and 1, written by ProcessBookTranformation and divided
	/// out of the corner properties.
	/// </summary>
	[HideInInspector]
	public float m_ActualScale = 1.0f;

	/// <summary>
	/// The start clip plays once at the beginning of a drag, FixedUpdate switches to the looping
	/// clip while the drag continues and to the end clip on release; the page-done clip plays when
	/// a page's parts are assembled.
	/// </summary>
	public AudioClip m_SoundPaperStart;
	public AudioClip m_SoundPaperLoop;
	public AudioClip m_SoundPaperEnd;
	public AudioClip m_SoundPageDone;

	protected bool m_ExpertMode = false;

	protected bool m_HintsIncluded = false;

	// Unity materials (Basic, Active, Cutted)
	public Material[] m_BasicMaterials = null;
	// Unity textures
	public Texture[] m_PageTextures = null;
	/// <summary>
	/// Two paper backgrounds: index 0 is the normal paper, index 1 is put on pages whose parts are
	/// already assembled, after m_WaitTimeToPlacePTexture seconds.
	/// </summary>
	public Texture[] m_PaperTextures = null;

	[HideInInspector]
	public float m_WaitTimeToPlacePTexture = 0;
	/// <summary>
	/// Set to the wait time whenever a delayed paper swap starts and counted down to zero in
	/// Update.
	/// </summary>
	[HideInInspector]
	public float m_WaitTimerToPlacePTexture = 0;

	float m_BookWidth = 1.6f;
	float m_BookHeight = 1.0f;

	/// <summary>
	/// m_DesiredPos is where the grabbed corner should go, m_DesiredPosLast the smoothed position
	/// of the previous frame, and m_TargetPos the smoothed position the fold geometry uses.
	/// </summary>
	Vector3 m_DesiredPos = new Vector3(0.0f, 0.0f, 0.0f);
	Vector3 m_DesiredPosLast = new Vector3(0.0f, 0.0f, 0.0f);
	Vector3 m_TargetPos = new Vector3(0.0f, 0.0f, 0.0f);

	/// <summary>
	/// Two circle centres that limit how far the grabbed corner can travel, the resting position of
	/// that corner, and the matching corner on the opposite side of the book;
	/// PrepareBookOrientation picks all four from m_BookCorners.
	/// </summary>
	Vector3 m_ST_TopMidpoint = Vector3.zero;
	Vector3 m_SB_BottomMidpoint = Vector3.zero;
	Vector3 m_EB_EdgeBottomPos = Vector3.zero;
	Vector3 m_EBL_EdgeBottomPos = Vector3.zero;

	/// <summary>
	/// m_T0_Bisector is a point on the fold line, near the middle of the corner's path;
	/// m_T1_Bisector is where the fold line crosses the book edge the grabbed corner belongs to.
	/// </summary>
	Vector3 m_T0_Bisector = Vector3.zero;
	Vector3 m_T1_Bisector = Vector3.zero;

	/// <summary>
	/// The other end of the lifted page's free edge, computed by PageFlipping and used to keep the
	/// finger's offset along that edge.
	/// </summary>
	Vector2 m_PageFrontUpCornerPos = Vector2.zero;

	/// <summary>
	/// Distance along the free edge from the grabbed corner to the touch point; it is subtracted
	/// from the finger position so the page stays under the finger instead of jumping its corner
	/// there.
	/// </summary>
	float m_TargetPosOfsetY;
	enum E_PageSide
	{
		E_PS_Left,
		E_PS_Right
	}
	E_PageSide m_EPageSide = E_PageSide.E_PS_Right;
	enum E_PageHeight
	{
		E_PH_Top,
		E_PH_Bottom
	}
	E_PageHeight m_EPageHeight = E_PageHeight.E_PH_Bottom;

	/// <summary>
	/// True while a finger holds a page; on release ProcessInput sends the corner to one side and
	/// PageFlipping then finishes or cancels the turn.
	/// </summary>
	bool m_TargetPosLock = false;

	Bounds m_BookBounds;
	/// <summary>
	/// Six book-local points with y up: 0 top-left, 1 bottom-left, 2 bottom of the spine, 3 top of
	/// the spine, 4 bottom-right, 5 top-right.
	/// </summary>
	Vector3[] m_BookCorners;

	/// <summary>
	/// Offset that moves the bounds so their top-right lands on the screen anchor; the Orig value
	/// comes from ComputeBounds and the current value adds a slide that grows with the scale.
	/// </summary>
	Vector3 m_BookShift = Vector3.zero;
	Vector3 m_BookShiftOrig = Vector3.zero;

	/// <summary>
	/// The top radius is the diagonal of one page and the bottom radius is the page length;
	/// PageFlipping keeps the grabbed corner inside both circles so the page cannot stretch.
	/// </summary>
	float m_TopConstraintRadius = 0;
	float m_BottomConstraintRadius = 0;

	float m_PageLength;

	/// <summary>
	/// True while a page turn is being animated; FinishPageFlip clears it and a successful
	/// StartPageFlip sets it again.
	/// </summary>
	bool m_ProcessBook = true;
	
	TapPlacesManager m_TapPlacesManager = new TapPlacesManager();
	TapPlacesManager.E_TapPlaceType m_ETapPlaceType = TapPlacesManager.E_TapPlaceType.None;

	/// <summary>
	/// True draws the book in front of the scene through ComputeMVPs' depth shift; DragBegins
	/// clears it and SwitchZOrder toggles it.
	/// </summary>
	bool m_ZOrderTop = true;

	Vector3 m_ZBufferFix = new Vector3(0, 0, -0.00023f);

	/// <summary>
	/// The active page is the one that curls; the new page is the page revealed beneath it; the
	/// left and right pages are the flat halves of the spread.
	/// </summary>
	ActivePage m_ActivePage;
	Page m_LeftPage;
	Page m_RightPage;
	Page m_NewPage;

	ResizeHelper m_ResizeHelper;
	BookBackground m_BookBackground;
	
	// = Animation variables
	Vector3 m_TransformBook = Vector3.zero;
	/// <summary>
	/// Offsets of the resize and close tap areas, recomputed from the top-right corner and the tilt
	/// by UpdateResizeHelper and UpdateCloseBook.
	/// </summary>
	Vector3 m_TransformResizeHelper = Vector3.zero;
	Vector3 m_TransformCloseBook = Vector3.zero;

	enum E_BookScale { Small, Scale1, Big };
	/// <summary>
	/// Tapping the BookLeft place cycles Small, Scale1, Big and back to Small.
	/// </summary>
	E_BookScale m_EBookScale = E_BookScale.Small;
	float m_PageAngle = 0;
	/// <summary>
	/// m_Tap latches once a gesture has started so the tap place is not classified again
	/// mid-gesture; m_TapVirtual marks the automatic closing turn that runs without finger control.
	/// </summary>
	bool m_Tap = false;
	bool m_TapVirtual = false;

	Camera m_Camera = null;
	/// <summary>
	/// Field of view captured in InitBook; the screen mapping always uses it and the corner
	/// properties compensate for later changes.
	/// </summary>
	float m_FixedFov = 40.0f;
	/// <summary>
	/// Copy of the camera projection taken in InitBook and used for every MVP instead of the live
	/// matrix, so the m11 flip in Start persists.
	/// </summary>
	Matrix4x4 m_ProjMatrix = Matrix4x4.identity;

	Vector3 m_RTCornerPosition = Vector3.zero;
	Vector3 m_LBCornerPosition = Vector3.zero;
	Vector3 m_LBCornerPositionShift = Vector3.zero;
	Vector3 m_DiagonalDirection = Vector3.zero;
	/// <summary>
	/// m_BCornerPosition is the target of the scale spring, m_BCornerPositionLast its current
	/// animated position; the scale is read from where the animated point sits along the diagonal.
	/// </summary>
	Vector3 m_BCornerPosition = Vector3.zero;

	Vector3 m_BCornerPositionLast = Vector3.zero;
	/// <summary>
	/// Set while a scale change is requested; it blocks page folding in Update and Z-order
	/// switching, and is cleared whenever there is no touch.
	/// </summary>
	bool m_BookTransformation = false;

	float m_DiagonalLenght;

	// Sound
	bool m_SoundLoop = false;
	/// <summary>
	/// m_SoundLoopStop becomes true on release, which makes FixedUpdate switch to the end clip;
	/// m_SoundSetVolume lets volume follow the corner speed until PlayFinishSound clears it.
	/// </summary>
	bool m_SoundLoopStop = true;
	float m_SoundPageVelocity = 0.0f;
	float m_SoundPan = 0.0f;
	Vector3 m_SoundTargetPos = Vector3.zero;
	bool m_SoundSetVolume = false;

	/// <summary>
	/// Left page index at which FinishPageFlip refreshes the required parts with putting back
	/// allowed; the INVALID_CHECK_LEFT_PAGE_INDEX value switches that check off.
	/// </summary>
	int m_LeftPageIndexToNextChapter = INVALID_CHECK_LEFT_PAGE_INDEX;

	AssemblyManualContent m_ManualContent;
	ManualChapter ManualChapter;
	int m_ManualChapterIndex;

	List<Part> m_PageRequiredParts = null;
	List<MultiPart> m_PageRequiredMultiParts = null;
	/// <summary>
	/// Tilt in degrees around the view axis.
	/// </summary>
	static float BOOK_ROTATION_Z = 2.3f;

	/// <summary>
	/// Set by RefreshRequiredParts and acted on at the start of the next Update, which puts the
	/// model's work group back to the inventory.
	/// </summary>
	bool m_DesireModelPutBack = false;

	Vector3 m_TapStartPos = Vector3.zero;
	/// <summary>
	/// A page tap only becomes a turn once the finger has moved beyond a small threshold from
	/// m_TapStartPos; the zero vector marks that no start point is stored yet.
	/// </summary>
	bool m_CanTap = false;

	/// <summary>
	/// Maps each texture index to the chapter page it came from, skipping pages hidden in expert
	/// mode; the padding page maps to 0.
	/// </summary>
	int[] m_PageToManualIndexes = null;
	static int INVALID_CHECK_LEFT_PAGE_INDEX = 10000;
	/// <summary>
	/// -1 means no pulse; setting 0 starts a short scale pulse that ProcessBookTranformation
	/// advances.
	/// </summary>
	float m_PulseFactor = -1;

	// Input control
	struct S_TouchInput
	{
		public Vector3 m_Pos;
		public Vector3 m_PosLocal;
		public Vector3 m_StartPos;

		public float m_TimeSum;

		public Vector3 m_Speed;
		public bool m_IsTouch;
		public bool m_IsValidScreenPos;
	}
	/// <summary>
	/// m_Pos is the touch on the camera plane relative to the book, m_PosLocal the same point in
	/// the book transform's local space, m_Speed is sampled over windows of at least 0.08 s, and
	/// m_IsValidScreenPos is set by SetInput and cleared again every frame.
	/// </summary>
	S_TouchInput m_TouchInfo = new S_TouchInput();
	/// <summary>
	/// Flags that make sure each hint or hint coroutine is started only once until the state that
	/// allowed it changes.
	/// </summary>
	bool m_CannotContinueHintShown = false;
	bool m_CanSwitchAmongModelAndManual = false;
	bool m_TurnToNextPageHintShown = false;
	bool m_ShakingEnabled = false;

	/// <summary>
	/// Set-up runs in Awake so the bounds, pages and lists exist before other components' Start
	/// methods use this book.
	/// </summary>
	void Awake()
	{
		InitBook();
	}

	/// <summary>
	/// Subscribes to the player, options and camera singletons, each only if present, and sets the
	/// audio source to plain 2D stereo at the options volume.
	/// </summary>
	void Start()
	{
		if (null != Player.Instance)
		{
			Player.Instance.DragBegins += DragBegins;
		}

		if (null != Options.Instance)
		{
			Options.Instance.OptionsChanged += OptionsChanged;

			// Sound
			AudioSource audio = GetComponent<AudioSource>();
			if (audio != null)
			{
				audio.spatialBlend = 0.0f;
				audio.volume = Options.Instance.VolumeSound;
			}
		}
		if (null != GameCamera.Instance)
		{
			MFColorCorrectionEffectSimple mf = GameCamera.Instance.GetComponentInChildren<MFColorCorrectionEffectSimple>();
			if (null != mf && mf.enabled)
			{
				m_InvertBook = true;
			}
		}
		// The flip has to wait until InitBook has cached the projection matrix, which is why it is
		// done here and not in Awake.
		if (m_InvertBook)
		{
			m_ProjMatrix.m11 = -m_ProjMatrix.m11;
		}
	}

	/// <summary>
	/// Builds the book in a fixed order: camera attachment, bounds and corners, then pages placed
	/// on those corners, then page meshes, then materials. It returns false and deactivates the
	/// object if any of the first four base materials is missing, before the orientation,
	/// constraint radii and close state are set up.
	/// </summary>
	bool InitBook()
	{
		m_Camera = Camera.main;

		// The book's parent is hung under the main camera one unit ahead with no rotation, so all
		// book geometry is in camera space and follows the camera.
		transform.parent.parent = m_Camera.transform;

		transform.parent.localPosition = Vector3.forward * 1.0f;
		transform.parent.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);

		transform.localEulerAngles = new Vector3(0.0f, 0.0f, BOOK_ROTATION_Z);

		// FOV and projection are captured once; the screen mapping and the MVPs depend on these
		// snapshots.
		m_FixedFov = m_Camera.fieldOfView;
		m_ProjMatrix = m_Camera.projectionMatrix;

		m_ZBufferFix.z = -m_ZBufferDistance;

		m_BookWidth = m_BookHeight * m_BookWidthRatio;

		// Creates the two requirement lists, which later code fills and clears in place.
		ClearRequiredPartsAndMultiParts();
		
		// Bounds must exist before the tap places, the page positions and the page meshes, which
		// are all built from them.
		ComputeBounds();
		
		m_TapPlacesManager.InitPlaces(m_BookBounds);
		
		FindPagesAndResizeHelper();

		// Overwrites the inspector value, which fixes the page mesh density and the shader keyword
		// chosen later.
		m_PageTessellationFactor = 2.0f;
		float shadowIntensity = 1.0f - m_ShadowIntensity;

		m_ActivePage.InitPage(m_BookBounds, m_PageTessellationFactor, shadowIntensity, shadowIntensity,
			m_ShadowGradientLenghtFactor);
		m_LeftPage.InitPage(m_BookBounds, m_PageTessellationFactor, shadowIntensity, shadowIntensity,
			m_ShadowGradientLenghtFactor);
		// The right page gets 1.5 times the inverted intensity, matching the cover shadow set
		// again in FinishPageFlip.
		m_RightPage.InitPage(m_BookBounds, m_PageTessellationFactor, shadowIntensity * 1.5f, shadowIntensity * 1.5f,
			m_ShadowGradientLenghtFactor);
		m_NewPage.InitPage(m_BookBounds, m_PageTessellationFactor, shadowIntensity, shadowIntensity,
			m_ShadowGradientLenghtFactor);

		m_ResizeHelper.InitResizeHelper(m_BookBounds);
		m_BookBackground.InitBackground(m_BookBounds);

		// set some variables
		m_ActivePage.SetZBufferFix(m_ZBufferFix);

		// init materials
		bool ret = InitMaterials();
		if (!ret)
		{
			gameObject.SetActive(false);
			return false;
		}

		// Picks the bottom-right corner as the grabbed corner from the default side and height
		// fields.
		PrepareBookOrientation();

		Vector3 boundsSize = m_BookBounds.size;

		// Worked example: height 1 and page length 0.8 give a top radius of sqrt(1 + 0.64), about
		// 1.28, and a bottom radius of 0.8.
		m_PageLength = boundsSize.x * 0.5f;

		m_BookHeight = (m_ST_TopMidpoint - m_SB_BottomMidpoint).magnitude;

		m_TopConstraintRadius = Mathf.Sqrt(m_BookHeight * m_BookHeight + m_PageLength * m_PageLength);
		m_BottomConstraintRadius = m_PageLength;
		
		// The grabbed corner starts at rest, so the first fold frame produces no curl.
		m_DesiredPos = m_EB_EdgeBottomPos;
		m_DesiredPosLast = m_DesiredPos;
		m_TargetPos = m_DesiredPos;

		m_Tap = false;

		// Starts closed at minimal scale; the FinishPageFlip inside works with the
		// inspector-assigned m_PageTextures until a chapter is loaded.
		CloseAndMinimizeBook(true);

		// With all three paper clips present, the audio source starts with no clip and no looping;
		// FixedUpdate assigns clips later.
		if (null != m_SoundPaperStart && null != m_SoundPaperLoop && null != m_SoundPaperEnd)
		{
			GetComponent<AudioSource>().clip = null;
			GetComponent<AudioSource>().loop = false;
		}

		// Starts with no content, which clears ManualChapter.
		ManualContent = null;

		if (null != Game.Instance)
		{
			Game.Instance.ModelPreChange += OnModelPreChange;
		}
		m_CannotContinueHintShown = false;
		m_CanSwitchAmongModelAndManual = false;
		m_TurnToNextPageHintShown = false;
		return true;
	}

	/// <summary>
	/// Removes the handlers added in InitBook and Start, and stops coroutines so no hint fires
	/// after destruction.
	/// </summary>
	void OnDestroy()
	{
		if (null != Game.Instance)
		{
			Game.Instance.ModelPreChange -= OnModelPreChange;
		}
		if (null != Player.Instance)
		{
			Player.Instance.DragBegins -= DragBegins;
		}

		if (null != Options.Instance)
		{
			Options.Instance.OptionsChanged -= OptionsChanged;
		}
		
		StopAllCoroutines();
		m_CannotContinueHintShown = false;
		m_CanSwitchAmongModelAndManual = false;
		m_TurnToNextPageHintShown = false;
	}

	/// <summary>
	/// Coroutines stop when the object is disabled, so the flags are reset to let Update and
	/// FinishNextPage start them again after re-enabling.
	/// </summary>
	void OnDisable()
	{
		StopAllCoroutines();
		m_CannotContinueHintShown = false;
		m_CanSwitchAmongModelAndManual = false;
		m_TurnToNextPageHintShown = false;
	}
	
	/// <summary>
	/// Sets the scale spring target to the top-right corner and its current point just off it along
	/// the diagonal, which drives the scale to its minimum. With closeBook the left index becomes
	/// -1 and is saved into the chapter; FinishPageFlip then redraws the spread for that index.
	/// </summary>
	void CloseAndMinimizeBook(bool closeBook)
	{
		m_BCornerPosition = m_RTCornerPosition;
		m_BCornerPositionLast = m_BCornerPosition + m_DiagonalDirection * 0.002f;

		m_BookTransformation = true;

		m_TouchInfo.m_Speed = Vector2.zero;
		m_TouchInfo.m_IsTouch = false;

		m_EBookScale = E_BookScale.Small;

		if (closeBook)
		{
			m_LeftPageIndex = -1;
			if (null != ManualChapter)
			{
				ManualChapter.leftPageIndex = m_LeftPageIndex;
			}
		}

		FinishPageFlip(false);
	}

	/// <summary>
	/// Same shrink as CloseAndMinimizeBook without changing the page or redrawing.
	/// </summary>
	void MinimizeBook()
	{
		m_BCornerPosition = m_RTCornerPosition;
		m_BCornerPositionLast = m_BCornerPosition + m_DiagonalDirection * 0.002f;

		m_TouchInfo.m_Speed = Vector2.zero;
		m_TouchInfo.m_IsTouch = false;

		m_BookTransformation = true;

		m_EBookScale = E_BookScale.Small;
	}

	/// <summary>
	/// Maps a viewport point (0 to 1 on each axis) onto the plane at the parent's distance: centre
	/// at 0, multiply by the visible height 2·z·tan(fov/2), then widen x by the aspect. With z 1
	/// and fov 40, the top-right (1,1) becomes (0.364·aspect, 0.364).
	/// </summary>
	Vector3 ScreenToBookPlane2D(Vector2 inPointOnScreen)
	{
		Vector3 vPointOnPlane = new Vector3(inPointOnScreen.x - 0.5f, inPointOnScreen.y - 0.5f);

		vPointOnPlane *= transform.parent.localPosition.z * Mathf.Tan(0.0174532924f * m_FixedFov * 0.5f) * 2.0f;
		vPointOnPlane.x *= m_Camera.aspect;

		return vPointOnPlane;
	}

	/// <summary>
	/// Same mapping as ScreenToBookPlane2D; the input's z is ignored.
	/// </summary>
	Vector3 ScreenToBookPlane(Vector3 inPointOnScreen)
	{
		Vector3 vPointOnPlane = new Vector3(inPointOnScreen.x - 0.5f, inPointOnScreen.y - 0.5f);

		vPointOnPlane *= transform.parent.localPosition.z * Mathf.Tan(0.0174532924f * m_FixedFov * 0.5f) * 2.0f;
		vPointOnPlane.x *= m_Camera.aspect;

		return vPointOnPlane;
	}

	/// <summary>
	/// Fits the book between the top-right of the view, moved inward by m_UpperLeftCornerShift, and
	/// the viewport point (0.25, 0.12) as bottom-left, keeping the width-to-height ratio. The
	/// height comes from the vertical gap; if the resulting width would reach past the bottom-left
	/// point, the width shrinks and the height follows.
	/// </summary>
	void ComputeBounds()
	{
		// the test of these values, if they fit to the background picture
		Vector3 inTR = ScreenToBookPlane2D(new Vector2(1.0f, 1.0f));

		// specify this corner of background picture
		Vector3 TL = -inTR;
		// BR equals -2·inTR, so its length is the full diagonal of the visible plane.
		Vector3 BR = TL - inTR;
		float diagonalLengthTmp = BR.magnitude;

		Vector3 directPRBA = new Vector3(-1.0f, -1.0f);
		directPRBA = directPRBA.normalized;
		Vector3 TR = inTR - new Vector3(m_UpperLeftCornerShift.x, m_UpperLeftCornerShift.y) * 0.01f * diagonalLengthTmp;

		Vector3 BL = ScreenToBookPlane2D(new Vector2(0.25f, 0.12f));

		// Worked example: a vertical gap of 0.3 with ratio 1.6 gives a width of 0.48.
		m_BookHeight = TR.y - BL.y;
		m_BookWidth = m_BookHeight * m_BookWidthRatio;

		// fit left margin
		if (TR.x - m_BookWidth < BL.x)
		{
			// The overrun is cut from the width and the height derived again from it, so the ratio
			// is kept.
			float width = BL.x - (TR.x - m_BookWidth);
			m_BookWidth -= width;

			m_BookHeight = m_BookWidth / m_BookWidthRatio;
		}

		m_BookWidth = m_BookHeight * m_BookWidthRatio;

		// Bounds are centred on the origin; m_BookShift moves them onto the screen anchor
		// afterwards.
		m_BookBounds = new Bounds(Vector3.zero, new Vector3(m_BookWidth, m_BookHeight));

		// set up book corners
		m_BookCorners = new Vector3[6];

		// y is negated on min and max to produce the other two outer corners.
		m_BookCorners[0] = m_BookBounds.min;
		m_BookCorners[0].y = -m_BookCorners[0].y; // down sign

		m_BookCorners[1] = m_BookBounds.min;

		m_BookCorners[4] = m_BookBounds.max;
		m_BookCorners[4].y = -m_BookCorners[4].y; // down sign

		m_BookCorners[5] = m_BookBounds.max;

		// Midpoints of the top and bottom edges, which lie on the spine.
		m_BookCorners[2] = (m_BookCorners[4] + m_BookCorners[1]) * 0.5f;
		m_BookCorners[3] = (m_BookCorners[5] + m_BookCorners[0]) * 0.5f;

		m_RTCornerPosition = m_BookBounds.max;
		m_LBCornerPosition = m_BookBounds.min;

		// Unit vector from top-right to bottom-left plus its length; the scale spring measures
		// progress along it.
		m_DiagonalDirection = m_LBCornerPosition - m_RTCornerPosition;

		m_DiagonalLenght = m_DiagonalDirection.magnitude;

		m_DiagonalDirection.Normalize();

		// Offset that puts the bounds' max exactly on the fitted top-right point.
		m_BookShift = TR - m_BookBounds.max;
		m_BookShiftOrig = m_BookShift;

		m_TransformBook = m_BookShift;
	}

	/// <summary>
	/// Instantiates every base material so texture changes do not touch the shared assets; the left
	/// and right pages start with the first paper texture. Only the first four entries are checked
	/// and assigned.
	/// </summary>
	bool InitMaterials()
	{
		bool retVal = false;

		if (null != m_BasicMaterials[0] && null != m_BasicMaterials[1] && null != m_BasicMaterials[2] &&
			null != m_BasicMaterials[3])
		{
			Material[] materials = new Material[m_BasicMaterials.Length];
			for (int i = 0, count = m_BasicMaterials.Length; i < count; i++)
			{
				materials[i] = (Material)Instantiate(m_BasicMaterials[i]);
			}

			materials[0].SetTexture("_MainTex", m_PaperTextures[0]);
			materials[1].SetTexture("_MainTex", m_PaperTextures[0]);

			m_LeftPage.GetComponent<MeshRenderer>().material = materials[0];
			m_RightPage.GetComponent<MeshRenderer>().material = materials[1];
			m_ActivePage.GetComponent<MeshRenderer>().material = materials[2];
			m_NewPage.GetComponent<MeshRenderer>().material = materials[3];

			retVal = true;
		}

		return retVal;
	}

	/// <summary>
	/// Finds the page objects by scene name; the left page sits in the centre of the left half, the
	/// right and new pages in the centre of the right half, with the new page one z step nearer.
	/// </summary>
	void FindPagesAndResizeHelper()
	{
		GameObject go = GameObject.Find("LeftPage");
		if (null != go)
		{
			m_LeftPage = go.GetComponentInChildren<Page>();
			m_LeftPage.transform.localPosition = (m_BookCorners[0] + m_BookCorners[2]) * 0.5f;
		}

		go = GameObject.Find("RightPage");
		if (null != go)
		{
			m_RightPage = go.GetComponentInChildren<Page>();
			m_RightPage.transform.localPosition = (m_BookCorners[3] + m_BookCorners[4]) * 0.5f;
		}

		go = GameObject.Find("NewPage");
		if (null != go)
		{
			m_NewPage = go.GetComponentInChildren<Page>();
			m_NewPage.transform.localPosition = (m_BookCorners[3] + m_BookCorners[4]) * 0.5f + m_ZBufferFix;
		}

		m_ActivePage = GetComponentInChildren<ActivePage>();
		m_BookBackground = GetComponentInChildren<BookBackground>();

		m_ResizeHelper = GetComponentInChildren<ResizeHelper>();

		// The background sits one z step behind the pages.
		m_BookBackground.transform.localPosition = -m_ZBufferFix;
	}

	/// <summary>
	/// Builds the texture list: in expert mode pages flagged SkipIfExpertMode are left out, and an
	/// even count gets a null padding page so the cover stands alone followed by full spreads. For
	/// example, 4 pages become 5 textures: cover 0, spreads 1–2 and 3–4. It then resets the paper
	/// textures and the hint flag and redraws through FinishPageFlip.
	/// </summary>
	public void SetContentsOfBook(List<ManualPage> inPages, List<ManualPaper> inPapers)
	{
		Material material = null;
		int compensation = 0;
		int i;
		if (ExpertMode)
		{
			for (i = 0; i < inPages.Count; i++)
			{
				if (inPages[i].SkipIfExpertMode)
				{
					compensation++;
				}
			}
		}
		bool addEmptyPage = false;
		int count = inPages.Count - compensation;
		// With an odd count no padding is added; 5 visible pages stay 5 textures.
		if (0 == count % 2)
		{
			count++;
			addEmptyPage = true;
		}
		m_PageTextures = new Texture[count];
		m_PageToManualIndexes = new int[count];

		int index;
		int indexOut;
		int indexCount;
		// Only visible pages are copied, with their chapter index stored so hints and requirements
		// can be looked up later.
		if (ExpertMode)
		{
			index = 0;
			indexOut = 0;
			indexCount = inPages.Count;
			while (index < indexCount)
			{
				if (!inPages[index].SkipIfExpertMode)
				{
					m_PageToManualIndexes[indexOut] = index;
					m_PageTextures[indexOut++] = inPages[index].Page;
				}
				index++;
			}
		}
		else
		{
			// Outside expert mode texture index and chapter index are the same.
			for (i = 0, count = inPages.Count; i < count; i++)
			{
				m_PageToManualIndexes[i] = i;
				m_PageTextures[i] = inPages[i].Page;
			}
		}
		if (addEmptyPage)
		{
			m_PageToManualIndexes[inPages.Count - compensation] = 0;
			m_PageTextures[inPages.Count - compensation] = null;
		}
		// ONLY 2 PAPER TEXTURES YET
		int paperCount = inPapers.Count <= 2 ? inPapers.Count : 2;
		// At most two paper textures are copied; any missing slot stays null.
		m_PaperTextures = new Texture[2];
		for (i = 0, count = paperCount; i < count; i++)
		{
			m_PaperTextures[i] = inPapers[i].Paper;
		}

		// = Left page texture
		material = m_LeftPage.GetComponent<MeshRenderer>().sharedMaterial;
		// Writes into the instantiated materials that InitMaterials assigned.
		material.SetTexture("_MainTex", m_PaperTextures[0]);
		// = Right page texture
		material = m_RightPage.GetComponent<MeshRenderer>().sharedMaterial;
		material.SetTexture("_MainTex", m_PaperTextures[0]);

		// Scans backwards and stops at the first page with a positive hint id.
		m_HintsIncluded = false;
		index = inPages.Count;
		while (index-- > 0)
		{
			if (0 < inPages[index].HintTextId)
			{
				m_HintsIncluded = true;
				break;
			}
		}

		FinishPageFlip(false);
	}

	/// <summary>
	/// Loads a valid chapter and shows or hides the book as requested. If the player had reached
	/// further than the restored left page, or that page is the finished one, the parts are
	/// refreshed, and when reached is ahead the requirement is cut down to the base part and the
	/// refresh target is set to the reached page. An invalid chapter closes the book and hides it.
	/// </summary>
	public void SetManualChapter(int chapter, bool showMe = true)
	{
		if (null != ManualContent && 0 <= chapter && ManualContent.Chapters.Count > chapter)
		{
			manualChapterIndex = chapter;
			gameObject.SetActive(showMe);
			if ((ManualChapter.reachedPageIndex > m_LeftPageIndex) || (ManualChapter.finishedPageIndex == m_LeftPageIndex && m_LeftPageIndex > 0))
			{
				// check parts and allow putting work group back
				RefreshRequiredParts(false);
				if (ManualChapter.reachedPageIndex > m_LeftPageIndex)
				{
					SetRequiredPartsToLockInventory();
				}
				m_LeftPageIndexToNextChapter = ManualChapter.reachedPageIndex;
			}
			else
			{
				// check parts and allow putting work group back
				RefreshRequiredParts(false);
			}
		}
		else
		{
			m_LeftPageIndex = -1;
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Called when the work group holds every required part: the next assembly page becomes
	/// finished, the progress indices move on, PageItemsAssembled reports where the finished page
	/// lies, the spread is redrawn, and a turn-the-page hint is scheduled when the player should
	/// move on.
	/// </summary>
	void FinishNextPage()
	{
		if (null != ManualChapter)
		{
			// assembled manual to the next page
			ManualChapter.finishedPageIndex = ManualChapter.nextAssemblyPageIndex;
			m_LeftPageIndexToNextChapter = INVALID_CHECK_LEFT_PAGE_INDEX;
			// An even index is a right-hand page, so the next page with requirements lies on a
			// later spread; the refresh target becomes that spread's odd left index. For example,
			// next page 8 gives target 7, and next page 7 stays 7.
			if (0 == ManualChapter.nextAssemblyPageIndex % 2)
			{
				SetNextPageToAssembly();
				m_LeftPageIndexToNextChapter = 
					ManualChapter.nextAssemblyPageIndex % 2 != 0 
						? ManualChapter.nextAssemblyPageIndex 
						: ManualChapter.nextAssemblyPageIndex - 1;
			}
			else
			{
				// check parts and allow putting work group back
				RefreshRequiredParts(false);
			}
			// try to switch pages...
			if (null != PageItemsAssembled)
			{
				// Reports the left page when it is the finished one; otherwise reports the right
				// page when the next assembly page follows directly, or when the finished page is
				// the right page of the spread and the next assembly page is more than two ahead.
				if (Equals(ManualChapter.finishedPageIndex, ManualChapter.leftPageIndex))
				{
					PageItemsAssembled(true, ManualChapter.finishedPageIndex);
				}
				else
				{
					int pagesBeforeNextAssembly = ManualChapter.nextAssemblyPageIndex - ManualChapter.finishedPageIndex;
					if (pagesBeforeNextAssembly.Equals(1))
					{
						PageItemsAssembled(false, ManualChapter.finishedPageIndex);
					}
					else
					{
						int pagesAfterFinish = ManualChapter.finishedPageIndex - ManualChapter.leftPageIndex;
						if (pagesAfterFinish.Equals(1) && ManualChapter.nextAssemblyPageIndex - ManualChapter.finishedPageIndex > 2)
						{
							PageItemsAssembled(false, ManualChapter.finishedPageIndex);
						}
					}
				}
			}

			// do it here, we probably wont call the PageWasTurned, if we jump to another page
			FinishPageFlip(false);
			
			// Example: left 3 finished with next at 5 shows the hint, as does left 3 with page 4
			// finished and next at 5; page 0 as the left index never shows it.
			bool show = false;
			if (ManualChapter.leftPageIndex > 0 && Equals(ManualChapter.leftPageIndex, ManualChapter.finishedPageIndex))
			{
				int pagesBeforeNextAssembly = ManualChapter.nextAssemblyPageIndex - ManualChapter.finishedPageIndex;
				if (pagesBeforeNextAssembly.Equals(2))
				{
					show = true;
				}
			}
			else if (ManualChapter.leftPageIndex > 0 && !Equals(ManualChapter.leftPageIndex, ManualChapter.finishedPageIndex))
			{
				if ((ManualChapter.nextAssemblyPageIndex - ManualChapter.finishedPageIndex).Equals(1))
				{
					show = true;
				}
			}
			// The coroutine is started by name so StopCoroutine with the same name can end it; a
			// running one is stopped first so only one waits.
			if (show && m_ShakingEnabled)
			{
				if (m_TurnToNextPageHintShown)
				{
					StopCoroutine("CheckNextPageHint");
					m_TurnToNextPageHintShown = false;
				}
				StartCoroutine("CheckNextPageHint", ManualChapter.leftPageIndex);
			}
		}
	}
	
	/// <summary>
	/// Finds the first page after the finished one with any required parts or multiparts; if none
	/// exists, the result equals the page count.
	/// </summary>
	void SetNextPageToAssembly()
	{
		if (null != ManualChapter)
		{
			// find if there is any other page to put back something...
			int nextIndex = ManualChapter.finishedPageIndex;
			int pageCount = ManualChapter.Pages.Count;

			while (++nextIndex < pageCount)
			{
				if (0 < ManualChapter.Pages[nextIndex].RequiredParts.Count ||
					0 < ManualChapter.Pages[nextIndex].RequiredMultiParts.Count)
				{
					break;
				}
			}
			ManualChapter.nextAssemblyPageIndex = nextIndex;
		}
	}

	/// <summary>
	/// Publishes what the player must add next. It finds the next page with requirements; if there
	/// is none, the index is clamped to the last page and nothing is published. Otherwise it either
	/// blocks further work, requiring only the base part, when the player is more than a page ahead
	/// of the current view, or collects the parts of that page, allowing the work group to be put
	/// back when requested. Outside expert mode chapter and texture indices match.
	/// </summary>
	void RefreshRequiredParts(bool allowedPutBack)
	{
		if (null != ManualChapter && !ExpertMode)
		{
			// find if there is any other page to put back something...
			int nextIndex = ManualChapter.finishedPageIndex;
			int pageCount = ManualChapter.Pages.Count;

			while (++nextIndex < pageCount)
			{
				if (0 < ManualChapter.Pages[nextIndex].RequiredParts.Count ||
					0 < ManualChapter.Pages[nextIndex].RequiredMultiParts.Count)
				{
					break;
				}
			}
			// check to page count boundaries
			if (nextIndex >= ManualChapter.Pages.Count)
			{
				// No page left with requirements: only nextAssemblyPageIndex is updated.
				nextIndex = ManualChapter.Pages.Count - 1;
			}
			else
			{
				// For an odd finished page the next requirement must follow directly to stay
				// unlocked; for an even one the condition already holds, since the scan starts one
				// page after it. Example: finished 3, next 6, left 3 gives a lock with target 5;
				// finished 3, next 4 does not lock.
				bool lockContinueNextPart = IsOdd(ManualChapter.finishedPageIndex) ?
					nextIndex - 1 > ManualChapter.finishedPageIndex :
					nextIndex - 1 >= ManualChapter.finishedPageIndex;
				// Also locked when the finished page is more than one page ahead of the visible
				// left page.
				if (!lockContinueNextPart)
				{
					lockContinueNextPart = ManualChapter.finishedPageIndex - 1 > m_LeftPageIndex;
				}
				if (ManualChapter.finishedPageIndex != -1 && lockContinueNextPart && m_LeftPageIndex != nextIndex)
				{
					m_LeftPageIndexToNextChapter = m_LeftPageIndex + 2;
					SetRequiredPartsToLockInventory();
				}
				else
				{
					m_DesireModelPutBack = false;
					// The put-back request is only stored here and carried out in the next Update.
					if (0 <= nextIndex && ManualChapter.Pages[nextIndex].PutBack && !ExpertMode)
					{
						if (allowedPutBack)
						{
							m_DesireModelPutBack = true;
						}
					}
					ClearRequiredPartsAndMultiParts();
					// With the book closed only the work group's base part is required.
					if (m_LeftPageIndex == -1)
					{
						//NOTE: Only basePart
						m_PageRequiredParts.Add(Game.Instance.Model.WorkGroup.basePart);
					}
					else if (nextIndex < pageCount)
					{
						// An odd page that the player has not reached yet is assembled from the
						// left page of its spread, so that page's requirements are used.
						int index = nextIndex;
						// index is odd, but we want to assembly from the left page...
						if (IsOdd(nextIndex) && nextIndex > ManualChapter.reachedPageIndex)
						{
							--index;
						}

						// Lists are filled from the end towards the start, so they hold the
						// manual's order reversed.
						int i = ManualChapter.Pages[index].RequiredParts.Count;
						while (i-- > 0)
						{
							m_PageRequiredParts.Add(ManualChapter.Pages[index].RequiredParts[i].RequiredPart);
						}
						i = ManualChapter.Pages[index].RequiredMultiParts.Count;
						while (i-- > 0)
						{
							m_PageRequiredMultiParts.Add(ManualChapter.Pages[index].RequiredMultiParts[i].RequiredMultiPart);
						}
					}
				}

				if (null != RequiredParts && !ExpertMode)
				{
					RequiredParts(m_PageRequiredParts, m_PageRequiredMultiParts);
				}
			}
			// Saved even when nothing was published, so later checks see the clamped index.
			ManualChapter.nextAssemblyPageIndex = nextIndex;
		}
	}
	
	/// <summary>
	/// Replaces the requirement with the work group's base part only and publishes it; nothing
	/// happens in expert mode.
	/// </summary>
	void SetRequiredPartsToLockInventory()
	{
		if (null != ManualChapter && !ExpertMode)
		{
			ClearRequiredPartsAndMultiParts();
			m_PageRequiredParts.Add(Game.Instance.Model.WorkGroup.basePart);
			if (null != RequiredParts)
			{
				RequiredParts(m_PageRequiredParts, m_PageRequiredMultiParts);
			}
		}
	}

	/// <summary>
	/// Gathers the requirements of every page of the chapter into the shared lists; unlike the
	/// per-page refresh this does not raise RequiredParts.
	/// </summary>
	void FillExpertModeRequiredParts()
	{
		ClearRequiredPartsAndMultiParts();

		// gather all required parts
		for (int i = 0; i < ManualChapter.Pages.Count; i++)
		{
			int j = ManualChapter.Pages[i].RequiredParts.Count;
			while (j-- > 0)
			{
				m_PageRequiredParts.Add(ManualChapter.Pages[i].RequiredParts[j].RequiredPart);
			}

			j = ManualChapter.Pages[i].RequiredMultiParts.Count;
			while (j-- > 0)
			{
				m_PageRequiredMultiParts.Add(ManualChapter.Pages[i].RequiredMultiParts[j].RequiredMultiPart);
			}
		}
	}

	/// <summary>
	/// Creates the lists on first use and otherwise clears them, so the same list objects handed
	/// out earlier stay valid.
	/// </summary>
	void ClearRequiredPartsAndMultiParts()
	{
		if (null == m_PageRequiredParts)
		{
			m_PageRequiredParts = new List<Part>();
		}
		m_PageRequiredParts.Clear();

		if (null == m_PageRequiredMultiParts)
		{
			m_PageRequiredMultiParts = new List<MultiPart>();
		}
		m_PageRequiredMultiParts.Clear();
	}

	/// <summary>
	/// Moves the WorkGroupChanged subscription to the new model, resets every chapter's progress to
	/// -1, empties and hides the closed book, and then loads the new model's manual, which selects
	/// chapter 0.
	/// </summary>
	void OnModelPreChange(Model oldModel, Model newModel)
	{
		if (null != oldModel)
		{
			oldModel.WorkGroupChanged -= OnWorkGroupChanged;
		}

		if (null != newModel)
		{
			newModel.WorkGroupChanged += OnWorkGroupChanged;
		}

		if (null != ManualContent)
		{
			int i = ManualContent.Chapters.Count;
			while (i-- > 0)
			{
				ManualContent.Chapters[i].nextAssemblyPageIndex = -1;
				ManualContent.Chapters[i].finishedPageIndex = -1;
				ManualContent.Chapters[i].leftPageIndex = -1;
				ManualContent.Chapters[i].reachedPageIndex = -1;
			}
		}
		m_LeftPageIndex = -1;

		List<ManualPage> pages = new List<ManualPage>();
		List<ManualPaper> papers = new List<ManualPaper>();
		SetContentsOfBook(pages, papers);

		gameObject.SetActive(false);
		CloseAndMinimizeBook(false);
		m_ZOrderTop = true;
		m_LeftPageIndex = -1;

		ManualContent = (null == newModel) ? null : newModel.ManualContent;
	}
	
	/// <summary>
	/// Returns -1 when there is no content or the chapter index is out of range.
	/// </summary>
	public int GetManualFinishedChapterPage(int chapter)
	{
		int finishedPage = -1;

		if (null != ManualContent && -1 < chapter && ManualContent.Chapters.Count > chapter)
		{
			finishedPage = ManualContent.Chapters[chapter].finishedPageIndex;
		}

		return finishedPage;
	}

	/// <summary>
	/// Any drag of a group sends the book behind the scene.
	/// </summary>
	void DragBegins(Group originalGroup, Group draggedGroup)
	{
		m_ZOrderTop = false;
	}

	/// <summary>
	/// AssembleAll marks the last page finished and refreshes; AddedPart and AssemblePage advance
	/// the manual once both requirement lists are satisfied by the work group; Load sets the
	/// refresh target to the current left page when it is the finished and reached page, or else to
	/// the next spread.
	/// </summary>
	void OnWorkGroupChanged(Group workGroup, Group addedGroup, E_ChangeWG_Reason reason)
	{
		if (null != workGroup && null != ManualChapter)
		{
			if (E_ChangeWG_Reason.AssembleAll == reason)
			{
				// last page is odd, we want to show left page now
				ManualChapter.finishedPageIndex = ManualChapter.Pages.Count - 1;
				RefreshRequiredParts(false);
				m_LeftPageIndexToNextChapter = INVALID_CHECK_LEFT_PAGE_INDEX;
				FinishPageFlip(false);
			}
			else if (E_ChangeWG_Reason.AddedPart == reason ||
				E_ChangeWG_Reason.AssemblePage == reason)
			{
				// check required parts
				if (!ExpertMode)
				{
					if (TelrotroUtils.CheckRequiredParts(m_PageRequiredParts, workGroup)
						&& TelrotroUtils.CheckRequiredMultiParts(m_PageRequiredMultiParts, workGroup, false))
					{
						FinishNextPage();
						// The pulse and the page-done sound only happen while shaking is enabled.
						if (m_ShakingEnabled)
						{
							m_PulseFactor = 0;
							PlayPageDoneSound();
						}
					}
				}
			}
			else if (E_ChangeWG_Reason.Load == reason)
			{
				if (ManualChapter.finishedPageIndex == m_LeftPageIndex &&
					ManualChapter.finishedPageIndex == ManualChapter.reachedPageIndex)
				{
					m_LeftPageIndexToNextChapter = m_LeftPageIndex;
				}
				else
				{
					m_LeftPageIndexToNextChapter = m_LeftPageIndex + 2;
				}
			}
		}
	}

	/// <summary>
	/// Runs in a fixed order: the deferred put-back, input, page folding (skipped during a scale
	/// change), the scale spring, mesh updates, background, then matrices from this frame's
	/// transforms, hint coroutines and the paper timer.
	/// </summary>
	void Update()
	{
		if (m_DesireModelPutBack)
		{
			m_DesireModelPutBack = false;
			Game.Instance.Model.PutWorkGroupBackToInventory();
		}
		Model model = Game.Instance ? Game.Instance.Model : null;
		// Shaking and turn hints are allowed only while the model exists, is not completed, has a
		// box and its current bag is not yet assembled.
		m_ShakingEnabled = model && !model.completed && model.hasBox && model.Box.currentBag && !model.Box.currentBag.assembled;
		if (!m_ShakingEnabled && m_TurnToNextPageHintShown)
		{
			StopCoroutine("CheckNextPageHint");
			m_TurnToNextPageHintShown = false;
		}

		ProcessInput();

		if (false == m_BookTransformation)
			PageFlipping();

		ProcessBookTranformation();

		if (m_ProcessBook)
		{
			UpdateResizeHelper();
			m_LeftPage.UpdatePage();
			m_RightPage.UpdatePage();
			m_NewPage.UpdatePage();
			m_ActivePage.UpdatePage();
		}

		// Book background content update
		m_BookBackground.UpdateBackground();

		ComputeMVPs(m_ZOrderTop);

		// The flag keeps the scaled-up hint coroutine from starting more than once; shrinking to
		// 0.5 or below stops it.
		if (!m_CanSwitchAmongModelAndManual && m_ActualScale > 0.5f)
		{
			m_CanSwitchAmongModelAndManual = true;
			StartCoroutine("CheckManualFullyScaled");
		}
		else if (m_CanSwitchAmongModelAndManual && m_ActualScale <= 0.5f)
		{
			m_CanSwitchAmongModelAndManual = false;
			StopCoroutine("CheckManualFullyScaled");
		}

		m_WaitTimerToPlacePTexture = Mathf.Max(m_WaitTimerToPlacePTexture - Time.deltaTime, 0);
	}

	/// <summary>
	/// Builds each mesh's MVP from the cached projection, the camera view, the book translation and
	/// the renderer's own matrix, then shifts the depth by blending row 2's constant term with row
	/// 3's by outPercent. In front the factor is -4 for all layers; behind it is 0.9999, with 0.999
	/// for the pages above and 1.00001 for the background, keeping the layers in order.
	/// </summary>
	void ComputeMVPs(bool beTop)
	{
		float outPercent = -4.0f;

		if (false == beTop)
			outPercent = 0.9999f;

		// Update materials
		Material material;
		// General Mvp
		Quaternion angles = Quaternion.Euler(0.0f, 0.0f, 0.0f);

		// The book translation is rotated by the book's tilt before it is used as a world offset.
		Vector3 finalTransformBook = transform.TransformDirection(m_TransformBook);
		Matrix4x4 matrixMT = Matrix4x4.TRS(finalTransformBook, angles, Vector3.one);

		// The helper's offset grows with the scale so it stays at the same relative spot on the
		// book.
		Vector3 finalTransformReizeHelper = m_ResizeHelper.transform.TransformDirection(m_TransformResizeHelper * m_ActualScale);
		Matrix4x4 matrixResizeHelperMT = Matrix4x4.TRS(finalTransformReizeHelper + finalTransformBook, angles, Vector3.one);

		Matrix4x4 matrixVT = m_Camera.worldToCameraMatrix;
		Matrix4x4 matrixVPT = m_ProjMatrix * matrixVT * matrixMT;

		// Left page
		Matrix4x4 matrixMO = m_LeftPage.GetComponent<Renderer>().localToWorldMatrix;
		Matrix4x4 matrixMVPO = matrixVPT * matrixMO;

		material = m_LeftPage.GetComponent<MeshRenderer>().sharedMaterial;

		matrixMVPO.m23 += outPercent * (matrixMVPO.m33 - matrixMVPO.m23);

		// Update matrix
		material.SetMatrix("MatrixMVP", matrixMVPO);
		material.SetVector("_LineBase", new Vector4(m_LeftPage.m_CutLineBase.x, m_LeftPage.m_CutLineBase.y,
			m_LeftPage.m_CutLineBaseCenter.x, m_LeftPage.m_CutLineBaseCenter.y));
		material.SetVector("_LineDirNormal", new Vector4(m_LeftPage.m_CutLineDir.x, m_LeftPage.m_CutLineDir.y,
			m_LeftPage.m_CutLineDirCenter.x, m_LeftPage.m_CutLineDirCenter.y));
		material.SetVector("_ShadowParams", m_LeftPage.m_ShadowParams);

		SwitchShaderBehaviour(material);

		// Right page
		matrixMO = m_RightPage.GetComponent<Renderer>().localToWorldMatrix;
		matrixMVPO = matrixVPT * matrixMO;

		material = m_RightPage.GetComponent<MeshRenderer>().sharedMaterial;

		matrixMVPO.m23 += outPercent * (matrixMVPO.m33 - matrixMVPO.m23);

		// Update matrix
		material.SetMatrix("MatrixMVP", matrixMVPO);
		material.SetVector("_LineBase", new Vector4(m_RightPage.m_CutLineBase.x, m_RightPage.m_CutLineBase.y,
			m_RightPage.m_CutLineBaseCenter.x, m_RightPage.m_CutLineBaseCenter.y));
		material.SetVector("_LineDirNormal", new Vector4(m_RightPage.m_CutLineDir.x, m_RightPage.m_CutLineDir.y,
			m_RightPage.m_CutLineDirCenter.x, m_RightPage.m_CutLineDirCenter.y));
		material.SetVector("_ShadowParams", m_RightPage.m_ShadowParams);

		SwitchShaderBehaviour(material);

		// New page
		matrixMO = m_NewPage.GetComponent<Renderer>().localToWorldMatrix;
		matrixMVPO = matrixVPT * matrixMO;

		material = m_NewPage.GetComponent<MeshRenderer>().sharedMaterial;

		if (!beTop)
			matrixMVPO.m23 += outPercent * 0.999f * (matrixMVPO.m33 - matrixMVPO.m23);
		else
			matrixMVPO.m23 += outPercent * (matrixMVPO.m33 - matrixMVPO.m23);

		// Update matrix
		material.SetMatrix("MatrixMVP", matrixMVPO);
		material.SetVector("_LineBase", new Vector4(m_NewPage.m_CutLineBase.x, m_NewPage.m_CutLineBase.y,
			m_NewPage.m_CutLineBaseCenter.x, m_NewPage.m_CutLineBaseCenter.y));
		material.SetVector("_LineDirNormal", new Vector4(m_NewPage.m_CutLineDir.x, m_NewPage.m_CutLineDir.y,
			m_NewPage.m_CutLineDirCenter.x, m_NewPage.m_CutLineDirCenter.y));
		material.SetVector("_ShadowParams", m_NewPage.m_ShadowParams);

		SwitchShaderBehaviour(material);

		// Active page
		matrixMO = m_ActivePage.GetComponent<Renderer>().localToWorldMatrix;

		matrixMVPO = matrixVPT * matrixMO;

		material = m_ActivePage.GetComponent<MeshRenderer>().sharedMaterial;

		if (!beTop)
			matrixMVPO.m23 += outPercent * 0.999f * (matrixMVPO.m33 - matrixMVPO.m23);
		else
			matrixMVPO.m23 += outPercent * (matrixMVPO.m33 - matrixMVPO.m23);

		// Update matrix
		material.SetMatrix("MatrixMVP", matrixMVPO);
		material.SetVector("_LineBase", new Vector4(m_ActivePage.m_CutLineBase.x, m_ActivePage.m_CutLineBase.y,
			m_ActivePage.m_CutLineBaseCenter.x, m_ActivePage.m_CutLineBaseCenter.y));
		material.SetVector("_LineDirNormal", new Vector4(m_ActivePage.m_CutLineDir.x, m_ActivePage.m_CutLineDir.y,
			m_ActivePage.m_CutLineDirCenter.x, m_ActivePage.m_CutLineDirCenter.y));
		material.SetVector("_ShadowParams", m_ActivePage.m_ShadowParams);

		SwitchShaderBehaviour(material);

		// BookBackground
		matrixMO = m_BookBackground.GetComponent<Renderer>().localToWorldMatrix;
		matrixMVPO = matrixVPT * matrixMO;

		material = m_BookBackground.GetComponent<MeshRenderer>().sharedMaterial;

		if (!beTop)
			matrixMVPO.m23 += outPercent * 1.00001f * (matrixMVPO.m33 - matrixMVPO.m23);
		else
			matrixMVPO.m23 += outPercent * (matrixMVPO.m33 - matrixMVPO.m23);

		material.SetMatrix("MatrixMVP", matrixMVPO);

		// ResizeHelper
		matrixMO = m_ResizeHelper.GetComponent<Renderer>().localToWorldMatrix;
		// The resize helper uses its own model translation instead of the shared matrixVPT.
		matrixMVPO = m_ProjMatrix * matrixVT * matrixResizeHelperMT * matrixMO;

		material = m_ResizeHelper.GetComponent<MeshRenderer>().sharedMaterial;

		if (!beTop)
			matrixMVPO.m23 += outPercent * 0.999f * (matrixMVPO.m33 - matrixMVPO.m23);
		else
			matrixMVPO.m23 += outPercent * (matrixMVPO.m33 - matrixMVPO.m23);

		material.SetMatrix("MatrixMVP", matrixMVPO);
	}

	/// <summary>
	/// Chooses one of two shadow keywords by mesh density: above 3 enables USE_N_SHADOWS, otherwise
	/// USE_PS_SHADOWS.
	/// </summary>
	void SwitchShaderBehaviour(Material material)
	{
		if (m_PageTessellationFactor > 3.0f)
		{
			material.DisableKeyword("USE_PS_SHADOWS");
			material.EnableKeyword("USE_N_SHADOWS");
		}
		else
		{
			material.DisableKeyword("USE_N_SHADOWS");
			material.EnableKeyword("USE_PS_SHADOWS");
		}
	}

	/// <summary>
	/// Drives the page sound: the volume follows the corner speed, the start clip hands over to the
	/// loop once it ends, and releasing the page plays the end clip; pan is updated every step.
	/// </summary>
	void FixedUpdate()
	{
		if (m_SoundSetVolume)
		{
			// Example: moving 0.02 in a step of 0.02 s gives speed 1, so the volume aims at min(1,
			// options volume) and moves toward it by at most 3 per second.
			m_SoundPageVelocity = (m_TargetPos - m_SoundTargetPos).magnitude / Time.deltaTime;
			m_SoundTargetPos = m_TargetPos;

			// auxVelocity
			float volume = Mathf.Clamp(m_SoundPageVelocity / (1.0f), 0.0f, Options.Instance.VolumeSound);

			if (volume < GetComponent<AudioSource>().volume)
			{
				GetComponent<AudioSource>().volume =
					Mathf.Max(volume, GetComponent<AudioSource>().volume - Time.deltaTime * 3.0f);
			}
			else
			{
				GetComponent<AudioSource>().volume =
					Mathf.Min(volume, GetComponent<AudioSource>().volume + Time.deltaTime * 3.0f);
			}
		}

		// While the start clip plays, a finished clip with the finger still down arms the loop; a
		// released finger plays the end clip right away.
		if (m_SoundPaperStart == GetComponent<AudioSource>().clip)
		{
			if (false == m_SoundLoopStop)
			{
				if (false == GetComponent<AudioSource>().isPlaying)
				{
					m_SoundLoop = true;
				}
			}
			else
			{
				PlayFinishSound();

			}
		}

		if (m_SoundLoop)
		{
			if (false == m_SoundLoopStop)
			{
				if (false == GetComponent<AudioSource>().isPlaying)
				{
					GetComponent<AudioSource>().clip = m_SoundPaperLoop;
					GetComponent<AudioSource>().loop = true;
					GetComponent<AudioSource>().Play();
				}
			}
			else
			{
				PlayFinishSound();
			}
		}

		GetComponent<AudioSource>().panStereo = m_SoundPan;
	}

	/// <summary>
	/// Switches to the end clip and restores the options volume; clearing m_SoundSetVolume stops
	/// speed-based volume changes.
	/// </summary>
	void PlayFinishSound()
	{
		if (null != m_SoundPaperEnd)
		{
			m_SoundLoop = false;
			GetComponent<AudioSource>().clip = m_SoundPaperEnd;
			if (!GetComponent<AudioSource>().isPlaying)
			{
				GetComponent<AudioSource>().Play();
			}
			GetComponent<AudioSource>().loop = false;
			GetComponent<AudioSource>().timeSamples = 0;
			GetComponent<AudioSource>().volume = Options.Instance.VolumeSound;
			m_SoundSetVolume = false;
		}
	}

	/// <summary>
	/// Plays the page-done clip once from the start at the options volume.
	/// </summary>
	void PlayPageDoneSound()
	{
		if (null != m_SoundPageDone)
		{
			GetComponent<AudioSource>().clip = m_SoundPageDone;
			GetComponent<AudioSource>().loop = false;
			GetComponent<AudioSource>().timeSamples = 0;
			GetComponent<AudioSource>().volume = Options.Instance.VolumeSound;
			GetComponent<AudioSource>().Play();
		}
	}

	/// <summary>
	/// Moves the scale spring and derives the scale from it. Each frame the animated point moves a
	/// fraction dt·min(speed, 1/dt)·0.6 toward the target, which is 0.12 per frame at speed 12 and
	/// 60 fps. The scale is the point's offset from the top-right corner divided by the diagonal,
	/// with half a book width added in x when the book is closed.
	/// </summary>
	void ProcessBookTranformation()
	{
		// /http://www.gamedev.net/topic/466799-spring-problem-help/
		if (m_BookTransformation || (m_BCornerPosition - m_BCornerPositionLast).magnitude > 0.0001f)
		{
			Vector3 newPos = m_BCornerPositionLast + (m_BCornerPosition - m_BCornerPositionLast) * Time.deltaTime *
			                 Mathf.Min(m_PageSpeedFactor, 1.0f / Time.deltaTime) * 0.6f;

			m_BCornerPositionLast = newPos;

			Vector3 startPos = newPos - m_RTCornerPosition;

			Vector3 auxDiagonalPos = m_DiagonalDirection * (m_DiagonalLenght);

			float scaleX = startPos.x / (auxDiagonalPos.x +
			                             (m_LeftPageIndex < 0 ? m_PageLength : 0));
			float scaleY = startPos.y / (auxDiagonalPos.y);

			m_ActualScale = scaleX > scaleY ? scaleX : scaleY;

			// Without an active scale request, leaving the valid range freezes the spring at its
			// current point.
			if (!m_BookTransformation)
			{
				if (m_ActualScale > 1.0f || m_ActualScale < m_BookMinimalScale)
					m_BCornerPosition = m_BCornerPositionLast;
			}

			// Worked example: minimum 0.2 and scale 1 give a slide of 0.07·(0.8/0.2) = 0.28 along
			// the diagonal; at the minimum the slide is zero.
			m_ActualScale = Mathf.Clamp(m_ActualScale, m_BookMinimalScale, 1.0f);

			Vector3 shift = m_DiagonalDirection *
			                ((m_ActualScale - m_BookMinimalScale) / m_BookMinimalScale) * 0.07f;

			m_BookShift = m_BookShiftOrig + shift;

			m_TransformBook = m_RTCornerPosition + auxDiagonalPos * m_ActualScale * 0.5f + m_BookShift;

			transform.localScale = Vector3.one * m_ActualScale;

		}
		// Advances 16 radians per second through one sine period, about 0.39 s: the first half
		// grows the book by up to 10 percent, the second shrinks it by up to 5 percent, then the
		// pulse ends.
		if (0.0f <= m_PulseFactor)
		{
			m_PulseFactor += Time.deltaTime * 16.0f;
			float pulseRatio = m_PulseFactor < Mathf.PI ? 0.1f : 0.05f;
			transform.localScale = Vector3.one * (m_ActualScale + Mathf.Sin(Mathf.Min(m_PulseFactor, 2.0f * Mathf.PI)) * m_ActualScale * pulseRatio);
			if (2.0f * Mathf.PI <= m_PulseFactor)
			{
				m_PulseFactor = -1;
			}
		}
	}

	/// <summary>
	/// First decides, from the corner position, whether a turn is clamped, finished or cancelled;
	/// then clamps the corner to its two circles, builds the fold line, computes the page angle and
	/// the other corner, and cuts and shades the pages along that line.
	/// </summary>
	void PageFlipping()
	{
		if (m_ProcessBook)
		{
			// One degree in radians; cancelling is allowed only when the angle, shifted by π and
			// passed through BookHelper.AngleClip, is within one degree of π.
			float angleRounding = 1.0f * (2 * Mathf.PI / 360);
			float m_PageAngleA = Mathf.Abs(BookHelper.AngleClip(m_PageAngle + Mathf.PI) - Mathf.PI);
			bool allowToCancelTurning = m_PageAngleA < angleRounding ? true : false;

			if (m_EPageSide == E_PageSide.E_PS_Right)
			{
				// Near the right edge a held page is kept at 0.98 of the page length; a released
				// page there returns to rest through FinishPageFlip(false).
				if (m_TargetPos.x >
				    m_PageLength * (0.98f))
				{
					if (m_TargetPosLock)
					{
						m_TargetPos.x = m_PageLength * (0.98f);
					}
					else
					{
						FinishPageFlip(false);
					}
					m_CannotContinueHintShown = false;
				}
				else if (m_TargetPos.x < m_PageLength * 0.62f)
				{
					// Outside expert mode, a turn past unassembled content is held at 0.63 of the
					// page length and a hint is sent once. Example: left 3 with next assembly 5
					// may turn (5 > 5 is false); left 5 with next 5 may not.
					if (null != ManualChapter && !ExpertMode && ManualChapter.leftPageIndex + 2 > Mathf.Max(ManualChapter.nextAssemblyPageIndex, ManualChapter.reachedPageIndex))
					{
						m_TargetPos.x = m_PageLength * 0.63f;
						if (!m_CannotContinueHintShown)
						{
							m_CannotContinueHintShown = true;
							if (HintNotify != null)
							{
								HintNotify(5000, true, 1);
							}
						}
					}
					if (!m_TargetPosLock)
					{
						// A released page that reaches -0.997 of the page length while nearly flat
						// commits the turn.
						if (m_TargetPos.x < m_PageLength * (-0.997f))
						{
							if (allowToCancelTurning)
							{
								FinishPageFlip(true);
							}
						}
					}
				}
			}
			else
			{
				// Mirror of the right side for pages turned back from the left.
				if (m_TargetPos.x < m_PageLength * (-0.98f))
				{
					if (m_TargetPosLock)
					{
						m_TargetPos.x = m_PageLength * (-0.98f);
					}
					else
					{
						FinishPageFlip(false);
					}
				}
				else
				{
					if (!m_TargetPosLock)
					{
						if (m_TargetPos.x > m_PageLength * (0.997f))
						{
							if (allowToCancelTurning)
							{
								FinishPageFlip(true);
							}
						}
					}
				}
			}
		} // m_ProcessBook

		if (m_ProcessBook)
		{
			// Keeps the corner within one page length of the near spine end and within the page
			// diagonal of the far spine end.
			Vector3 auxConstraintB = m_TargetPos - m_SB_BottomMidpoint;
			float auxLenConstraintB = auxConstraintB.magnitude;
			auxConstraintB.Normalize();

			if (auxLenConstraintB > m_BottomConstraintRadius)
			{
				m_TargetPos = m_SB_BottomMidpoint + auxConstraintB * m_BottomConstraintRadius;
			}

			Vector3 auxConstraintT = m_TargetPos - m_ST_TopMidpoint;
			float auxLenConstraintT = auxConstraintT.magnitude;
			auxConstraintT.Normalize();

			if (auxLenConstraintT > m_TopConstraintRadius)
			{
				m_TargetPos = m_ST_TopMidpoint + auxConstraintT * m_TopConstraintRadius;
			}

			// The fold is the perpendicular bisector between the resting corner and the target,
			// nudged 0.01 along its normal by side and height.
			Vector3 auxTargetPos = m_EB_EdgeBottomPos - m_TargetPos;

			m_T0_Bisector = m_TargetPos + auxTargetPos * 0.5f;

			Vector3 normalVec = new Vector3(auxTargetPos.y, -auxTargetPos.x);
			normalVec = normalVec.normalized;

			if (m_TargetPos.y < m_EB_EdgeBottomPos.y)
			{
				if (m_EPageSide == E_PageSide.E_PS_Left)
					m_T0_Bisector -= normalVec * 0.01f;
				else
					m_T0_Bisector += normalVec * 0.01f;
			}
			else
			{
				if (m_EPageSide == E_PageSide.E_PS_Left)
					m_T0_Bisector += normalVec * 0.01f;
				else
					m_T0_Bisector -= normalVec * 0.01f;
			}

			Vector3 normalVec2 = m_T0_Bisector + normalVec;

			bool existsIntersection = false;

			// The intersection with the edge line through both resting corners gives the fold's
			// end on that edge; without an intersection this frame's cut is skipped.
			m_T1_Bisector = BookHelper.LineIntersection(
				m_EB_EdgeBottomPos, m_EBL_EdgeBottomPos,
				normalVec2, m_T0_Bisector, ref existsIntersection);

			if (existsIntersection)
			{
				// The cut line is extended by twice the book height past both points so it spans
				// the whole page.
				Vector3 clipLineBegin = m_T1_Bisector + normalVec * m_BookHeight * 2.0f;
				Vector3 clipLineEnd = m_T0_Bisector - normalVec * m_BookHeight * 2.0f;

				// Compute final angle
				Vector3 T0_T1_Dir = (m_T1_Bisector - m_TargetPos).normalized;
				// acos gives 0 to π against +x; when T0 is above T1 the angle is mirrored to 2π
				// minus it, and the left side subtracts π.
				m_PageAngle = Mathf.Acos(Vector3.Dot(T0_T1_Dir, new Vector3(1.0f, 0.0f)));
				
				if (m_T0_Bisector.y > m_T1_Bisector.y)
					m_PageAngle = 2.0f * Mathf.PI - m_PageAngle;

				if (m_EPageSide == E_PageSide.E_PS_Left)
					m_PageAngle -= Mathf.PI;

				m_PageAngle = BookHelper.AngleClip(m_PageAngle);

				Vector3 T1_T0_Dir = m_T1_Bisector - m_TargetPos;
				T1_T0_Dir.Normalize();

				Vector3 uCornerPage = Vector3.zero;

				// The other corner lies one book height along the fold direction turned 90
				// degrees, with the turn direction chosen by side and height.
				if (m_EPageHeight == E_PageHeight.E_PH_Top)
				{
					if (m_EPageSide == E_PageSide.E_PS_Left)
					{
						uCornerPage = m_TargetPos + new Vector3(-T1_T0_Dir.y, T1_T0_Dir.x) * m_BookHeight;
					}
					else
					{
						uCornerPage = m_TargetPos + new Vector3(T1_T0_Dir.y, -T1_T0_Dir.x) * m_BookHeight;
					}
				}
				else
				{
					if (m_EPageSide == E_PageSide.E_PS_Left)
					{
						uCornerPage = m_TargetPos + new Vector3(T1_T0_Dir.y, -T1_T0_Dir.x) * m_BookHeight;
					}
					else
					{
						uCornerPage = m_TargetPos + new Vector3(-T1_T0_Dir.y, T1_T0_Dir.x) * m_BookHeight;
					}
				}

				m_PageFrontUpCornerPos.x = uCornerPage.x;
				m_PageFrontUpCornerPos.y = uCornerPage.y;

				m_TargetPos.z = 0.0f;

				// z is zeroed so the page stays on the book plane.
				m_ActivePage.SetPageParameters(m_TargetPos, m_PageAngle);

				// Cut lines go to world space because CutPage works with world points.
				Vector3 clipLineB = transform.TransformPoint(clipLineEnd);
				Vector3 clipLineE = transform.TransformPoint(clipLineBegin);

				float shadowIntensity = 1.0f - m_ShadowIntensity;

				if (m_EPageSide == E_PageSide.E_PS_Left)
				{
					// Extra shadow grows as the corner crosses the spine: on the right side a
					// target at -0.5 of the page length gives temp 0.2 and temp1 = min(max -
					// intensity, 1.5), 0.1 with the default settings.
					float temp = Mathf.Max(0, (-m_TargetPos.x * 0.4f) / m_PageLength);

					float temp1 = Mathf.Min(m_ShadowIntensityMax - m_ShadowIntensity, 1.0f - m_TargetPos.x / m_PageLength);

					m_NewPage.CutPage(PageBase.E_PageCut.E_PC_Right, clipLineB, clipLineE, 0.0f, shadowIntensity - temp1, shadowIntensity);

					m_LeftPage.CutPage(PageBase.E_PageCut.E_PC_Left, clipLineB, clipLineE,
						temp, shadowIntensity - temp1, shadowIntensity);

					m_ActivePage.CutPage(PageBase.E_PageCut.E_PC_Left, clipLineB, clipLineE, 0.0f,
						shadowIntensity - temp1, shadowIntensity);

					// Check to back page on the first one
					if (1 == m_LeftPageIndex)
					{
						// Turning back to the cover uses the cover's stronger shadow on the active
						// page and also cuts the background.
						float temp2 = Mathf.Min(m_ShadowIntensityMax - (1.0f - shadowIntensity * 1.5f), 1.0f - m_TargetPos.x / m_PageLength);

						m_ActivePage.SetShadowIntensityValue(shadowIntensity * 1.5f - temp2, shadowIntensity * 1.5f);

						m_BookBackground.CutPage(clipLineB, clipLineE);
					}
				}
				else
				{
					float temp = Mathf.Max(0, m_TargetPos.x * 0.4f / m_PageLength);

					float temp1 = Mathf.Min(m_ShadowIntensityMax - m_ShadowIntensity, 1.0f - (-m_TargetPos.x) / m_PageLength);

					m_NewPage.CutPage(PageBase.E_PageCut.E_PC_Left, clipLineB, clipLineE, 0.0f, shadowIntensity - temp1, shadowIntensity);

					m_RightPage.CutPage(PageBase.E_PageCut.E_PC_Right, clipLineB, clipLineE,
						temp, shadowIntensity - temp1, shadowIntensity);

					m_ActivePage.CutPage(PageBase.E_PageCut.E_PC_Right, clipLineB, clipLineE, 0.0f,
						shadowIntensity - temp1, shadowIntensity);

					// Check to back page
					if (m_LeftPageIndex == -1)
					{
						// While closed, the right page keeps the cover shadow.
						m_RightPage.SetShadowIntensityValue(shadowIntensity * 1.5f, shadowIntensity * 1.5f);
					}
				}
			}
		}
	}

	/// <summary>
	/// Places the resize helper just inside the top-right corner and one layer nearer (four z
	/// steps), rotated by the tilt, and moves its tap area by the same x shift. The tap area grows
	/// as the book shrinks: scale 0.2 gives 1 + (1 - 0.26) = 1.74, and from about 0.77 upward it
	/// stays 1.
	/// </summary>
	void UpdateResizeHelper()
	{
		m_TransformResizeHelper = m_BookCorners[5] + m_ZBufferFix * 4.0f;
		m_TransformResizeHelper.y -= m_BookHeight * 0.03500f;
		m_TransformResizeHelper.x += m_BookHeight * 0.02f;

		var quaternion = Quaternion.Euler(0, 0, BOOK_ROTATION_Z);

		m_TransformResizeHelper = quaternion * m_TransformResizeHelper;

		m_TapPlacesManager.SetTapPlaceShift(TapPlacesManager.E_TapPlaceType.MovePlace,
			new Vector2(m_TransformResizeHelper.x - m_BookCorners[5].x, 0.0f));

		m_TapPlacesManager.SetTapPlaceScale(TapPlacesManager.E_TapPlaceType.MovePlace,
			1.0f + Mathf.Max(0.0f, (1.0f - m_ActualScale * 1.3f)));

		if (m_CanRenderDebugDraw)
		{
			m_TapPlacesManager.DebugRender(transform.localToWorldMatrix);
		}
	}

	/// <summary>
	/// Same placement for the close tap area, two z steps in front.
	/// </summary>
	void UpdateCloseBook()
	{
		m_TransformCloseBook = m_BookCorners[5] + m_ZBufferFix * 2.0f;
		m_TransformCloseBook.y -= m_BookHeight * 0.03500f;
		m_TransformCloseBook.x += m_BookHeight * 0.02f;

		var quaternion = Quaternion.Euler(0, 0, BOOK_ROTATION_Z);

		m_TransformCloseBook = quaternion * m_TransformCloseBook;

		m_TapPlacesManager.SetTapPlaceShift(TapPlacesManager.E_TapPlaceType.ClosePlace,
			new Vector2(m_TransformCloseBook.x - m_BookCorners[5].x, 0.0f));

		m_TapPlacesManager.SetTapPlaceScale(TapPlacesManager.E_TapPlaceType.ClosePlace,
			1.0f + Mathf.Max(0.0f, (1.0f - m_ActualScale * 1.3f)));

		if (m_CanRenderDebugDraw)
		{
			m_TapPlacesManager.DebugRender(transform.localToWorldMatrix);
		}
	}

	/// <summary>
	/// Ignored while a scale change is running.
	/// </summary>
	public void SwitchZOrder()
	{
		if (false == m_BookTransformation)
		{
			m_ZOrderTop = !m_ZOrderTop;
		}
	}

	public bool IsInFront()
	{
		return m_ZOrderTop;
	}

	/// <summary>
	/// Takes a position in pixels, maps it through the book plane and the camera into book-local
	/// space, and asks the tap places which area it falls in.
	/// </summary>
	public TapPlacesManager.E_TapPlaceType IsPosOnBook(Vector2 inPos)
	{
		Vector3 pos = new Vector3(inPos.x / Screen.width, inPos.y / Screen.height);
		pos = ScreenToBookPlane(pos);

		pos -= m_TransformBook;
		pos.z = transform.parent.localPosition.z;

		pos = m_Camera.transform.TransformPoint(pos);
		pos = transform.InverseTransformPoint(pos);

		TapPlacesManager.E_TapPlaceType tapPlaceType = m_TapPlacesManager.GetTapPlaceType(pos);
		return tapPlaceType;
	}
	
	/// <summary>
	/// Expects a viewport position (0 to 1). It stores the point in book space and marks it valid
	/// when a touch is already running, when a start lands on any area other than None or
	/// BookRightTouch, or when the finger moves from BookRightTouch onto PageRight. The previous
	/// request result is read before the new lookup so it still reflects the earlier query.
	/// </summary>
	public bool SetInput(Vector3 inPos, bool inInputStart)
	{
		inPos = ScreenToBookPlane(inPos);

		inPos -= m_TransformBook;
		m_TouchInfo.m_Pos = inPos;

		inPos.z = transform.parent.localPosition.z;
		m_TouchInfo.m_PosLocal = m_Camera.transform.TransformPoint(inPos);
		m_TouchInfo.m_PosLocal = transform.InverseTransformPoint(m_TouchInfo.m_PosLocal);
		
		TapPlacesManager.E_TapPlaceType tapPlaceTypeLast = m_TapPlacesManager.GetLastRequestResult();

		TapPlacesManager.E_TapPlaceType tapPlaceType = m_TapPlacesManager.GetTapPlaceType(m_TouchInfo.m_PosLocal);

		m_TouchInfo.m_IsValidScreenPos = m_TouchInfo.m_IsTouch ||
		                                 (TapPlacesManager.E_TapPlaceType.None != tapPlaceType &&
		                                  TapPlacesManager.E_TapPlaceType.BookRightTouch != tapPlaceType &&
		                                  false != inInputStart) ||
		                                 (TapPlacesManager.E_TapPlaceType.BookRightTouch == tapPlaceTypeLast &&
		                                  TapPlacesManager.E_TapPlaceType.PageRight == tapPlaceType);

		// Also reports true while the previous lookup was BookRightTouch, even when this point is
		// not valid.
		return (m_TouchInfo.m_IsValidScreenPos == true || (TapPlacesManager.E_TapPlaceType.BookRightTouch == tapPlaceTypeLast));
	}

	/// <summary>
	/// A fresh touch resets speed and start point; speed is the displacement over each window of
	/// more than 0.08 s. The valid flag is cleared on every call, so SetInput must be called each
	/// frame to keep a touch alive.
	/// </summary>
	void ScanAndConvertInputPosition(ref S_TouchInput outTouchInput)
	{
		if (outTouchInput.m_IsValidScreenPos)
		{
			if (!outTouchInput.m_IsTouch)
			{
				outTouchInput.m_Speed = Vector3.zero;
				outTouchInput.m_StartPos = outTouchInput.m_Pos;
				outTouchInput.m_TimeSum = 0.0f;
			}

			outTouchInput.m_TimeSum += Time.deltaTime;
			if (outTouchInput.m_TimeSum > 0.08f)
			{
				Vector3 auxVelocity = outTouchInput.m_Pos - outTouchInput.m_StartPos;
				outTouchInput.m_Speed = auxVelocity / outTouchInput.m_TimeSum;

				outTouchInput.m_TimeSum = 0.0f;
				outTouchInput.m_StartPos = outTouchInput.m_Pos;
			}

			outTouchInput.m_IsTouch = true;
		}
		else
		{
			outTouchInput.m_IsTouch = false;
		}

		outTouchInput.m_IsValidScreenPos = false;
	}

	/// <summary>
	/// Chooses among dragging a held page, starting a turn from a page tap, stepping the scale, and
	/// starting the automatic close; on release it snaps the corner to one side. Finally it moves
	/// the target toward the desired point and sets the sound pan.
	/// </summary>
	void ProcessInput()
	{
		ScanAndConvertInputPosition(ref m_TouchInfo);

		if (m_TouchInfo.m_IsTouch && !m_TapVirtual)
		{
			Vector3 inPos = m_TouchInfo.m_PosLocal;
			if (!m_Tap)
			{
				m_ETapPlaceType = m_TapPlacesManager.GetTapPlaceType(inPos);
			}

			if (m_TargetPosLock && !m_BookTransformation && !m_TapVirtual)
			{
				// When the fold leaves the book's height, control switches between the top and
				// bottom corner.
				if (m_T0_Bisector.y > m_BookHeight * 0.5f ||
				    m_T0_Bisector.y < -m_BookHeight * 0.5f)
				{
					SwitchPageVerticalConstraints();
				}

				m_DesiredPos = inPos;

				Vector2 auxTargetPosV2 = new Vector2(m_TargetPos.x, m_TargetPos.y);

				Vector2 auxVector = (m_PageFrontUpCornerPos - auxTargetPosV2).normalized;

				Vector2 auxDesiredPos = new Vector2(m_DesiredPos.x, m_DesiredPos.y);

				if (m_CanRenderDebugDraw)
				{
					Debug.DrawLine(
						transform.TransformPoint(auxDesiredPos),
						transform.TransformPoint(new Vector2(m_DesiredPos.x, m_DesiredPos.y)),
						Color.magenta);
				}

				auxDesiredPos -= auxVector * m_TargetPosOfsetY;

				m_DesiredPos = new Vector3(auxDesiredPos.x, auxDesiredPos.y);

				m_ActivePage.SetVisible(true);
			}
			else if (!m_Tap &&
						(m_ETapPlaceType == TapPlacesManager.E_TapPlaceType.PageLeft
						|| m_ETapPlaceType == TapPlacesManager.E_TapPlaceType.PageRight)
						&& !m_BookTransformation && !m_ProcessBook)
			{
				// The turn starts only after the finger moves more than sqrt(0.002·height) from
				// where it first touched; with height 0.3 that is about 0.0245.
				if (m_TapStartPos.sqrMagnitude < 0.001f)
				{
					m_TapStartPos = inPos;
				}
				else if ((m_TapStartPos - inPos).sqrMagnitude > m_BookHeight * 0.002f)
				{
					m_CanTap = true;
					m_TapStartPos = Vector3.zero;
				}

				if (m_CanTap)
				{
					m_ActivePage.SetVisible(false);
					m_TargetPosOfsetY = 0;
					// Start
					// Compute on which page we clicked (left, right)

					Vector3 test = inPos;

					// The side comes from the sign of x and the grabbed height from the sign of y,
					// both measured from the book centre.
					if (test.x > 0)
						m_EPageSide = E_PageSide.E_PS_Right;
					else
						m_EPageSide = E_PageSide.E_PS_Left;

					// Compute the nearest point respect the middle height (y = 0...) (top, bottom)

					if (test.y > 0)
						m_EPageHeight = E_PageHeight.E_PH_Top;
					else
						m_EPageHeight = E_PageHeight.E_PH_Bottom;

					// Measured from the bottom edge and clamped to the page; top grabs measure
					// from the top. Example: height 0.3 and y 0.1 give 0.25, then 0.05 from the
					// top.
					m_TargetPosOfsetY = Mathf.Clamp(test.y, -m_BookHeight * 0.5f,
						m_BookHeight * 0.5f) - (-m_BookHeight * 0.5f);

					if (m_EPageHeight == E_PageHeight.E_PH_Top)
						m_TargetPosOfsetY = m_BookHeight - m_TargetPosOfsetY;

					PrepareBookOrientation();

					bool retVal = false;

					// A backward turn moves the revealed page to the left half.
					if (m_EPageSide == E_PageSide.E_PS_Left)
					{
						retVal = StartPageFlip(true);
						m_NewPage.transform.localPosition = (m_BookCorners[0] + m_BookCorners[2]) * 0.5f + m_ZBufferFix;
					}
					else
					{
						retVal = StartPageFlip(false);
						m_NewPage.transform.localPosition = (m_BookCorners[3] + m_BookCorners[4]) * 0.5f + m_ZBufferFix;
					}

					if (retVal)
					{
						// The turn starts from the resting corner, and the start sound resets
						// volume tracking to this position.
						m_DesiredPos = m_EB_EdgeBottomPos;
						m_DesiredPosLast = m_DesiredPos;
						m_TargetPos = m_DesiredPos;
						m_TargetPosLock = true;

						m_ProcessBook = true;

						if (null != m_SoundPaperStart)
						{
							GetComponent<AudioSource>().timeSamples = 0;
							GetComponent<AudioSource>().volume = Options.Instance.VolumeSound;
							GetComponent<AudioSource>().loop = false;
							GetComponent<AudioSource>().clip = m_SoundPaperStart;
							GetComponent<AudioSource>().Play();
							m_SoundSetVolume = true;
							m_SoundLoopStop = false;
							m_SoundTargetPos = m_TargetPos;
						}
					}

					// End
				}
			}
			else if (m_ETapPlaceType == TapPlacesManager.E_TapPlaceType.BookLeft)
			{
				// Each touch on this area steps the scale once; m_BookTransformation blocks
				// repeats until release.
				if (!m_Tap)
				{
					if (!m_BookTransformation)
					{
						m_BookTransformation = true;

						switch (m_EBookScale)
						{
							case E_BookScale.Small:
								SetBookScale(E_BookScale.Scale1);
								break;

							case E_BookScale.Scale1:
								SetBookScale(E_BookScale.Big);
								break;

							case E_BookScale.Big:
								SetBookScale(E_BookScale.Small);
								break;
						}
					}
				}
			}
			else if (m_ETapPlaceType == TapPlacesManager.E_TapPlaceType.ClosePlace && !m_TapVirtual)
			{
				m_ActivePage.SetVisible(false);
				m_TargetPosOfsetY = 0;

				{
					// Closing acts as a backward turn from the first spread: left index 1,
					// bottom-left corner.
					m_EPageSide = E_PageSide.E_PS_Left;
					m_EPageHeight = E_PageHeight.E_PH_Bottom;

					PrepareBookOrientation();

					m_TapVirtual = true;

					m_LeftPageIndex = 1;
					if (null != ManualChapter)
					{
						ManualChapter.leftPageIndex = m_LeftPageIndex;
					}

					bool retVal = StartPageFlip(true);
					m_NewPage.transform.localPosition = (m_BookCorners[0] + m_BookCorners[2]) * 0.5f + m_ZBufferFix;

					if (retVal)
					{
						m_DesiredPos = m_EB_EdgeBottomPos;
						m_DesiredPosLast = m_DesiredPos;
						m_TargetPos = m_DesiredPos;
						m_TargetPosLock = true;

						m_ProcessBook = true;

						// The target is set past the right side, so the page swings over and the
						// turn finishes without a finger.
						m_DesiredPos.x += m_BookWidth * 1.1f;
						m_DesiredPos.y += m_BookHeight * 0.2f;

						if (null != m_SoundPaperStart)
						{
							GetComponent<AudioSource>().timeSamples = 0;
							GetComponent<AudioSource>().volume = Options.Instance.VolumeSound;
							GetComponent<AudioSource>().loop = false;
							GetComponent<AudioSource>().clip = m_SoundPaperStart;
							GetComponent<AudioSource>().Play();
							m_SoundSetVolume = true;
							m_SoundLoopStop = false;
							m_SoundTargetPos = m_TargetPos;
						}
					}
					else
					{
						m_TapVirtual = false;
					}
				}
			}

			// Latches the gesture so the tap area is not classified again until release.
			if (m_CanTap)
			{
				m_Tap = true;
			}
		}
		else
		{
			// On release the turn loses finger control and the scale request ends.
			m_CanTap = false;
			m_TapStartPos = Vector3.zero;
			m_SoundLoopStop = true;

			m_BookTransformation = false;

			m_Tap = false;

			if (!m_TouchInfo.m_IsTouch)
				m_TapVirtual = false;

			if (m_TargetPosLock)
			{
				// A forward turn still blocked by assembly progress snaps back; otherwise the
				// corner goes to whichever resting corner is closer in x.
				if (m_EPageSide == E_PageSide.E_PS_Right &&
					!ExpertMode && null != ManualChapter && ManualChapter.leftPageIndex + 2 > ManualChapter.nextAssemblyPageIndex)
				{
					m_DesiredPos = m_EB_EdgeBottomPos;
				}
				else if (Mathf.Abs(m_DesiredPos.x - m_EB_EdgeBottomPos.x) < Mathf.Abs(m_DesiredPos.x - m_EBL_EdgeBottomPos.x))
				{
					m_DesiredPos = m_EB_EdgeBottomPos;
				}
				else
				{
					m_DesiredPos = m_EBL_EdgeBottomPos;
				}
			}

			m_TargetPosLock = false;
		}

		// Smooth the position of the animation
		m_TargetPos = m_DesiredPosLast + (m_DesiredPos - m_DesiredPosLast) * Time.deltaTime *
		              Mathf.Min(m_PageSpeedFactor, 1.0f / Time.deltaTime);

		Vector3 aux = m_TargetPos - m_DesiredPosLast;

		float auxLenght = m_BookWidth * 5.0f * Time.deltaTime;

		if (aux.magnitude > auxLenght)
		{
			m_TargetPos = m_DesiredPosLast + aux.normalized * auxLenght;
		}

		m_DesiredPosLast = m_TargetPos;

		// Pan follows the corner from -0.9 on the left to 0.9 on the right.
		m_SoundPan = Mathf.Clamp(m_TargetPos.x / m_PageLength, -1.0f, 1.0f) * 0.9f;
	}

	/// <summary>
	/// Sets the scale spring's target along the diagonal: half the diagonal for a closed book and
	/// all of it for an open one at Big, the minimum for Small, and halfway between for Scale1. The
	/// animated point starts from the book's current bottom-left, so the scale changes without a
	/// jump.
	/// </summary>
	void SetBookScale(E_BookScale newScale)
	{
		m_EBookScale = newScale;

		// Evaluate transform
		Vector3 lowestScale = Vector3.zero;
		Vector3 halfScale = Vector3.zero;

		// The 1 percent margin places Big just above 1 and Small just below the minimum, so the
		// clamped scale ends at the limit.
		const float addition = 0.01f;

		if (m_LeftPageIndex == -1)
		{
			halfScale = m_RTCornerPosition +
			            m_DiagonalDirection * m_DiagonalLenght * (0.5f + addition);
			lowestScale = m_RTCornerPosition + m_DiagonalDirection * m_DiagonalLenght *
			              m_BookMinimalScale * (0.5f - addition);
		}
		else
		{
			halfScale = m_RTCornerPosition +
			            m_DiagonalDirection * m_DiagonalLenght * (1.0f + addition * 2.0f);
			lowestScale = m_RTCornerPosition + m_DiagonalDirection * m_DiagonalLenght *
			              m_BookMinimalScale * (1.0f - addition);
		}

		// Recovers the current bottom-left from the translation: centre without the slide, down
		// half the scaled height, and left one scaled page when open.
		m_LBCornerPositionShift = m_TransformBook - m_BookShift;
		m_LBCornerPositionShift.y -= m_BookHeight * m_ActualScale * 0.5f;
		m_LBCornerPositionShift.x -= (m_LeftPageIndex <= 0
			? 0
			: m_PageLength * m_ActualScale);

		m_BCornerPositionLast = m_LBCornerPositionShift;

		switch (m_EBookScale)
		{
			case E_BookScale.Small:
				m_BCornerPosition = lowestScale;
				break;

			case E_BookScale.Scale1:
				m_BCornerPosition = lowestScale + (halfScale - lowestScale) * 0.5f;
				break;

			case E_BookScale.Big:
				m_BCornerPosition = halfScale;
				break;
		}

		m_TouchInfo.m_Speed = Vector2.zero;
	}

	/// <summary>
	/// Switches control between the top and bottom corner: the finger offset is taken from the
	/// other edge, the grabbed corner swaps with the other corner of the edge, and the smoothing is
	/// reset so the page does not jump.
	/// </summary>
	void SwitchPageVerticalConstraints()
	{
		m_TargetPosOfsetY = m_BookHeight - m_TargetPosOfsetY;

		if (m_EPageHeight == E_PageHeight.E_PH_Top)
			m_EPageHeight = E_PageHeight.E_PH_Bottom;
		else
			m_EPageHeight = E_PageHeight.E_PH_Top;

		Vector3 auxExchange = new Vector3(m_PageFrontUpCornerPos.x, m_PageFrontUpCornerPos.y);

		m_PageFrontUpCornerPos = new Vector2(m_TargetPos.x, m_TargetPos.y);
		m_TargetPos = auxExchange;

		m_DesiredPosLast = m_TargetPos;

		PrepareBookOrientation();
	}

	/// <summary>
	/// Selects the constraint centres and corners for the grabbed corner. The top-radius centre is
	/// always the spine end away from the grabbed corner and the bottom-radius centre the near one,
	/// so a top grab uses the bottom spine point as the diagonal centre.
	/// </summary>
	void PrepareBookOrientation()
	{
		if (m_EPageHeight == E_PageHeight.E_PH_Top)
		{
			m_ST_TopMidpoint = m_BookCorners[2];
			m_SB_BottomMidpoint = m_BookCorners[3];

			if (m_EPageSide == E_PageSide.E_PS_Left)
			{
				m_ActivePage.SetControlCorner(ActivePage.E_ControlCorner.E_CC_TL);
				m_EB_EdgeBottomPos = m_BookCorners[0];
				m_EBL_EdgeBottomPos = m_BookCorners[5];
			}
			else
			{
				m_ActivePage.SetControlCorner(ActivePage.E_ControlCorner.E_CC_TR);
				m_EB_EdgeBottomPos = m_BookCorners[5];
				m_EBL_EdgeBottomPos = m_BookCorners[0];
			}
		}
		else
		{
			m_ST_TopMidpoint = m_BookCorners[3];
			m_SB_BottomMidpoint = m_BookCorners[2];

			if (m_EPageSide == E_PageSide.E_PS_Left)
			{
				m_ActivePage.SetControlCorner(ActivePage.E_ControlCorner.E_CC_BL);
				m_EB_EdgeBottomPos = m_BookCorners[1];
				m_EBL_EdgeBottomPos = m_BookCorners[4];
			}
			else
			{
				m_ActivePage.SetControlCorner(ActivePage.E_ControlCorner.E_CC_BR);
				m_EB_EdgeBottomPos = m_BookCorners[4];
				m_EBL_EdgeBottomPos = m_BookCorners[1];
			}
		}
	}

	/// <summary>
	/// Pages with requirements at or before the finished index get the assembled paper, delayed by
	/// a coroutine while the book is active; every other page, including out-of-range indices, gets
	/// the first paper.
	/// </summary>
	void SetPaperByStatusInGame(int pageIndex, Material material)
	{
		bool needChange = false;

		if (null != ManualChapter)
		{
			int requiredPartsCount = 0;
			if (pageIndex >= 0 && pageIndex < ManualChapter.Pages.Count)
			requiredPartsCount += ManualChapter.Pages[pageIndex].RequiredParts.Count +
			                      ManualChapter.Pages[pageIndex].RequiredMultiParts.Count;
			if (pageIndex <= ManualChapter.finishedPageIndex && 0 < requiredPartsCount)
			{
				needChange = true;
			}
		}
		if (needChange)
		{
			if (gameObject.activeSelf)
			{
				StartCoroutine(WaitForPaperTexture(m_WaitTimeToPlacePTexture, material));
				m_WaitTimerToPlacePTexture = m_WaitTimeToPlacePTexture;
			}
			else
			{
				material.SetTexture("_MainTex", m_PaperTextures[0]);
			}
		}
		else
		{
			material.SetTexture("_MainTex", m_PaperTextures[0]);
		}
	}

	/// <summary>
	/// Sets textures and visibility for a turn from the current left index and returns whether a
	/// turn can start. Fewer than three textures show only the cover. From closed only a forward
	/// turn is allowed. From an open spread forward needs left &lt; Length-2, while backward is
	/// always allowed and from the first spread shows no paper on the front. Forward from 3, for
	/// example, shows page 5 on the back of the turning page and page 6 underneath.
	/// </summary>
	bool StartPageFlip(bool inMoveFromLeft)
	{
		bool retVal = false;
		Material material = null;

		if (3 > m_PageTextures.Length)
		{
			retVal = false;
			// ONLY THE RIGHT PAGE
			m_LeftPage.SetVisible(false);
			m_RightPage.SetVisible(true);
			m_NewPage.SetVisible(false);
			m_ActivePage.SetVisible(false);

			m_LeftPageIndex = -1;
			if (null != ManualChapter)
			{
				ManualChapter.leftPageIndex = m_LeftPageIndex;
			}
			// = Right page overlay
			material = m_RightPage.GetComponent<MeshRenderer>().sharedMaterial;
			material.SetTexture("_MainTex", null);
			// With the index at -1 this shows texture 0, the cover.
			material.SetTexture("_Overlay", m_PageTextures[m_LeftPageIndex + 1]);
		}
		else if (m_LeftPageIndex == -1)
		{

			// = Left page overlay
			{

				// Prepares spread 1–2 and page 3 below it; a backward request from closed returns
				// false.
				m_LeftPage.SetVisible(false);
				m_RightPage.SetVisible(true);
				m_NewPage.SetVisible(false);

				material = m_LeftPage.GetComponent<MeshRenderer>().sharedMaterial;
				material.SetTexture("_Overlay", m_PageTextures[m_LeftPageIndex + 2]);
				SetPaperByStatusInGame(m_LeftPageIndex + 2, material);
				// = right page overlay
				material = m_RightPage.GetComponent<MeshRenderer>().sharedMaterial;
				material.SetTexture("_Overlay", m_PageTextures[m_LeftPageIndex + 1]);
				// = Right page main
				material.SetTexture("_MainTex", null);

				material = m_ActivePage.GetComponent<MeshRenderer>().sharedMaterial;
				SetPaperByStatusInGame(m_LeftPageIndex + 2, material);
				// = Active page overlay
				material.SetTexture("_Overlay", m_PageTextures[m_LeftPageIndex + 2]);

				// = Last page set overlay
				material = m_NewPage.GetComponent<MeshRenderer>().sharedMaterial;
				SetPaperByStatusInGame(m_LeftPageIndex + 3, material);
				material.SetTexture("_Overlay", m_PageTextures[m_LeftPageIndex + 3]);

				if (false == inMoveFromLeft)
				{
					m_ActivePage.SetVisible(true);
					retVal = true;
					m_NewPage.SetVisible(true);
				}
			}
		}
		else
		{
			retVal = false;

			if (m_PageTextures.Length - 2 > m_LeftPageIndex || true == inMoveFromLeft)
			{
				retVal = true;
				m_LeftPage.SetVisible(true);
				m_RightPage.SetVisible(true);
				m_NewPage.SetVisible(false);

				// During the automatic close the flat pages keep the textures they had.
				if (!m_TapVirtual)
				{
					// = Left page overlay
					material = m_LeftPage.GetComponent<MeshRenderer>().sharedMaterial;
					material.SetTexture("_Overlay", m_PageTextures[m_LeftPageIndex]);
					SetPaperByStatusInGame(m_LeftPageIndex, material);
					// = Right page overlay
					material = m_RightPage.GetComponent<MeshRenderer>().sharedMaterial;
					material.SetTexture("_Overlay", m_PageTextures[m_LeftPageIndex + 1]);
					SetPaperByStatusInGame(m_LeftPageIndex + 1, material);
				}
				// = Active page overlay
				m_ActivePage.SetVisible(true);

				if (true == inMoveFromLeft)
				{
					// Backward from spread 3 reveals page 1 beneath and shows page 2 on the back
					// of the turning page.
					if (m_LeftPageIndex != 1)
					{
						// Last page set
						m_NewPage.SetVisible(true);
						material = m_NewPage.GetComponent<MeshRenderer>().sharedMaterial;
						material.SetTexture("_MainTex", m_PaperTextures[0]);
						SetPaperByStatusInGame(m_LeftPageIndex - 2, material);
						material.SetTexture("_Overlay", m_PageTextures[m_LeftPageIndex - 2]);

						material = m_ActivePage.GetComponent<MeshRenderer>().sharedMaterial;
						SetPaperByStatusInGame(m_LeftPageIndex - 1, material);
					}
					else
					{
						// Turning back to the cover disables the close area until FinishPageFlip
						// enables it again.
						m_TapPlacesManager.ActiveTapPlace(TapPlacesManager.E_TapPlaceType.ClosePlace, false);
						material = m_ActivePage.GetComponent<MeshRenderer>().sharedMaterial;
						// hide front paper
						material.SetTexture("_MainTex", null);
					}

					material.SetTexture("_Overlay", m_PageTextures[m_LeftPageIndex - 1]);
				}
				else
				{
					if (m_PageTextures.Length - 2 != m_LeftPageIndex)
					{
						// Last page set
						m_NewPage.SetVisible(true);
						material = m_NewPage.GetComponent<MeshRenderer>().sharedMaterial;
						SetPaperByStatusInGame(m_LeftPageIndex + 3, material);
						material.SetTexture("_Overlay", m_PageTextures[m_LeftPageIndex + 3]);

						material = m_ActivePage.GetComponent<MeshRenderer>().sharedMaterial;
						SetPaperByStatusInGame(m_LeftPageIndex + 2, material);
						material.SetTexture("_Overlay", m_PageTextures[m_LeftPageIndex + 2]);
					}
				}
			}
		}

		// All four meshes are reset for the new turn.
		m_NewPage.Reset();
		m_LeftPage.Reset();
		m_RightPage.Reset();
		m_ActivePage.Reset();

		return retVal;
	}

	/// <summary>
	/// Ends a turn. When inSwitchPage is set it commits the move by two pages, limited to -1 and
	/// the last texture, and schedules a hint one second later if the new spread has one. It then
	/// redraws the spread, updates the chapter's reached and left indices and the refresh target,
	/// raises PageWasTurned, and refreshes the parts with put-back allowed when the target page is
	/// reached.
	/// </summary>
	public void FinishPageFlip(bool inSwitchPage)
	{
		// On the last texture the spread is left as it is and only the tail updates run.
		if (m_PageTextures.Length - 1 > m_LeftPageIndex)
		{
			m_ProcessBook = false;
			m_Tap = false;

			Material material = null;

			if (3 > m_PageTextures.Length)
			{
				// Only right page
				m_LeftPage.SetVisible(false);
				m_RightPage.SetVisible(true);
				m_NewPage.SetVisible(false);
				m_ActivePage.SetVisible(false);

				// The active page is moved far away so it stays out of view.
				m_ActivePage.transform.localPosition = m_RightPage.transform.localPosition * 10.0f;

				m_LeftPageIndex = -1;
				if (null != ManualChapter)
				{
					ManualChapter.leftPageIndex = m_LeftPageIndex;
				}

				material = m_RightPage.GetComponent<MeshRenderer>().sharedMaterial;
				material.SetTexture("_Overlay", m_PageTextures[m_LeftPageIndex + 1]);
				m_BookBackground.ResetShadow(false);

				m_TapPlacesManager.ActiveTapPlace(TapPlacesManager.E_TapPlaceType.PageLeft, false);
				m_TapPlacesManager.ActiveTapPlace(TapPlacesManager.E_TapPlaceType.BookLeft, false);
			}
			else
			{
				if (inSwitchPage)
				{
					CancelInvoke("ShowHintOnPage");
					if (m_EPageSide == E_PageSide.E_PS_Left)
					{
						m_LeftPageIndex -= 2;
						if (m_LeftPageIndex < 0)
						{
							m_LeftPageIndex = -1;
						}
					}
					else
					{
						if (m_LeftPageIndex == -1)
						{
							float automaticShadowValue = 1.0f - m_ShadowIntensity;

							m_RightPage.SetShadowIntensityValue(automaticShadowValue, automaticShadowValue);
							m_RightPage.ClearReset();
						}
						m_LeftPageIndex += 2;
						if (m_LeftPageIndex >= m_PageTextures.Length - 1)
						{
							m_LeftPageIndex = m_PageTextures.Length - 1;
						}
					}
					if (null != ManualChapter && 0 <= m_LeftPageIndex)
					{
						// Hint ids are looked up through the texture-to-chapter map, on the left
						// page and the page after it.
						if ((0 < ManualChapter.Pages[m_PageToManualIndexes[m_LeftPageIndex]].HintTextId
							|| 0 < ManualChapter.Pages[m_PageToManualIndexes[m_LeftPageIndex + 1]].HintTextId))
						{
							Invoke("ShowHintOnPage", 1);
						}
					}
				}

				// Closed: the cover alone on the right, left page and close areas off.
				if (m_LeftPageIndex == -1)
				{
					m_LeftPage.SetVisible(false);
					m_RightPage.SetVisible(true);
					m_NewPage.SetVisible(false);

					// Right page overlay
					material = m_RightPage.GetComponent<MeshRenderer>().sharedMaterial;
					material.SetTexture("_MainTex", null);
					material.SetTexture("_Overlay", m_PageTextures[m_LeftPageIndex + 1]);

					// Set corresponding shadows
					float automaticShadowValue = 1.0f - m_ShadowIntensity;

					m_RightPage.SetShadowIntensityValue(automaticShadowValue * 1.5f, automaticShadowValue * 1.5f);
					m_RightPage.ClearReset();
					m_ActivePage.SetShadowIntensityValue(automaticShadowValue * 1.5f, automaticShadowValue * 1.5f);
					m_ActivePage.ClearReset();

					m_ActivePage.SetVisible(false);
					m_ActivePage.transform.localPosition = m_RightPage.transform.localPosition * 10.0f;

					m_BookBackground.ResetShadow(false);

					m_TapPlacesManager.ActiveTapPlace(TapPlacesManager.E_TapPlaceType.PageLeft, false);
					m_TapPlacesManager.ActiveTapPlace(TapPlacesManager.E_TapPlaceType.BookLeft, false);
				}
				else
				{
					// Open: both halves visible with papers by assembly state, background shadow
					// on, and the page, scale and close areas active.
					m_LeftPage.SetVisible(true);
					m_RightPage.SetVisible(true);
					m_NewPage.SetVisible(false);

					// Left page overlay
					material = m_LeftPage.GetComponent<MeshRenderer>().sharedMaterial;
					SetPaperByStatusInGame(m_LeftPageIndex, material);
					material.SetTexture("_Overlay", m_PageTextures[m_LeftPageIndex]);

					// Right page overlay
					material = m_RightPage.GetComponent<MeshRenderer>().sharedMaterial;
					material.SetTexture("_Overlay", m_PageTextures[m_LeftPageIndex + 1]);
					SetPaperByStatusInGame(m_LeftPageIndex + 1, material);

					m_ActivePage.SetVisible(false);

					m_BookBackground.ResetShadow(true);

					m_TapPlacesManager.ActiveTapPlace(TapPlacesManager.E_TapPlaceType.PageLeft, true);
					m_TapPlacesManager.ActiveTapPlace(TapPlacesManager.E_TapPlaceType.BookLeft, true);
					m_TapPlacesManager.ActiveTapPlace(TapPlacesManager.E_TapPlaceType.ClosePlace, true);
				}
			}
			m_NewPage.Reset();
			m_LeftPage.Reset();
			m_RightPage.Reset();
			m_ActivePage.Reset();
		}
		// Moves the resize helper even when the spread was not redrawn.
		UpdateResizeHelper();

		// if left page is -1, we want to refresh it to the next assemble page !!!
		if (null != ManualChapter)
		{
			// reachedPageIndex only grows. The branches below refresh the parts when the book is
			// first opened, limit the requirement to the base part when the player is behind the
			// reached page, and otherwise set the target when a committed turn lands past the
			// finished page.
			ManualChapter.reachedPageIndex = Mathf.Max(m_LeftPageIndex, ManualChapter.reachedPageIndex);
			if (ManualChapter.leftPageIndex == -1 && ManualChapter.leftPageIndex != m_LeftPageIndex)
			{
				// progress exists
				RefreshRequiredParts(false);
			}
			else if (ManualChapter.reachedPageIndex > m_LeftPageIndex)
			{
				SetRequiredPartsToLockInventory();
				m_LeftPageIndexToNextChapter = ManualChapter.reachedPageIndex;
			}
			else if (m_LeftPageIndex > ManualChapter.finishedPageIndex)
			{
				// allow to put back work group
				if (inSwitchPage)
				{
					// try to show manual data for next left page...
					m_LeftPageIndexToNextChapter = m_LeftPageIndex;
				}
			}
			// Saved after the checks above, which compare against the chapter's previous left
			// index.
			ManualChapter.leftPageIndex = m_LeftPageIndex;
		}

		if (null != PageWasTurned)
		{
			PageWasTurned(m_LeftPageIndex);
		}

		// Example: target 5 with a turn onto 5 refreshes the parts, allowing the work group to be
		// put back, and switches the check off.
		if (INVALID_CHECK_LEFT_PAGE_INDEX != m_LeftPageIndexToNextChapter &&
			m_LeftPageIndex == m_LeftPageIndexToNextChapter)
		{
			RefreshRequiredParts(true);
			m_LeftPageIndexToNextChapter = INVALID_CHECK_LEFT_PAGE_INDEX;
		}
	}

	/// <summary>
	/// Shows the left page's hint, or the right page's when the left one has none.
	/// </summary>
	void ShowHintOnPage()
	{
		int textId = ManualChapter.Pages[m_PageToManualIndexes[m_LeftPageIndex]].HintTextId;
		if (0 >= textId)
		{
			textId = ManualChapter.Pages[m_PageToManualIndexes[m_LeftPageIndex + 1]].HintTextId;
		}
		if (0 < textId && null != Game.Instance.Model)
		{
			Game.Instance.Model.ShowHintByTextId(textId);
		}
	}

	void HideHintOnPage()
	{
		if (null != Game.Instance.Model)
		{
			Game.Instance.Model.HideHint();
		}
	}

	// Debug
	void OnDrawGizmos()
	{
		// Editor drawing of the constraint circles, the fold points, the corners and the cut line,
		// available when debug drawing is enabled.
		if (null != m_ResizeHelper && m_CanRenderDebugDraw)
		{
			// Draw sphere
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(transform.TransformPoint(m_ST_TopMidpoint), m_TopConstraintRadius);
			Gizmos.DrawWireSphere(transform.TransformPoint(m_SB_BottomMidpoint), m_BottomConstraintRadius);
			Gizmos.DrawSphere(transform.TransformPoint(m_TargetPos), 0.025f);
			Gizmos.DrawSphere(transform.TransformPoint(m_T0_Bisector), 0.025f);
			Gizmos.DrawSphere(transform.TransformPoint(m_T1_Bisector), 0.025f);

			Gizmos.color = Color.yellow;
			Gizmos.DrawSphere(transform.TransformPoint(m_SB_BottomMidpoint), 0.025f);
			Gizmos.DrawSphere(transform.TransformPoint(m_ST_TopMidpoint), 0.025f);
			Gizmos.DrawSphere(transform.TransformPoint(m_EB_EdgeBottomPos), 0.025f);

			Gizmos.color = Color.white;
			Gizmos.DrawSphere(transform.TransformPoint(m_DesiredPos), 0.025f);
			// Draw cutting lines
			Debug.DrawLine(transform.TransformPoint(m_SB_BottomMidpoint), transform.TransformPoint(m_TargetPos),
				Color.white);
			Debug.DrawLine(transform.TransformPoint(m_TargetPos), transform.TransformPoint(m_EB_EdgeBottomPos),
				Color.white);
			Debug.DrawLine(transform.TransformPoint(m_T0_Bisector), transform.TransformPoint(m_T1_Bisector), Color.white);
			Debug.DrawLine(transform.TransformPoint(m_TargetPos), transform.TransformPoint(m_T1_Bisector), Color.white);

			// Book corners
			Debug.DrawLine(transform.TransformPoint(m_BookCorners[0]), transform.TransformPoint(m_BookCorners[1]),
				Color.white);
			Debug.DrawLine(transform.TransformPoint(m_BookCorners[1]), transform.TransformPoint(m_BookCorners[4]),
				Color.white);
			Debug.DrawLine(transform.TransformPoint(m_BookCorners[4]), transform.TransformPoint(m_BookCorners[5]),
				Color.white);
			Debug.DrawLine(transform.TransformPoint(m_BookCorners[0]), transform.TransformPoint(m_BookCorners[5]),
				Color.white);

			// The drawn cut line extends the T0–T1 segment by twice the book height at both ends.
			Vector3 finalRefinementTmp = (m_T0_Bisector - m_T1_Bisector).normalized;

			Vector3 clipLineEnd = m_T1_Bisector - finalRefinementTmp * m_BookHeight * 2.0f;
			Vector3 clipLineBegin = m_T0_Bisector + finalRefinementTmp * m_BookHeight * 2.0f;

			Debug.DrawLine(transform.TransformPoint(clipLineBegin), transform.TransformPoint(clipLineEnd), Color.yellow);

			Gizmos.color = Color.green;
			Gizmos.DrawSphere(transform.TransformPoint(m_LBCornerPositionShift), 0.020f);
		}
	}

	/// <summary>
	/// Waits 10 to 15 seconds; if the player has not turned past lastIndex, it sends the hint,
	/// starts a pulse unless one is running, and starts itself again by name so Update and
	/// FinishNextPage can stop it; otherwise it clears the flag.
	/// </summary>
	IEnumerator CheckNextPageHint(int lastIndex)
	{
		m_TurnToNextPageHintShown = true;
		yield return new WaitForSeconds(UnityEngine.Random.Range(10.0f, 15.0f));
		if (null != ManualChapter)
		{
			if (Equals(ManualChapter.leftPageIndex, lastIndex) || ManualChapter.leftPageIndex < lastIndex)
			{
				if (HintNotify != null)
				{
					HintNotify(5004, true, 0);
					if (m_PulseFactor < 0.00001)
					{
						m_PulseFactor = 0;
					}
				}
				StartCoroutine("CheckNextPageHint", lastIndex);
			}
			else
			{
				m_TurnToNextPageHintShown = false;
			}
		}
		else
		{
			m_TurnToNextPageHintShown = false;
		}
	}

	/// <summary>
	/// Keeps the audio volume in step with the options.
	/// </summary>
	void OptionsChanged(Options options)
	{
		GetComponent<AudioSource>().volume = options.VolumeSound;
	}

	/// <summary>
	/// Sends one hint 10 to 13 seconds after the book is scaled above half size; Update stops it if
	/// the book shrinks first.
	/// </summary>
	IEnumerator CheckManualFullyScaled()
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(10.0f, 13.0f));
		if (HintNotify != null)
		{
			HintNotify(5005, true, -1);
		}
	}

	/// <summary>
	/// Puts the assembled paper on the material, after the delay when it is above a small threshold
	/// and right away otherwise.
	/// </summary>
	IEnumerator WaitForPaperTexture(float waitTime, Material material)
	{
		if (waitTime > 0.0001)
		{
			yield return new WaitForSeconds(waitTime);
			material.SetTexture("_MainTex", m_PaperTextures[1]);
		}
		else
		{
			material.SetTexture("_MainTex", m_PaperTextures[1]);
			yield return null;
		}
	}

	/// <summary>
	/// A negative odd number leaves remainder -1, so -1 counts as odd here too.
	/// </summary>
	bool IsOdd(int value)
	{
		return !(0 == value % 2);
	}
}
