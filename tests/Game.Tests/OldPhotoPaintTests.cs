using System.Collections.Generic;
using System.Reflection;
using ModelElements;
using UnityEngine;
using Xunit;
using static TestScenes;

/// <summary>
/// Painting, stickers and photos in the workshop ("dlc") scene. The scene holds what the engine would load:
/// the game camera with its sticker camera and background, the player, the Game with its part selector, paint
/// shop (the Basic set: a white and a red paint) and sticker sets (a free set and the Dinosaurs01 pack), the
/// photo studio and the photo editor with two effects and two borders, a built model of two parts, and a GUI
/// frontend with the paint shop, sticker shop, photo studio and photo editor screens as their menus look
/// their children up.
/// </summary>
public class OldPhotoPaintTests : System.IDisposable
{
	const string PackageName = "TestKit";

	public OldPhotoPaintTests()
	{
		EngineHost.Reset();
		Application.persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "PhotoPaintTests", System.Guid.NewGuid().ToString("N"));
		// Behind the tutorial: it is finished (what the game saves), and its own script has set its flag.
		GameSave.TutorialProgress = Tutorial.E_Progress.End.ToString();
		PlayerPrefs.SetInt("monzoTutorial", 1);
	}

	/// <summary>
	/// Each test closes the screens it opened: the sticker shop listens to the sticker catalogue, which
	/// outlives the scene, until it is closed.
	/// </summary>
	public void Dispose()
	{
		if (m_Scene != null && m_Scene.Gui != null)
		{
			m_Scene.Gui.PopAllViews(true);
		}
	}

	sealed class Frontend : GuiFrontend
	{
	}

	sealed class Workshop
	{
		public Game Game;
		public Model Model;
		public Part A;
		public Part B;
		public Paint Red;
		public Frontend Gui;
		public GuiMenuPaintShop PaintShopMenu;
		public GuiPaintsInventory Paints;
		public GuiPaintCategories PaintCategories;
		public Sticker TRex;
		public GuiMenuStickerShop StickerShopMenu;
		public GuiStickerCategories StickerCategories;
		public GuiStickersInventory Stickers;
		public GuiStickerGizmo Gizmo;
		public PhotoStudio Studio;
		public GuiMenuPhotoStudio StudioMenu;
		public PhotoEditor Editor;
		public GuiMenuPhotoEditor EditorMenu;
		public GuiPhotoEditorPhotosInventory Photos;
		public GuiPhotoEffectsInventory Effects;
		public GuiPhotoBorderInventory Borders;
		public tishi Tip;
	}

	// ---- scene -----------------------------------------------------------------------------------------------------

	/// <summary>
	/// Sets a serialized private field, as the engine does when it loads a scene.
	/// </summary>
	static void Serialized(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}

	static Material NewMaterial(Color color)
	{
		Material material = TestScenes.NewMaterial();
		material.color = color;
		return material;
	}

	static Part NewPart(GameObject root, string name, Vector3 position)
	{
		GameObject go = Child(root, name);
		go.transform.position = position;
		Mesh mesh = new Mesh();
		mesh.vertices = new[] { new Vector3(-0.5f, -0.5f, -0.5f), new Vector3(0.5f, 0.5f, 0.5f) };
		mesh.RecalculateBounds();
		go.AddComponent<MeshFilter>().mesh = mesh;
		go.AddComponent<MeshRenderer>().sharedMaterials = new[] { NewMaterial(new Color(0.5f, 0.5f, 0.5f, 1f)) };
		go.AddComponent<BoxCollider>().size = Vector3.one;
		return go.AddComponent<Part>();
	}

	static Paint NewPaint(GameObject category, string name, Color color)
	{
		Paint paint = Child(category, name).AddComponent<Paint>();
		Serialized(paint, "m_Id", name);
		Serialized(paint, "m_Color", color);
		Serialized(paint, "m_Material", NewMaterial(color));
		return paint;
	}

	static Sticker NewSticker(GameObject category, string name)
	{
		Sticker sticker = Child(category, name).AddComponent<Sticker>();
		Texture2D sheet = new Texture2D(8, 8);
		sheet.name = name;
		Serialized(sticker, "m_Texture", sheet);
		return sticker;
	}

	static GameObject Plain(GameObject parent, string name)
	{
		GameObject go = Child(parent, name);
		go.SetActive(false);
		return go;
	}

	Workshop m_Scene;

	Workshop Load()
	{
		LoadWorkshop(BuildScene, PackageName);
		Assert.Same(m_Scene.Model, m_Scene.Game.Model);
		// The frontend puts the photo editor over the other screens while it is shown.
		Workshop scene = m_Scene;
		PhotoEditor.Instance.ShowPhotoEditor += (show, nameId, package) =>
		{
			if (show)
			{
				scene.Gui.PushView(scene.EditorMenu);
			}
			else
			{
				scene.Gui.PopView<GuiMenuPhotoEditor>();
			}
		};
		// The model is built, as the workbench's assemble-all button builds it.
		m_Scene.Model.AssembleAll(false);
		EngineHost.Run(1);
		return m_Scene;
	}

	void BuildScene()
	{
		Workshop w = new Workshop();
		m_Scene = w;

		w.Game = NewGame();
		GameObject game = w.Game.gameObject;
		game.AddComponent<ChooseModel>();
		game.AddComponent<GameGui>();

		// The paint sets: the shop wakes first, then the paints of the Basic set register with it.
		GameObject instances = Child(game, "PaintShop_PaintInstances");
		instances.AddComponent<PaintShop>();
		GameObject basic = Child(instances, "Basic");
		basic.AddComponent<Category>().NameId = 1900;
		NewPaint(basic, "BaseWhite", Color.white);
		w.Red = NewPaint(basic, "Red", Color.red);

		// The sticker sets: a free set of shapes and the Dinosaurs01 pack.
		GameObject stickerSets = Child(game, "StickerSets");
		GameObject shapes = Child(stickerSets, "BasicShapes");
		shapes.AddComponent<Category>();
		NewSticker(shapes, "Circle");
		GameObject dinosaurs = Child(stickerSets, "Dinosaurs01");
		dinosaurs.AddComponent<Category>();
		w.TRex = NewSticker(dinosaurs, "TRex");
		NewSticker(dinosaurs, "Stegosaurus");

		GameObject camera = new GameObject("GameCamera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 0f, -6f);
		camera.AddComponent<Camera>();
		Child(camera, "BoxCamera").AddComponent<Camera>().enabled = false;
		Child(camera, "StickerCamera").AddComponent<Camera>().enabled = false;
		Child(camera, "Background").AddComponent<CameraBackground>();
		camera.AddComponent<CameraAutoRotate>();
		camera.AddComponent<GameCamera>();

		new GameObject("Player").AddComponent<Player>();

		w.Studio = Child(game, "PhotoStudio").AddComponent<PhotoStudio>();
		BuildPhotoEditor(w);

		w.Model = NewKit(w.Game, PackageName, new Vector3(0f, 0f, -6f));
		GameObject kit = w.Model.gameObject;
		GameObject root = w.Model.RootObject;
		w.A = NewPart(root, "PartA", new Vector3(-0.5f, 0f, 0f));
		w.B = NewPart(root, "PartB", new Vector3(0.5f, 0f, 0f));
		kit.AddComponent<AssemblyManualContent>().Chapters = new List<ManualChapter>
		{
			new ManualChapter { Pages = new List<ManualPage>(), Papers = new List<ManualPaper>() },
		};

		BuildGui(w);
	}

	/// <summary>
	/// The frontend with the screens as the menus look their children up. The lists sit at the right edge,
	/// so the model in the middle of the screen stays free for taps.
	/// </summary>
	static void BuildGui(Workshop w)
	{
		w.Gui = new GameObject("Gui").AddComponent<Frontend>();
		GameObject gui = w.Gui.gameObject;
		Plain(gui, "Screen_Tutorial");

		GuiViewPopupYesNoPaint popup = Gui<GuiViewPopupYesNoPaint>(gui, "Popup_YesNoPaint", new Rect(0f, 0f, 1280f, 720f));
		Gui<GuiText>(popup.gameObject, GuiViewPopupBase.CAPTION, new Rect(400f, 200f, 480f, 40f));
		Gui<GuiText>(popup.gameObject, GuiViewPopupBase.TEXT, new Rect(400f, 260f, 480f, 40f));
		Gui<GuiButton>(popup.gameObject, GuiViewPopupYesNo.YES_BUTTON, new Rect(400f, 400f, 200f, 80f));
		Gui<GuiButton>(popup.gameObject, GuiViewPopupYesNo.NO_BUTTON, new Rect(680f, 400f, 200f, 80f));

		BuildStickerShop(w);
		BuildPhotoStudio(w);
		BuildPhotoEditorScreen(w);

		w.PaintShopMenu = Gui<GuiMenuPaintShop>(gui, "Screen_PaintShop", new Rect(0f, 0f, 1280f, 720f));
		GameObject paintShop = w.PaintShopMenu.gameObject;
		Plain(paintShop, "freesign");
		Plain(paintShop, "NoBuy");
		Gui<GuiButton>(paintShop, "button_Assemble", new Rect(0f, 0f, 100f, 60f));
		Gui<GuiButton>(paintShop, "button_ResetZoom", new Rect(0f, 60f, 100f, 60f));
		Gui<GuiButtonHidingLabel>(paintShop, "button_Clear", new Rect(0f, 620f, 100f, 100f));
		Gui<GuiButtonHidingLabel>(paintShop, "button_Undo", new Rect(100f, 620f, 100f, 100f));
		Gui<GuiButton>(paintShop, "button_PaintAll", new Rect(200f, 620f, 100f, 100f));

		GuiScrollingList paints = Gui<GuiScrollingList>(paintShop, "scroller_Paints", new Rect(1180f, 100f, 100f, 600f));
		w.Paints = paints.gameObject.AddComponent<GuiPaintsInventory>();
		GuiPaintsRenderer swatch = Gui<GuiPaintsRenderer>(paints.gameObject, "PaintItem", new Rect(0f, 0f, 100f, 100f));
		GuiGroup item = Gui<GuiGroup>(swatch.gameObject, "Item", new Rect(0f, 0f, 100f, 100f));
		Gui<GuiImage>(item.gameObject, "Image", new Rect(10f, 10f, 80f, 80f));
		Gui<GuiImage>(swatch.gameObject, "Separator", new Rect(0f, 0f, 100f, 4f));
		Gui<GuiButton>(paints.gameObject, "CloseButton", new Rect(0f, -60f, 100f, 60f));

		GuiScroller categories = Gui<GuiScroller>(paintShop, "scroller_Categories", new Rect(1080f, 100f, 100f, 600f));
		w.PaintCategories = categories.gameObject.AddComponent<GuiPaintCategories>();
		w.PaintCategories.m_PaintsInventory = w.Paints;
		GuiPaintCategoryRenderer category = Gui<GuiPaintCategoryRenderer>(categories.gameObject, "CategoryItem", new Rect(0f, 0f, 100f, 60f));
		GuiGroup categoryItem = Gui<GuiGroup>(category.gameObject, "Item", new Rect(0f, 0f, 100f, 60f));
		Gui<GuiImage>(categoryItem.gameObject, "ShopImage", new Rect(0f, 0f, 20f, 20f));
		Gui<GuiText>(category.gameObject, GuiButton.LABEL, new Rect(0f, 20f, 100f, 40f));
	}

	/// <summary>
	/// The sticker shop: the sticker categories and stickers on the right, the colour panel (a second paints
	/// inventory, for stickers) on the left, and the gizmo that edits the sticker between them.
	/// </summary>
	static void BuildStickerShop(Workshop w)
	{
		GameObject gui = w.Gui.gameObject;
		w.StickerShopMenu = Gui<GuiMenuStickerShop>(gui, "Screen_StickerShop", new Rect(0f, 0f, 1280f, 720f));
		GameObject shop = w.StickerShopMenu.gameObject;
		// Views are stacked by the frontend; until then their lists are not woken.
		shop.SetActive(false);
		Plain(shop, "freesign");
		Plain(shop, "NoBuy");
		Plain(shop, "NoBuy1");
		Gui<GuiButtonHidingLabel>(shop, "button_Clear", new Rect(0f, 620f, 100f, 100f));
		Gui<GuiButtonHidingLabel>(shop, "button_Camera", new Rect(100f, 620f, 100f, 100f));

		GuiCoreList categories = Gui<GuiCoreList>(shop, "list_StickerCategories", new Rect(1080f, 100f, 100f, 600f));
		w.StickerCategories = categories.gameObject.AddComponent<GuiStickerCategories>();
		// The scene links the tutorial screen, which the list reads as it is first enabled.
		w.StickerCategories.screen_Tutorial1 = gui.transform.Find("Screen_Tutorial").gameObject;
		GuiStickerCategoryRenderer category = Gui<GuiStickerCategoryRenderer>(categories.gameObject, "CategoryItem", new Rect(0f, 0f, 100f, 60f));
		GuiGroup categoryItem = Gui<GuiGroup>(category.gameObject, "Item", new Rect(0f, 0f, 100f, 60f));
		Gui<GuiImage>(categoryItem.gameObject, "ShopImage", new Rect(0f, 0f, 20f, 20f));
		Gui<GuiText>(category.gameObject, GuiButton.LABEL, new Rect(0f, 20f, 100f, 40f));

		GuiScroller stickers = Gui<GuiScroller>(shop, "scroller_Stickers", new Rect(1180f, 100f, 100f, 600f));
		w.Stickers = stickers.gameObject.AddComponent<GuiStickersInventory>();
		GuiStickerRenderer sticker = Gui<GuiStickerRenderer>(stickers.gameObject, "StickerItem", new Rect(0f, 0f, 100f, 100f));
		GuiGroup stickerItem = Gui<GuiGroup>(sticker.gameObject, "Item", new Rect(0f, 0f, 100f, 100f));
		Gui<GuiImage>(stickerItem.gameObject, "Image", new Rect(10f, 10f, 80f, 80f)).Material = new Material(Shader.Find("Gui/Image"));
		Gui<GuiButton>(stickers.gameObject, "CloseButton", new Rect(0f, -60f, 100f, 60f));

		GuiScroller colorCategories = Gui<GuiScroller>(shop, "scroller_PaintCategories", new Rect(100f, 100f, 100f, 500f));
		GuiPaintCategories colorCategoryList = colorCategories.gameObject.AddComponent<GuiPaintCategories>();
		GuiPaintCategoryRenderer colorCategory = Gui<GuiPaintCategoryRenderer>(colorCategories.gameObject, "CategoryItem", new Rect(0f, 0f, 100f, 60f));
		GuiGroup colorCategoryItem = Gui<GuiGroup>(colorCategory.gameObject, "Item", new Rect(0f, 0f, 100f, 60f));
		Gui<GuiImage>(colorCategoryItem.gameObject, "ShopImage", new Rect(0f, 0f, 20f, 20f));
		Gui<GuiText>(colorCategory.gameObject, GuiButton.LABEL, new Rect(0f, 20f, 100f, 40f));

		GuiScrollingList colors = Gui<GuiScrollingList>(shop, "scroller_PaintsInventory", new Rect(0f, 100f, 100f, 500f));
		GuiPaintsInventory colorList = colors.gameObject.AddComponent<GuiPaintsInventory>();
		colorList.UseMask = ItemPaint.UseMask.Sticker;
		colorList.AllowUnselectItem = false;
		colorCategoryList.m_PaintsInventory = colorList;
		GuiPaintsRenderer swatch = Gui<GuiPaintsRenderer>(colors.gameObject, "PaintItem", new Rect(0f, 0f, 100f, 100f));
		GuiGroup swatchItem = Gui<GuiGroup>(swatch.gameObject, "Item", new Rect(0f, 0f, 100f, 100f));
		Gui<GuiImage>(swatchItem.gameObject, "Image", new Rect(10f, 10f, 80f, 80f));
		GuiToggle show = Gui<GuiToggle>(colors.gameObject, "toggle_Show", new Rect(0f, -60f, 100f, 60f));
		show.Value = true;
		Gui<GuiButton>(show.gameObject, "Hint", new Rect(100f, 0f, 100f, 60f));
		Gui<GuiImage>(show.gameObject, "Image", new Rect(0f, 0f, 60f, 60f));

		w.Gizmo = Gui<GuiStickerGizmo>(shop, "Gizmo", new Rect(540f, 260f, 200f, 200f));
		GameObject gizmo = w.Gizmo.gameObject;
		Gui<GuiButton>(gizmo, "button_Apply", new Rect(0f, -60f, 60f, 60f));
		Gui<GuiButton>(gizmo, "button_Delete", new Rect(140f, -60f, 60f, 60f));
		Gui<GuiButton>(gizmo, "button_Up", new Rect(-60f, 0f, 60f, 60f));
		Gui<GuiButton>(gizmo, "button_Down", new Rect(-60f, 140f, 60f, 60f));
		Gui<GuiButton>(gizmo, "button_RotateScale", new Rect(170f, 70f, 60f, 60f));
		Gui<GuiToggle>(gizmo, "toggle_PassThrough", new Rect(0f, 200f, 60f, 60f));
		Gui<GuiToggle>(gizmo, "toggle_Twins", new Rect(70f, 200f, 60f, 60f));
		Gui<GuiToggle>(gizmo, "toggle_Mirror", new Rect(140f, 200f, 60f, 60f));
		Gui<GuiImage>(gizmo, "image_Sticker", new Rect(50f, 50f, 100f, 100f));
	}

	/// <summary>
	/// The photo editor and its render set-up: the off-screen photo camera with the wall the passes are drawn
	/// on, two effects (ids 10 and 11, the second one behind reward key choosejiangli1) and two borders (ids 20
	/// and 21, the second one behind choosejiangli8). The editor wakes before its effects and borders.
	/// </summary>
	static void BuildPhotoEditor(Workshop w)
	{
		EngineHost.RegisterResource("Materials/PhotoEditor/PhotoEffects/PhotoEffectNegative", NewMaterial(Color.white));
		EngineHost.RegisterResource("Materials/PhotoEditor/PhotoEffects/PhotoEffectBW", NewMaterial(Color.white));

		GameObject editor = new GameObject("PhotoEditor");
		w.Editor = editor.AddComponent<PhotoEditor>();
		PhotoEditorRenderManager render = editor.AddComponent<PhotoEditorRenderManager>();
		render.m_PhotoCamera = Child(editor, "PhotoCamera").AddComponent<Camera>();
		render.m_PhotoCamera.enabled = false;
		render.m_PhotoCamera.orthographic = true;
		render.m_TelrotroLogo = NewMaterial(Color.white);
		render.m_ModelNameLogo = NewMaterial(Color.white);
		GameObject wall = Child(editor, "Wall");
		wall.AddComponent<MeshFilter>();
		wall.AddComponent<MeshRenderer>().sharedMaterial = NewMaterial(Color.white);
		wall.AddComponent<PhotoEffectWall>();

		GameObject negative = Child(editor, "Effect_Negative");
		Serialized(negative.AddComponent<PhotoEffectBase>(), "m_Id", 10);
		negative.AddComponent<PhotoEffectProcedureNegative>();
		GameObject bw = Child(editor, "Effect_BW");
		Serialized(bw.AddComponent<PhotoEffectBase>(), "m_Id", 11);
		bw.AddComponent<PhotoEffectProcedureBW>();

		Serialized(Child(editor, "Border_None").AddComponent<PhotoBorderBase>(), "m_Id", 20);
		PhotoBorderBase frame = Child(editor, "Border_Frame").AddComponent<PhotoBorderBase>();
		Serialized(frame, "m_Id", 21);
		Serialized(frame, "m_Material", NewMaterial(Color.white));
	}

	/// <summary>
	/// The photo studio screen: the shoot and album buttons, the FOV toggle and slider, the backgrounds list.
	/// </summary>
	static void BuildPhotoStudio(Workshop w)
	{
		GameObject gui = w.Gui.gameObject;
		w.StudioMenu = Gui<GuiMenuPhotoStudio>(gui, "Screen_PhotoStudio", new Rect(0f, 0f, 1280f, 720f));
		GameObject studio = w.StudioMenu.gameObject;
		Animated<GuiToggle>(studio, "toggle_Fov", new Rect(0f, 0f, 100f, 60f));
		Animated<GuiToggle>(studio, "toggle_CrossSection", new Rect(0f, 60f, 100f, 60f));
		Animated<GuiButton>(studio, "button_AnimActions", new Rect(0f, 120f, 100f, 60f));
		GuiButton album = Animated<GuiButton>(studio, "button_PhotoAlbum", new Rect(0f, 620f, 100f, 100f));
		Gui<GuiImage>(album.gameObject, "HintContest", new Rect(0f, 0f, 20f, 20f));
		GuiButton shoot = Animated<GuiButton>(studio, "button_Shoot", new Rect(590f, 620f, 100f, 100f));
		Gui<GuiImage>(shoot.gameObject, "Hint", new Rect(0f, -40f, 100f, 40f));
		Animated<GuiSlider>(studio, "slider_Fov", new Rect(0f, 200f, 60f, 300f));
		Animated<GuiButtonHidingLabel>(studio, "button_Camera", new Rect(100f, 620f, 100f, 100f));
		Gui<GuiText>(studio, "PhotoCounter", new Rect(80f, 620f, 20f, 20f));
		Gui<GuiImage>(studio, "Flash", new Rect(0f, 0f, 1280f, 720f)).IsVisible = false;
		Gui<GuiImage>(studio, "capturedPhotoImage", new Rect(340f, 160f, 600f, 400f)).Material = NewMaterial(Color.white);
		Gui<GuiText>(studio, "Caption", new Rect(400f, 0f, 480f, 40f));
		Gui<GuiImage>(studio, "UpperBackground", new Rect(0f, 0f, 1280f, 40f));

		GuiScroller backgrounds = Gui<GuiScroller>(studio, "scroller_Backgrounds", new Rect(1180f, 100f, 100f, 500f));
		backgrounds.gameObject.AddComponent<GuiPhotoBackgroudsInventory>();
		GuiListItemRenderer background = Gui<GuiListItemRenderer>(backgrounds.gameObject, "BackgroundItem", new Rect(0f, 0f, 100f, 100f));
		Gui<GuiImage>(background.gameObject, "Image", new Rect(0f, 0f, 100f, 100f));
		Gui<GuiButton>(backgrounds.gameObject, "CloseButton", new Rect(0f, -60f, 100f, 60f));
	}

	static T Animated<T>(GameObject parent, string name, Rect rect) where T : Component
	{
		T widget = Gui<T>(parent, name, rect);
		widget.gameObject.AddComponent<GuiTransformInterpolator>();
		return widget;
	}

	/// <summary>
	/// The photo editor screen: the grid of the album's thumbnails with its manage buttons, the edited photo
	/// with the effects and frames buttons and lists, the full-screen image, and the tip of the locked effects
	/// and borders.
	/// </summary>
	static void BuildPhotoEditorScreen(Workshop w)
	{
		GameObject gui = w.Gui.gameObject;
		w.EditorMenu = Gui<GuiMenuPhotoEditor>(gui, "Screen_PhotoEditor", new Rect(0f, 0f, 1280f, 720f));
		GameObject screen = w.EditorMenu.gameObject;

		GuiGroup hideGui = Gui<GuiGroup>(screen, "HideGui", new Rect(0f, 0f, 1280f, 60f));
		Gui<GuiButton>(hideGui.gameObject, "CloseButton", new Rect(0f, 0f, 100f, 60f));
		Gui<GuiText>(screen, "Caption", new Rect(400f, 0f, 480f, 40f));
		Gui<GuiText>(screen, "CaptionDirector", new Rect(400f, 40f, 480f, 40f));
		GuiButton fullscreen = Gui<GuiButton>(screen, "ButtonFullscreen", new Rect(0f, 0f, 1280f, 720f));
		Serialized(fullscreen.gameObject.AddComponent<GuiTransformInterpolator>(), "m_Name", "ScaleIn");
		Serialized(fullscreen.gameObject.AddComponent<GuiTransformInterpolator>(), "m_Name", "MoveIn");
		Gui<GuiImage>(screen, "ImageFullscreen", new Rect(0f, 0f, 1280f, 720f));
		Gui<GuiImage>(screen, "ImageFullscreen43", new Rect(160f, 0f, 960f, 720f));

		GuiGroup director = Gui<GuiGroup>(screen, "PhotoDirector", new Rect(0f, 60f, 1280f, 660f));
		GuiGroup mainButtons = Gui<GuiGroup>(director.gameObject, "MainButtonsGroup", new Rect(0f, 560f, 1280f, 100f));
		Serialized(mainButtons.gameObject.AddComponent<GuiTransformInterpolator>(), "m_Name", "DoPrdeleAZ5");
		Gui<GuiButton>(mainButtons.gameObject, "button_Manage", new Rect(0f, 0f, 100f, 100f));
		GuiGroup doneGroup = Gui<GuiGroup>(director.gameObject, "DoneGroup", new Rect(0f, 560f, 1280f, 100f));
		GuiGroup done = Gui<GuiGroup>(doneGroup.gameObject, "Group", new Rect(0f, 0f, 1280f, 100f));
		Serialized(done.gameObject.AddComponent<GuiTransformInterpolator>(), "m_Name", "DoPrdeleAZ5");
		Gui<GuiButton>(done.gameObject, "button_Done", new Rect(1180f, 0f, 100f, 100f));
		Gui<GuiImage>(doneGroup.gameObject, "Fade", new Rect(0f, 0f, 1280f, 100f));
		GuiScroller grid = Gui<GuiScroller>(director.gameObject, "scroller_Photos", new Rect(0f, 0f, 1280f, 200f));
		w.Photos = grid.gameObject.AddComponent<GuiPhotoEditorPhotosInventory>();
		GuiListItemRenderer thumbnail = Gui<GuiListItemRenderer>(grid.gameObject, "PhotoItem", new Rect(0f, 0f, 200f, 200f));
		Gui<GuiImage>(thumbnail.gameObject, "Image", new Rect(0f, 0f, 200f, 200f)).Material = NewMaterial(Color.white);
		Gui<GuiImage>(thumbnail.gameObject, "Delete", new Rect(0f, 0f, 40f, 40f));

		GuiGroup editor = Gui<GuiGroup>(screen, "PhotoEditor", new Rect(0f, 60f, 1280f, 660f));
		GuiScroller edited = Gui<GuiScroller>(editor.gameObject, "EditedPhotoGroup", new Rect(340f, 40f, 600f, 400f));
		GuiListItemRenderer photo = Gui<GuiListItemRenderer>(edited.gameObject, "EditedItem", new Rect(0f, 0f, 600f, 400f));
		Gui<GuiImage>(photo.gameObject, "Image", new Rect(0f, 0f, 600f, 400f)).Material = NewMaterial(Color.white);
		GuiGroup editButtons = Gui<GuiGroup>(editor.gameObject, "MainButtonsGroup", new Rect(0f, 560f, 1280f, 100f));
		Gui<GuiButton>(editButtons.gameObject, "button_Effects", new Rect(0f, 0f, 100f, 100f));
		Gui<GuiButton>(editButtons.gameObject, "button_Frames", new Rect(100f, 0f, 100f, 100f));
		GuiButton share = Gui<GuiButton>(editButtons.gameObject, "button_Share", new Rect(200f, 0f, 100f, 100f));
		Gui<GuiImage>(share.gameObject, "HintContest", new Rect(0f, 0f, 20f, 20f));
		GuiGroup editGroup = Gui<GuiGroup>(editor.gameObject, "EditGroup", new Rect(0f, 460f, 1280f, 200f));
		w.Effects = IconList<GuiPhotoEffectsInventory>(editGroup.gameObject, "scroller_Effects", new Rect(0f, 0f, 1280f, 100f), true);
		w.Borders = IconList<GuiPhotoBorderInventory>(editGroup.gameObject, "scroller_Borders", new Rect(0f, 100f, 1280f, 100f), false);

		w.Tip = Gui<tishi>(screen, "Tip", new Rect(400f, 300f, 480f, 100f));
		GameObject panel = Child(w.Tip.gameObject, "tishi");
		Gui<GuiText>(panel, "Label", new Rect(0f, 0f, 480f, 100f));
		panel.SetActive(false);
	}

	static T IconList<T>(GameObject parent, string name, Rect rect, bool effects) where T : Component
	{
		GuiScroller list = Gui<GuiScroller>(parent, name, rect);
		GuiBehaviour icon = effects ? (GuiBehaviour)Gui<GuiPhotoEffectsRenderer>(list.gameObject, "Icon", new Rect(0f, 0f, 168f, 100f)) : Gui<GuiListItemRenderer>(list.gameObject, "Icon", new Rect(0f, 0f, 168f, 100f));
		Gui<GuiImage>(icon.gameObject, "Image", new Rect(0f, 0f, 168f, 100f)).Material = NewMaterial(Color.white);
		return list.gameObject.AddComponent<T>();
	}

	// ---- input -----------------------------------------------------------------------------------------------------

	/// <summary>
	/// A tap on a GUI widget: its canvas centre, whose y runs down from the top of the screen.
	/// </summary>
	/// <summary>
	/// A drag of finger 0 between two canvas points, in steps.
	/// </summary>
	static void Drag(Vector2 from, Vector2 to)
	{
		const int steps = 8;
		EngineHost.Touches(new Touch { fingerId = 0, phase = TouchPhase.Began, position = ToScreen(from) });
		EngineHost.Step(1f / 60f);
		Vector2 last = ToScreen(from);
		for (int i = 1; i <= steps; ++i)
		{
			Vector2 next = ToScreen(from + (to - from) * (i / (float)steps));
			EngineHost.Touches(new Touch { fingerId = 0, phase = TouchPhase.Moved, position = next, deltaPosition = next - last });
			last = next;
			EngineHost.Step(1f / 60f);
		}
		EngineHost.Touches(new Touch { fingerId = 0, phase = TouchPhase.Ended, position = last });
		EngineHost.Step(1f / 60f);
		EngineHost.Touches();
		EngineHost.Step(1f / 60f);
	}

	static Vector2 ToScreen(Vector2 canvasPoint)
	{
		return new Vector2(canvasPoint.x, Screen.height - canvasPoint.y);
	}

	static void Tap(GuiBehaviour widget)
	{
		TapAt(ToScreen(widget.GuiTransform.Position.center));
	}

	static void Tap(Part part)
	{
		Vector3 point = GameCamera.Instance.WorldCamera.WorldToScreenPoint(part.transform.position);
		TapAt(point);
	}

	/// <summary>
	/// Opens the paint shop as the game-mode menu does, with the frontend showing its screen, and picks the
	/// Basic category and its red paint as the player does.
	/// </summary>
	static void OpenPaintShop(Workshop w)
	{
		w.Game.OpenPaintShop();
		w.Gui.PushView(w.PaintShopMenu);
		EngineHost.Run(2);

		GuiScroller categories = w.PaintCategories.GetComponent<GuiScroller>();
		categories.Selection = 1;
		EngineHost.Run(1);
		w.Paints.SetSelectedPaint(w.Red);
		EngineHost.Run(1);
	}

	/// <summary>
	/// Nothing the engine ran threw or logged an error; the message shows what did.
	/// </summary>
	static void NoErrors()
	{
		Assert.True(EngineHost.ErrorCount == 0, string.Join("\n", EngineHost.Logs.FindAll(l => l.StartsWith("Exception: ") || l.StartsWith("Error: "))));
	}

	static Material SlotOf(Part part)
	{
		return part.renderer.sharedMaterials[0];
	}

	// ---- painting --------------------------------------------------------------------------------------------------

	[Fact]
	public void TappingAPartPaintsItAndUndoPutsItsMaterialBack()
	{
		Workshop w = Load();
		Material original = SlotOf(w.A);
		OpenPaintShop(w);

		Tap(w.A);
		Part.PaintRecord record = w.A.GetPaintRecord(null, 0);
		Assert.NotNull(record);
		Assert.Same(w.Red, record.paint);
		Assert.Equal(Color.red, SlotOf(w.A).color);
		Assert.Null(w.B.GetPaintRecord(null, 0));

		Tap(w.PaintShopMenu.GetChild<GuiButton>("button_Undo"));
		Assert.Null(w.A.GetPaintRecord(null, 0));
		Assert.Same(original, SlotOf(w.A));
		NoErrors();
	}

	[Fact]
	public void PaintAllPaintsEveryPartAndRemovePaintStripsThemWithTheThinner()
	{
		Workshop w = Load();
		Material originalA = SlotOf(w.A);
		Material originalB = SlotOf(w.B);
		OpenPaintShop(w);
		GuiButtonHidingLabel clear = w.PaintShopMenu.GetChild<GuiButtonHidingLabel>("button_Clear");
		Assert.False(clear.IsEnabled);

		Tap(w.PaintShopMenu.GetChild<GuiButton>("button_PaintAll"));
		GuiViewPopupYesNoPaint popup = w.Gui.GetView<GuiViewPopupYesNoPaint>();
		Assert.Same(popup, w.Gui.TopView);
		Tap(popup.GetChild<GuiButton>(GuiViewPopupYesNo.YES_BUTTON));
		Assert.Same(w.Red, w.A.GetPaintRecord(null, 0).paint);
		Assert.Same(w.Red, w.B.GetPaintRecord(null, 0).paint);
		Assert.True(clear.IsEnabled);

		Tap(clear);
		Assert.Same(popup, w.Gui.TopView);
		Tap(popup.GetChild<GuiButton>(GuiViewPopupYesNo.YES_BUTTON));
		Assert.Empty(w.A.paintMemory);
		Assert.Empty(w.B.paintMemory);
		Assert.Same(originalA, SlotOf(w.A));
		Assert.Same(originalB, SlotOf(w.B));
		Assert.False(clear.IsEnabled);

		// Both went in as one step each: one undo gives back the whole red model.
		Tap(w.PaintShopMenu.GetChild<GuiButton>("button_Undo"));
		Assert.Same(w.Red, w.A.GetPaintRecord(null, 0).paint);
		Assert.Same(w.Red, w.B.GetPaintRecord(null, 0).paint);
		NoErrors();
	}

	// ---- stickers --------------------------------------------------------------------------------------------------

	static void OpenStickerShop(Workshop w)
	{
		w.Game.OpenStickerShop();
		w.Gui.PushView(w.StickerShopMenu);
		EngineHost.Run(2);
	}

	static Model.StickerRecord Record(Workshop w)
	{
		return w.Model.Stickers[0];
	}

	[Fact]
	public void AStickerIsPlacedMovedTurnedAndScaledAndDeleted()
	{
		// The pack was bought.
		PlayerPrefs.SetInt("stickerSet_Dinosaurs01", 1);
		Workshop w = Load();
		OpenStickerShop(w);

		// The Dinosaurs01 pack, then its first sticker.
		TapAt(ToScreen(w.StickerCategories.GetComponent<GuiCoreList>().GetItemPosition(1).center));
		Assert.Same(w.TRex.category, w.StickerCategories.Selected);
		TapAt(ToScreen(w.Stickers.GetComponent<GuiScroller>().GetItemPosition(0).center));
		Assert.Single(w.Model.Stickers);
		Assert.Same(w.TRex, Record(w).Sticker);
		Assert.Equal(0, StickerShop.Workbench.ActiveStickerId);
		Assert.True(w.Gizmo.IsVisible);
		Vector3 placed = Record(w).Projector.Position;
		float size = Record(w).Projector.Size;

		// Dragging the gizmo moves the sticker to the right on the model.
		Vector2 center = w.Gizmo.GuiTransform.Position.center;
		Drag(center, center + new Vector2(60f, 0f));
		Assert.True(Record(w).Projector.Position.x > placed.x + 0.03f);
		Assert.Equal(size, Record(w).Projector.Size);

		// Dragging the rotate/scale handle out and down turns the sticker and makes it bigger.
		Rect handle = w.Gizmo.GetChild<GuiButton>("button_RotateScale").GuiTransform.Position;
		Quaternion turned = Record(w).Projector.Rotation;
		center = w.Gizmo.GuiTransform.Position.center;
		Drag(handle.center, center + new Vector2(150f, 150f));
		Assert.True(Record(w).Projector.Size > size * 1.2f);
		Assert.True(Quaternion.Angle(turned, Record(w).Projector.Rotation) > 30f);

		Tap(w.Gizmo.GetChild<GuiButton>("button_Delete"));
		Assert.Empty(w.Model.Stickers);
		Assert.Equal(-1, StickerShop.Workbench.ActiveStickerId);
		Assert.False(w.Gizmo.IsVisible);
		NoErrors();
	}
}
