using System.Collections.Generic;
using System.Linq;
using ModelElements;
using UnityEngine;
using Xunit;
using static TestScenes;

/// <summary>
/// Building a model in the workshop ("dlc") scene: the hub loads the chosen model there, the Game activates it (from
/// its box when it has one), the manual book asks for the parts page by page, parts dragged onto the model snap and
/// finish the pages, tap points go on, a placed part plays its animation, and the progress is saved and loaded.
/// The scene holds what the engine would load: the game camera, the player, the Game with its part selector, paint
/// shop and manual book, and one small model as an asset bundle holds it: three Parts, a manual of two pages (page 0
/// asks for parts A and B, page 1 for part C), two screws that go on part A, a cross section that takes one screw
/// away, an animation that part A plays, and, for one test, a box with one bag.
/// </summary>
public class ModelTests
{
	// A model of the stand-in server's product index.
	const string PackageName = "Excavator";

	public ModelTests()
	{
		EngineHost.Reset();
		// Saves are files: each test keeps its own.
		Application.persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ModelTests", System.Guid.NewGuid().ToString("N"));
		// Behind the tutorial: it is finished (its progress is what the game saves).
		GameSave.TutorialProgress = Tutorial.E_Progress.End.ToString();
		// No daily challenge runs (the start's workshop starts one).
		WanChengRenWu.time = 0;
	}

	sealed class Workshop
	{
		public Game Game;
		public Model Model;
		public Part A;
		public Part B;
		public Part C;
		public TapPart Screws;
		public Animator Animator;
		public CrossSectionManager CrossSections;
		public AssemblyManualContent Content;
		public Box Box;
		public Bag Bag;

		public Manual Manual { get { return Game.AssemblyManual; } }
		public ManualChapter Chapter { get { return Content.Chapters[0]; } }
	}

	static Part NewPart(GameObject root, string name, Vector3 position)
	{
		GameObject go = Child(root, name);
		go.transform.position = position;
		return Drawn<Part>(go);
	}

	Workshop m_Scene;
	bool m_Boxed;

	/// <summary>
	/// Loads the "dlc" scene for the kit, as the hub does, and runs it until the model is active.
	/// </summary>
	Workshop Load()
	{
		LoadWorkshop(BuildScene, PackageName);
		Assert.Same(m_Scene.Model, m_Scene.Game.Model);
		return m_Scene;
	}

	/// <summary>
	/// The "dlc" scene's builder: the objects the scene holds, with the kit's model inactive under the Game root.
	/// </summary>
	void BuildScene()
	{
		Workshop w = new Workshop();
		m_Scene = w;
		w.Game = NewWorkbench();
		GameObject game = w.Game.gameObject;

		w.Model = NewKit(w.Game, PackageName, new Vector3(0f, 1f, -4f));
		GameObject kit = w.Model.gameObject;
		GameObject root = w.Model.RootObject;
		w.Animator = root.AddComponent<Animator>();
		w.A = NewPart(root, "PartA", new Vector3(0f, 0f, 0f));
		w.B = NewPart(root, "PartB", new Vector3(0f, 0.4f, 0f));
		w.C = NewPart(root, "PartC", new Vector3(0.4f, 0f, 0f));
		// Two screws go on part A once it is placed; the cross section takes the first one away.
		GameObject screwMesh = Child(kit, "ScrewMesh");
		Mesh(screwMesh);
		GameObject screw1 = Child(w.A.gameObject, "Screw1");
		GameObject screw2 = Child(w.A.gameObject, "Screw2");
		screw1.transform.position = new Vector3(0f, 0f, -0.2f);
		screw2.transform.position = new Vector3(0.1f, 0f, -0.2f);
		w.Screws = Child(kit, "Screws").AddComponent<TapPart>();
		w.Screws.Mesh = screwMesh.GetComponent<MeshRenderer>();
		w.Screws.RequiredParts = new List<Part> { w.A };
		w.Screws.TapPoints = new List<Transform> { screw1.transform, screw2.transform };
		GameObject crossSections = Child(kit, "CrossSections");
		w.CrossSections = crossSections.AddComponent<CrossSectionManager>();
		Child(crossSections, "Cut").AddComponent<CrossSection>().ObjectsToHide = new List<GameObject> { screw1 };

		// Part A, once placed, can be tapped to spin.
		AnimParamSetup spin = Child(kit, "Spin").AddComponent<AnimParamSetup>();
		spin.ShowPlayButton = true;
		spin.AnimationParameter = new AnimParam("Spin", AnimParam.E_ParamType.Bool, null);
		spin.AdditionalParamsToSet = new List<AnimParam>();
		spin.RequiredParts = new List<Part> { w.A };
		spin.RequiredMultiParts = new List<MultiPart>();
		spin.BannedParts = new List<Part>();
		spin.BannedMultiParts = new List<MultiPart>();
		spin.RequiredAnimParamState = new List<AnimParamState>();
		spin.Highlighters = new List<Renderer> { w.A.renderer };

		if (m_Boxed)
		{
			BuildBox(w, game, kit);
		}

		w.Content = kit.AddComponent<AssemblyManualContent>();
		w.Content.Chapters = new List<ManualChapter>
		{
			new ManualChapter { Pages = new List<ManualPage> { Page(w.A, w.B), Page(w.C) }, Papers = new List<ManualPaper>() },
		};
	}

