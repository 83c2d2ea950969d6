/*
 * A lazily created ScriptableObject singleton that carries state across scene loads: the model to
 * load, its package name, shop and gift requests, and a scene-transition flag. LoadScene runs one
 * loading coroutine at a time. That coroutine stops music, fades, shows the loading screen, clears
 * the active model, unloads unused assets and then loads the scene asynchronously, filling the
 * progress bar as it goes.
 */
using UnityEngine;
using System.Collections;

public class PersistentInfo : ScriptableObject
{
	static PersistentInfo m_Instance;
	
	// tutorial
	private ModelInfo m_TutorialModelInfo;
	private E_ProductType m_categoryToOpen;

	// Accessor: singleton
	public static PersistentInfo Instance
	{
		get
		{
			if(m_Instance == null)
			{
				// The instance is created on first access.
				m_Instance = CreateInstance<PersistentInfo>();
			}
			
			return m_Instance;
		}
		
		private set
		{
			m_Instance = value;
		}
	}
	
	// Accessor: modelInfo
	public ModelInfo modelInfo
	{
		get; set;
	}
	
	// Accessor: hasModelToLoad
	public bool hasModelToLoad
	{
		get
		{
			return modelInfo != null;
		}
	}
	
	public string packageName
	{
		get;
		set;
	}

	public ModelInfo tutorialModelInfo {
		get {
			if (m_TutorialModelInfo == null)
			{
				// The tutorial model is loaded only to read its bundle info; the reference is then
				// dropped and unused assets and garbage are collected, so only the ModelInfo
				// stays. If loading returns null, the field stays null and the next access tries
				// again.
				Model tutorialModel = TelrotroUtils.LoadTutorialModel();
				if (tutorialModel != null)
				{
					m_TutorialModelInfo = new ModelInfo(tutorialModel.AssetBundleInfo);
					tutorialModel = null;
					Resources.UnloadUnusedAssets();
					System.GC.Collect();
				}
			}

			return m_TutorialModelInfo;
		}
		
		private set {
			m_TutorialModelInfo = value;
		}
	}

	public bool isSceneTransition
	{
		get;
		set;
	}
	
	public float timeSinceFirstRun
	{
		get;
		set;
	}
	
	public bool openShopAfterLoad {
		get;
		set;
	}

	public E_ProductType shopCategory {
		get {
			return m_categoryToOpen;
		}
	}
	
	public bool openGiftPopup {
		get;
		set;
	}

	public string giftedProduct {
		get;
		set;
	}

	void OnEnable()
	{
		ExceptionLogger.Register();
		isSceneTransition = false;

		if (BuildInfo.Instance)
		{
		}

		Application.backgroundLoadingPriority = ThreadPriority.High;
	}
	
	void OnDisable()
	{
		ExceptionLogger.Unregister();
	}

	public static void LoadScene(string scene, ModelInfo modelToLoad, bool fadeIn = true)
	{
		// A call made while a load coroutine is still running is ignored.
		if (Coroutines.IsBusy(Instance))
		{
			return;
		}
		
		Coroutines.Start(Instance, Instance._LoadScene(scene, modelToLoad, fadeIn), true);
	}

	// Internal helpers
	private IEnumerator _LoadScene(string scene, ModelInfo modelToLoad, bool fadeIn = true)
	{
		if(Game.Instance != null)
		{
			Game.Instance.Jukebox.Stop();
		}
		else if(Hub.Instance != null)
		{
			Hub.Instance.Jukebox.Stop();
		}
		
		// Fade In
		if(fadeIn)
		{
			yield return GuiFader.FadeIn(0.15f);
		}

		// Initiate scene load
		GuiViewLoadingScreen.SetLoadingTarget(scene);
		GuiViewLoadingScreen loadingScreen = GuiFrontendTelrotro.ShowScreen<GuiViewLoadingScreen>();
		loadingScreen.progressBar.SetValue(0f);
		
		yield return GuiFader.FadeOut(0.15f);
		
		if(Game.Instance != null)
		{
			// The active model is cleared before modelInfo is replaced.
			Game.Instance.SetActiveModel(null);
		}
		
		modelInfo = modelToLoad;
		// With no model to load, the package name is empty.
		packageName = modelInfo == null ? string.Empty : modelInfo.PackageName;

		isSceneTransition = true;
		
		WaitForEndOfFrame endOfFrame = new WaitForEndOfFrame();
		
		AsyncOperation statusUnload = Resources.UnloadUnusedAssets();

		while(!statusUnload.isDone)
		{
			// Unloading fills the progress bar from 0 to 0.25.
			loadingScreen.progressBar.SetValue(statusUnload.progress * 0.25f);
			
			yield return null;
		}
		
		yield return endOfFrame;

		AsyncOperation status = Application.LoadLevelAsync(scene);
		status.allowSceneActivation = false;
		
		// With scene activation held back, the async load stops near progress 0.9, so the loop
		// waits for that; the bar then reads 0.25 + 0.9 * 0.25 = 0.475 before activation is
		// allowed.
		while(!status.isDone && status.progress < 0.9f)
		{
			loadingScreen.progressBar.SetValue(0.25f + status.progress * 0.25f);

			yield return null;
		}
		
		status.allowSceneActivation = true;
		
		yield return endOfFrame;
	}


	public void SetOpenShopAuto(E_ProductType type)
	{
		this.m_categoryToOpen = type;
		this.openShopAfterLoad = true;
	}
}
