/*
 * Drives a 3D box that holds a set of bags. It slides the box in and out of view, opens and closes
 * its cover, pulls a bag out, and turns screen taps into starting assembly of a bag. Awake swaps a
 * per-instance cover material into the cover renderer, and Init matches child Bag components to
 * the configured cases. Activate fetches the Animator and replays the saved cover and bag state
 * with the animator sped up. Animator bool parameters start the animations, and coroutines poll
 * the matching float progress parameters to learn when each one has finished. Changing the current
 * bag moves parts between the model's work group and the bags' stores.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Box : MonoBehaviour
{
	/// <summary>
	/// Pairs a case transform, which InitBags matches to a Bag by GameObject name, with the
	/// renderer that bag receives as its cover.
	/// </summary>
	[System.Serializable]
	public class BagCase
	{
		public Transform m_CaseRoot;
		public Renderer m_Cover;
	}

	const float dbg_DofDistBag = 5f;
	const float dbg_DofDistBox = 7f;
	const int invalidIndex = -1;
	const string paramOpenBox = "OpenBox";
	const string paramBoxProgress = "BoxProgress_Open";
	/// <summary>
	/// Prefixes joined with a bag's name to form per-bag animator parameters; for example, a bag
	/// named X uses OpenBag_X and BagProgress_X.
	/// </summary>
	const string paramOpenBag = "OpenBag_";
	const string paramBagProgress = "BagProgress_";
	
	public GameObject m_Cover;
	public Transform m_CameraDefault;
	public Transform m_CameraTarget;
	public Transform m_AnimationRoot;
	public BagCase[] m_BagCases;

	List<Bag> m_Bags = new List<Bag>();
	/// <summary>
	/// invalidIndex (-1) means no bag is selected, and currentBag then returns null.
	/// </summary>
	int m_CurrentBagIndex = invalidIndex;
	/// <summary>
	/// World position of the box renderer, taken in Awake; _AnimateBox slides relative to it and
	/// puts the renderer back there at the end.
	/// </summary>
	Vector3 m_OriginalPosition;
	/// <summary>
	/// Mouse position at the last left-button press, recorded every frame by RememberTouchPoint and
	/// compared by HasTouchMoved.
	/// </summary>
	Vector3 m_TouchPos = Vector3.zero;
	Model m_Model;
	bool m_AnimateInProgress = false;
	Animator m_Animator;
	/// <summary>
	/// Cover material copy created in Awake and written into the cover renderer's material slot;
	/// OnDestroy destroys it.
	/// </summary>
	Material m_CoverMaterial;

	public bool chaixie = false;

	public bool isBagOut
	{
		get;
		private set;
	}
	
	/// <summary>
	/// True only mid-animation: a progress of 0.5 gives true, while a resting value of 0 or 1 gives
	/// false.
	/// </summary>
	bool bagAnimInProgress
	{
		get
		{
			float progress = GetCurrentBagOpenProgress();
			return (progress > 0.01f && progress < 0.99f);
		}
	}

	/// <summary>
	/// Same test as bagAnimInProgress, applied to the box cover's BoxProgress_Open parameter.
	/// </summary>
	bool coverAnimInProgress
	{
		get
		{
			float progress = m_Animator.GetFloat(paramBoxProgress);
			return (progress > 0.01f && progress < 0.99f);
		}
	}
	
	/// <summary>
	/// Set by PullBag and cleared by UpdateCurrentBag or _UpdateCurrentBag; TouchHitTest ignores
	/// taps while it is set.
	/// </summary>
	bool pullInProgress
	{
		get;
		set;
	}

	GameObject contentRoot
	{
		get
		{
			return model.boxContentRoot;
		}
	}
	
	public Model model
	{
		get
		{
			return m_Model;
		}
		set
		{
			// The setter reapplies the box art lightmap, but only once Awake has created the cover
			// material copy.
			m_Model = value;
			if(m_CoverMaterial != null)
			{
				m_CoverMaterial.SetTexture( "_LightMap", model.AssetBundleInfo.BoxArt );
			}
		}
	}

	public Vector3 position
	{
		get
		{
			return gameObject.transform.position;
		}
	}

	public Renderer renderer
	{
		get; private set;
	}
	
	public Bounds bounds
	{
		get
		{
			return renderer.bounds;
		}
	}
	
	public Transform cameraDefault
	{
		get
		{
			return m_CameraDefault;
		}
	}

	public Bag currentBag
	{
		get
		{
			return (m_CurrentBagIndex == invalidIndex) ? null : m_Bags[m_CurrentBagIndex];
		}
	}

	public int currentBagIndex
	{
		get { return m_CurrentBagIndex; }
	}

	public List<Bag> bags
	{
		get { return m_Bags; }
	}

	public bool isSingleBag
	{
		get
		{
			return (m_Bags != null) && (m_Bags.Count == 1);
		}
	}

	public bool isShown
	{
		get
		{
			return gameObject.activeSelf;
		}
	}

	public bool isAnimating
	{
		get
		{
			return m_AnimateInProgress;
		}
	}

	public bool isAnimSlideOut
	{
		get; private set;
	}

	public bool isCoverOpened
	{
		get; private set;
	}

	/// <summary>
	/// Returns true for an empty bag list.
	/// </summary>
	public bool allBagsAssembled
	{
		get
		{
			for (int i = 0; i < bags.Count; ++i)
			{
				if(!bags[i].assembled)
				{
					return false;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// Returns -1 unless the model is completed or every bag is assembled. Otherwise the first bag
	/// in list order that still holds parts wins. Failing that, it picks the highest chapter among
	/// bags whose workGroupStore holds parts; if stores in chapters 0 and 2 have parts, the result
	/// is 2. If none do, it returns -1.
	/// </summary>
	public int completedBagChapterIndex
	{
		get
		{
			if(!model.completed && !allBagsAssembled)
				return -1;
			int index = bags.FindIndex(b => b.parts.Count > 0);
			if(index >= 0)
				return bags[ index ].chapterIndex;
			int result = -1;
			for(int i=0; i<bags.Count; i++)
			{
				if(bags[i].workGroupStore.parts.Count > 0 && bags[i].chapterIndex > result)
					result = bags[i].chapterIndex;
			}
			return result;
		}
	}   
	
	/// <summary>
	/// Uses the material named "Cover" if one exists, otherwise the first material. Unity's
	/// sharedMaterials getter returns a copy of the array, so the edited array is assigned back to
	/// replace that slot with the new copy.
	/// </summary>
	void Awake ()
	{
		renderer = GetComponentInChildren< Renderer >();
		m_OriginalPosition = renderer.transform.position;

		Material coverMaterial = null;
		int coverMaterialIndex = 0;
		for(int i = 0; i < m_Cover.GetComponent< Renderer >().sharedMaterials.Length; i++)
		{
			if(m_Cover.GetComponent< Renderer >().sharedMaterials[i].name == "Cover")
			{
				coverMaterial = m_Cover.GetComponent< Renderer >().sharedMaterials[i];
				coverMaterialIndex = i;
				break;
			}
		}

		if(coverMaterial == null)
		{
			coverMaterial = m_Cover.GetComponent< Renderer >().sharedMaterial;
			coverMaterialIndex = 0;
		}

		if(coverMaterial != null)
		{
			m_CoverMaterial = TelrotroUtils.InstantiateMaterial( coverMaterial );
			Material[] materials = m_Cover.GetComponent< Renderer >().sharedMaterials;
			materials[ coverMaterialIndex ] = m_CoverMaterial;
			m_Cover.GetComponent< Renderer >().sharedMaterials = materials;
			if(m_CoverMaterial != null)
			{
				m_CoverMaterial.SetTexture( "_LightMap", model.AssetBundleInfo.BoxArt );
			}
		}
	}

	void Start ()
	{
	}

	void OnDestroy()
	{
		Destroy( m_CoverMaterial );
		m_CoverMaterial = null;
	}
	
	public void SetActive(bool active)
	{
		gameObject.SetActive( active );
	}
	
	/// <summary>
	/// The object must be active before GetComponentInChildren finds the Animator and before
	/// coroutines can start, so SetActive comes first.
	/// </summary>
	public void Activate()
	{
		SetActive( true );
		InitAnimator();
		GameCamera.Instance.SetDofFocusDistance( dbg_DofDistBox, 10f );
		Show( true );
	}
	
	public void Deactivate()
	{
		Show( false );
		SetActive( false );
	}

	/// <summary>
	/// InitBags has to build the bag list before each bag's Init runs.
	/// </summary>
	public void Init(Transform bagsRoot)
	{
		InitBags( bagsRoot );
		isBagOut = false;
		for (int i = 0; i < bags.Count; ++i)
		{
			bags[i].Init();
		}
	}

	public void Deinit()
	{
		for (int i = 0; i < bags.Count; ++i)
		{
			bags[i].Deinit();
		}
	}
	
	public void CreateWorkGroups()
	{
		for(int i = 0; i < bags.Count; ++i)
		{
			bags[i].CreateWorkGroup();
		}
	}
	
	public void DestroyWorkGroups()
	{
		// Clearing first moves the model's work group back into the current bag's store before the
		// stores are destroyed.
		ClearCurrentBag();
		for(int i = 0; i < bags.Count; ++i)
		{
			bags[i].DestroyWorkGroup();
		}
	}

	public void SetCurrentBag(string bagName)
	{
		// An unknown name maps to -1, which clears the current bag.
		Bag bag = bags.Find( b => (b.name == bagName) );
		SetCurrentBag( bag != null ? bag.chapterIndex : -1 );
	}
	
	/// <summary>
	/// Returns at once if the index is unchanged. Otherwise it hides the work group and stores it
	/// in the outgoing bag, then cleans it. It then switches the index, loads the incoming bag's
	/// store into the model's work group, and empties that store.
	/// </summary>
	public void SetCurrentBag(int chapterIndex)
	{
		int newBagIndex = FindBagByChapter( chapterIndex );
		if(m_CurrentBagIndex == newBagIndex)
		{
			return;
		}
		if(model.WorkGroup != null)
			model.WorkGroup.Show(E_ShowStyle.Hide, true);
		if(currentBag != null && currentBag.workGroupStore != null)
		{
			currentBag.workGroupStore.AddGroup( model.WorkGroup );
			model.CleanWorkGroup();
		}
		m_CurrentBagIndex = newBagIndex;
		if(currentBag != null && currentBag.workGroupStore != null)
		{
			model.AddToWorkGroup( currentBag.workGroupStore, E_ChangeWG_Reason.SetCurrentBag);
			currentBag.workGroupStore.RemoveAllParts();
		}
	}

	public void ClearCurrentBag()
	{
		SetCurrentBag(invalidIndex);
	}
	
	int FindBagByChapter(int chapterIndex)
	{
		// Any chapter outside 0..Count-1 gives -1 without a lookup; with 3 bags, chapter 3 gives
		// -1.
		return (chapterIndex < 0) || (chapterIndex >= bags.Count) ? invalidIndex : 
			bags.FindIndex(b => b.chapterIndex == chapterIndex);
	}
	
	void InitBags(Transform bagsRoot)
	{
		if (m_BagCases == null || m_BagCases.Length == 0)
		{
			return;
		}

		// Passing true also collects inactive bags; a bag with no case whose root name matches its
		// own is left out of m_Bags.
		Bag[] bags = bagsRoot.GetComponentsInChildren<Bag>( true );
		m_Bags = new List<Bag>();
		m_Bags.Capacity = bags.Length;

		for (int i = 0; i < bags.Length; ++i)
		{
			BagCase bagCase = m_BagCases.FirstOrDefault(bc => bc.m_CaseRoot.name == bags[i].name);
			if (bagCase == null)
			{
				continue;
			}
			float scale = bags [i].m_Scale;
			bags[i].transform.localScale = new Vector3(scale, scale, scale);
			bags[i].cover = bagCase.m_Cover;
			bags[i].caseRoot = bagCase.m_CaseRoot;
			// caseOriginalPos stores the case's offset from its parent, or zero when there is no
			// case root.
			bags[i].caseOriginalPos = bags[i].caseRoot == null ? Vector3.zero : 
				bags[i].caseRoot.transform.position - bags[i].caseRoot.transform.parent.position;
			m_Bags.Add(bags[i]);
		}
		
		ClearCurrentBag();
		ShowContent( false );
	}
	
	void InitAnimator()
	{
		m_Animator = gameObject.GetComponentInChildren<Animator>();

		// Sets every animator layer to full weight.
		for(int i = 0, count = m_Animator.layerCount; i < count; ++i)
			m_Animator.SetLayerWeight( i, 1 );

		StartCoroutine( _InitAnimator() );
	}

	/// <summary>
	/// At speed 100 the animator reaches the requested cover and bag states within a few frames.
	/// The cover reopens only while the model is incomplete and bags remain unassembled. A bag that
	/// was out is pushed back in, an unfinished bag's progress is set to 1 or 0 from m_OpenBag, and
	/// an assembled bag is cleared. Normal speed returns after two more frames.
	/// </summary>
	IEnumerator _InitAnimator()
	{
		m_Animator.speed = 100;

		OpenCloseCover(isCoverOpened && !model.completed && !model.Box.allBagsAssembled, false);
		yield return new WaitForEndOfFrame();

		if(currentBag != null)
		{
			if(isBagOut)
			{
				yield return PullBag(false);
			}
			if(!currentBag.assembled)
			{
				SetCurrentBagOpenProgress( currentBag.m_OpenBag ? 1 : 0 );
			}
			else
			{
				ClearCurrentBag();
			}
		}

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		m_Animator.speed = 1;
	}

	/// <summary>
	/// Returns the lowest chapter index among unassembled bags, or -1 when all are assembled.
	/// </summary>
	int FindFirstUnfinishedBag()
	{
		var sortedBags = bags.OrderBy(b => b.chapterIndex).ToList();
		for (int i = 0; i < sortedBags.Count; ++i)
		{
			if (!sortedBags[i].assembled)
			{
				return sortedBags[i].chapterIndex;
			}
		}
		return invalidIndex;
	}
	
	public void TouchHitTest(Vector3 screenPos)
	{
		if(isAnimating || pullInProgress)
		{
			return;
		}
		
		// Cover taps count only while no bag is out, except with a single bag, where the cover is
		// the only handle.
		if (!isBagOut || isSingleBag)
		{
			if(CoverTapped(screenPos))
			{
				if(model.completed || model.Box.allBagsAssembled)
				{
					SetCurrentBag(completedBagChapterIndex);
					Game.Instance.StartBagAssembly( currentBag, true );
				}
				else
				{
					// Cover taps are ignored while the tutorial is advancing.
					if(SingletonMonoBehaviourPersistent<Tutorial>.Instance.inProgress && SingletonMonoBehaviourPersistent<Tutorial>.Instance.advancing)
						return;
					OpenCloseCover(!isCoverOpened, true);
				}
				return;
			}
		}
		
		bool startBagAssembly = false;
		int bagIndex = GetSelectedBag(screenPos);
		if(bagIndex >= 0)
		{
			if(!isSingleBag)
			{
				// With several bags and none out, the first tap selects the earliest unfinished
				// chapter and pulls that bag out; a later tap starts assembly.
				if(!isBagOut && !allBagsAssembled)
				{
					int chapterIndex = FindFirstUnfinishedBag();
					if(chapterIndex != invalidIndex)
					{
						SetCurrentBag(chapterIndex);
					}
					PullBag(true);
				}
				else
				{
					startBagAssembly = true;
				}
			}
			else
			{
				startBagAssembly = true;
			}
			if(startBagAssembly)
			{
				if(model.completed || model.Box.allBagsAssembled)
				{
					SetCurrentBag(completedBagChapterIndex);
				}
				Game.Instance.StartBagAssembly( currentBag, true );
			}
		}
	}
	
	void Update ()
	{
		// Runs once per box, because chaixie stays true after GuiMenuBox.gmb.chaixiemodel is
		// called.
		if(PlayerPrefs.GetInt("meirirenwu") != 4 &&WanChengRenWu.time !=0 && !chaixie)
		{
			Debug.Log("模型已经拆解");
			GuiMenuBox.gmb.chaixiemodel();
			chaixie = true;
		}
		
		UpdateContent();
		RememberTouchPoint();
	}
	
	void Show(bool show)
	{
		// Bags refresh their shown parts before the box becomes visible.
		if (show)          
		{
			UpdateShownParts();
		}
		renderer.enabled = show;
		ShowContent( show );
	}

	public void UpdateShownParts()
	{
		for(int i = 0; i < m_Bags.Count; ++i)
		{
			m_Bags[i].UpdateShownParts();					
		}
	}

	int GetSelectedBag(Vector3 screenPos)
	{
		// No bag can be picked while the cover is closed or a bag is animating.
		if(!isCoverOpened || bagAnimInProgress)
			return invalidIndex;
		
		Vector3 boxCameraPos = screenPos;
		
		Ray ray = GameCamera.Instance.BoxCamera.ScreenPointToRay( boxCameraPos );

		// Bounds are axis-aligned boxes, so when several bags overlap the ray, the earliest index
		// in m_Bags wins.
		for(int i = 0; i < m_Bags.Count; i++)
		{
			if(m_Bags[i].GetComponent< Renderer >().bounds.IntersectRay( ray ))
				return i;
		}
		
		return invalidIndex;
	}
	
	void RememberTouchPoint()
	{
		if(Input.GetMouseButtonDown(0))
		{
			m_TouchPos = Input.mousePosition;
		}
	}
	
	bool HasTouchMoved()
	{
		// The 20-unit threshold passes through GameGui.ToDpi before it is compared with the
		// distance the pointer moved.
		if(Vector3.Distance(m_TouchPos, Input.mousePosition) > GameGui.ToDpi(20))
		{
			return true;
		}
		return false;
	}
	
	bool CoverTapped(Vector3 screenPos)
	{
		if(coverAnimInProgress)
			return false;

		if(IsAnyWindowOpen())
			return false;

		Vector3 boxCameraPos = screenPos;

		Ray ray = GameCamera.Instance.BoxCamera.ScreenPointToRay( boxCameraPos );
		
		if(m_Cover.GetComponent< Renderer >().bounds.IntersectRay( ray ))
			return true;
		
		return false;
	}
	
	bool IsAnyWindowOpen()
	{
		// Returns false when there is no top screen, and true when the top screen is anything
		// other than the box screen.
		return GuiFrontendTelrotro.TopScreen() ? (GuiFrontendTelrotro.TopScreen().name == GuiFrontendMain.viewName_ScreenBox) == false : false;
	}
	
	public Coroutine OpenCloseCover(bool open, bool playSound)
	{
		// isCoverOpened changes at once, before the animation plays, so later checks see the
		// requested state.
		isCoverOpened = open;
		if(m_Animator != null)
		{
			m_Animator.SetBool( paramOpenBox, isCoverOpened );
		}

		if(open)
		{
			if(playSound && BoxManager.Instance.BoxOpening != null)
			{
				Player.Instance.PlayUniqueSound( BoxManager.Instance.BoxOpening );
			}
		}

		return StartCoroutine( _OpenCloseCover( open ) );
	}

	public IEnumerator _OpenCloseCover(bool open)
	{
		if(open && SingletonMonoBehaviourPersistent<Tutorial>.Instance.inProgress && SingletonMonoBehaviourPersistent<Tutorial>.Instance.progress == Tutorial.E_Progress.OpenBox)
		{
			SingletonMonoBehaviourPersistent<Tutorial>.Instance.Advance(true,false,true);
		}

		// The short wait lets the progress value leave its resting 0 or 1; otherwise the wait loop
		// below could end before the animation moves.
		if(m_Animator != null && m_Animator.speed >= 100.0f)
		{
			yield return new WaitForEndOfFrame();
		}
		else
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		// With a single bag, closing the cover deselects the bag as soon as it starts closing,
		// before the cover animation has finished.
		if(isSingleBag && !open)
		{
			ClearCurrentBag();
		}
		
		while(bagAnimInProgress || coverAnimInProgress)
		{
			yield return new WaitForEndOfFrame();
		}

		if(open)
		{
			if(isSingleBag)
			{
				// The single bag is chapter 0; opening the cover also counts as pulling it out.
				SetCurrentBag(0);
				isBagOut = true;
				currentBag.FadeCover( true );
			}
			else
			{
				if(currentBag == null)
				{
					int chapterIndex = FindFirstUnfinishedBag();
					if(chapterIndex != invalidIndex)
					{
						SetCurrentBag(chapterIndex);
					}
				}
			}
		}
		else if(isSingleBag)
		{
			isBagOut = false;
		}
		
	}

	Coroutine PullBag(bool pullOut)
	{
		if(currentBag == null)
		{
			return null;
		}
		
		if(pullOut)
		{
			// isBagOut turns true as soon as a pull-out starts, but turns false only once a
			// push-in finishes.
			isBagOut = true;
		}
		pullInProgress = true;
		
		currentBag.m_OpenBag = pullOut;
		
		// A single bag has no per-bag animator parameter; it moves with the cover.
		if(isSingleBag)
		{
			UpdateCurrentBag( pullOut );
			return null;
		}
		
		string paramName = paramOpenBag + currentBag.name;
		m_Animator.SetBool( paramName, pullOut );
		
		currentBag.FadeCover( pullOut );
		
		return UpdateCurrentBag( pullOut );
	}

	Coroutine UpdateCurrentBag(bool pullOut)
	{
		if(isSingleBag)
		{
			if(!isBagOut && !pullOut)
			{
				ClearCurrentBag();
			}
			pullInProgress = false;
			return null;
		}
		
		return StartCoroutine( _UpdateCurrentBag( pullOut ) );
	}
	
	IEnumerator _UpdateCurrentBag(bool pullOut)
	{
		float timeElapsed = 0;
		// The bag is captured here because currentBag may change while this coroutine waits.
		Bag bag = currentBag;
		// Waits at least 0.1 seconds, and longer while the bag animation or the cover fade is
		// still running.
		while(bagAnimInProgress ||
		      (timeElapsed < (0.1f +0f)) ||
		      bag.fadeInProgress )
		{
			yield return new WaitForEndOfFrame();
			timeElapsed += Time.deltaTime;
		}
		pullInProgress = false;
		if(!pullOut)
		{
			isBagOut = false;
		}
	}
	
	float GetCurrentBagOpenProgress()
	{
		// A single bag opens with the cover, so its progress is the box's progress.
		if(isSingleBag)
		{
			return m_Animator.GetFloat( paramBoxProgress );
		}
		
		if(currentBag == null)
		{
			return 0;
		}
		
		string paramName = paramBagProgress + currentBag.name;
		return m_Animator.GetFloat( paramName );
	}
	
	void SetCurrentBagOpenProgress(float progress)
	{
		if(currentBag == null)
		{
			return;
		}
		
		string paramName = paramBagProgress + currentBag.name;
		m_Animator.SetFloat( paramName, progress );
	}
	
	public Coroutine AnimateBox(bool slideOut)
	{
		return StartCoroutine(_AnimateBox( slideOut ));
	}

	public IEnumerator _AnimateBox(bool slideOut)
	{
		if(renderer == null)
		{
			yield break;
		}
		
		m_AnimateInProgress = true;
		isAnimSlideOut = slideOut;
		Transform t = renderer.transform;
		// Projects the bounds centre to the screen and sets x to 0, giving a point on the left
		// edge at the same depth. The slide distance is the centre-to-edge length plus 0.9 times
		// the bounds diagonal, applied along world forward.
		Vector3 pivot = GameCamera.Instance.BoxCamera.WorldToScreenPoint( bounds.center );
		pivot.x = 0;
		Vector3 leftSide = GameCamera.Instance.BoxCamera.ScreenToWorldPoint( pivot );
		float size = bounds.size.magnitude;
		float distance = (bounds.center - leftSide).magnitude + (size * 0.9f);
		Vector3 amount = Vector3.forward * distance;
		
		Vector3 startPos;
		Vector3 targetPos;
		if(slideOut)
		{
			startPos = m_OriginalPosition;
			t.position = startPos;
			targetPos = startPos - amount;
		}
		else
		{
			startPos = m_OriginalPosition - amount;
			t.position = startPos;
			targetPos = m_OriginalPosition;
		}
		
		Vector3 velocity = Vector3.zero;
		Vector3 pos = startPos;
		// SmoothDamp with a smoothing time of 0.25 seconds stops within 0.2 units when sliding out
		// and within 0.05 when sliding in.
		float dist_limit = slideOut ? 0.2f : 0.05f;
		while(Vector3.Distance(pos, targetPos) > dist_limit)
		{
			pos = Vector3.SmoothDamp(t.position, targetPos, ref velocity, 0.25f);
			t.position = pos;
			yield return new WaitForEndOfFrame();
		}

		// After sliding out, the cover and current bag are closed at speed 100, and the code waits
		// until the bag's progress reaches 0 before restoring normal speed.
		if(slideOut)
		{
			m_Animator.speed = 100;
			m_Animator.SetBool( paramOpenBox, false );	
			if(m_CurrentBagIndex != invalidIndex)
			{
				string paramName = paramOpenBag + bags[m_CurrentBagIndex].name;
				m_Animator.SetBool( paramName, false );
				while(GetCurrentBagOpenProgress() > 0.0f)
				{
					yield return new WaitForEndOfFrame();
				}
			}

			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();

			m_Animator.speed = 1;
		}

		// The renderer returns to its original position in both directions once the slide is
		// finished.
		t.position = m_OriginalPosition;
		
		m_AnimateInProgress = false;
		if(isSingleBag)
		{
			ShowContent( !slideOut );
		}
		
		yield return null;
	}

	public void ShowContent(bool show)
	{
		// Content is placed at the box before being shown so it does not appear at a stale
		// position.
		contentRoot.transform.position = transform.position;
		contentRoot.gameObject.SetActive( show );
	}

	void UpdateContent()
	{
		if(contentRoot == null)
		{
			return;
		}

		// While the box slides, the content follows m_AnimationRoot; otherwise it stays at the
		// box's own position.
		if(isAnimating)
		{
			contentRoot.transform.position = m_AnimationRoot.position;
		}
		else
		{
			contentRoot.transform.position = transform.position;
		}
	}
}