	/// <summary>
	/// The kit's box, in the scene's box manager, with one bag that holds the three parts (A comes out first).
	/// The box stays inactive until the model takes it.
	/// </summary>
	static void BuildBox(Workshop w, GameObject game, GameObject kit)
	{
		GameObject boxes = Child(game, "Boxes");
		boxes.AddComponent<BoxManager>();
		GameObject boxObject = Child(boxes, "KitBox");
		boxObject.SetActive(false);
		boxObject.transform.position = new Vector3(0f, 0f, 20f);
		Mesh(Child(boxObject, "BoxMesh"));
		GameObject cover = Child(boxObject, "Cover");
		Mesh(cover).sharedMaterials[0].name = "Cover";
		Child(boxObject, "Animation").AddComponent<Animator>();
		GameObject bagCase = Child(boxObject, "Bag1");
		w.Box = boxObject.AddComponent<Box>();
		w.Box.m_Cover = cover;
		w.Box.m_AnimationRoot = boxObject.transform;
		w.Box.m_BagCases = new[] { new Box.BagCase { m_CaseRoot = bagCase.transform, m_Cover = Mesh(Child(bagCase, "BagCover")) } };

		w.Model.BoxName = "KitBox";
		w.Model.BoxContentRootName = "BoxContent";
		GameObject content = Child(kit, "BoxContent");
		GameObject bagObject = Child(content, "Bag1");
		Mesh(bagObject);
		w.Bag = bagObject.AddComponent<Bag>();
		w.Bag.m_Scale = 1f;
		w.Bag.m_HiddenParts = new GameObject[0];
		w.Bag.m_InitialPartDummy = Child(bagObject, "PartA");
		Child(bagObject, "PartB");
		Child(bagObject, "PartC");
	}

	/// <summary>
	/// The workbench opens (as the game-mode menu does) and the manual's first spread is turned to.
	/// </summary>
	static void OpenWorkbench(Workshop w)
	{
		w.Game.OpenWorkbench();
		w.Manual.LeftPageIndex = 1;
		EngineHost.Run(2);
	}

	static Group LooseGroup(Workshop w, Part part)
	{
		return w.Model.PartGroups.Find(g => g.parts.Contains(part));
	}

	/// <summary>
	/// Drags the part's group from the inventory to the place it fits, as a finger does: the inventory begins the
	/// drag, then touch 0 moves onto the part's place for some frames and lifts.
	/// </summary>
	static void DragToItsPlace(Workshop w, Part part)
	{
		Group group = LooseGroup(w, part);
		DragGroup drag = Player.Instance.BlackBoard.DragGroup;
		Vector2 start = new Vector2(Screen.width * 0.1f, Screen.height * 0.1f);
		Assert.True(drag.BeginDrag(group, start));
		EngineHost.Touches(new Touch { fingerId = 0, phase = TouchPhase.Began, position = start });
		EngineHost.Step(1f / 60f);

		// Shift undoes the finger offset that the drag adds on devices.
		float maxDim = Mathf.Max(Screen.width, Screen.height);
		float minDim = Mathf.Min(Screen.width, Screen.height);
		Vector2 shift = Application.isEditor ? Vector2.zero : new Vector2(-maxDim * 0.05f, minDim * 0.1f);
		Vector2 position = start;
		for (int i = 0; i < 20; ++i)
		{
			Vector3 target = GameCamera.Instance.WorldCamera.WorldToScreenPoint(group.bounds.center);
			Vector2 next = new Vector2(target.x, target.y) - shift;
			// Alternates by a pixel so every frame is a move.
			next.x += (i % 2);
			EngineHost.Touches(new Touch { fingerId = 0, phase = TouchPhase.Moved, position = next, deltaPosition = next - position });
			position = next;
			EngineHost.Step(1f / 60f);
		}
		EngineHost.Touches(new Touch { fingerId = 0, phase = TouchPhase.Ended, position = position });
		EngineHost.Step(1f / 60f);
		EngineHost.Touches();
		EngineHost.Run(2);
	}

