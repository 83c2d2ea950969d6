using System.Collections;
using System.Collections.Generic;
using UnityEngine;


//##############################################
/// <summary>
/// Workshop ("dlc") scene controller: activates the chosen model, switches between the workshop
/// modes, and saves the model's progress.
/// </summary>
public
sealed
class
	Game
	:
	MonzoBase
{

	public enum E_Mode
	{
		Init,
		GameMode,
		Workbench,
		PaintShop,
		StickerShop,
		PhotoStudio,
		BoxView,
	}

	public delegate void ModelPreChangeDelegate( Model oldModel, Model newModel );
	public delegate void ModelPostChangeDelegate( Model newModel );
	public delegate void ModelShowBoxDelegate( Model newModel, bool reallyOpen );
	public delegate void ShowWorkbenchDelegate( bool show );
	public delegate void ShowPaintShopDelegate( bool show );
	public delegate void ShowStickerShopDelegate( bool show );
	public delegate void ShowPhotoStudioDelegate( bool show );
	public delegate void ShowGameModeDelegate( bool show );
	public delegate void PaintDelegate( Paint paint );
	public delegate void PreLoadSceneDelegate( string scene );

	/// <summary>
	/// Width of the saved model thumbnails; the height follows the screen's aspect.
	/// </summary>
	private const int				THUMB_WIDTH					= 200;

	private E_Mode					m_Mode						= E_Mode.Init;
	private Model					m_Model						= null;
	private GuiViewLoadingScreen	m_LoadingScreen				= null;

	public static Game Instance { get; private set; }

	/// <summary>
	/// True while a model is being activated, loaded or reloaded.
	/// </summary>
	public static bool LoadInProgress { get; private set; }

	/// <summary>
	/// True while the scene's loading screen is up.
	/// </summary>
	public static bool LoadingScreenActive { get; private set; }

	public E_Mode mode
	{
		get { return m_Mode; }
	}

	/// <summary>
	/// The active model, or null.
	/// </summary>
	public Model Model
	{
		get { return m_Model; }
	}

	public Manual				AssemblyManual { get; set; }
	public ModelPartSelector	ModelPartSelector { get; private set; }
	public CardboardManager		CardboardManager { get; private set; }
	public Jukebox				Jukebox { get; private set; }

	public ModelPreChangeDelegate	ModelPreChange;
	public ModelPostChangeDelegate	ModelPostChange;
	public ModelShowBoxDelegate		ModelShowBox;

	public ShowWorkbenchDelegate	ShowWorkbench;
	public ShowPaintShopDelegate	ShowPaintShop;
	public ShowStickerShopDelegate	ShowStickerShop;
	public ShowPhotoStudioDelegate	ShowPhotoStudio;
	public ShowGameModeDelegate		ShowGameMode;

	public PaintDelegate			PaintChanged;
	public PaintDelegate			PaintDragBegins;
	public PaintDelegate			PaintDragEnds;

	public PreLoadSceneDelegate		PreLoadScene;

	//##############################################
	/// <summary>
	/// Game is the first to wake in the scene: the manual, the shadows and the animation listener
	/// use Instance in their Awake.
	/// </summary>
	private void Awake()
	{
		base.Awake();

		if( Instance )
		{
			Destroy( gameObject );
			return;
		}

		Instance = this;

		m_Mode = E_Mode.Init;

		Jukebox				= GetComponent< Jukebox >();
		ModelPartSelector	= GetComponentInChildren< ModelPartSelector >();
		CardboardManager	= GetComponentInChildren< CardboardManager >();
	}

	private void Start()
	{
		SetStartupModel();
	}

	private void OnDestroy()
	{
		if( Instance == this )
		{
			// A scene left in the middle of a load leaves nothing loading behind.
			Instance = null;
			LoadInProgress = false;
			LoadingScreenActive = false;
		}
	}

	private void Update()
	{
		// Play time only accumulates while no model is being loaded, as in the hub.
		if( !LoadInProgress )
		{
			PersistentInfo.Instance.timeSinceFirstRun += Time.deltaTime;
		}
	}

	private void OnApplicationPause( bool pause )
	{
		if( pause )
		{
			SaveModel();
		}
	}

	private void OnApplicationQuit()
	{
		SaveModel();
		GameSave.TimeSinceFirstRun = PersistentInfo.Instance.timeSinceFirstRun;
	}

	//**********************************************
	/// <summary>
	/// Leaves the workshop: the model is saved and pending camera and player coroutines are
	/// stopped before PersistentInfo loads the scene.
	/// </summary>
	public void LoadScene( string scene )
	{
		if( PreLoadScene != null )
		{
			PreLoadScene( scene );
		}

		SaveModel();

		if( GameCamera.Instance )
		{
			GameCamera.Instance.StopAllCoroutines();
			GameCamera.Instance.CancelInvoke();
		}

		if( Player.Instance )
		{
			Player.Instance.StopAllCoroutines();
			Player.Instance.CancelInvoke();
		}

		PersistentInfo.LoadScene( scene, null );
	}

	//**********************************************
	public void OpenGameMode()
	{
		SetMode( E_Mode.GameMode );
	}

	public void OpenWorkbench()
	{
		SetMode( E_Mode.Workbench );
	}

	public void OpenPaintShop()
	{
		SetMode( E_Mode.PaintShop );
	}

	public void OpenStickerShop()
	{
		SetMode( E_Mode.StickerShop );
	}

	public void OpenPhotoStudio()
	{
		SetMode( E_Mode.PhotoStudio );
	}

	/// <summary>
	/// Shows the model's box, from which a bag is taken to assemble.
	/// </summary>
	public void OpenBoxView()
	{
		if( m_Model == null || !m_Model.hasBox )
		{
			return;
		}

		SetMode( E_Mode.BoxView );
		m_Model.Box.Activate();

		if( ModelShowBox != null )
		{
			ModelShowBox( m_Model, true );
		}
	}

	//**********************************************
	/// <summary>
	/// Starts assembling the bag that the box has made current: the box slides away, the manual
	/// opens the bag's chapter and the bag's first part is put on the workbench.
	/// </summary>
	public void StartBagAssembly( Bag bag, bool animate )
	{
		StartCoroutine( _StartBagAssembly( bag, animate ) );
	}

	private IEnumerator _StartBagAssembly( Bag bag, bool animate )
	{
		Model model = m_Model;

		if( model.hasBox )
		{
			if( animate )
			{
				yield return model.Box.AnimateBox( true );
			}
			model.Box.Deactivate();
		}

		// The initial part goes in first, so the manual's lock on the work group's base part names
		// a real part.
		model.TakeOutInitialPart( bag );

		if( AssemblyManual != null && bag != null )
		{
			AssemblyManual.SetManualChapter( bag.chapterIndex, false );
		}

		if( model.BuildStartedTime <= 0.0f )
		{
			model.BuildStartedTime = PersistentInfo.Instance.timeSinceFirstRun;
		}

		model.WorkGroup.Show( E_ShowStyle.Normal, true );

		// The box screen gives way to game mode, on which the workbench opens (as after a model change).
		GuiFrontendTelrotro.HideScreen< GuiMenuBox >();
		GuiFrontendTelrotro.ShowScreen( GuiFrontendMain.viewName_ScreenGameMode );
		OpenWorkbench();

		// The tutorial's step of taking the bag out is done.
		Tutorial tutorial = SingletonMonoBehaviourPersistent< Tutorial >.Instance;
		if( tutorial.inProgress && tutorial.progress == Tutorial.E_Progress.StartAssembly )
		{
			tutorial.Advance();
		}
	}

	//**********************************************
	/// <summary>
	/// Makes the model the active one: the old model is saved and put away, the new one is
	/// activated, started and loaded from its save. Null only puts the old one away.
	/// </summary>
	public void SetActiveModel( Model newModel )
	{
		Model oldModel = m_Model;

		LoadInProgress = true;

		if( oldModel != null )
		{
			oldModel.Save_Json();
		}

		// The new model wakes before ModelPreChange, because the manual takes the model's content
		// there, and its components read Game.Instance.Model when they wake. Nothing else touches
		// it before ModelPreChange. With no new model the old one stays until the manual has let
		// go of it, since the manual still reads Game.Instance.Model as it empties.
		if( newModel != null )
		{
			m_Model = newModel;
			newModel.gameObject.SetActive( true );
		}

		if( ModelPreChange != null )
		{
			ModelPreChange( oldModel, newModel );
		}

		if( oldModel != null )
		{
			oldModel.StopAssembly();
			if( oldModel != newModel )
			{
				oldModel.gameObject.SetActive( false );
			}
		}

		if( newModel == null )
		{
			m_Model = null;
			LoadInProgress = false;
			return;
		}

		StartAndLoad( newModel );

		GameSave.CurrentModel = newModel.ProductInfo.PackageName;

		if( GameCamera.Instance )
		{
			GameCamera.Instance.Background.BackgroundTextureName = newModel.CurrentBackgroundTextureName;
		}

		LoadInProgress = false;

		if( ModelPostChange != null )
		{
			ModelPostChange( newModel );
		}

		// A boxed model whose bags are not yet begun starts at its box.
		if( newModel.hasBox && newModel.Box.currentBag == null && !newModel.completed )
		{
			OpenBoxView();
		}
	}

	//**********************************************
	/// <summary>
	/// Activates the model this scene was loaded for (the tutorial model when none was named).
	/// A model that comes in a package is loaded from it first, behind the loading screen.
	/// </summary>
	public void SetStartupModel()
	{
		StartCoroutine( _SetStartupModel() );
	}

	private IEnumerator _SetStartupModel()
	{
		LoadingScreenActive = true;
		WaitForEndOfFrame endOfFrame = new WaitForEndOfFrame();

		// The scene transition left the loading bar at 0.5.
		m_LoadingScreen = GuiFrontendTelrotro.ShowScreen< GuiViewLoadingScreen >();
		yield return UpdateLoadingScreen( 0.5f, endOfFrame );

		string packageName = PersistentInfo.Instance.packageName;
		if( string.IsNullOrEmpty( packageName ) )
		{
			packageName = SingletonMonoBehaviourPersistent< Tutorial >.Instance.startModel;
		}

		// A model cooked into the scene is used first; otherwise the product index's package.
		Model model = null;
		List< ProductBase > products = TelrotroUtils.GetAvailableModels( transform.root );
		ProductBase product = products.Find( p => p.ProductInfo != null && p.ProductInfo.PackageName == packageName );
		if( product == null && SingletonMonoBehaviourPersistent< ProductIndexLoader >.Instance.productDlcs != null )
		{
			product = SingletonMonoBehaviourPersistent< ProductIndexLoader >.Instance.productDlcs.Find( p => p.packageName == packageName );
		}
		if( product != null )
		{
			switch( TelrotroUtils.GetModelNature( product ) )
			{
			case E_ModelNature.CookedIn:
				{
					model = product as Model;
				}
				break;
			case E_ModelNature.Downloadable:
				{
					ProductDlc dlc = product as ProductDlc;
					if( dlc.model == null && !dlc.dlcPackage.isLoadInProgress )
					{
						dlc.Download();
					}
					while( dlc.model == null && dlc.dlcPackage.isLoadInProgress )
					{
						yield return UpdateLoadingScreen( 0.5f + dlc.dlcPackage.progress * 0.4f, endOfFrame );
					}
					model = dlc.model;
				}
				break;
			}
		}

		yield return UpdateLoadingScreen( 0.9f, endOfFrame );

		if( model == null )
		{
			Debug.LogWarning( "Game: no model for package '" + packageName + "'" );
		}
		SetActiveModel( model );

		yield return UpdateLoadingScreen( 1.0f, endOfFrame );

		if( m_LoadingScreen != null )
		{
			m_LoadingScreen = null;
			GuiFrontendTelrotro.HideScreen< GuiViewLoadingScreen >();
		}
		LoadingScreenActive = false;

		// The tutorial's first step is its kit on the bench: once its hint has been shown, the box is next.
		Tutorial tutorial = SingletonMonoBehaviourPersistent< Tutorial >.Instance;
		while( tutorial.inProgress && tutorial.progress == Tutorial.E_Progress.Start && !tutorial.hintShown )
		{
			yield return endOfFrame;
		}
		if( tutorial.inProgress && tutorial.progress == Tutorial.E_Progress.Start )
		{
			tutorial.Advance();
		}
	}

	private WaitForEndOfFrame UpdateLoadingScreen( float value, WaitForEndOfFrame endOfFrame )
	{
		if( m_LoadingScreen != null )
		{
			m_LoadingScreen.progressBar.SetValue( value );
		}
		return endOfFrame;
	}

	//**********************************************
	/// <summary>
	/// Loads the model again from its current save slot (set by the caller), in the same order as
	/// a change of model.
	/// </summary>
	public Coroutine ReloadModel()
	{
		return StartCoroutine( _ReloadModel() );
	}

	private IEnumerator _ReloadModel()
	{
		Model model = m_Model;
		LoadInProgress = true;

		if( ModelPreChange != null )
		{
			ModelPreChange( model, model );
		}

		model.StopAssembly();
		StartAndLoad( model );

		LoadInProgress = false;

		if( ModelPostChange != null )
		{
			ModelPostChange( model );
		}
		yield break;
	}

	/// <summary>
	/// Takes the model apart: it starts again from its box, and that is saved.
	/// </summary>
	public Coroutine ResetModel()
	{
		return StartCoroutine( _ResetModel() );
	}

	private IEnumerator _ResetModel()
	{
		Model model = m_Model;
		LoadInProgress = true;

		if( ModelPreChange != null )
		{
			ModelPreChange( model, model );
		}

		model.StopAssembly();
		model.StartAssembly();
		model.Save_Json();

		LoadInProgress = false;

		if( ModelPostChange != null )
		{
			ModelPostChange( model );
		}
		yield break;
	}

	/// <summary>
	/// Saves the model with a thumbnail of the current view for its save slot.
	/// </summary>
	public void SaveModelThumb()
	{
		if( m_Model == null )
		{
			return;
		}

		m_Model.Save_Json();

		string modelName = string.IsNullOrEmpty( m_Model.AssetBundleInfo.PackageName ) ? m_Model.name : m_Model.AssetBundleInfo.PackageName;
		int current;
		int count;
		GameSave.GetModelSavesInfo( modelName, out current, out count );

		int width = THUMB_WIDTH;
		int height = (int)( THUMB_WIDTH * ( Screen.height / (float)Screen.width ) );
		RenderTexture target = RenderTexture.GetTemporary( width, height, 24, RenderTextureFormat.ARGB32 );
		GameCamera.Instance.RenderScreenPhoto( target );
		GameCamera.Instance.ChangeActiveStateOfPhotoCamera( false );

		RenderTexture previous = RenderTexture.active;
		RenderTexture.active = target;
		Texture2D thumb = new Texture2D( width, height, TextureFormat.RGB24, false );
		thumb.ReadPixels( new Rect( 0, 0, width, height ), 0, 0 );
		thumb.Apply();
		RenderTexture.active = previous;
		RenderTexture.ReleaseTemporary( target );

		GameSave.SaveModelThumb( modelName, current, thumb.EncodeToPNG() );
		Destroy( thumb );
	}

	//**********************************************
	/// <summary>
	/// The model starts from its box; the save is then loaded over it, and the parts it puts
	/// together are shown.
	/// </summary>
	private void StartAndLoad( Model model )
	{
		model.StartAssembly();
		model.Load_Json();
		// Loading leaves no bag current: a begun model goes on with the bag of its parts; a finished one, whose parts the
		// save puts back in their bag's store, takes them out as a tap on its box does.
		if( model.hasBox && model.Box.currentBag == null && !model.WorkGroup.empty && model.WorkGroup.basePart.Bag != null )
		{
			model.Box.SetCurrentBag( model.WorkGroup.basePart.Bag.chapterIndex );
		}
		else if( model.hasBox && model.Box.currentBag == null )
		{
			model.Box.UpdateShownParts();
			if( model.Box.allBagsAssembled )
			{
				model.Box.SetCurrentBag( model.Box.completedBagChapterIndex );
			}
		}
		model.WorkGroup.Show( E_ShowStyle.Normal, true );
	}

	private void SaveModel()
	{
		if( m_Model != null )
		{
			m_Model.Save_Json();
		}
	}

	//**********************************************
	/// <summary>
	/// The mode being left is told false and the entered one true. Every mode but the box view
	/// orbits the model with the world camera.
	/// </summary>
	private void SetMode( E_Mode mode )
	{
		if( m_Mode == mode )
		{
			return;
		}

		ShowMode( m_Mode, false );

		m_Mode = mode;

		if( GameCamera.Instance )
		{
			GameCamera.Instance.SetCameraMode( m_Mode == E_Mode.BoxView ? E_CameraMode.BoxView : E_CameraMode.Orbit );
		}

		ShowMode( m_Mode, true );
	}

	private void ShowMode( E_Mode mode, bool show )
	{
		switch( mode )
		{
		case E_Mode.GameMode:
			{
				if( ShowGameMode != null )
				{
					ShowGameMode( show );
				}
			}
			break;
		case E_Mode.Workbench:
			{
				if( ShowWorkbench != null )
				{
					ShowWorkbench( show );
				}
			}
			break;
		case E_Mode.PaintShop:
			{
				if( ShowPaintShop != null )
				{
					ShowPaintShop( show );
				}
			}
			break;
		case E_Mode.StickerShop:
			{
				if( ShowStickerShop != null )
				{
					ShowStickerShop( show );
				}
			}
			break;
		case E_Mode.PhotoStudio:
			{
				if( ShowPhotoStudio != null )
				{
					ShowPhotoStudio( show );
				}
			}
			break;
		case E_Mode.BoxView:
			{
				// Entering is done by OpenBoxView; leaving puts the box away.
				if( !show && m_Model != null && m_Model.hasBox )
				{
					if( m_Model.Box.isShown )
					{
						m_Model.Box.Deactivate();
					}
					if( ModelShowBox != null )
					{
						ModelShowBox( m_Model, false );
					}
				}
			}
			break;
		}
	}
}
