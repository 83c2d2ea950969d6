/*
 * Wraps the Book found among its children. Its properties read or write the Book's fields, it
 * registers itself with Game.Instance, and it relays the Book's page-turn, required-parts and
 * page-finished events to its own delegates. Awake finds the Book and subscribes to the game's
 * screen events. Start subscribes to the Book, so a Book must have been found. OnDestroy removes
 * both sets of handlers. Entering the workbench shows the book, while entering the photo studio,
 * paint shop, sticker shop or game mode hides it.
 */
using System.Collections.Generic;
using UnityEngine;


public class Manual : MonoBehaviour
{
	private Book m_Book;
	
	public bool isShown
	{
		get { return m_Book.gameObject.activeSelf; }
	}
	
	public int LeftPageIndex
	{
		get { return m_Book.m_LeftPageIndex; }
		set
		{
			m_Book.m_LeftPageIndex = value;
			// Clamps to the last texture index, then forces an odd index or -1. With 6 textures, 4
			// becomes 3, 0 becomes -1 and 9 becomes 5, before FinishPageFlip(false) applies it.
			m_Book.m_LeftPageIndex = m_Book.m_PageTextures.Length - 1 <= m_Book.m_LeftPageIndex ? m_Book.m_PageTextures.Length - 1 : m_Book.m_LeftPageIndex;
			if (0 == m_Book.m_LeftPageIndex % 2)
			{
				m_Book.m_LeftPageIndex--;
				m_Book.m_LeftPageIndex = -1 >= m_Book.m_LeftPageIndex ? -1 : m_Book.m_LeftPageIndex;
			}
			m_Book.FinishPageFlip(false);
		}
	}
	
	public delegate void PageWasTurnedDelegate(int leftPageIndex);
	public PageWasTurnedDelegate PageWasTurned;
	
	public delegate void RequiredPartsDelegate (List<Part> parts, List<MultiPart> multiParts);
	public RequiredPartsDelegate RequiredParts;
	
	public AssemblyManualContent ManualContent
	{
		get { return m_Book.ManualContent; }
		private set {}
	}
	
	public float relativeScale
	{
		get
		{
			// Maps m_ActualScale from the range [minimal scale, 1] to [0, 1]; with a minimal scale
			// of 0.5, a scale of 0.75 gives 0.5.
			return ( m_Book.m_ActualScale - m_Book.m_BookMinimalScale ) / ( 1.0f - m_Book.m_BookMinimalScale );
		}
	}
	
	public bool isInFront
	{
		get
		{
			return m_Book.IsInFront();
		}
	}
	
	public float actualScale
	{
		get { return m_Book.m_ActualScale; }
	}
	
	public float actualSlipAngle
	{
		get { return m_Book.actualSlipRotation; }
	}
	
	public float waitTimeToChangeTex
	{
		get { return m_Book.m_WaitTimeToPlacePTexture; }
		set { m_Book.m_WaitTimeToPlacePTexture = value; }
	}
	
	public Vector3 leftDownCornerW
	{
		get
		{
			return m_Book.transform.TransformPoint(m_Book.leftDownCorner);
		}
	}
	
	public Vector3 rightUpCornerW
	{
		get
		{
			return m_Book.transform.TransformPoint(m_Book.rightUpCorner);
		}
	}
	
	public Vector3 leftDownManualW
	{
		get
		{
			return m_Book.transform.TransformPoint(m_Book.leftDownBook);
		}
	}
	
	public int manualChapter
	{
		get { return m_Book.manualChapterIndex; }
		set { m_Book.SetManualChapter(value, true); }
	}
	
	public int manualChaptersCount
	{
		// Zero when the Book has no content.
		get { return null != m_Book.ManualContent ? m_Book.ManualContent.Chapters.Count : 0; }
	}
	
	public Book book
	{
		get { return m_Book; }
		private set {}
	}
	
	public List<Part>	pageRequiredParts
	{
		get { return m_Book.pageRequiredParts; }
	}
	
	public List<MultiPart>	pageRequiredMultiParts
	{
		get { return m_Book.pageRequiredMultiParts; }
	}
	