	[Fact]
	public void DraggingThePartsOfEachPageFinishesThePagesAndTheModel()
	{
		Workshop w = Load();
		OpenWorkbench(w);
		Assert.Equal(new[] { w.B, w.A }, w.Manual.pageRequiredParts.ToArray());

		DragToItsPlace(w, w.A);
		DragToItsPlace(w, w.B);
		Assert.Equal(0, w.Chapter.finishedPageIndex);
		Assert.Equal(new[] { w.C }, w.Manual.pageRequiredParts.ToArray());

		DragToItsPlace(w, w.C);
		Assert.Equal(1, w.Chapter.finishedPageIndex);
		Assert.Equal(new[] { w.A, w.B, w.C }, w.Model.WorkGroup.parts.ToArray());
		Assert.True(w.Model.completed);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void APartThatTheOpenPageDoesNotAskForDoesNotSnap()
	{
		Workshop w = Load();
		OpenWorkbench(w);
		DragToItsPlace(w, w.A);

		DragToItsPlace(w, w.C);
		Assert.Equal(new[] { w.A }, w.Model.WorkGroup.parts.ToArray());
		Assert.NotNull(LooseGroup(w, w.C));
		Assert.False(w.C.renderer.enabled);
		Assert.Equal(-1, w.Chapter.finishedPageIndex);
	}

	[Fact]
	public void TheSaveOfAHalfBuiltModelLoadsTheSamePartsAndPage()
	{
		Workshop w = Load();
		OpenWorkbench(w);
		DragToItsPlace(w, w.A);
		DragToItsPlace(w, w.B);

		// The game goes to the background, then starts over.
		EngineHost.SendApplicationPause(true);
		w = Load();

		Assert.Equal(new[] { "PartA", "PartB" }, w.Model.WorkGroup.parts.ConvertAll(p => p.name).ToArray());
		Assert.Equal(new[] { w.C }, w.Model.PartGroups.ConvertAll(g => g.basePart).ToArray());
		Assert.Equal(0, w.Chapter.finishedPageIndex);
		Assert.True(w.A.renderer.enabled && w.B.renderer.enabled);
		Assert.False(w.C.renderer.enabled);
	}

	[Fact]
	public void ExpertModeAsksForEveryPartOfTheChapter()
	{
		Workshop w = Load();
		w.Manual.book.ExpertMode = true;
		EngineHost.SendApplicationPause(true);
		w = Load();
		OpenWorkbench(w);

		Assert.True(w.Manual.book.ExpertMode);
		Assert.Equal(new[] { "PartA", "PartB", "PartC" }, w.Manual.pageRequiredParts.ConvertAll(p => p.name).OrderBy(n => n).ToArray());

		// Page 1's part goes on before page 0 is done.
		DragToItsPlace(w, w.A);
		DragToItsPlace(w, w.C);
		Assert.Equal(new[] { w.A, w.C }, w.Model.WorkGroup.parts.ToArray());
	}

	[Fact]
	public void ADroppedPartGetsItsTapPointsPlaced()
	{
		Workshop w = Load();
		OpenWorkbench(w);

		DragToItsPlace(w, w.A);
		EngineHost.Run(30);
		Assert.Empty(w.Screws.availableTapPoints);
		List<SubPart> screws = w.A.SubParts.FindAll(sp => sp.name.StartsWith("ScrewMesh"));
		Assert.Equal(2, screws.Count);
		Assert.Contains(screws, sp => sp.transform.position == new Vector3(0f, 0f, -0.2f));
	}

	[Fact]
	public void ShowingTheCrossSectionTellsTheTapPartsWhichPointsItTakesAway()
	{
		Workshop w = Load();
		OpenWorkbench(w);

		w.CrossSections.ShowCrossSection(true);
		Assert.True(w.Screws.availableTapPoints.Find(tp => tp.TapPointA.name == "Screw1").Transparent);
		Assert.False(w.Screws.availableTapPoints.Find(tp => tp.TapPointA.name == "Screw2").Transparent);
		Assert.False(w.Screws.TapPoints[0].gameObject.activeSelf);

		w.CrossSections.ShowCrossSection(false);
		Assert.False(w.Screws.availableTapPoints.Find(tp => tp.TapPointA.name == "Screw1").Transparent);
		Assert.True(w.Screws.TapPoints[0].gameObject.activeSelf);
	}

	/// <summary>
	/// The "hub" scene's builder: the hub with its options and music, its camera and player, and its frontend
	/// with the loading screen; the tutorial's model sits in Resources, where the hub reads its info.
	/// </summary>
	static void BuildHub()
	{
		GameObject hub = new GameObject("Hub");
		hub.AddComponent<Options>();
		hub.AddComponent<SoundSource>();
		hub.AddComponent<Jukebox>().Playlists = new List<Jukebox.PlaylistDef> { new Jukebox.PlaylistDef { Playlist = new List<AudioClip>() } };
		hub.AddComponent<Hub>();
		Child(hub, "Player").AddComponent<Player>();

		GameObject camera = new GameObject("HubCamera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<CameraAutoRotate>();
		camera.AddComponent<HubCamera>();

		GameObject gui = new GameObject("Gui");
		GameObject loading = Child(gui, "Screen_Loading");
		loading.AddComponent<GuiTransform>();
		Child(loading, "progressBar").AddComponent<GuiProgressBar>();
		loading.AddComponent<GuiViewLoadingScreen>();
		GuiFrontendHub frontend = gui.AddComponent<GuiFrontendHub>();
		// The scene's data: the hub shows no default views here.
		typeof(GuiFrontendTelrotro).GetField("m_DefaultViews", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(frontend, new GuiView[0]);
	}

	[Fact]
	public void TheHubLoadsTheChosenModelIntoTheWorkshop()
	{
		UseServer();
		// An asset, not a scene object: scene loads leave it.
		GameObject tutorialModel = new GameObject(Tutorial.Instance.startModel);
		tutorialModel.hideFlags = HideFlags.HideAndDontSave;
		tutorialModel.SetActive(false);
		tutorialModel.AddComponent<Model>().AssetBundleInfo = new ModelInfo { PackageName = Tutorial.Instance.startModel };
		EngineHost.RegisterResource(Tutorial.Instance.startModel, tutorialModel);
		EngineHost.RegisterScene("hub", BuildHub);
		EngineHost.RegisterScene("dlc", BuildScene);
		Application.LoadLevel("hub");
		for (int i = 0; i < 200 && Hub.Instance.LoadInProgress; ++i)
		{
			EngineHost.Step(1f / 60f);
		}
		Assert.False(Hub.Instance.LoadInProgress);

		Hub.Instance.TryToBuildModel(PackageName);
		for (int i = 0; i < 200 && (Game.Instance == null || Game.Instance.Model == null); ++i)
		{
			EngineHost.Step(1f / 60f);
		}
		EngineHost.Run(2);

		Assert.Equal("dlc", Application.loadedLevelName);
		Assert.Same(m_Scene.Model, Game.Instance.Model);
		Assert.False(Game.LoadingScreenActive);
		Assert.Equal(PackageName, GameSave.CurrentModel);
	}

	[Fact]
	public void ABoxedKitStartsAtItsBoxAndItsBagGoesOnTheWorkbench()
	{
		m_Boxed = true;
		Workshop w = Load();
		Assert.Equal(Game.E_Mode.BoxView, w.Game.mode);
		Assert.True(w.Box.isShown);
		Assert.Empty(w.Model.WorkGroup.parts);

		// Taps on the lid, then on the bag, as the box screen passes them on.
		Camera boxCamera = GameCamera.Instance.BoxCamera;
		w.Box.TouchHitTest(boxCamera.WorldToScreenPoint(w.Box.m_Cover.GetComponent<Renderer>().bounds.center));
		EngineHost.Run(10);
		Assert.True(w.Box.isCoverOpened);
		Assert.Same(w.Bag, w.Model.Box.currentBag);
		w.Box.TouchHitTest(boxCamera.WorldToScreenPoint(w.Bag.GetComponent<Renderer>().bounds.center));
		EngineHost.Run(120);

		Assert.Equal(Game.E_Mode.Workbench, w.Game.mode);
		Assert.False(w.Box.isShown);
		Assert.Equal(new[] { w.A }, w.Model.WorkGroup.parts.ToArray());
		Assert.True(w.A.renderer.enabled);
		Assert.Equal(0, w.Manual.manualChapter);
		Assert.True(w.Model.BuildStartedTime > 0f);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void TappingAPlacedPartPlaysAndStopsItsAnimation()
	{
		Workshop w = Load();
		OpenWorkbench(w);
		DragToItsPlace(w, w.A);
		w.Game.OpenGameMode();
		EngineHost.Run(2);

		TapAt(GameCamera.Instance.WorldCamera.WorldToScreenPoint(w.A.renderer.bounds.center));
		Assert.True(w.Animator.GetBool("Spin"));
		TapAt(GameCamera.Instance.WorldCamera.WorldToScreenPoint(w.A.renderer.bounds.center));
		Assert.False(w.Animator.GetBool("Spin"));
		Assert.Equal(0, EngineHost.ErrorCount);
	}
}
