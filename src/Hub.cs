/*
 * Runs the hub scene: the startup loading sequence, the box the player taps to start building the
 * current model, and switching between the hub, shop, collection and photo album views. Awake
 * registers the singleton and subscribes to the box-art loader events. The Start coroutine then
 * sets up text, shows the loading screen, downloads the product index, picks the current model and
 * advances the progress bar. LoadInProgress blocks Update's input handling until Start clears it.
 * After that, Update keeps m_ModelInfo and m_BoxArt filled and turns a tap on the box into a load
 * of the "dlc" scene, while the box-art callbacks and both SetBoxArt overloads keep the box mesh
 * material in step with the downloaded texture.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


//##############################################
/// <summary>
/// Main hub scene controller.
/// </summary>
public
sealed
class
	Hub
	:
	MonzoBase
{

	/// <summary>
	/// Init is the mode until the first SetMode call; SetMode has no leave or enter step for Init
	/// or SocialClub.
	/// </summary>
	public enum E_Mode
	{
		Init,
		Hub,
		Shop,
		Collection,
		SocialClub,
		PhotoAlbum,
	}

	public delegate void ShowHubDelegate( bool show );
	public delegate void ShowShopDelegate( bool show );
	public delegate void ShowCollectionDelegate( bool show );
	public delegate void ShowSocialClubDelegate( bool show );
	public delegate void ShowPhotoAlbumDelegate( bool show );
	public delegate void StartTutorialDelegate( bool show );

	/// <summary>
	/// Assigned in Awake before the duplicate check, so it can point at an instance that is being
	/// destroyed.
	/// </summary>
	public static Hub				hub;

	[SerializeField]
	private Transform				m_CameraTarget				= null;
	[SerializeField]
	private Transform				m_BoxDummy					= null;
	[SerializeField]
	private MeshRenderer			m_BoxMesh					= null;
	[SerializeField]
	private Transform				m_ModelDummy				= null;
	[SerializeField]
	private Material				m_LoadingBoxMaterial		= null;

	private E_Mode					m_Mode						= E_Mode.Init;
	private Vector3					m_TouchPos					= Vector3.zero;
	private ModelInfo				m_ModelInfo					= null;
	private Material				m_BoxMaterial				= null;
	private GuiViewLoadingScreen	m_LoadingScreen				= null;
	/// <summary>
	/// Set when the scene is reached through a scene transition; Update then keeps retrying
	/// ShowScreen each frame until a loading screen is returned.
	/// </summary>
	private bool					m_HaveToShowLoadingScreen	= false;

	/// <summary>
	/// Static, so plugin setup runs once per process even when the hub scene is loaded again.
	/// </summary>
	private static bool				m_PluginsInitialized		= false;

	private BoxArt					m_BoxArt					= null;

	/// <summary>
	/// Set from m_ModelInfo.PackageName on every TryToBuildModel(ProductDlc) call, before the null
	/// check on the dlc.
	/// </summary>
	public static string			MainMenurenwu;

	public static Hub Instance { get; private set; }

	public Transform cameraTarget { get { return m_CameraTarget; } }

	public E_Mode mode
	{
		get { return m_Mode; }
	}

	public Options		Options { get; private set; }
	public Jukebox		Jukebox { get; private set; }

	public ShowHubDelegate			ShowHub;
	public ShowShopDelegate			ShowShop;
	public ShowCollectionDelegate	ShowCollection;
	public ShowSocialClubDelegate	ShowSocialClub;
	public ShowPhotoAlbumDelegate	ShowPhotoAlbum;

	/// <summary>
	/// True from Awake until Start has finished; while it is set, Update only handles the deferred
	/// loading screen and skips touch handling and model resolution.
	/// </summary>
	public bool LoadInProgress { get; private set; }

	//##############################################
	/// <summary>
	/// Called when the object that has the attached script is initialized.
	/// </summary>
	private void Awake()
	{
		base.Awake();
		hub = this;

		// A second Hub destroys itself and returns before touching any state, so the first
		// instance keeps its subscriptions and mode.
		if( Instance )
		{
			Destroy( gameObject );
			return;
		}

		LoadInProgress = true;

		Instance = this;

		m_Mode = E_Mode.Init;

		Options = GetComponent< Options >();
		Jukebox = GetComponent< Jukebox >();

		// Stops the device screen from dimming or sleeping while the app runs.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		InitPlugins();

		Plugins.Manager.InitPlugins();

		// These handlers are removed again in OnDestroy; OnBoxArtLoaded swaps the box texture, and
		// the two cache handlers drop and rebuild m_BoxArt around a cache release.
		SingletonMonoBehaviourPersistent< BoxArtLoader >.Instance.BoxArtLoaded			+= OnBoxArtLoaded;
		SingletonMonoBehaviourPersistent< BoxArtLoader >.Instance.CacheWillBeReleased	+= OnArtsCacheWillBeReleased;
		SingletonMonoBehaviourPersistent< BoxArtLoader >.Instance.CacheReleased			+= OnArtsCacheReleased;
	}

	//**********************************************
	/// <summary>
	/// Called on the first update frame after the instantiation of the object.
	/// </summary>
	private IEnumerator Start()
	{
		// A single WaitForEndOfFrame instance is reused for every yield below and passed through
		// UpdateLoadingScreen.
		WaitForEndOfFrame endOfFrame = new WaitForEndOfFrame();

		// The data provider and language are only set up when no provider of this type exists yet;
		// an Auto language choice falls back to the system language.
		if( !( TextDatabase.DataProvider is TextDatabaseMonzoDataProvider ) )
		{
			TextDatabase.DataProvider = new TextDatabaseMonzoDataProvider( false );
			TextDatabase.Language = Options.Instance.SelectedLanguage != GameLanguage.Auto ? Options.Instance.SelectedLanguage : UnityEngine.Application.systemLanguage.ToGameLanguage();
		}

		// On a first launch the screen fades in, the loading screen is shown with the hub or
		// tutorial as its target, and the fader fades out over 0.15 seconds; after a scene
		// transition, Update shows the screen instead.
		if( PersistentInfo.Instance.isSceneTransition == false )
		{
			GuiFader.FadeInNow();
			yield return endOfFrame;

			GuiViewLoadingScreen.SetLoadingTarget( SingletonMonoBehaviourPersistent< Tutorial >.Instance.finished ? GuiViewLoadingScreen.E_LoadingTarget.Hub : GuiViewLoadingScreen.E_LoadingTarget.Tutorial, true );

			m_LoadingScreen = GuiFrontendTelrotro.ShowScreen< GuiViewLoadingScreen >();
			yield return endOfFrame;
			yield return GuiFader.FadeOut( 0.15f );
			yield return endOfFrame;
		}
		else
		{
			m_HaveToShowLoadingScreen = true;
			yield return endOfFrame;
		}

		yield return endOfFrame;
		// Waits until Unity's asset cache is ready, because Caching.CleanCache and the index
		// download depend on it.
		while( Caching.ready == false )
		{
			yield return endOfFrame;
		}

		Caching.CleanCache();

		yield return SingletonMonoBehaviourPersistent< ProductIndexLoader >.Instance.Download();
		yield return endOfFrame;

		// When the tutorial is unfinished and a tutorial model exists, the "dlc" scene is already
		// loading, so the rest of the hub setup is skipped.
		if( OpenTutorialModel() )
		{
			yield break;
		}

		// Each UpdateLoadingScreen call sets the bar (0.5, 0.55 and up to 1.0) and returns the
		// end-of-frame wait, so the new value is drawn before the next step runs.
		yield return UpdateLoadingScreen( 0.5f, endOfFrame );

		if( Jukebox.enabled && !Jukebox.isPlaying && Options.Instance.EnableMusic )
		{
			Jukebox.Play( true );
		}

		yield return UpdateLoadingScreen( 0.55f, endOfFrame );

		// Shows the placeholder material on the box until a real box-art texture is available.
		if( m_ModelInfo == null || m_ModelInfo.BoxArt == null )
		{
			SetBoxArt( m_LoadingBoxMaterial );
		}

		// LoadCurrentModel always returns null, so this yield only waits one frame.
		yield return LoadCurrentModel();

		yield return UpdateLoadingScreen( 0.6f, endOfFrame );

		SingletonMonoBehaviourPersistent< DomeLoader >.Instance.Init();

		yield return UpdateLoadingScreen( 0.7f, endOfFrame );

		GuiViewDownloads view = GuiFrontendTelrotro.GetScreen< GuiViewDownloads >();

		if( view != null )
		{
			view.InitializeAnims();
		}

		yield return UpdateLoadingScreen( 0.8f, endOfFrame );
		yield return UpdateLoadingScreen( 0.9f, endOfFrame );

		// The loading screen is only hidden here if this coroutine or Update actually created one.
		if( m_LoadingScreen )
		{
			yield return UpdateLoadingScreen( 1.0f, endOfFrame );
			yield return endOfFrame;
			m_LoadingScreen = null;

			GuiFrontendTelrotro.HideScreen< GuiViewLoadingScreen >();
			LoadInProgress = false;

			yield return endOfFrame;
		}

		SingletonMonoBehaviourPersistent< VoucherManager >.Instance.UpdateVouchers();

		if( GameSave.AnyModelWasBuiltEver )
		{
			TelrotroUtils.AskForReview();
		} 

		LoadInProgress = false;
	}

	private void OnDestroy()
	{
		if( SingletonMonoBehaviourPersistent< BoxArtLoader >.Instance != null )
		{
			if( m_BoxArt != null )
			{
				SingletonMonoBehaviourPersistent< BoxArtLoader >.Instance.DeleteBoxArt( m_BoxArt );
				m_BoxArt = null;
			}

			SingletonMonoBehaviourPersistent< BoxArtLoader >.Instance.BoxArtLoaded			-= OnBoxArtLoaded;
			SingletonMonoBehaviourPersistent< BoxArtLoader >.Instance.CacheWillBeReleased	-= OnArtsCacheWillBeReleased;
			SingletonMonoBehaviourPersistent< BoxArtLoader >.Instance.CacheReleased			-= OnArtsCacheReleased;
		}

		// The save is written and the instantiated box material destroyed whether or not the
		// loader still exists.
		GameSave.Write();
		ReleaseBoxArt();

		if( m_ModelInfo != null )
		{
			m_ModelInfo = null;
		}

		DeinitPlugins();
	}

	//**********************************************
	/// <summary>
	/// Called every frame.
	/// </summary>
	private void Update()
	{
		if( m_HaveToShowLoadingScreen )
		{
			m_LoadingScreen = GuiFrontendTelrotro.ShowScreen< GuiViewLoadingScreen >();
			if( m_LoadingScreen != null )
			{
				m_LoadingScreen.progressBar.SetValue( 0.5f );
				m_HaveToShowLoadingScreen = false;
			}
		}

		if( LoadInProgress )
		{
			return;
		}

		// A box tap is only checked in Hub mode with a model and box mesh, and it only builds when
		// the hub screen is the top GUI view.
		if( mode == E_Mode.Hub &&
			m_ModelInfo != null && m_BoxMesh != null )
		{
			RememberTouchPoint();

			if( CheckBoxTouch() )
			{
				GuiView view = GuiFrontendTelrotro.TopScreen();
				bool hubVisible = ( view != null && view.name == GuiFrontendTelrotro.viewName_ScreenHub );
				if( hubVisible )
				{
					TryToBuildModel( GameSave.CurrentModel );
				}	
			}
		}

		Vector4 v = Vector4.zero;
		// The x component of the global shader vector is 1 when any anti-aliasing level is set and
		// 0 otherwise; y, z and w stay 0.
		v.x = QualitySettings.antiAliasing <= 0 ? 0 : 1;
		Shader.SetGlobalVector( "GlobalSwitches", v );

		if( m_ModelInfo != null )
		{
			// While the model has no box-art texture yet, the download is requested again every
			// frame for the current BoxArt.
			if( m_BoxArt != null )
			{
				if( m_ModelInfo.BoxArt == null )
				{
					SingletonMonoBehaviourPersistent< BoxArtLoader >.Instance.DownloadBoxArt( m_BoxArt, false );
				}
			}
			else
			{
				// Creates a BoxArt for the resolved model, for example after OnBoxArtLoaded or a
				// cache release cleared it, and shows the loading material until the texture
				// arrives.
				m_BoxArt = new BoxArt( SingletonMonoBehaviourPersistent< ProductIndexLoader >.Instance.GetRawIndex( m_ModelInfo ), m_ModelInfo.ProductType );
				SetBoxArt( m_LoadingBoxMaterial );
			}
		}
		else
		{
			// An empty current model, or the tutorial's start model, resolves to the tutorial
			// model.
			if( string.IsNullOrEmpty( GameSave.CurrentModel ) ||
				GameSave.CurrentModel == SingletonMonoBehaviourPersistent< Tutorial >.Instance.startModel )
			{
				m_ModelInfo	= PersistentInfo.Instance.tutorialModelInfo;
			}
			else
			{
				// Only an entry of product type Model is accepted; a missing entry, an index that
				// is not fully loaded, or a package that is not in the cache also falls back to
				// the tutorial model.
				ProductInfo info = SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance.productInfo.Find( mi => mi.PackageName == GameSave.CurrentModel && mi.ProductType == E_ProductType.Model );
				if( info == null ||
                    SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance.isFullyLoaded == false ||
                    SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance.IsInCache( info ) == false )
				{
					m_ModelInfo = PersistentInfo.Instance.tutorialModelInfo;
				}
				else
				{
					m_ModelInfo = info as ModelInfo;
				}
			}
		}
		// The running total is copied into GameSave on quit and read back in InitPlugins.
		PersistentInfo.Instance.timeSinceFirstRun += Time.deltaTime;
	}

	private void OnApplicationQuit()
	{
		GameSave.TimeSinceFirstRun = PersistentInfo.Instance.timeSinceFirstRun;
	}

	private void OnApplicationFocus( bool pause )
	{
		// The cache limit is set to the free disk space plus what the cache already uses; for
		// example, 2 GB free and 0.5 GB cached gives a 2.5 GB limit.
		Caching.maximumAvailableDiskSpace = NativeUtils.GetFreeDiskspace() + Caching.spaceOccupied;
	}

	//**********************************************
	public void OpenHub()
	{
		SetMode( E_Mode.Hub );
	}

	//**********************************************
	public void OpenShop()
	{
		SetMode( E_Mode.Shop );
	}

	//**********************************************
	public void OpenCollection()
	{
		SetMode( E_Mode.Collection );
	}

	//**********************************************
	public void OpenPhotoGallery()
	{
		SetMode( E_Mode.PhotoAlbum );
	}

	//**********************************************
	/// <summary>
	/// Loads the scene.
	/// </summary>
	/// <param name="scene">Scene.</param>
	/// <param name="modelInfo">Model info.</param>
	public void LoadScene( string scene, ModelInfo modelInfo, bool fadeIn = true )
	{
		// Coroutines and pending Invoke calls on the camera and player are stopped before the
		// scene change hands off to PersistentInfo.LoadScene.
		if( HubCamera.Instance )
		{
			HubCamera.Instance.StopAllCoroutines();
			HubCamera.Instance.CancelInvoke();
		}
		
		if( Player.Instance )
		{
			Player.Instance.StopAllCoroutines();
			Player.Instance.CancelInvoke();
		}
		
		PersistentInfo.LoadScene( scene, modelInfo, fadeIn );
	}
	
	public void TryToBuildModel( string modelName )
	{
		if( string.IsNullOrEmpty( modelName ) )
		{
			return;
		}

		// Looks up the dlc whose package name matches; when none matches, null is passed on and
		// the overload below returns without loading.
		ProductDlc modelDlc = SingletonMonoBehaviourPersistent< ProductIndexLoader >.Instance.productDlcs.Find( mdlc => mdlc.ProductInfo.PackageName == modelName );
		TryToBuildModel( modelDlc );

	}

	//**********************************************
	public void TryToBuildModel( ProductDlc modelDlc )
	{
		MainMenurenwu = m_ModelInfo.PackageName;
		if( modelDlc == null )
		{
			return;
		}
		OpenWorkbenchWithModel( modelDlc );

	}
	//**********************************************
	private void InitPlugins()
	{
		if( m_PluginsInitialized )
		{
			return;
		}
		m_PluginsInitialized = true;

		// Game settings are loaded first, then the push-notification setup runs and the badge and
		// notification center are cleared.
		GameSettings.Load();

		CALRIRO.Plugins.PushNotifications.PushNotificationsMgr.RegisterForPushNotifications();
		CALRIRO.Plugins.PushNotifications.PushNotificationsMgr.ClearApplicationIconBadgeNumber();
		CALRIRO.Plugins.PushNotifications.PushNotificationsMgr.ClearNotificationCenter();

		PersistentInfo.Instance.timeSinceFirstRun = GameSave.TimeSinceFirstRun;
	}

	private void DeinitPlugins()
	{
	}

	//**********************************************
	private WaitForEndOfFrame UpdateLoadingScreen( float value, WaitForEndOfFrame endOfFrame = null )
	{
		if( m_LoadingScreen != null )
		{
			m_LoadingScreen.progressBar.SetValue( value );
		}
		return endOfFrame;
	}

	//**********************************************
	private bool OpenTutorialModel()
	{
		if( SingletonMonoBehaviourPersistent< Tutorial >.Instance.finished == true )
		{
			return false;
		}

		if( PersistentInfo.Instance.tutorialModelInfo == null )
		{
			return false;
		}

		LoadScene( "dlc", PersistentInfo.Instance.tutorialModelInfo, false );
		return true;
	}

	//**********************************************
	private Coroutine LoadCurrentModel()
	{
		// Any previous BoxArt is deleted through the loader before a new one is created for the
		// chosen model.
		if( m_BoxArt != null )
		{
			SingletonMonoBehaviourPersistent< BoxArtLoader >.Instance.DeleteBoxArt( m_BoxArt );
			m_BoxArt = null;
		}

		// Same fallback as in Update, but here the fallback also rewrites GameSave.CurrentModel to
		// the tutorial package when the saved model cannot be used.
		if( string.IsNullOrEmpty( GameSave.CurrentModel ) ||
			GameSave.CurrentModel == SingletonMonoBehaviourPersistent< Tutorial >.Instance.startModel )
		{
			m_ModelInfo	= PersistentInfo.Instance.tutorialModelInfo;
			m_BoxArt	= new BoxArt( SingletonMonoBehaviourPersistent< ProductIndexLoader >.Instance.GetRawIndex( m_ModelInfo ), m_ModelInfo.ProductType );
			SetBoxArt( m_ModelInfo.BoxArt );
			return null;
		}

		ProductInfo info = SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance.productInfo.Find( mi => mi.PackageName == GameSave.CurrentModel );
		if( info == null ||
            SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance.isFullyLoaded == false ||
            SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance.IsInCache( info ) == false )
		{
			m_ModelInfo = PersistentInfo.Instance.tutorialModelInfo;
			GameSave.CurrentModel = m_ModelInfo.PackageName;

			m_BoxArt = new BoxArt( SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance.GetRawIndex(m_ModelInfo), m_ModelInfo.ProductType );
			SetBoxArt( m_ModelInfo.BoxArt );
			return null;
		}

		m_ModelInfo = info as ModelInfo;
		m_BoxArt = new BoxArt( SingletonMonoBehaviourPersistent<ProductIndexLoader>.Instance.GetRawIndex(info), info.ProductType );
		// A real model's texture is requested from the loader, and OnBoxArtLoaded applies it when
		// the matching index and type report back.
		SingletonMonoBehaviourPersistent< BoxArtLoader >.Instance.DownloadBoxArt( m_BoxArt, true );
		return null;

	}

	//**********************************************
	private void OnBoxArtLoaded( int index, E_ProductType type )
	{
		// Only the event for the current BoxArt, matching both index and product type, is handled.
		if( m_BoxArt != null && index == m_BoxArt.index && type == m_BoxArt.type )
		{
			if( m_ModelInfo.BoxArt == null )
			{
				// The loaded art is still missing, so m_BoxArt is dropped and Update creates a
				// fresh BoxArt on the next frame.
				SetBoxArt( m_LoadingBoxMaterial );
				m_BoxArt = null;
			}
			else
			{
				SetBoxArt( m_ModelInfo.BoxArt );
			}
		}
	}

	//**********************************************
	private void SetBoxArt( Texture2D boxArt )
	{
		// A null texture shows the loading material instead of clearing the box.
		if( boxArt == null )
		{
			SetBoxArt( m_LoadingBoxMaterial );
		}
		else if( m_BoxMesh )
		{
			// Returns early when the texture is already on the box material, so no extra material
			// copy is made.
			if( m_BoxMaterial != null && m_BoxMaterial.mainTexture == boxArt )
			{
				return;
			}

			Renderer renderer = m_BoxMesh.GetComponent< Renderer >();

			ReleaseBoxArt();
			
			// The material made here is owned by this class and destroyed by ReleaseBoxArt.
			m_BoxMaterial = TelrotroUtils.InstantiateMaterial( renderer.sharedMaterial );
			m_BoxMaterial.mainTexture = boxArt;
			renderer.sharedMaterial = m_BoxMaterial;
		}
	}

	//**********************************************
	private void SetBoxArt( Material boxArtMat )
	{
		if( m_BoxMesh && boxArtMat )
		{
			Renderer renderer = m_BoxMesh.GetComponent< Renderer >();
			// Shared materials such as the loading material are assigned directly and never
			// destroyed by this class.
			renderer.sharedMaterial = boxArtMat;
		}
	}

	//**********************************************
	private void ReleaseBoxArt()
	{
		if( m_BoxMaterial != null )
		{
			// The texture reference is cleared before the material is destroyed.
			m_BoxMaterial.mainTexture = null;
			Destroy( m_BoxMaterial );
			m_BoxMaterial = null;
		}
	}

	//**********************************************
	private void OpenWorkbenchWithModel( ProductDlc modelDlc )
	{
		if( modelDlc == null )
		{
			return;
		}

		LoadScene( "dlc", modelDlc.ProductInfo as ModelInfo );
	}

	//**********************************************
	private void SetMode( E_Mode mode )
	{
		// Re-entering the current mode does nothing, so nothing is hidden and then shown again.
		if( m_Mode == mode )
		{
			return;
		}

		// The old mode is hidden first, and the new mode is stored and shown afterwards.
		switch( m_Mode )
		{
		case E_Mode.Hub:
			{
				SetMode_Hub( false );
			}
			break;
		case E_Mode.Shop:
			{
				SetMode_Shop( false );
			}
			break;
		case E_Mode.Collection:
			{
				SetMode_Collection( false );
			}
			break;
		case E_Mode.SocialClub:
			{
			}
			break;
		case E_Mode.PhotoAlbum:
			{
				SetMode_PhotoGallery( false );
			}
			break;
		}
		
		m_Mode = mode;
		
		switch( m_Mode )
		{
		case E_Mode.Hub:
			{
				SetMode_Hub( true );
			}
			break;
		case E_Mode.Shop:
			{
				SetMode_Shop( true );
			}
			break;
		case E_Mode.Collection:
			{
				SetMode_Collection( true );
			}
			break;
		case E_Mode.SocialClub:
			{
			}
			break;
		case E_Mode.PhotoAlbum:
			{
				SetMode_PhotoGallery( true );
			}
			break;
		}
	}
	
	//**********************************************
	private void SetMode_Hub( bool show )
	{
		// Toggles the model and box dummies together with any ShowHub listeners.
		if( m_ModelDummy != null )
		{
			m_ModelDummy.gameObject.SetActive( show );
		}
		
		if( m_BoxDummy != null )
		{
			m_BoxDummy.gameObject.SetActive( show );
		}
		
		if( ShowHub != null )
		{
			ShowHub( show );
		}
	}
	
	//**********************************************
	private void SetMode_Shop( bool show )
	{
		if( ShowShop != null )
		{
			ShowShop( show );
		}
	}
	
	//**********************************************
	private void SetMode_Collection( bool show )
	{
		if( ModelCollection.Instance != null )
		{
			ModelCollection.Instance.Show( show );
		}
		
		if( ShowCollection != null )
		{
			ShowCollection( show );
		}
	}

	//**********************************************
	private void SetMode_PhotoGallery( bool show )
	{
		if( PhotoAlbum.Instance != null )
		{
			PhotoAlbum.Instance.Show( show );
		}
		
		if( ShowPhotoAlbum != null )
		{
			ShowPhotoAlbum( show );
		}
	}
	
	//**********************************************
	private void RememberTouchPoint()
	{
		if( Input.GetMouseButtonDown( 0 ) )
		{
			m_TouchPos = Input.mousePosition;
		}
	}

	//**********************************************
	private bool HasTouchMoved()
	{
		// The press counts as a tap only if the pointer stays within 5 units, scaled by
		// GameGui.ToDpi, of the position recorded on mouse down.
		if( Vector3.Distance( m_TouchPos, Input.mousePosition ) > GameGui.ToDpi( 5f ) )
		{
			return true;
		}
		return false;
	}

	//**********************************************
	private bool CheckBoxTouch()
	{
		// A tap is only recognised on the frame the button is released.
		if( !Input.GetMouseButtonUp( 0 ) )
		{
			return false;
		}

		if( HasTouchMoved() )
		{
			return false;
		}

		Vector3 mousePos = Input.mousePosition;
		
		Ray ray = HubCamera.Instance.mainCamera.ScreenPointToRay( mousePos );

		RaycastHit hit;
		// Casts only against the box's own collider, up to 100 units from the hub camera.
		if( m_BoxMesh.GetComponent< Collider >().Raycast( ray, out hit, 100 ) )
		{
			return true;
		}
		return false;
	}

	//**********************************************
	private void OnArtsCacheWillBeReleased()
	{
		// Before the cache is released, the current BoxArt is deleted and dropped.
		if( m_BoxArt != null )
		{
			if( SingletonMonoBehaviourPersistent< BoxArtLoader >.Instance != null )
			{
				SingletonMonoBehaviourPersistent< BoxArtLoader >.Instance.DeleteBoxArt( m_BoxArt );
			}
			m_BoxArt = null;
		}
	}

	//**********************************************
	private void OnArtsCacheReleased()
	{
		// After the cache is released, a new BoxArt is created for the saved model once the
		// product index is fully loaded; Update then requests its download.
		if( SingletonMonoBehaviourPersistent< ProductIndexLoader >.Instance == null )
		{
			return;
		}
	
		if( SingletonMonoBehaviourPersistent< ProductIndexLoader >.Instance.isFullyLoaded == false )
		{
			return;
		}
	
		ProductInfo info = SingletonMonoBehaviourPersistent< ProductIndexLoader >.Instance.productInfo.Find( mi => mi.PackageName == GameSave.CurrentModel );
		if( info == null )
		{
			return;
		}
	
		m_ModelInfo	= info as ModelInfo;
		m_BoxArt	= new BoxArt( SingletonMonoBehaviourPersistent< ProductIndexLoader >.Instance.GetRawIndex(m_ModelInfo), m_ModelInfo.ProductType );
	
	}
}