	private void Awake ()
	{
		m_Book = GetComponentInChildren<Book>();
		if (null != m_Book && null != Game.Instance)
		{
			Game.Instance.AssemblyManual = this;
		}
		
		if (null != Game.Instance)
		{
			Game.Instance.ShowPhotoStudio += OnShowPhotoStudio;
			Game.Instance.ShowPaintShop += OnShowPaintShop;
			Game.Instance.ShowStickerShop += OnShowStickerShop;
			Game.Instance.ShowWorkbench += OnShowWorkbench;
			Game.Instance.ShowGameMode += OnShowGameMode;
		}
	}
	
	private void Start ()
	{
		m_Book.PageWasTurned += OnPageWasTurned;
		m_Book.RequiredParts += OnRequiredParts;
		m_Book.PageItemsAssembled += OnPageFinished;
		m_Book.HintNotify += OnHintNotify;
	}
	
	private void OnDestroy ()
	{
		if (null != Game.Instance)
		{
			Game.Instance.ShowPhotoStudio -= OnShowPhotoStudio;
			Game.Instance.ShowPaintShop -= OnShowPaintShop;
			Game.Instance.ShowStickerShop -= OnShowStickerShop;
			Game.Instance.ShowWorkbench -= OnShowWorkbench;
			Game.Instance.ShowGameMode -= OnShowGameMode;
		}
		
		if (null != m_Book)
		{
			m_Book.PageWasTurned -= OnPageWasTurned;
			m_Book.RequiredParts -= OnRequiredParts;
			m_Book.PageItemsAssembled -= OnPageFinished;
			m_Book.HintNotify -= OnHintNotify;
		}
	}
	
	public void SetManualChapter(int manChapter, bool showMe)
	{
		if (m_Book != null)
			m_Book.SetManualChapter(manChapter, showMe);
	}
	
	public void Show (bool inShow, bool showOnlyWithContent)
	{
		// With showOnlyWithContent, the book is shown only when there are more than two page
		// textures; hiding is always applied.
		if (inShow && showOnlyWithContent)
		{
			if (2 < m_Book.m_PageTextures.Length)
				m_Book.gameObject.SetActive(inShow);
		}
		else
		{
			m_Book.gameObject.SetActive(inShow);
		}
	}
	
	/// <summary>
	/// Each screen handler reacts only to show == true, so leaving a screen leaves the book as it
	/// is.
	/// </summary>
	private void OnShowPhotoStudio (bool show)
	{
		if (show)
		{
			Show(false, false);
		}
	}
	
	private void OnShowEffectStudio (bool show)
	{
		if (show)
		{
			Show(false, false);
		}
	}
	
	private void OnShowPaintShop (bool show)
	{
		if (show)
		{
			Show(false, false);
		}
	}
	
	private void OnShowStickerShop (bool show)
	{
		if (show)
		{
			Show(false, false);
		}
	}
	
	private void OnShowGameMode (bool show)
	{
		if (show)
		{
			Show(false, false);
		}
	}
	
	private void OnShowWorkbench (bool show)
	{
		if (show)
		{
			Show(true, false);
		}
	}
	
	/// <summary>
	/// Forwards only when something has subscribed, because invoking a null delegate would throw.
	/// </summary>
	private void OnPageWasTurned (int leftPageIndex)
	{
		if (null != PageWasTurned)
		{
			PageWasTurned(leftPageIndex);
		}
	}
	
	private void OnRequiredParts (List<Part> parts, List<MultiPart> multiParts)
	{
		if (null != RequiredParts)
		{
			RequiredParts(parts, multiParts);
		}
	}

	public delegate void PageWasFinishedDelegate (bool leftPage, int finishedIndex);
	public PageWasFinishedDelegate	PageWasFinished;
		
	private void OnPageFinished (bool leftPage, int finishedIndex)
	{
		if (null != PageWasFinished)
		{
			PageWasFinished (leftPage, finishedIndex);
		}
	}
	
	private void OnHintNotify(int index, bool force, int priority)
	{
		// The integer priority from the Book is cast directly to the hint enum.
		SingletonMonoBehaviourPersistent<StaticHint>.Instance.ShowHint(index, force, (StaticHint.E_HintPriority)priority);
	}
	
}
