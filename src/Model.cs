/*
 * Drives one assemblable model: it collects the model's parts, tap parts, light map sets and
 * shared materials once in Awake, then runs an assembly session in which every part starts in its
 * own group and groups are merged into a single work group until nothing is left. StartAssembly
 * must run before the group methods, because it builds PartGroups and the work group, and
 * StopAssembly or CleanUp tears them down again. Progress, LOD switching, hint timing and music
 * volume all react to work group and animation changes. The whole state, including paints and
 * stickers, is written to and restored from JSON keyed by the package name.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using LitJson;

public class Model : ProductBase {
	/// <summary>
	/// Used three ways: as the main group's name, as the layer that group is put on, and as the
	/// name prefix that marks work group entries in a save.
	/// </summary>
	public static readonly string nameWorkGroup = "WorkGroup";

	// ---------------- name
	const float			HINT_WORD_DURATION		= 0.3f;
	/// <summary>
	/// A hint stays up for HINT_INIT_DURATION plus HINT_WORD_DURATION per word, so a ten-word hint
	/// hides after 3.0 + 10 * 0.3 = 6 seconds.
	/// </summary>
	const float			HINT_INIT_DURATION		= 3.0f;

	// ---------------- name
	const string		suffixDragShader		= " Drag";

	// ------------------------------------------------
	// ---------------- storage & lua communication fields
	// ------------------------------------------------
	public	GameObject	RootObject;								// required for 3d parts
	public	GameObject	SecondaryMesh;							// optional for LOD1
	//
	public	string		BoxName;
	/// <summary>
	/// Name of a child under this transform that boxContentRoot looks up lazily. It is hidden when
	/// the model has no box and shown when assembly starts with one.
	/// </summary>
	public	string		BoxContentRootName;
	[HideInInspector]
	public	Box			Box;
	//
	public	Transform	CameraDefault;
	//
	public	float		CameraMinDistance		= 0.2f;
	//
	public	Material	GhostMaterial;							// optional
	//
	public	string		BackgroundTextureName;
	[HideInInspector]
	public	string		CurrentBackgroundTextureName;
	public	float		BackgroundSkydomeScale	= 1.0f;
	//
	public	int			PlaylistIndex;
	//
	public	E_AxisOfSymmetry					AxisOfSymmetry			= E_AxisOfSymmetry.AxisX;
	/// <summary>
	/// Adds a tap clip to the part sound set. The four clip properties below read and write
	/// straight through to DefaultSoundSetup.
	/// </summary>
	[Serializable]
	public class SoundInfo : Part.SoundInfo {
		public	AudioClip	Tap		= null;
	}
	public	SoundInfo							DefaultSoundSetup		= new SoundInfo();
	public	AudioClip							SnapSound				{ get { return DefaultSoundSetup.Snap; } private set { DefaultSoundSetup.Snap = value; } }
	public	AudioClip							UnSnapSound				{ get { return DefaultSoundSetup.UnSnap; } private set { DefaultSoundSetup.UnSnap = value; } }
	public	AudioClip							RotateSound				{ get { return DefaultSoundSetup.Rotate; } private set { DefaultSoundSetup.Rotate = value; } }
	public	AudioClip							TapSound				{ get { return DefaultSoundSetup.Tap; } private set { DefaultSoundSetup.Tap = value; } }
	//
	public	List< StickerRecord >				Stickers				= new List< StickerRecord >();
	//
	// ------------------------------------------------
	public override ProductInfo	ProductInfo	{ get { return AssetBundleInfo; } }
	/// <summary>
	/// Can be swapped in Awake for the loaded product index entry that has the same package name.
	/// </summary>
	public	ModelInfo			AssetBundleInfo;
	// other fields are linked & adjusted inside Assets
	// ------------------------------------------------

	private	Group				m_MainWorkGroup;

	/// <summary>
	/// One entry per non-empty material group found on a MultiMaterials component. Built in Awake,
	/// before any material is instanced.
	/// </summary>
	private List< MultiMaterialsGroup >	ModelMultiMaterials;
	private Bounds										BoundingBox;
	public bool hasBox			{ get { return Box != null; } }		// a model is allowed to not have a box at all (e.g. mimic 16)
	private	AnimEventListener	m_AnimEventListener;
	private	bool				m_AnimatorDefaultStateInitialized	= false;
	public	List< Part >		AllParts							{ get; private set; }		// only cannonical parts listed
	public List< MultiPart >	MultiParts							{ get; private set; }
	public	List< Group >		PartGroups							{ get; private set; }
	private List< LightMapSet >	LightMapSets;
	public	List< TapPart >		TapParts							{ get; private set; }
	public	List< AnimParamSetup >
								AnimParams							{ get; private set; }
	public	bool				celebrationOpen						{ get; set; }
	public	bool				celebrationShouldBeOpened			{ get; set; }
	/// <summary>
	/// True only when GetProgress reaches 100, compared with Mathf.Approximately so that float
	/// rounding in the percentage still counts as done.
	/// </summary>
	public	bool				completed							{ get { return Mathf.Approximately( GetProgress(), 100.0f	); } }
	public	Group				WorkGroup							{ get { return m_MainWorkGroup; } }
	public	AssemblyManualContent
								ManualContent						{ get; private set; }

	/// <summary>
	/// Sum of TapPoints over all active tap parts, fixed in Awake; TapPointsCount is the running
	/// count and is zeroed by ResetParts.
	/// </summary>
	private	int					TapPointsTotalCount;
	private	int					TapPointsCount;

	/// <summary>
	/// Tracks whether a hint is on screen, so that hide requests only raise ShowHint(false) once.
	/// </summary>
	private	bool				IsShownHint;

	// ------------------------------------------------
	public List< Part >			ShadowReqParts						{ get; private set; }
	public GameObject			ShadowPlane							{ get; private set; }
	public LODGroup				LodManager							{ get; private set; }
	/// <summary>
	/// Set by CalculateBounds from the part groups when default groups are created.
	/// </summary>
	public	Bounds				bounds								{ get { return BoundingBox; } private set { BoundingBox = value; } }
	private GameObject			m_BoxContentRoot;
	public	bool				hasSkybox							{ get; private set; }
	public	CrossSectionManager	CrossSectionMgr						{ get; private set; }
	public	Animator			Animator							{ get; private set; }
	public	bool				WasBuiltEver						{ get; set; }
	public	int					BuildNum							{ get; set; }
	public	float				BuildStartedTime					{ get; set; }
	/// <summary>
	/// Returns -1 while no build start is recorded, because Awake sets BuildStartedTime to -1.
	/// Otherwise it gives whole seconds rounded up: with 125.2 since first run and a start of
	/// 100.0, it returns 26.
	/// </summary>
	public	int					TimeSinceBuildStarted				{
		get {
			if( 0.0f >= BuildStartedTime ) {
				return -1;
			}

			return Mathf.CeilToInt( PersistentInfo.Instance.timeSinceFirstRun - BuildStartedTime );
		}
	}
	/// <summary>
	/// Save key: the package name when it is set, otherwise the GameObject name.
	/// </summary>
	private	string				saveName							{ get { return !string.IsNullOrEmpty( AssetBundleInfo.PackageName ) ? AssetBundleInfo.PackageName : name; } }
	// ------------------------------------------------

	#region MonoBehaviour methods

	private void Awake()
	{
		CurrentBackgroundTextureName	=  BackgroundTextureName;
		CrossSectionMgr					= GetComponentInChildren< CrossSectionManager >();

		// update AssetBundleInfo, if possible
		if( null != SingletonMonoBehaviourPersistent< ProductIndexLoader >.Instance && SingletonMonoBehaviourPersistent< ProductIndexLoader >.Instance.isFullyLoaded ) {
			// The index entry replaces the serialized info only if it is a ModelInfo. Its BoxArt
			// is overwritten with the texture already assigned here.
			ProductInfo	alternativeInfo			= SingletonMonoBehaviourPersistent< ProductIndexLoader >.Instance.productInfo.Find( item => String.Equals( item.PackageName, AssetBundleInfo.PackageName ) );
			ModelInfo	alternativeModelInfo	= ( alternativeInfo == null || !( alternativeInfo is ModelInfo ) ) ? null : alternativeInfo as ModelInfo;
			Texture2D	temp					= AssetBundleInfo.BoxArt;
			if( null != alternativeModelInfo ) {
				AssetBundleInfo					= alternativeModelInfo;
				AssetBundleInfo.BoxArt			= temp; // keep BoxArt
			}
		}

		// Multi-material groups must exist before InitSecondaryMesh, which instances its materials
		// through InstantiateMaterialOrMultiMaterial.
		InitMultiMaterils();
		InitSecondaryMesh();
		GetAllParts();
		GetMultiParts();
		InitShaders();
		InitLightMapSets();
		InitTapParts();
		InitManual();
		InitShadowRequiredParts();
		InitSkybox();
		InitAnimParams();

		// Only links the Box without preparing its content. With no box, this hides the box
		// content root.
		InitBox( false );

		// Build tracking starts empty and can later be filled from a save by Load_Json.
		WasBuiltEver		= false;
		BuildNum			= 0;
		BuildStartedTime	= -1.0f;

		// The model subscribes its own handlers: music volume follows animations, and placed tap
		// points are counted.
		AnimParamChanged	+= OnAnimParamChanged;
		TapPointPlaced		+= OnTapPointPlaced;
	}

	public	void StartAssembly()
	{
		// Parts and stickers go back to their start state before groups are rebuilt. InitBox(true)
		// has to precede CreateDefaultGroups, which asks the box to create its work groups.
		ResetParts();
		ResetStickers();
		InitBox( true );
		CreateDefaultGroups();
		InitAnimator();
		// The playlist is switched only when it differs, so a running playlist is not restarted.
		if( Game.Instance.Jukebox.currentPlaylist != PlaylistIndex ) {
			Game.Instance.Jukebox.SetActivePlaylist( PlaylistIndex );
		}

		if( Game.Instance.AssemblyManual ) {
			Game.Instance.AssemblyManual.LeftPageIndex = 0;
		}
	}

	public	void StopAssembly()
	{
		// CleanUp(true) also destroys the main and box work groups, so the next StartAssembly
		// creates new ones.
		DeinitBox();
		CleanUp( true );
	}

	private void Update()
	{
		if( WorkGroup == null ) {
			return;
		}

		// handle bound changes
		if( !WorkGroup.empty && IsPlayingAnimation() ) {
			WorkGroup.AnimateBounds();
		}
	}

	#endregion

	#region Delegates

	/// <summary>
	/// Raised after parts join the work group and after it is cleaned or reloaded; addedGroup is
	/// null for Clean and Load.
	/// </summary>
	public delegate	void	WorkGroupChangedDelegate	( Group workGroup, Group addedGroup, E_ChangeWG_Reason reason );
	public			WorkGroupChangedDelegate	WorkGroupChanged		;

	public delegate	void	WorkGroupReturnDelegate		( Group newGroup );
	public			WorkGroupReturnDelegate		WorkGroupReturn			;

	public delegate	void	TapPointPlacedDelegate		( TapPart tapPart, TapPart.TapPoint tapPoint );
	public			TapPointPlacedDelegate		TapPointPlaced			;

	public delegate	void	AnimParamChangedDelegate	( AnimParam param, bool requiredStateChanged );
	public			AnimParamChangedDelegate	AnimParamChanged		;							// used by jukebox control

	public delegate	void	PartTappedDelegate			( Part part, SubPart subPart, int materialIndex );
	public			PartTappedDelegate			PartTapped				;

	public delegate	void	AnimPlayDelegate			( Part part, bool on );
	public			AnimPlayDelegate			AnimPlay				;

	public delegate void	CrossSectionChangedDelegate	( CrossSection active );
	public			CrossSectionChangedDelegate	CrossSectionChanged		;

	/// <summary>
	/// Because paint is passed by ref, a handler can replace the paint that the caller goes on to
	/// use.
	/// </summary>
	public delegate	void	PaintPartDelegate			( Part part, SubPart subPart, int materialIndex, Material paintedMaterial, MaterialGroup materialGroup, ref Paint paint );
	public			PaintPartDelegate			PaintPart				;

	public	delegate void	ApplyStickerDelegate		( StickerRecord sticker );
	public	ApplyStickerDelegate				ModifySticker			;
	public	ApplyStickerDelegate				ApplySticker			;
	public	ApplyStickerDelegate				DeleteSticker			;

	public	delegate	void	ShowHintDelegate			( bool show, int textId );
	public	ShowHintDelegate					ShowHint				;

	#endregion

	#region Parts stuff

	public	float GetProgress()
	{
		// Before StartAssembly or after CleanUp, PartGroups is null and progress reads 0.
		if( WorkGroup == null || AllParts == null || AllParts.Count == 0 || PartGroups == null ) {
			return 0.0f;
		}

		// Every part and every bag counts as one unit; unfinished units are the remaining groups
		// plus pending bags. With 10 parts and no box, 3 parts in the work group leave 7 groups +
		// 1 = 8, and the result is (10 - 8) * 10 + 10 = 30. All 10 placed gives (10 - 1) * 10 + 10
		// = 100.
		float	groupCount		= WorkGroup.empty ? PartGroups.Count : PartGroups.Count + 1;
		float	bagCount		= hasBox ? Box.bags.Count : 0;
		float	pendingBags		= 0.0f;
		// The bonus makes up for the work group counting as a remaining group. It is 0 at the very
		// start, when each part is its own group and the work group is empty.
		float	workGroupBonus	= ( !WorkGroup.empty || groupCount != AllParts.Count ) ? 100.0f / ( AllParts.Count + bagCount ) : 0.0f;

		if( hasBox ) {
			for( int iBag = 0; iBag < Box.bags.Count; ++iBag ) {
				// A bag is still pending while it is unassembled or while its work group store
				// still holds parts.
				if( !Box.bags[ iBag ].assembled || !Box.bags[ iBag ].workGroupStore.empty ) {
					++pendingBags;
				}
			}
		}

		return ( AllParts.Count + bagCount - ( groupCount + pendingBags ) ) * ( 100.0f / ( AllParts.Count + bagCount ) ) + workGroupBonus;
	}

	private void GetAllParts()
	{
		// Includes inactive parts, so AllParts covers every part under RootObject.
		Part[] allParts		= RootObject.GetComponentsInChildren< Part >( true );	// includes inactive, like highlights
		AllParts			= new List< Part >();
		AllParts.Capacity	= allParts.Length;
		AllParts.AddRange( allParts );
	}

	private void GetMultiParts() {
		// Searches from the model's own GameObject rather than RootObject, including inactive
		// objects.
		MultiPart[] allMultiParts	= base.GetComponentsInChildren<MultiPart>(true);
		MultiParts					= new List< MultiPart >();
		MultiParts.Capacity			= allMultiParts.Length;
		MultiParts.AddRange( allMultiParts );
	}

	public void CreateDefaultGroups()
	{
		PartGroups			= new List< Group >();
		for( int iPart = 0; iPart < AllParts.Count; ++iPart ) {
			// One group per canonical part; the flag passed here marks it as an ordinary group,
			// while the work group is created with true.
			Group				group		= new Group( AllParts[ iPart ], ( "group: " + AllParts[ iPart ].name ), false );

			PartGroups.Add( group );
		}

		// Largest volume first; see CompareGroupSize.
		SortGroupsBySize();

		// Only creates the work group if none exists, so it survives between sessions unless
		// CleanUp(true) destroyed it.
		CreateDefaultWorkGroup();

		if( hasBox ) {
			Box.CreateWorkGroups();
		}

		// Uses the groups while every part is still separate, so bounds cover the whole model.
		CalculateBounds();
	}

	private void CreateDefaultWorkGroup()
	{
		if( m_MainWorkGroup != null ) {
			return;
		}

		// create DragGroup and align it
		m_MainWorkGroup						= new Group( nameWorkGroup, true );
		// Placed at the model root and put on the work group layer so it can be told apart from
		// the part groups.
		m_MainWorkGroup.position			= RootObject.transform.position;
		m_MainWorkGroup.gameObject.layer	= LayerMask.NameToLayer( nameWorkGroup );
	}

	private Group FindOrCreateGroup( string groupName )
	{
		// A new group made here is not added to PartGroups; the caller decides whether to add it.
		Group	resultGroup		= PartGroups.Find( g => g.name == groupName );
		if( resultGroup == null ) {
			resultGroup			= new Group( groupName, false );
		}

		return resultGroup;
	}

	// must be called each time the product starts
	private	void ResetParts()
	{
		if( CrossSectionMgr ) {
			CrossSectionMgr.ResetInjection();
		}
		for( int iPart = 0; iPart < AllParts.Count; ++iPart ) {
			AllParts[ iPart ].ResetPart();
		}
		for( int iTapPart = 0; iTapPart < TapParts.Count; ++iTapPart ) {
			TapParts[ iTapPart ].Reset();
		}
		// The running count restarts, but TapPointsTotalCount stays, since the tap parts
		// themselves do not change.
		TapPointsCount	= 0;
	}

	public	void ResetPaints()
	{
		for( int iPart = 0; iPart < AllParts.Count; ++iPart ) {
			AllParts[ iPart ].ResetPaint();
		}
		// Material instances made without a part, such as those for the secondary mesh, are reset
		// as well, because no part reset touches them.
		ResetLonelyMultiMaterials();
	}

	public	void ResetStickers()
	{
		Stickers.Clear();
		StickerShop.Clear();
	}

	public	void RefreshStickers()
	{
		StickerShop.RefreshStickers();
	}

	private void CalculateBounds()
	{
		// Starts as an empty box at the root position, so the root always lies inside the result.
		Bounds	initialBounds	= new Bounds( RootObject.transform.position, Vector3.zero );
		for( int iGroup = 0; iGroup < PartGroups.Count; ++iGroup ) {
			TelrotroUtils.ExtendBounds( ref initialBounds, PartGroups[ iGroup ].bounds );
		}

		bounds	= initialBounds;
	}

	private void OptimizeMaterials()
	{
		List< Material >	excludedMaterials	= CrossSectionMgr ? CrossSectionMgr.GetMaterialsToHide() : null;
		TelrotroUtils.OptimizeMaterials( RootObject, excludedMaterials );
	}

	/// <summary>
	/// Maps "&lt;shader name&gt; Drag" to the found shader, or to null when Shader.Find finds none.
	/// The null is cached too, so the lookup is not repeated.
	/// </summary>
	private Dictionary< string, Shader >	DragShaders		= new Dictionary< string, Shader >();
	private void InitShaders()
	{
		Renderer[]							drawRenderers	= RootObject.GetComponentsInChildren< Renderer >( true );
		for( int iRenderer = 0; iRenderer < drawRenderers.Length; ++iRenderer ) {
			// Walks shared materials of every renderer, inactive ones included, so each shader
			// used by the model gets one entry.
			for( int material = 0; material < drawRenderers[ iRenderer ].sharedMaterials.Length; ++material ) {
				string	dragShaderName	= drawRenderers[ iRenderer ].sharedMaterials[ material ].shader.name + suffixDragShader;
				if( DragShaders.ContainsKey( dragShaderName ) ) {
					continue;
				}

				Shader	dragShader		= Shader.Find( dragShaderName );
				DragShaders.Add( dragShaderName, dragShader );
			}
		}
	}

	/// <summary>
	/// Returns null when no drag variant exists and also when the shader was not used by the model
	/// at Awake time.
	/// </summary>
	public	Shader	GetDragShader( Shader shader )
	{
		string	dragShaderName	= shader.name + suffixDragShader;
		Shader	resultShader;

		DragShaders.TryGetValue( dragShaderName, out resultShader );

		return resultShader;
	}

	private void InitLightMapSets()
	{
		// Unlike GetAllParts, this finds only light map sets on active objects.
		LightMapSet[]		lightMapSets	= GetComponentsInChildren< LightMapSet >();
		LightMapSets						= new List< LightMapSet >();
		LightMapSets.Capacity				= lightMapSets.Length;
		LightMapSets.AddRange( lightMapSets );
	}

	public void ResetLightMaps( bool toDefault )
	{
		for( int iLightMapSet = 0; iLightMapSet < LightMapSets.Count; ++iLightMapSet )
		{
			if( toDefault ) {
				LightMapSets[ iLightMapSet ].SetDefaultLightMap();
			}
			else {
				// Each part group and then the work group is passed to every set, with false as
				// the second argument.
				for( int iPartGroup = 0; iPartGroup < PartGroups.Count; ++iPartGroup ) {
					LightMapSets[ iLightMapSet ].SetActiveLightMap( PartGroups[ iPartGroup ], false );
				}
				LightMapSets[ iLightMapSet ].SetActiveLightMap( WorkGroup, false );
			}
		}
	}

	#endregion

	#region TapPart stuff

	private void InitTapParts()
	{
		TapPointsTotalCount	= TapPointsCount = 0;
		// Only tap parts on active objects are collected.
		TapPart[] tapParts	= GetComponentsInChildren< TapPart >();
		TapParts			= new List< TapPart >();
		TapParts.Capacity	= tapParts.Length;
		for( int iTapPart = 0; iTapPart < tapParts.Length; ++iTapPart ) {
			TapParts.Add( tapParts[ iTapPart ] );
			TapPointsTotalCount	+= tapParts[ iTapPart ].TapPoints.Count;
		}
	}
	#endregion TapPart stuff

	#region AnimParam stuff

	private void InitAnimParams()
	{
		AnimParams			= new List< AnimParamSetup >();
	}

	private	List< int >		m_DefaultAnimations;
	// this is not serialized as it will break backward compatibility without a reason
	private	List< AnimParam >
							m_DefaultAdditionalAnimParams;
	private	void InitAnimator()
	{
		Animator			= RootObject.GetComponent< Animator >();
		m_AnimEventListener	= RootObject.GetComponent< AnimEventListener >();
		// Default states are captured once per model. The lists are not replaced on later calls,
		// so ResetToDefaultState always returns to the first recorded states.
		if( !m_AnimatorDefaultStateInitialized ) {
			m_DefaultAnimations					= new List< int >();
			m_DefaultAdditionalAnimParams		= new List< AnimParam >();
		}

		// Without an animator or controller the capture flag stays false, so a later call tries
		// the capture again.
		if( Animator == null || Animator.runtimeAnimatorController == null ) {
			return;
		}

		for( int iLayer = 0; iLayer < Animator.layerCount; ++iLayer ) {
			// Every layer is forced to full weight at each session start.
			Animator.SetLayerWeight( iLayer, 1.0f );

			if( !m_AnimatorDefaultStateInitialized ) {
				AnimatorStateInfo	animatorStateInfo	= Animator.GetCurrentAnimatorStateInfo( iLayer );
				m_DefaultAnimations.Add( animatorStateInfo.fullPathHash );
			}
		}

		if( !m_AnimatorDefaultStateInitialized ) {
			AdditionalAnimParamsDefaults		additionalParams	= RootObject.GetComponent< AdditionalAnimParamsDefaults >();
			if( additionalParams != null ) {
				m_DefaultAdditionalAnimParams	= additionalParams.AnimParams;
			}
			m_AnimatorDefaultStateInitialized	= true;
		}
	}

	public bool IsAnimationReady()
	{
		for( int iAnimParam = 0; iAnimParam < AnimParams.Count; ++iAnimParam ) {
			if( AnimParams[ iAnimParam ].isReadyToPlay ) {
				return true;
			}
		}
		return false;
	}

	public	void ResetToDefaultState()
	{
		if( Animator == null ) {
			return;
		}

		if( Player.Instance != null ) {
			Player.Instance.StopSound();
		}
		if( m_AnimEventListener != null ) {
			m_AnimEventListener.StopAllSounds();
		}

		if( CrossSectionMgr != null ) {
			CrossSectionMgr.ShowCrossSection( false );
		}

		for( int iLayer = 0; iLayer < Animator.layerCount; ++iLayer ) {
			// Assumes the layer count matches the one seen when the defaults were captured, since
			// the hashes are indexed by layer.
			Animator.Play( m_DefaultAnimations[ iLayer ], iLayer );
		}

		// Every animation parameter, and then the additional defaults, is switched off with false
		// as the last argument, after sounds and the cross section are stopped.
		foreach( AnimParamSetup animParam in AnimParams ) {
				animParam.AnimationParameter.SetOff( Animator, false );
		}

		foreach( AnimParam animParam in m_DefaultAdditionalAnimParams ) {
			animParam.SetOff( Animator, false );
		}

		Game.Instance.ModelPartSelector.PrepareRenderTextureForAreaScan( E_AreaScanStages.ModelAnimation );
	}

	public bool AreAnimationsReady( int count )
	{
		// At least two ready animations are always required: a count of 0 or 1 is raised to 2, and
		// a count of 3 needs 3.
		int minValue			= count;
		if( minValue < 2 ) {
			minValue			= 2;
		}

		int readyAnimationCount	= 0;
		for( int iAnimParam = 0; iAnimParam < AnimParams.Count; ++iAnimParam ) {
			if( AnimParams[ iAnimParam ].isReadyToPlay ) {
				++readyAnimationCount;
				continue;
			}
		}

		if( readyAnimationCount >= minValue ) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Compared with the state tag, not the state name, so only states tagged "Idle" count as idle.
	/// </summary>
	private static int	idleStateHash	= Animator.StringToHash( "Idle" );
	public	bool IsPlayingAnimation()
	{
		if( Animator == null || Animator.runtimeAnimatorController == null ) {
			return false;
		}

		for( int iLayer = 0; iLayer < Animator.layerCount; ++iLayer ) {
			// One non-idle layer is enough to report playing.
			if( Animator.GetCurrentAnimatorStateInfo( iLayer ).tagHash != idleStateHash ) {
				return true;
			}
		}

		return false;
	}

	private	void OnAnimParamChanged( AnimParam param, bool requiredStateChanged )
	{
		// change music volume
		if( !requiredStateChanged ) {
			if( param.IsOn( Animator ) ) {
				Game.Instance.Jukebox.SetVolume( Game.Instance.Jukebox.originalVolume / 2.0f, 0.2f );
			} else {
				Game.Instance.Jukebox.SetDefaultVolume( HINT_WORD_DURATION );
			}
		}
	}

	#endregion AnimParam stuff

	private	void OnTapPointPlaced( TapPart tapPart, TapPart.TapPoint tapPoint )
	{
		// Triggered through the TapPointPlaced delegate that Awake subscribes to.
		++TapPointsCount;
	}

	private void InitManual()
	{
		ManualContent	= GetComponent< AssemblyManualContent >();
	}

	#region Shadow Mode stuff

	private void InitShadowRequiredParts()
	{
		ShadowRequiredPartsContent shadowContent = base.gameObject.GetComponentInChildren<ShadowRequiredPartsContent>();
		// Without this component ShadowPlane and ShadowReqParts stay null.
		if (null != shadowContent)
		{
			ShadowPlane = shadowContent.gameObject;
			ShadowReqParts = new List<Part>();
			int SRPCount = shadowContent.Parts.Count;
			// Walks from the last entry back, so ShadowReqParts holds the parts in reverse order.
			while (SRPCount-- > 0)
			{
				ShadowReqParts.Add(shadowContent.Parts[SRPCount].m_Part);
			}
		}
	}

	#endregion Shadow Mode stuff

	#region  Secondary Mesh

	private void InitSecondaryMesh()
	{
		LodManager			= null;

		if( null != SecondaryMesh ) {
			SkinnedMeshRenderer skinRenderer = SecondaryMesh.GetComponent<SkinnedMeshRenderer>();
			if (null != skinRenderer)
			{
				Material[] sharedMaterials = skinRenderer.sharedMaterials;
				for (int iMaterial = 0; iMaterial < sharedMaterials.Length; ++iMaterial)
				{
					// Part, subpart and index are null, null and -1, so these instances become
					// part-less records. Slots that share an original share one instance, because
					// the lookup key is the same.
					sharedMaterials[iMaterial] = InstantiateMaterialOrMultiMaterial(sharedMaterials[iMaterial], null, null, -1);
				}
				skinRenderer.sharedMaterials = sharedMaterials;
			}

			// The LODGroup is taken from this GameObject only when a secondary mesh exists, and
			// starts at the full-detail level 0.
			LodManager		= gameObject.GetComponent< LODGroup >();
			if( null != LodManager ) {
				LodManager.ForceLOD( 0 );
			}
		}
	}

	#endregion Secondary Mesh

	#region Multi Materials

	public class MultiMaterialsGroup {
		/// <summary>
		/// Every instance created from any original in the group, used to find the group from a
		/// painted material.
		/// </summary>
		public List< Material >		m_InstancesInGroup;
		public List< MultiMaterial >m_MultiMaterials;
		public MultiMaterialsGroup() {
			m_InstancesInGroup = new List< Material >();
			m_MultiMaterials = new List< MultiMaterial >();
		}
	}

	public class MultiMaterial {
		public Material									m_Original;
		/// <summary>
		/// One record per (part, subpart, material index) that instanced this original.
		/// </summary>
		public List< MultiMaterialPaintRecord >			m_MMPaintRecords;
		public MultiMaterial() {
			if( m_MMPaintRecords == null ) {
				m_MMPaintRecords = new List< MultiMaterialPaintRecord >();
			}
		}
		public MultiMaterial( Material orig ) {
			m_Original = orig;
			if( m_MMPaintRecords == null ) {
				m_MMPaintRecords = new List< MultiMaterialPaintRecord >();
			}
		}
	}
	public class MultiMaterialPaintRecord {
		public Material			m_Instance;
		public Part				m_Part;
		public SubPart			m_SubPart;
		public int				m_MaterialIndex		= -1;
		public MultiMaterial	m_Owner;
		public MultiMaterialPaintRecord() {
		}
		public MultiMaterialPaintRecord( Material instance, Part part, SubPart subPart, int materialIndex, MultiMaterial owner ) {
			m_Instance = instance;
			m_Part = part;
			m_SubPart = subPart;
			m_MaterialIndex = materialIndex;
			m_Owner = owner;
		}
	}
	/// <summary>
	/// Walks groups and materials from the last back; empty material groups are skipped.
	/// </summary>
	private void InitMultiMaterils() {
		ModelMultiMaterials = new List<MultiMaterialsGroup>();
		MultiMaterials multiMats = gameObject.GetComponentInChildren<MultiMaterials>();
		if( null != multiMats ) {
			int multiGroupCount = multiMats.MaterialGroups.Count;
			while( multiGroupCount-- > 0 ) {
				if( 0 < multiMats.MaterialGroups[multiGroupCount].Materials.Count ) {
					MultiMaterialsGroup curMMGroup = new MultiMaterialsGroup();
					int curMaterialCount = multiMats.MaterialGroups[multiGroupCount].Materials.Count;
					while ( curMaterialCount-- > 0 ) {
						curMMGroup.m_MultiMaterials.Add( new MultiMaterial( multiMats.MaterialGroups[multiGroupCount].Materials[curMaterialCount].Material ) );
					}
					ModelMultiMaterials.Add( curMMGroup );
				}
			}
		}
	}

	public Material InstantiateMaterialOrMultiMaterial( Material materialToInstantiate, Part part, SubPart subPart, int materialIndex ) {
		Material result = null;
		int mmGroupToCheck;
		for( mmGroupToCheck = 0; mmGroupToCheck < ModelMultiMaterials.Count; mmGroupToCheck++ ) {
			// Only the first group holding this original is used, because of the break below.
			int index = ModelMultiMaterials[mmGroupToCheck].m_MultiMaterials.FindIndex( x => x.m_Original == materialToInstantiate );
			if( 0 <= index ) {
				MultiMaterialPaintRecord mmPaintRecord =
					ModelMultiMaterials[mmGroupToCheck].m_MultiMaterials[index].m_MMPaintRecords.Find(
						x =>
							( x.m_Part == part ) &&
							( x.m_SubPart == subPart ) &&
							( x.m_MaterialIndex == materialIndex )
						);
				
				// A record is reused when the same part, subpart and index ask again, so each slot
				// keeps one stable instance.
				if (mmPaintRecord == null)
				{
					result = TelrotroUtils.InstantiateMaterial( materialToInstantiate );
					ModelMultiMaterials[ mmGroupToCheck ].m_InstancesInGroup.Add( result );
					ModelMultiMaterials[ mmGroupToCheck ].m_MultiMaterials[ index ].m_MMPaintRecords.Add( new MultiMaterialPaintRecord( result, part, subPart, materialIndex, ModelMultiMaterials[ mmGroupToCheck ].m_MultiMaterials[ index ] ) );
				}
				else
				{
					result = mmPaintRecord.m_Instance;
				}
				break; // exit mmGroupToCheck for loop
			}
		}
		if( null == result )
		{
			// Materials outside every group get a fresh untracked instance on each call.
			result = TelrotroUtils.InstantiateMaterial(materialToInstantiate);
		}
		return result;
	}

	/// <summary>
	/// Appends, without clearing, every record of every original in the first group that owns
	/// materialToCheck. Returns false and adds nothing when the material is in no group.
	/// </summary>
	public bool FindMultiMaterialGroupToPaint( Material materialToCheck, ref List< MultiMaterialPaintRecord > group ) {
		bool result = false;
		int mmGroupToCheck;
		for ( mmGroupToCheck = 0; mmGroupToCheck < ModelMultiMaterials.Count; mmGroupToCheck++ ) {
			if ( null != ModelMultiMaterials[ mmGroupToCheck ].m_InstancesInGroup.Find( x => x == materialToCheck ) ) {
				int mat = ModelMultiMaterials[ mmGroupToCheck ].m_MultiMaterials.Count;
				while ( mat-- > 0 ) {
					int record = ModelMultiMaterials[ mmGroupToCheck ].m_MultiMaterials[ mat ].m_MMPaintRecords.Count;
					while( record-- > 0 ) {
						group.Add( ModelMultiMaterials[mmGroupToCheck].m_MultiMaterials[mat].m_MMPaintRecords[record] );
					}
				}
				result = true;
				break; // exit mmGroupToCheck for loop
			}
		}
		return result;
	}

	public void ResetLonelyMultiMaterials() {
		for( int mmGroup = 0; mmGroup < ModelMultiMaterials.Count; mmGroup++ ) {
			int mat = ModelMultiMaterials[ mmGroup ].m_MultiMaterials.Count;
			while ( mat-- > 0 ) {
				int record = ModelMultiMaterials[ mmGroup ].m_MultiMaterials[ mat ].m_MMPaintRecords.Count;
				while( record-- > 0 ) {
					// Only part-less records, such as the secondary mesh ones, are copied back
					// from their original.
					if( null == ModelMultiMaterials[mmGroup].m_MultiMaterials[mat].m_MMPaintRecords[record].m_Part ) {
						TelrotroUtils.CopyMaterialParams_TelrotroLit_LM_env_opt(
							ModelMultiMaterials[ mmGroup ].m_MultiMaterials[ mat ].m_Original,
							ModelMultiMaterials[ mmGroup ].m_MultiMaterials[ mat ].m_MMPaintRecords[ record ].m_Instance,
							false );
					}
				}
			}
		}
	}

	public void SyncLonelyMultiMaterials() {
		for( int mmGroup = 0; mmGroup < ModelMultiMaterials.Count; mmGroup++ ) {
			int mat = ModelMultiMaterials[ mmGroup ].m_MultiMaterials.Count;
			while ( mat-- > 0 ) {
				int record = ModelMultiMaterials[ mmGroup ].m_MultiMaterials[ mat ].m_MMPaintRecords.Count;
				while( record-- > 0 ) {
					if( null == ModelMultiMaterials[mmGroup].m_MultiMaterials[mat].m_MMPaintRecords[record].m_Part ) {
						// Part-less instances copy from the most recently created instance in
						// their group; Load_Json calls this after restoring paints. A part-less
						// record always added an instance, so the list is not empty here.
						TelrotroUtils.CopyMaterialParams_TelrotroLit_LM_env_opt(
							ModelMultiMaterials[ mmGroup ].m_InstancesInGroup[ ModelMultiMaterials[ mmGroup ].m_InstancesInGroup.Count - 1 ],
							ModelMultiMaterials[ mmGroup ].m_MultiMaterials[ mat ].m_MMPaintRecords[ record ].m_Instance,
							false );
					}
				}
			}
		}
	}

	#endregion Multi Materials

	#region Box

	private void InitSkybox()
	{
		// Only direct children are checked, and the first one on the "Environment" layer marks a
		// skybox.
		int	layerIndex		= LayerMask.NameToLayer( "Environment" );
		for( int iChild = 0; iChild < transform.childCount; ++iChild ) {
			if( transform.GetChild( iChild ).gameObject.layer == layerIndex ) {
				hasSkybox	= true;
				return;
			}
		}

		hasSkybox			= false;
	}

	public	GameObject	boxContentRoot
	{
		get {
			// The lookup repeats on each access until the child is found, then the result is
			// cached.
			if( m_BoxContentRoot == null && !string.IsNullOrEmpty( BoxContentRootName ) ) {
				Transform t = transform.FindChildByName(BoxContentRootName);
				if( null != t ) {
					m_BoxContentRoot = t.gameObject;
				}
			}

			return m_BoxContentRoot;
		}
	}

	private void InitBox( bool includingContent )
	{
		// Box is looked up again only when a manager and a box name exist; otherwise the current
		// value is kept.
		if( BoxManager.Instance != null && !String.IsNullOrEmpty( BoxName ) ) {
			Box				= BoxManager.Instance.FindBox( BoxName );
		}

		if( Box == null ) {
			if( boxContentRoot != null ) {
				boxContentRoot.SetActive( false );
			}
			return;
		}

		// Links the box back to this model before any box work happens.
		Box.model			= this;

		if( includingContent ) {
			if( boxContentRoot != null && !boxContentRoot.gameObject.activeSelf ) {
				boxContentRoot.SetActive( true );
			}
			// Content root and box are activated, the box is initialised at this transform, and
			// its content starts hidden.
			Box.SetActive( true );
			Box.Init( transform );
			Box.ShowContent( false );
		}
	}

	private void DeinitBox()
	{
		if( !hasBox ) {
			return;
		}
		Box.Deinit();
	}

	public	void TakeOutInitialPart( Bag bag )
	{
		// leave method if now tutorial is played
		if( null != SingletonMonoBehaviourPersistent<Tutorial>.Instance &&
			false == SingletonMonoBehaviourPersistent<Tutorial>.Instance.finished ) {
			return;
		}
		
		if( null != Game.Instance.AssemblyManual && Game.Instance.AssemblyManual.book.ExpertMode ) {
			return;
		}

		// Only an untouched bag moves its initial part into the work group, and only if that part
		// is still a separate group.
		if( null != bag && null != bag.initialPart && bag.virgin ) {
			Group	initialGroup	= PartGroups.Find( g => g.basePart == bag.initialPart );
			if( initialGroup != null ) {
				initialGroup.Show( E_ShowStyle.Normal, true );
				AddToWorkGroup( initialGroup, E_ChangeWG_Reason.InitPart );
			}
		}

		// A completed model switches to the secondary mesh level.
		if( null != LodManager && completed ) {
			LodManager.ForceLOD( 1 );
		}
	}

	#endregion Box

	public	void ShowHierarchy( bool show )
	{
		// Searches afresh, including inactive parts, and skips parts without a renderer.
		Part[] parts = RootObject.GetComponentsInChildren< Part >( true );
		
		foreach( Part part in parts ) {
			if( null != part.renderer ) {
				part.Show( ( show ? E_ShowStyle.Normal : E_ShowStyle.Hide ), true, false );
			}
		}
	}

	#region Groups methods

	public	void	AddToWorkGroup( Group source, E_ChangeWG_Reason reason )
	{
		// Parts take the work group layer before merging, and the work group object moves to the
		// new bounds centre.
		source.SetLayer( WorkGroup.gameObject.layer );

		WorkGroup.AddGroup( source );
		WorkGroup.gameObject.transform.position					= WorkGroup.bounds.center;

		// A hint appears only outside loading when the manual does not include hints, the source
		// is a single part and that part has a hint text. An older hint is hidden first.
		if( !Game.LoadInProgress && null != Game.Instance && null != Game.Instance.AssemblyManual &&
			!Game.Instance.AssemblyManual.book.HintsIcluded && source.single && source.basePart.Hint.TextID != 0 ) {
			if( IsShownHint ) {
				if( ShowHint != null ) {
					ShowHint( false, 0 );
				}
				IsShownHint = false;
			}

			if( ShowHint != null ) {
				ShowHint( true, source.basePart.Hint.TextID );
				IsShownHint		= true;
				StartHideHint( source.basePart.Hint.TextID );
			}
		}

		// An ordinary source leaves PartGroups before the event is raised; a work group source
		// keeps its object but is emptied.
		if( !source.isWorkGroup ) {
			PartGroups.Remove( source );
		}
		else {
			source.RemoveAllParts();
		}
		Game.Instance.ModelPartSelector.PrepareRenderTextureForAreaScan( E_AreaScanStages.ModelAssembly );

		if( hasBox ) {
			// Loading and the other reasons leave the current bag's shown parts as they are.
			if( reason == E_ChangeWG_Reason.InitPart || reason == E_ChangeWG_Reason.Drag || reason == E_ChangeWG_Reason.AssembleAll || reason == E_ChangeWG_Reason.AssemblePage ) {
				Box.currentBag.UpdateShownParts();
			}
		}

		if( WorkGroupChanged != null ) {
			WorkGroupChanged( WorkGroup, source, reason );
		}

		if( !source.isWorkGroup ) {
			source.Destroy( false );// destroy here to have parents already removed
		}

		// Switching to the secondary mesh happens only when a drag or an assemble step completes
		// the model.
		if( null != LodManager && completed ) {
			switch( reason ) {
				case E_ChangeWG_Reason.Drag:
				case E_ChangeWG_Reason.AssemblePage:
				case E_ChangeWG_Reason.AssembleAll:
					LodManager.ForceLOD( 1 );
					break;
			}
		}
	}

	public	void	CleanWorkGroup()
	{
		if( null != Game.Instance && null != Game.Instance.AssemblyManual &&
			!Game.Instance.AssemblyManual.book.HintsIcluded && IsShownHint ) {
			// The pending timed hide is cancelled so that it cannot fire after the work group is
			// emptied.
			CancelInvoke( "_HideHint" );
			if( ShowHint != null ) {
				ShowHint( false, 0 );
			}
			IsShownHint		= false;
		}

		// Parts get their original layer back, are hidden and removed, then listeners see a Clean
		// change and the model returns to LOD 0.
		WorkGroup.SetOriginalLayer();
		WorkGroup.Show( E_ShowStyle.Hide, true );
		WorkGroup.RemoveAllParts();
								
		if( WorkGroupChanged != null ) {
			WorkGroupChanged( WorkGroup, null, E_ChangeWG_Reason.Clean );
		}

		if( null != LodManager ) {
			LodManager.ForceLOD( 0 );
		}
	}

	public	void	CleanUp( bool destroyWorkGroup )
	{
		// PartGroups becomes null, so GetProgress returns 0 until default groups or a load rebuild
		// it.
		if( PartGroups != null ) {
			for( int iGroup = 0; iGroup < PartGroups.Count; ++iGroup ) {
				PartGroups[ iGroup ].Destroy( false );
			}
			PartGroups.Clear();
			PartGroups	= null;
		}
		if( WorkGroup != null ) {
			CleanWorkGroup();

			// With false, the main work group object is kept for reuse, as Load_Json does.
			if( destroyWorkGroup ) {
				if( hasBox ) {
					Box.DestroyWorkGroups();
				}
				m_MainWorkGroup.Destroy( false );
				m_MainWorkGroup		= null;
			}
		}
	}

	public bool IsMultiGroup( Group group )
	{
		// An empty group counts as a multi group, because no part proves otherwise.
		bool	multiGroup		= true;
		for( int iPart = 0; iPart < group.parts.Count; ++iPart ) {
			if( !group.parts[ iPart ].isMultiPart ) {
				multiGroup		= false;
				break;
			}
		}
		
		return multiGroup;
	}

	public	void	PutWorkGroupBackToInventory()
	{
		if( WorkGroup.empty ) {
			return;
		}

		bool	multiGroup	= IsMultiGroup( WorkGroup );

		// For a work group of four multi parts based on "Wheel", the name becomes "group (wm):
		// Wheel + 3".
		string		groupName			= "group (w" + ( multiGroup ? "m" : string.Empty ) + "): " + WorkGroup.basePart.name + " + " + ( WorkGroup.parts.Count - 1 ).ToString();
		Group		tempGroup			= new Group( groupName, false );
		tempGroup.position				= WorkGroup.basePart.transform.position;
		tempGroup.AddGroup( WorkGroup );

		// The returned group joins the inventory and the list is re-sorted by volume before
		// listeners are told.
		PartGroups.Add( tempGroup );
										
		SortGroupsBySize();
		Game.Instance.ModelPartSelector.PrepareRenderTextureForAreaScan( E_AreaScanStages.ModelAssembly );
								
		if( WorkGroupReturn != null ) {
			WorkGroupReturn( tempGroup );
		}

		if( null != Game.Instance && null != Game.Instance.AssemblyManual &&
			!Game.Instance.AssemblyManual.book.HintsIcluded && IsShownHint ) {
			CancelInvoke( "_HideHint" );
			if( ShowHint != null ) {
				ShowHint( false, 0 );
			}
			IsShownHint		= false;
		}

		CleanWorkGroup();
	}

	public	void	AssembleAll( bool currentPageOnly )
	{
		if( hasBox ) {
			// AddToWorkGroup removes the group from PartGroups, so the index advances only when a
			// group is skipped. Groups outside the current bag, or ones that cannot be placed when
			// only the current page is wanted, are skipped.
			for( int iGroup = 0; iGroup < PartGroups.Count; ) {
				if( PartGroups[ iGroup ].basePart.Bag != Box.currentBag ||
					( currentPageOnly && !PartGroups[ iGroup ].CanBePlaced( false ) ) ) {
					++iGroup;
					continue;
				}

				PartGroups[ iGroup ].Show( E_ShowStyle.Normal, true );
				AddToWorkGroup( PartGroups[ iGroup ], ( currentPageOnly ? E_ChangeWG_Reason.AssemblePage : E_ChangeWG_Reason.AssembleAll ) );
			}

			// With a box, tap parts are filled only once their required parts are present.
			for( int iTapPart = 0; iTapPart < TapParts.Count; ++iTapPart ) {
				if( TapParts[ iTapPart ].CheckRequiredParts() ) {
					TapParts[ iTapPart ].PlaceAll();
				}
			}
		}
		else {
			// Without a box, every group is drained from the front and every tap part is filled.
			while( PartGroups.Count > 0 ) {
				PartGroups[ 0 ].Show( E_ShowStyle.Normal, true );
				AddToWorkGroup( PartGroups[ 0 ], E_ChangeWG_Reason.AssembleAll );
			}

			for( int iTapPart = 0; iTapPart < TapParts.Count; ++iTapPart ) {
				TapParts[ iTapPart ].PlaceAll();
			}
		}
	}

	/// <summary>
	/// Sorts in descending volume; equal volumes return 0, so their order is not kept by List.Sort.
	/// </summary>
	private static int CompareGroupSize( Group group1, Group group2 )
	{
		float		group1Size	= group1.volume;
		float		group2Size	= group2.volume;

		if( group1Size < group2Size )
			return 1;
		else if( group1Size > group2Size )
			return -1;
		else
			return 0;
	}

	private	void		SortGroupsBySize()
	{
		PartGroups.Sort( CompareGroupSize );
	}

	#endregion Groups methods

	#region Save methods

	public	void	Save_Json( int slot = -1 )
	{
		Save_Model	saveModel	= new Save_Model( this );
		string		json		= JsonMapper.ToJson( saveModel );
		// The current BuildNum is stored with the JSON under the save name.
		GameSave.SaveModel( saveName, slot, json, BuildNum );
	}

	public	bool	Load_Json()
	{
		int		buildNum		= 0;
		string	json			= GameSave.LoadModel( saveName, ref buildNum );
		// BuildNum is taken from storage even when no save data is returned.
		BuildNum				= buildNum;
		if( string.IsNullOrEmpty( json ) ) {
			return false;
		}

		Save_Model	saveModel	= JsonMapper.ToObject< Save_Model >( json );
		// The save is checked before CleanUp, so a rejected save leaves the running assembly
		// untouched.
		if( !CheckSave_Json( saveModel ) ) {
			return false;
		}

		CleanUp( false );

		//	manual
		if( null != Game.Instance && null != Game.Instance.AssemblyManual && null != saveModel.m_ChaptersPages ) {
			AssemblyManualContent amc = Game.Instance.AssemblyManual.ManualContent;
			if( null != amc ) {
				// At most as many entries as the manual has chapters are read, but each entry
				// writes the chapter index it saved. The next assembly page is the one after the
				// finished page.
				for( int i = 0; i < Mathf.Min( saveModel.m_ChaptersPages.Count, amc.Chapters.Count ); i++ ) {
					ChaptersPages	pages	= saveModel.m_ChaptersPages[ i ];
					amc.Chapters[ pages.m_Chapter ].finishedPageIndex		= pages.m_FinishedPageIndex;
					amc.Chapters[ pages.m_Chapter ].nextAssemblyPageIndex	= pages.m_FinishedPageIndex + 1;
					amc.Chapters[ pages.m_Chapter ].leftPageIndex			= pages.m_PageIndex;
					amc.Chapters[ pages.m_Chapter ].reachedPageIndex		= pages.m_ReachedPageIndex;
				}
			}
			Game.Instance.AssemblyManual.book.ExpertMode	= saveModel.m_ManualExpertMode;
			Game.Instance.AssemblyManual.SetManualChapter( saveModel.m_ManualChapter, false );
		}

		//	background
		CurrentBackgroundTextureName	= saveModel.m_Background;

		//	build time
		WasBuiltEver					= saveModel.m_WasBuiltEver;
		BuildStartedTime				= saveModel.m_BuildStartedTime;

		//	parts
		PartGroups						= new List< Group >();
		for( int idx = 0; idx < saveModel.m_PartGroups.Count; idx++ ) {
			Save_Group	saveGroup		= saveModel.m_PartGroups[ idx ];
			string		partName		= saveGroup.m_PartName;
			string		groupName		= saveGroup.m_GroupName;
			// Work group entries get a " (tmp_wg)" suffix. FindOrCreateGroup searches only
			// PartGroups, so each such entry gets a new one-part group.
			bool		isWorkGroup		= groupName.StartsWith( nameWorkGroup );
			Group		group			= FindOrCreateGroup( isWorkGroup ? groupName + " (tmp_wg)" : groupName );
			Part		part			= AllParts.Find( p => p.name == partName );
			if( group == null || part == null ) {
				continue;
			}

			group.AddPart( part );
			if( !isWorkGroup ) {
				// Ordinary entries that share a saved group name gather into one group, which is
				// added to PartGroups once.
				ContainersUtils.AddUnique< Group >( PartGroups, group );
			}
			else if( hasBox ) {
				// The bag is found by its store name first, then by the saved bag name. Entries
				// whose group name is the bag store go into that store, and the rest join the main
				// work group.
				Bag		bag			= Box.bags.Find( b => b.workGroupStore.name == groupName );
				if( bag == null ) {
					string	bagName	= saveGroup.m_BagName;
					bag				= Box.bags.Find( b => b.name == bagName );
				}
				if( bag == null ) {
					continue;
				}

				if( groupName == bag.workGroupStore.name ) {
					bag.workGroupStore.AddGroup( group );
					group.Destroy( false );
				}
				else {
					AddToWorkGroup( group, E_ChangeWG_Reason.Load );
				}
			}
			else {
				AddToWorkGroup( group, E_ChangeWG_Reason.Load );
			}
		}

		for( int idx = 0; idx < saveModel.m_TapParts.Count; idx++ ) {
			string	tapPartName		= saveModel.m_TapParts[ idx ].m_TapPartName;
			TapPart	tapPart			= TapParts.Find( tp => tp.name == tapPartName );
			if( tapPart == null ) {
				continue;
			}

			tapPart.Load_Json( saveModel.m_TapParts[ idx ] );
		}

		for( int idx = 0; idx < saveModel.m_PartPaint.Count; idx++ ) {
			string	partName		= saveModel.m_PartPaint[ idx ].m_PartName;
			Part	part			= AllParts.Find( p => p.name == partName );
			if( part == null ) {
				continue;
			}

			for( int j = 0; j < saveModel.m_PartPaint[ idx ].m_PaintMaterials.Count; j++ ) {
				Save_PaintMaterial	paintMaterial	= saveModel.m_PartPaint[ idx ].m_PaintMaterials[ j ];
				// Unknown parts, paints and subparts are skipped. An empty subpart name paints the
				// part itself.
				Paint				paint			= PaintShop.Instance.paintManager.FindPaint( paintMaterial.m_PaintName );
				if( paint == null ) {
					continue;
				}

				string				subPartName		= paintMaterial.m_SubPartName;
				SubPart				subPart			= string.IsNullOrEmpty( subPartName ) ? null : part.SubParts.Find( sp => sp.gameObject.name == subPartName );
				part.PaintMaterial( subPart, paintMaterial.m_Index, paint );
			}
		}
		// Restored paints are then passed on to the part-less multi-material instances.
		SyncLonelyMultiMaterials();

		//	stickers
		saveModel.m_Stickers	= saveModel.m_Stickers ?? new List< Save_Sticker >();
		Stickers.Capacity		= saveModel.m_Stickers.Count;
		for( int idx = 0, count = saveModel.m_Stickers.Count; idx < count; idx++ ) {
			Save_Sticker	item		= saveModel.m_Stickers[ idx ];
			StickerRecord	sticker		= new StickerRecord();
			sticker.StickerName			= item.m_StickerName;
			// Sticker and paint objects are found again by the saved names.
			sticker.Sticker				= StickerShop.FindSticker( item.m_StickerName );
			sticker.PaintName			= item.m_PaintName;
			sticker.Paint				= PaintShop.Instance.paintManager.FindPaint( item.m_PaintName );
			sticker.Camera				= item.m_Camera;
			sticker.Projector			= item.m_Projector;
			sticker.PassThrough			= item.m_PassThrough;
			sticker.Twins				= item.m_Twins;
			sticker.Mirror				= item.m_Mirror;
			Stickers.Add( sticker );

			if( Game.Instance.Model.ApplySticker != null ) {
				Game.Instance.Model.ApplySticker( sticker );
			}
		}

		// After the rebuild, groups are re-sorted, the work group layer is reapplied and listeners
		// get one Load change.
		SortGroupsBySize();
		WorkGroup.SetLayer( WorkGroup.gameObject.layer );
		Game.Instance.ModelPartSelector.PrepareRenderTextureForAreaScan( E_AreaScanStages.ModelAssembly );

		if( WorkGroupChanged != null ) {
			WorkGroupChanged( WorkGroup, null, E_ChangeWG_Reason.Load );
		}

		return true;
	}

	private	bool	CheckSave_Json( Save_Model saveModel )
	{
		if( saveModel == null || saveModel.m_PartGroups == null || saveModel.m_TapParts == null || saveModel.m_PartPaint == null ) {
			return false;
		}

		// The save must list exactly one entry per canonical part, and every part name must exist.
		// With a box, every work group entry also needs a known bag.
		if( saveModel.m_PartGroups.Count != AllParts.Count ) {
			return false;
		}

		for( int idx = 0; idx < saveModel.m_PartGroups.Count; idx++ ) {
			string	partName		= saveModel.m_PartGroups[ idx ].m_PartName;
			string	groupName		= saveModel.m_PartGroups[ idx ].m_GroupName;
			bool	isWorkGroup		= groupName.StartsWith( nameWorkGroup );
			if( AllParts.Find( part => part.name == partName ) == null ) {
				return false;
			}

			if( isWorkGroup ) {
				string	bagName		= saveModel.m_PartGroups[ idx ].m_BagName;
				Bag		bag			= hasBox ? Box.bags.Find( b => b.name == bagName ) : null;
				if( hasBox && bag == null ) {
					return false;
				}
			}
		}

		return true;
	}

	private class Save_Model {
		public	string				m_ModelName;

		//	box
		public	string				m_CurrentBag;

		//	manual
		public	int					m_ManualChapter;
		public	bool				m_ManualExpertMode;
		public	List< ChaptersPages > m_ChaptersPages;

		//	background
		public	string				m_Background;

		//	parts
		public	List< Save_Group >	m_PartGroups;
		public	List< TapPart.Save_TapPart >
									m_TapParts;
		public	List< Save_Paint >	m_PartPaint;

		//	stickers
		public	List< Save_Sticker >m_Stickers;

		//	build time
		public	bool				m_WasBuiltEver;
		public	float				m_BuildStartedTime;

		/// <summary>
		/// JsonMapper.ToObject creates instances through this parameterless constructor; the same
		/// holds for the other save classes.
		/// </summary>
		public	Save_Model() {
		}

		public	Save_Model( Model model )
		{
			m_ModelName				= model.name;
			m_ChaptersPages			= new List< ChaptersPages >();
			m_PartGroups			= new List< Save_Group >();
			m_TapParts				= new List< TapPart.Save_TapPart >();
			m_PartPaint				= new List< Save_Paint >();
			m_Stickers				= new List< Save_Sticker >();
			
			CollectData( model );
		}

		private	void		CollectData( Model model )
		{
			//	box
			if( model.hasBox && null != model.Box.currentBag ) {
				m_CurrentBag		= model.Box.currentBag.name;
			}

			//	manual
			m_ManualChapter			= null == Game.Instance.AssemblyManual ? 0 : Game.Instance.AssemblyManual.manualChapter;
			m_ManualExpertMode		= null != Game.Instance.AssemblyManual && Game.Instance.AssemblyManual.book.ExpertMode;
			if( null != Game.Instance.AssemblyManual )
			for( int i = 0; i < Game.Instance.AssemblyManual.manualChaptersCount; i++ ) {
				AssemblyManualContent amc = Game.Instance.AssemblyManual.ManualContent;
				// The reached page is kept unless the finished page is ahead of it; finished 5
				// with reached 3 stores 6.
				int ready = ( amc.Chapters[ i ].finishedPageIndex <= amc.Chapters[ i ].reachedPageIndex ) ? amc.Chapters[ i ].reachedPageIndex : ( amc.Chapters[ i ].finishedPageIndex + 1 );
				m_ChaptersPages.Add( new ChaptersPages( i, amc.Chapters[ i ].leftPageIndex, amc.Chapters[ i ].finishedPageIndex, ready ) );
			}

			//	background
			m_Background				= GameCamera.Instance.Background.BackgroundTextureName;

			// build time
			m_WasBuiltEver				= model.WasBuiltEver;
			m_BuildStartedTime			= model.BuildStartedTime;

			//	parts
			for( int idx = 0; idx < model.AllParts.Count; idx++ ) {
				m_PartGroups.Add( new Save_Group( model, model.AllParts[ idx ] ) );
			}
			for( int idx = 0; idx < model.TapParts.Count; idx++ ) {
				m_TapParts.Add( model.TapParts[ idx ].GetSaveData_Json() );
			}
			// Only parts with remembered paints are written.
			for( int idx = 0; idx < model.AllParts.Count; idx++ ) {
				if( 0 == model.AllParts[ idx ].paintMemory.Count ) {
					continue;
				}

				m_PartPaint.Add( new Save_Paint( model.AllParts[ idx ] ) );
			}

			//	stickers
			for( int idx = 0, count = model.Stickers.Count; idx < count; idx++ ) {
				StickerRecord	item		= model.Stickers[ idx ];
				m_Stickers.Add( new Save_Sticker( item ) );
			}
		}
	}

	private class ChaptersPages
	{
		public	int	m_Chapter;
		public	int	m_PageIndex;
		public	int	m_FinishedPageIndex;
		public	int m_ReachedPageIndex;

		public ChaptersPages() {
		}

		public ChaptersPages( int chapter, int pageIndex, int finishedPageIndex, int reachedPageIndex ) {
			m_Chapter				= chapter;
			m_PageIndex				= pageIndex;
			m_FinishedPageIndex		= finishedPageIndex;
			m_ReachedPageIndex		= reachedPageIndex;
		}
	}

	private class Save_Group {
		public	string				m_PartName;
		public	string				m_GroupName;
		public	string				m_BagName;

		public	Save_Group() {
		}

		public	Save_Group( Model model, Part part )
		{
			string groupName = part.Group.name;
			// A part of the current bag that is already assembled is saved under the bag store
			// name, so loading routes it back into that store.
			if( null != part.Bag && part.Bag == model.Box.currentBag && model.Box.currentBag.assembled ) {
				groupName = part.Bag.workGroupStore.name;
			}
			m_PartName				= part.name;
			m_GroupName				= groupName;
			m_BagName				= null == part.Bag ? string.Empty : part.Bag.name;
		}
	}

	private class Save_Paint {
		public	string					m_PartName;
		public	List< Save_PaintMaterial >	m_PaintMaterials;

		public	Save_Paint() {
		}

		public	Save_Paint( Part part )
		{
			m_PartName				= part.name;
			m_PaintMaterials		= new List< Save_PaintMaterial >();
			for( int j = 0; j < part.paintMemory.Count; j++ ) {
				m_PaintMaterials.Add( new Save_PaintMaterial( part.paintMemory[ j ] ) );
			}
		}
	}

	private class Save_PaintMaterial {
		public	string		m_SubPartName;
		public	int			m_Index;
		public	string		m_PaintName;

		public	Save_PaintMaterial() {
		}

		public	Save_PaintMaterial( Part.PaintRecord paintRecord )
		{
			// A null subpart name stands for the part itself when loading.
			m_SubPartName	= ( paintRecord.subPart == null ) ? null : paintRecord.subPart.gameObject.name;
			m_Index			= paintRecord.index;
			m_PaintName		= paintRecord.paint.name;
		}
	}

	private class Save_Sticker {
		public	string						m_StickerName;
		public	string						m_PaintName;

		public	StickerRecord.CameraInfo	m_Camera;
		public	StickerRecord.ProjectorInfo	m_Projector;

		public	bool						m_PassThrough;
		public	bool						m_Twins;
		public	bool						m_Mirror;

		public	Save_Sticker() {
		}

		public	Save_Sticker( StickerRecord record )
		{
			m_StickerName			= record.StickerName;
			m_PaintName				= record.PaintName;
			m_Camera				= record.Camera;
			m_Projector				= record.Projector;
			m_PassThrough			= record.PassThrough;
			m_Twins					= record.Twins;
			m_Mirror				= record.Mirror;
		}
	}

	/// <summary>
	/// Value type: copies, not references, go into Stickers and the save.
	/// </summary>
	public	struct StickerRecord
	{
		public	struct CameraInfo {
			public	float			Distance;
			public	E_CameraAlign	Align;
			public CameraInfo( float distance, E_CameraAlign align ) {
				Distance			= distance;
				Align				= align;
			}
		}
		public	struct ProjectorInfo {
			public	Vector3			Position;
			public	Quaternion		Rotation;
			public	bool			IsTwin;
			public	float			Size;
			/// <summary>
			/// A projector built here is never a twin.
			/// </summary>
			public ProjectorInfo( Vector3 position, Quaternion rotation, float size ) {
				Position			= position;
				Rotation			= rotation;
				IsTwin				= false;
				Size				= size;
			}
		}

		public	string			StickerName;
		public	Sticker			Sticker;
		public	string			PaintName;
		public	Paint			Paint;
		public	ProjectorInfo	Projector;
		public	CameraInfo		Camera;
		public	bool			PassThrough;
		public	bool			Twins;
		public	bool			Mirror;
		/// <summary>
		/// Not written to saves; Save_Sticker does not copy it either.
		/// </summary>
		[NonSerialized]
		public	bool			Temporary;
	}

	#endregion Save methods

	#region Hint

	public	void	ShowHintByTextId( int textId )
	{
		// Any earlier hint and its timer are cleared first, so only one hide is ever pending.
		HideHint();

		if( ShowHint != null ) {
			ShowHint( true, textId );
			IsShownHint						= true;
			StartHideHint( textId );
		}
	}

	public	void	HideHint()
	{
		// The pending timer is cancelled before hiding now, so a later timer cannot hide a newer
		// hint.
		CancelInvoke( "_HideHint" );
		_HideHint();
	}

	private	void	StartHideHint( int textId )
	{
		// Words are counted by splitting the localized text on single spaces.
		int countWords			= TextDatabase.Localize[ textId ].Split( new Char[] { ' ' } ).Length;
		// Invoke names the method as a string, so renaming _HideHint also requires changing the
		// CancelInvoke calls.
		Invoke( "_HideHint", ( HINT_INIT_DURATION + countWords * HINT_WORD_DURATION ) );
	}

	private	void	_HideHint()
	{
		// Listeners are only told to hide when a hint is actually shown.
		if( IsShownHint ) {
			if( ShowHint != null ) {
				ShowHint( false, 0 );
			}
			IsShownHint		= false;
		}
	}

	#endregion
}
