using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using ModelElements;
using UnityEngine;

/// <summary>
/// What several test classes build alike: plain, drawn and GUI objects, a manual page, the workshop ("dlc") scene's
/// Game, camera rig, player and manual book, a kit's model, the scene's load, a tap of a finger, and the way to the
/// stand-in server.
/// </summary>
static class TestScenes
{
	public static Material NewMaterial()
	{
		return new Material(Shader.Find("Monzo/Lit"));
	}

	public static Mesh Cube()
	{
		Mesh mesh = new Mesh();
		mesh.vertices = new[] { new Vector3(-0.2f, -0.2f, -0.2f), new Vector3(0.2f, 0.2f, 0.2f) };
		mesh.RecalculateBounds();
		return mesh;
	}

	public static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
		}
		return go;
	}

	public static MeshRenderer Mesh(GameObject go)
	{
		go.AddComponent<MeshFilter>().mesh = Cube();
		MeshRenderer renderer = go.AddComponent<MeshRenderer>();
		renderer.sharedMaterials = new[] { NewMaterial() };
		return renderer;
	}

	public static T Drawn<T>(GameObject go) where T : Component
	{
		Mesh(go);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// A GUI widget at a rect of its parent.
	/// </summary>
	public static T Gui<T>(GameObject parent, string name, Rect rect) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		go.AddComponent<GuiTransform>().LocalPosition = rect;
		return go.AddComponent<T>();
	}

	public static ManualPage Page(params Part[] parts)
	{
		ManualPage page = new ManualPage();
		page.Page = new Texture2D(4, 4);
		page.RequiredParts = new List<ManualRequiredPart>();
		page.RequiredMultiParts = new List<ManualRequiredMultiPart>();
		foreach (Part part in parts)
		{
			page.RequiredParts.Add(new ManualRequiredPart { RequiredPart = part });
		}
		return page;
	}

	/// <summary>
	/// The workshop's Game root: options, sound, music, the Game and its part selector.
	/// </summary>
	public static Game NewGame()
	{
		GameObject game = new GameObject("Game");
		game.AddComponent<Options>();
		game.AddComponent<SoundSource>();
		game.AddComponent<Jukebox>().Playlists = new List<Jukebox.PlaylistDef> { new Jukebox.PlaylistDef { Playlist = new List<AudioClip>() } };
		Game component = game.AddComponent<Game>();
		Child(game, "ModelPartSelector").AddComponent<ModelPartSelector>();
		return component;
	}

	/// <summary>
	/// The workshop as the workbench needs it: the Game with its paint shop, the game camera rig, the player and the
	/// manual book. The kit goes under the Game's object.
	/// </summary>
	public static Game NewWorkbench()
	{
		Game component = NewGame();
		GameObject game = component.gameObject;
		Child(game, "PaintShop_PaintInstances").AddComponent<PaintShop>();

		GameObject camera = new GameObject("GameCamera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 0.5f, -6f);
		camera.AddComponent<Camera>();
		Child(camera, "BoxCamera").AddComponent<Camera>().enabled = false;
		camera.AddComponent<CameraAutoRotate>();
		camera.AddComponent<CameraBackground>();
		camera.AddComponent<GameCamera>();

		new GameObject("Player").AddComponent<Player>();

		GameObject manual = Child(game, "Manual");
		manual.AddComponent<Manual>();
		GameObject book = Child(Child(manual, "BookHolder"), "Book");
		book.AddComponent<AudioSource>();
		Drawn<Page>(Child(book, "LeftPage"));
		Drawn<Page>(Child(book, "RightPage"));
		Drawn<Page>(Child(book, "NewPage"));
		Drawn<ActivePage>(Child(book, "ActivePage"));
		Drawn<BookBackground>(Child(book, "BookBackground"));
		Drawn<ResizeHelper>(Child(book, "ResizeHelper"));
		Book bookComponent = book.AddComponent<Book>();
		bookComponent.m_BasicMaterials = new[] { NewMaterial(), NewMaterial(), NewMaterial(), NewMaterial() };
		bookComponent.m_PaperTextures = new Texture[] { new Texture2D(4, 4), new Texture2D(4, 4) };
		bookComponent.m_PageTextures = new Texture[1];
		return component;
	}

	/// <summary>
	/// A kit's model, inactive under the Game, as an asset bundle holds it: its root (RootObject) and the default
	/// camera place, looking at the origin.
	/// </summary>
	public static Model NewKit(Game game, string packageName, Vector3 cameraDefault)
	{
		GameObject kit = Child(game.gameObject, "Kit");
		kit.SetActive(false);
		Model model = kit.AddComponent<Model>();
		model.AssetBundleInfo = new ModelInfo { PackageName = packageName };
		model.RootObject = Child(kit, "Root");
		GameObject camera = Child(kit, "CameraDefault");
		camera.transform.position = cameraDefault;
		camera.transform.LookAt(Vector3.zero);
		model.CameraDefault = camera.transform;
		return model;
	}

	/// <summary>
	/// Loads the "dlc" scene that the builder makes for the kit, as the hub does, and runs its first frames.
	/// </summary>
	public static void LoadWorkshop(System.Action build, string packageName)
	{
		EngineHost.RegisterScene("dlc", build);
		PersistentInfo.Instance.packageName = packageName;
		Application.LoadLevel("dlc");
		EngineHost.Run(5);
	}

	/// <summary>
	/// A tap of finger 0 at a screen point, through the input manager as the engine feeds it.
	/// </summary>
	public static void TapAt(Vector2 screenPoint)
	{
		EngineHost.Touches(new Touch { fingerId = 0, phase = TouchPhase.Began, position = screenPoint });
		EngineHost.Step(1f / 60f);
		EngineHost.Touches(new Touch { fingerId = 0, phase = TouchPhase.Ended, position = screenPoint });
		EngineHost.Step(1f / 60f);
		EngineHost.Touches();
		EngineHost.Step(1f / 60f);
	}

	/// <summary>
	/// The stand-in server, the folder server/ of the repository.
	/// </summary>
	public static string ServerFolder([CallerFilePath] string sourceFile = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(sourceFile), "..", "..", "server"));
	}

	/// <summary>
	/// Points the game at the stand-in server.
	/// </summary>
	public static void UseServer()
	{
		SetServerUrl("file://" + ServerFolder());
	}

	public static void SetServerUrl(string url)
	{
		GlobalSettings settings = GlobalSettings.Load(DLC.SERVER_SETTINGS);
		settings.SetString(DLC.SERVER_URL_KEY, url);
		settings.Save();
	}
}
