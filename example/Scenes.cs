// The start's scenes: the builders that the engine's scene loads run ("hub", "dlc"), the tutorial model that the
// engine's Resources hold, and taps by name. Scenes, prefabs and art are engine assets: a builder makes plain objects
// of the names that the code looks for, with the component it asks for; missing art is blank.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ModelElements;
using UnityEngine;

public static class Scenes
{
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	// The controls of a scene get cells of a grid in the upper part of the screen, so that each one can be tapped at its
	// centre; lists get columns at the sides of the lower part, and their items their size.
	static int s_Cell;
	static int s_List;

	/// <summary>
	/// Sets the device, registers the scene builders and the tutorial's model, and points the game at the stand-in server
	/// folder.
	/// </summary>
	public static void Register(string serverFolder)
	{
		// The device: an Android phone of 5 inches, 1920×1080 (the size that VR mode asks for).
		Screen.width = 1920;
		Screen.height = 1080;
		Screen.dpi = 440f;
		SystemInfo.operatingSystem = "Android OS 6.0 / API-23";

		EngineHost.RegisterScene("hub", BuildHub);
		EngineHost.RegisterScene("dlc", BuildWorkshop);

		// Assets, not scene objects: scene loads leave them. The built-in models are in Resources; the free model's
		// package (server/files/Hammer.unity3d, which impormodel downloads) is a bundle of its kit.
		foreach (string builtIn in new[] { Tutorial.Instance.startModel, "AlternateRotation" })
		{
			GameObject asset = Kit(builtIn, null);
			asset.hideFlags = HideFlags.HideAndDontSave;
			EngineHost.RegisterResource(builtIn, asset);
		}
		GameObject hammer = Kit("Hammer", null);
		UnityEngine.Object.DontDestroyOnLoad(hammer);
		EngineHost.RegisterBundle("Hammer", hammer);

		// The hint line that stays across scenes, with its label (hidden until a hint shows).
		GameObject hintLabel = Make("Label", Make("StaticHint", null).AddComponent<StaticHint>().gameObject);
		hintLabel.AddComponent<GuiTransform>().LocalPosition = new Rect(560f, 960f, 800f, 40f);
		hintLabel.AddComponent<GuiText>();
		hintLabel.SetActive(false);

		GlobalSettings server = GlobalSettings.Load(DLC.SERVER_SETTINGS);
		server.SetString(DLC.SERVER_URL_KEY, "file://" + Path.GetFullPath(serverFolder));
		server.Save();
		// The free models' downloads (impormodel) come from the server's files/.
		PlayerPrefs.SetString("WWWPrefab", "file://" + Path.GetFullPath(Path.Combine(serverFolder, "files")) + "/");
	}

	/// <summary>
	/// The name of the view on top of the shown frontend.
	/// </summary>
	public static string TopView()
	{
		GuiView top = GuiFrontendTelrotro.TopScreen();
		return top != null ? top.name : "-";
	}

	/// <summary>
	/// The texts that the view on top shows, as a player reads them.
	/// </summary>
	public static string TopTexts()
	{
		GuiView top = GuiFrontendTelrotro.TopScreen();
		List<string> texts = new List<string>();
		foreach (GuiText text in top != null ? top.GetComponentsInChildren<GuiText>() : new GuiText[0])
		{
			if (text.IsVisible && !string.IsNullOrEmpty(text.Text) && !texts.Contains(text.Text))
			{
				texts.Add(text.Text);
			}
		}
		return string.Join(" | ", texts);
	}

	/// <summary>
	/// The screen point of "x,y" (pixels from the lower left, as touches give them), or of the object at the path
	/// ("Screen_Hub/button_vip"): the centre of its GUI rect, or of its collider or mesh seen through the main camera
	/// (the box camera while the box is shown), its collider first, which takes its taps; "path+x,y" is that point moved
	/// by x,y pixels. Null when there is no such point.
	/// </summary>
	public static Vector2? Point(string where)
	{
		string[] xy = where.Split(',');
		float x, y;
		if (xy.Length == 2 && float.TryParse(xy[0], out x) && float.TryParse(xy[1], out y))
		{
			return new Vector2(x, y);
		}
		int plus = where.LastIndexOf('+');
		if (plus > 0)
		{
			Vector2? at = Point(where.Substring(0, plus)), by = Point(where.Substring(plus + 1));
			return at != null && by != null ? at + by : null;
		}
		GameObject go = GameObject.Find(where);
		if (go == null)
		{
			return null;
		}
		GuiTransform rect = go.GetComponent<GuiTransform>();
		if (rect != null && go.GetComponent<Collider>() == null)
		{
			return new Vector2(rect.Position.center.x, Screen.height - rect.Position.center.y);
		}
		// The box view draws through the box camera while it is on; the GUI's colliders stand before the main camera.
		Camera camera = GameCamera.Instance != null && GameCamera.Instance.BoxCamera.enabled && go.transform.root.GetComponent<TapCells>() == null ? GameCamera.Instance.BoxCamera : Camera.main;
		if ((go.GetComponent<Collider>() != null || go.GetComponent<Renderer>() != null) && camera != null)
		{
			return (Vector2)camera.WorldToScreenPoint(go.transform.position);
		}
		return null;
	}

	/// <summary>
	/// Taps the point or object (see Point) as a finger does, held for 5 frames; tapCount 2 is the second tap of a
	/// double tap. False when there is no such point.
	/// </summary>
	public static bool Tap(string where, int tapCount = 1)
	{
		Vector2? point = Point(where);
		if (point == null)
		{
			return false;
		}
		if (tapCount == 2)
		{
			Fingers(new[] { point.Value }, new[] { point.Value }, 5, 1);
		}
		Fingers(new[] { point.Value }, new[] { point.Value }, 5, tapCount);
		return true;
	}

	/// <summary>
	/// Fingers touch down at the points from, move in the given number of frames to the points to, and lift there: one
	/// touch frame a frame, the first finger also as the mouse, as a device gives them. A first finger that follows an
	/// object (see Point) heads each frame for where the object is shown then, as the camera moves.
	/// </summary>
	public static void Fingers(Vector2[] from, Vector2[] to, int moveFrames, int tapCount, string follow = null)
	{
		Vector2[] last = (Vector2[])from.Clone();
		for (int frame = 0; frame <= moveFrames + 1; frame++)
		{
			to[0] = follow != null ? Point(follow) ?? to[0] : to[0];
			TouchPhase phase = frame == 0 ? TouchPhase.Began : frame > moveFrames ? TouchPhase.Ended : TouchPhase.Moved;
			Touch[] touches = new Touch[from.Length];
			for (int i = 0; i < from.Length; i++)
			{
				Vector2 at = from[i] + (to[i] - from[i]) * (moveFrames > 0 ? Mathf.Min(frame, moveFrames) / (float)moveFrames : 0);
				touches[i] = new Touch { fingerId = i, phase = phase == TouchPhase.Moved && at == last[i] ? TouchPhase.Stationary : phase, position = at, deltaPosition = at - last[i], tapCount = tapCount };
				last[i] = at;
			}
			EngineHost.Touches(touches);
			if (phase == TouchPhase.Began)
			{
				EngineHost.MouseDown(last[0]);
			}
			else if (phase == TouchPhase.Ended)
			{
				EngineHost.MouseUp(last[0]);
			}
			else
			{
				EngineHost.MouseMove(last[0]);
			}
			EngineHost.Step(1f / 60f);
		}
	}

	/// <summary>
	/// Presses and releases the back key.
	/// </summary>
	public static void Back()
	{
		EngineHost.KeyDown(KeyCode.Escape);
		EngineHost.Step(1f / 60f);
		EngineHost.KeyUp(KeyCode.Escape);
		EngineHost.Step(1f / 60f);
	}

	// ---- helpers ----

	internal static GameObject Make(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.SetParent(parent.transform, false);
		}
		return go;
	}

	internal static void Set(object target, string field, object value)
	{
		for (Type type = target.GetType(); type != null; type = type.BaseType)
		{
			FieldInfo info = type.GetField(field, Fields | BindingFlags.DeclaredOnly);
			if (info != null)
			{
				info.SetValue(target, value);
				return;
			}
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}

	static Type GameType(string name)
	{
		return typeof(Hub).Assembly.GetType(name) ?? typeof(GameObject).Assembly.GetType("UnityEngine." + name) ?? throw new TypeLoadException(name);
	}

	/// <summary>
	/// A view of the frontend, full screen, with the children its code finds by path: "a/b/name" is a GuiButton when
	/// its name says button, "a/b/name:Type+Type" carries those components, "a/b/name:" is a plain inactive object;
	/// the objects on the way are GuiGroups. Images get a blank material.
	/// </summary>
	static T View<T>(GameObject frontend, string name, params string[] children) where T : GuiView
	{
		GameObject view = Make(name, frontend);
		view.AddComponent<GuiTransform>().LocalPosition = new Rect(0f, 0f, Screen.width, Screen.height);
		foreach (string child in children)
		{
			string[] spec = child.Split(':');
			string[] names = spec[0].Split('/');
			GameObject parent = view;
			for (int i = 0; i < names.Length; i++)
			{
				Transform found = parent.transform.Find(names[i]);
				if (found != null)
				{
					parent = found.gameObject;
					continue;
				}
				parent = Make(names[i], parent);
				parent.AddComponent<GuiTransform>();
				if (i < names.Length - 1)
				{
					parent.AddComponent<GuiGroup>();
					continue;
				}
				string types = spec.Length > 1 ? spec[1] : (names[i].IndexOf("button", StringComparison.OrdinalIgnoreCase) >= 0 ? "GuiButton" : "GuiGroup");
				parent.SetActive(types.Length > 0);
				foreach (string type in types.Split(new[] { '+' }, StringSplitOptions.RemoveEmptyEntries))
				{
					Component c = parent.AddComponent(GameType(type));
					if (c is GuiImage)
					{
						((GuiImage)c).Material = new Material(Shader.Find("Gui/Image"));
					}
					if (c is GuiCoreList)
					{
						parent.GetComponent<GuiTransform>().LocalPosition = new Rect(ListColumns[s_List++ % ListColumns.Length], 300f, 150f, 360f);
					}
					else if (c is GuiControl && InList(parent.transform.parent))
					{
						parent.GetComponent<GuiTransform>().LocalPosition = ListPlace(parent.transform);
					}
					else if (c is GuiControl)
					{
						parent.GetComponent<GuiTransform>().LocalPosition = new Rect(64f * (s_Cell % 20), 32f * (s_Cell++ / 20 % 9), 60f, 28f);
					}
				}
			}
		}
		return view.AddComponent<T>();
	}

	/// <summary>
	/// A popup with its caption, text and buttons.
	/// </summary>
	static T Popup<T>(GameObject frontend, string name) where T : GuiView
	{
		return View<T>(frontend, name, "Caption:GuiText", "Text:GuiText", GuiViewPopupYesNo.YES_BUTTON, GuiViewPopupYesNo.NO_BUTTON, GuiViewPopupYesNo.CLOSE_BUTTON, GuiViewPopupOk.OK_BUTTON);
	}

	/// <summary>
	/// The left edges of the list columns: at the sides of the screen, so that the model in the middle stays free for
	/// taps.
	/// </summary>
	static readonly float[] ListColumns = { 0f, 1130f, 160f, 970f };

	/// <summary>
	/// A control in a list: the list's first child is its item template, which takes the first cell; another control
	/// of the list (its close button) lies below the list, and a control inside an item in the item's corner, so that
	/// no two share a rect.
	/// </summary>
	static Rect ListPlace(Transform control)
	{
		Transform list = control.parent;
		if (list.GetComponent<GuiCoreList>() == null)
		{
			return new Rect(70f, 0f, 30f, 30f);
		}
		return list.GetChild(0) == control ? new Rect(0f, 0f, 100f, 100f) : new Rect(0f, 364f, 100f, 32f);
	}

	static bool InList(Transform t)
	{
		return t != null && (t.GetComponent<GuiCoreList>() != null || InList(t.parent));
	}

	static void Defaults(GuiFrontendTelrotro frontend, params GuiView[] views)
	{
		Set(frontend, "m_DefaultViews", views);
	}

	static Jukebox Music(GameObject go)
	{
		go.AddComponent<SoundSource>();
		Jukebox jukebox = go.AddComponent<Jukebox>();
		// Blank songs of a minute each.
		List<AudioClip> songs = new List<AudioClip>();
		for (int i = 1; i <= 3; i++)
		{
			songs.Add(AudioClip.Create("Song" + i, 60 * 44100, 2, 44100, false));
		}
		jukebox.Playlists = new List<Jukebox.PlaylistDef> { new Jukebox.PlaylistDef { Playlist = songs } };
		return jukebox;
	}

	/// <summary>
	/// What the scene's jukebox plays and at which volume.
	/// </summary>
	public static string MusicState()
	{
		Jukebox jukebox = (Jukebox)UnityEngine.Object.FindObjectOfType(typeof(Jukebox));
		AudioSource source = jukebox != null ? jukebox.GetComponent<AudioSource>() : null;
		return jukebox == null ? "no jukebox" : jukebox.isPlaying && source.clip != null ? "music " + source.clip.name + " at " + source.volume.ToString("0.00") : "music stopped";
	}

	// ---- hub ----

	static void BuildHub()
	{
		s_Cell = 0;
		s_List = 0;
		GameObject hub = Make("Hub", null);
		hub.AddComponent<Options>();
		Music(hub);
		Hub component = hub.AddComponent<Hub>();
		// The box of the current model, which a tap opens in the workshop, and what the camera orbits.
		GameObject target = Make("CameraTarget", hub);
		target.transform.position = new Vector3(0f, 0.5f, 0f);
		GameObject boxDummy = Make("BoxDummy", hub);
		GameObject box = Make("Box", boxDummy);
		box.transform.position = target.transform.position;
		Drawn<BoxCollider>(box).size = new Vector3(0.4f, 0.4f, 0.4f);
		Set(component, "m_CameraTarget", target.transform);
		Set(component, "m_BoxDummy", boxDummy.transform);
		Set(component, "m_BoxMesh", box.GetComponent<MeshRenderer>());
		Set(component, "m_ModelDummy", Make("ModelDummy", hub).transform);
		Set(component, "m_LoadingBoxMaterial", Blank());
		// The 3D collection, which the hub shows while the collection screen is open.
		Make("ModelCollection", hub).AddComponent<ModelCollection>();

		PhotoEditor();

		GameObject camera = Make("HubCamera", null);
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 1.5f, -4f);
		camera.transform.LookAt(target.transform.position);
		camera.AddComponent<Camera>();
		camera.AddComponent<CameraAutoRotate>();
		camera.AddComponent<HubCamera>();

		Make("Player", null).AddComponent<Player>();

		GameObject gui = Make("Gui", null);
		View<GuiViewLoadingScreen>(gui, "Screen_Loading", "progressBar:GuiProgressBar", "Hub", "Tutorial", "Workshop", "Cardboard");
		GuiMenuHub menu = View<GuiMenuHub>(gui, "Screen_Hub", "BottomGroup/button_Store", "BottomGroup/button_Store/News/Label:GuiText", "BottomGroup/button_Store/Hint:GuiImage+GuiTransformInterpolator",
			"BottomGroup/button_Collection", "BottomGroup/button_Collection/News/Label:GuiText", "BottomGroup/button_Social", "BottomGroup/button_Social/News/Label:GuiText",
			"BottomGroup/button_Photos", "BottomGroup/button_Workbench", "BottomGroup/button_Achievements", "button_Login", "button_ContestPage", "button_BestOfPage", "button_BestOfPage/About:",
			"button_FBPage", "button_Support", "button_VR", "button_Libao", "button_vip", "button_taozhuangzhekou", "button_qiandao", "button_bigLibao", "ExpertStarsButton:GuiButton+GuiFakeExpertStars");
		Promos(menu, box);
		// The bottom row, placed so that it lies side by side once the menu has shifted its buttons.
		string[] bottom = { "button_Store", "button_Collection", "button_Photos", "button_Workbench", "button_Achievements", "button_Social" };
		float[] x = { 600f, 850f, 1150f, 1180f, 860f, 950f };
		for (int i = 0; i < bottom.Length; i++)
		{
			menu.transform.Find("BottomGroup/" + bottom[i]).GetComponent<GuiTransform>().LocalPosition = new Rect(x[i], 680f, 60f, 28f);
		}
		// The scene's wiring of the hub's bottom buttons: each opens its screen, the workbench the current model.
		Opens(menu, "BottomGroup/button_Store", "Screen_ShopStart");
		Opens(menu, "BottomGroup/button_Collection", GuiFrontendHub.viewName_ScreenCollection);
		Opens(menu, "BottomGroup/button_Photos", GuiFrontendHub.viewName_PhotoGallery);
		menu.transform.Find("BottomGroup/button_Workbench").GetComponent<GuiButton>().Released = button => Hub.Instance.TryToBuildModel(GameSave.CurrentModel);

		View<GuiMenuProductShopStart>(gui, "Screen_ShopStart", "buttons/button_models", "buttons/button_bundles", "buttons/button_paints", "buttons/button_stickers", "CloseButton");
		ProductMenu<GuiMenuProductShop, GuiProductItemRendererShop, GuiProductCategoryRendererShop>(gui, GuiFrontendHub.viewName_ScreenShop,
			"BgBundles:GuiImage", "BgModels:GuiImage", "BgPaints:GuiImage", "BgStickers:GuiImage", "BgJinBi:GuiImage", "Offline:GuiImage", "Offline/RetryButton");
		ProductMenu<GuiMenuProductCollection, GuiProductItemRendererCollection, GuiProductCategoryRendererCollection>(gui, GuiFrontendHub.viewName_ScreenCollection);
		List<string> gallery = new List<string> { "CloseButton", "scroller_Gallery:GuiScroller+GuiPhotoGalleryInventory", "scroller_Gallery/Line:GuiPhotoGalleryRenderer", "scroller_Gallery/EmptyGallery" };
		for (int i = 0; i < GuiPhotoGalleryInventory.GALLERY_ITEMS_PER_LINE; i++)
		{
			string cell = "scroller_Gallery/Line/PagePhotoGroup/PhotoGroup_" + i;
			gallery.AddRange(new[] { cell, cell + "/Empty", cell + "/Occupied", cell + "/Thumbnail:GuiImage", cell + "/Number:GuiText", cell + "/Name:GuiText", cell + "/Button" });
		}
		View<GuiMenuPhotoGallery>(gui, GuiFrontendHub.viewName_PhotoGallery, gallery.ToArray());
		PhotoEditorScreen(gui);
		Popups(gui);
		GuiView product = ProductPopup<GuiViewPopupProductStandard>(gui, "Popup_ProductStandard");
		// The free models' download, which hides the product popup's close button while it runs.
		Make("impormodel", null).AddComponent<impormodel>().closeButton = product.transform.Find("CloseButton").gameObject;
		ProductPopup<GuiViewPopupProductBundle>(gui, "Popup_ProductBundle", "ModelInfo/ModelsValue:GuiText", "ModelInfo/SaveValue:GuiText", "ModelInfo/yushoumodel:GuiText").gameObject.AddComponent<GuiButton>();
		View<GuiViewPopupSimilarProduct>(gui, "Popup_SimilarProduct", "SimilarPopup/TextLabel:GuiText", "SimilarPopup/Price:GuiText", "SimilarPopup/Name:GuiText", "SimilarPopup/AcceptButton", "SimilarPopup/AcceptButton/Label:GuiText", "CancelButton", "CloseButton");
		Popup<GuiViewPopupOffer>(gui, "Popup_Offer");
		View<GuiViewOffersButton>(gui, "OffersButton", "button_Offer");
		Popup<GuiViewPopupOk>(gui, GuiFrontendHub.viewName_PopupGift);
		Popup<GuiViewPopupContest>(gui, "Popup_ContestStart");
		Popup<GuiViewPopupContest>(gui, "Popup_ContestEnd");
		Popup<GuiViewPopupAppCloudSynced>(gui, "Popup_AppCloudSynced");
		View<GuiViewPopUpAchievement>(gui, "Popup_Achievement", "Text:GuiText");
		View<GuiViewPopupConnectingTelrotroStore>(gui, "Popup_ConnectingStore");
		View<GuiViewDownloads>(gui, "Screen_Downloads");
		View<GuiViewDownloadList>(gui, GuiFrontendHub.viewName_ScreenDownloadList, "CloseButton");
		PromoScreens(gui);
		GuiFrontendHub frontend = gui.AddComponent<GuiFrontendHub>();
		gui.GetComponentInChildren<GuiPhotoGalleryInventory>(true).Frontend = frontend;
		Defaults(frontend, menu);
	}

	static void Opens(GuiView view, string button, string screen)
	{
		view.transform.Find(button).GetComponent<GuiButton>().Released = pressed => GuiFrontendTelrotro.ShowScreen(screen);
	}

	/// <summary>
	/// The shop or the collection: the category list, the page size and kind toggles, and three product lists that show one,
	/// four and nine tiles: their pages are columns of one, two and three tiles (the code fills a page with as many products
	/// as the size, GuiMenuProductBase.SetProductCount), side by side.
	/// </summary>
	static void ProductMenu<T, TPage, TCategory>(GameObject gui, string name, params string[] more) where T : GuiMenuProductBase
	{
		List<string> specs = new List<string>(more)
		{
			"CloseButton", "RestoreIAP:GuiButton", "ConnectingStore:GuiImage", "RestoringTransactions:GuiImage",
			"scroller_ModelCategory:GuiScroller", "scroller_ModelCategory/CategoryItem:" + typeof(TCategory).Name,
			"scroller_ModelCategory/CategoryItem/State_Idle/Label:GuiText", "scroller_ModelCategory/CategoryItem/State_Highlight/Label:GuiText",
			"GallerySize/Border/OneBoxPage_Toggle:GuiToggle", "GallerySize/Border/FourBoxPage_Toggle:GuiToggle", "GallerySize/Border/NineBoxPage_Toggle:GuiToggle",
		};
		foreach (string kind in new[] { "Bundles", "Paints", "Models", "Stickers" })
		{
			string toggle = "TopNavigation/Border/" + kind + "_Toggle";
			specs.AddRange(new[] { toggle + ":GuiToggle", toggle + "/Label:GuiText", toggle + "/News/Label:GuiText" });
		}
		string[] sizes = { "One", "Two", "Three" };
		for (int size = 1; size <= sizes.Length; size++)
		{
			string page = "Models/scroller_Products" + sizes[size - 1] + "/Page";
			specs.AddRange(new[] { "Models/scroller_Products" + sizes[size - 1] + ":GuiScroller+GuiProductItemShop", page + ":" + typeof(TPage).Name });
			for (int i = 0; i < size; i++)
			{
				string tile = page + "/ModelSmall_" + i;
				specs.AddRange(new[] { tile, tile + "/Box/ModelImage:GuiImage", tile + "/Box/Button", tile + "/Box/LoadingImg:GuiImage", tile + "/Box/StickersImage:GuiImage",
					tile + "/Ready", tile + "/Downloading", tile + "/Get", tile + "/New:GuiImage", tile + "/Price/Label:GuiText", tile + "/Free", tile + "/Soon", tile + "/Offer", tile + "/Expert" });
			}
		}
		T menu = View<T>(gui, name, specs.ToArray());
		foreach (GuiProductItemShop items in menu.GetComponentsInChildren<GuiProductItemShop>(true))
		{
			Set(items, "DefaultMaterial", Blank());
			items.GetComponent<GuiTransform>().LocalPosition = new Rect(320f, 300f, 940f, 400f);
			Transform page = items.transform.Find("Page");
			page.GetComponent<GuiTransform>().LocalPosition = new Rect(0f, 0f, 130f, 400f);
			for (int i = 0; i < page.childCount; i++)
			{
				page.GetChild(i).GetComponent<GuiTransform>().LocalPosition = new Rect(0f, 130f * i, 120f, 120f);
				page.GetChild(i).Find("Box/Button").GetComponent<GuiTransform>().LocalPosition = new Rect(0f, 0f, 120f, 120f);
			}
		}
	}

	/// <summary>
	/// A product's detail popup: its box art list, its info with the accept button, and three similar products.
	/// </summary>
	static T ProductPopup<T>(GameObject gui, string name, params string[] more) where T : GuiView
	{
		List<string> specs = new List<string>(more)
		{
			"CaptionLabel:GuiText", "CloseButton", "AmazonButton:GuiButton+ShopButtonAction", "AmazonButton/Label:GuiText", "GroupBox:GuiScroller", "GroupBox/ItemRenderer:GuiProductModelRenderer",
			"GroupBox/ItemRenderer/Box/BoxArt:GuiImage", "GroupBox/ItemRenderer/Box/LoadingImg:GuiImage", "GroupBox/ItemRenderer/Box/StickersImage:GuiImage",
			"ModelInfo/AcceptButton", "ModelInfo/AcceptButton/Price:GuiText", "ModelInfo/Owned", "ModelInfo/Label:GuiText", "ModelInfo/TextLabel:GuiText",
			"ModelInfo/PartsLabel:GuiText", "ModelInfo/PartsCount:GuiText", "ModelInfo/Tiaojian:GuiText", "ModelInfo/Tiaojian1:GuiText", "GroupSimilarProducts/Label:GuiText",
		};
		for (int i = 0; i < 3; i++)
		{
			string box = "GroupSimilarProducts/Product_" + i + "/Box";
			specs.AddRange(new[] { box + "/Button", box + "/ModelImage:GuiImage", box + "/StickersImage:GuiImage", box + "/LoadingImg:GuiImage" });
		}
		T popup = View<T>(gui, name, specs.ToArray());
		// The scene's wiring of its close button.
		popup.transform.Find("CloseButton").GetComponent<GuiButton>().Released = button => popup.Close();
		return popup;
	}

	/// <summary>
	/// The hub's promo panels (VIP, sign-in, gift packs, bundles, pushes) in front of the hub camera, hidden until the
	/// hub menu's buttons open one, each with the scripts that serve it and their close buttons; the gate lets the
	/// hub's box take clicks only while all of them are hidden.
	/// </summary>
	static void Promos(GuiMenuHub menu, GameObject box)
	{
		GameObject root = Make("Promo", GameObject.Find("HubCamera"));
		List<string> specs = new List<string>
		{
			"VIPQD:", "VIPQD/Label1:GuiText", "VIPQD/Button:BoxCollider+VIPQD", "VIPQD/Button/Price:GuiText", "VIPQD/Close:BoxCollider+vip112", "QDTX:", "QDTX/Label:GuiText", "QDTX/Close:BoxCollider+taozhuang6",
			"VipBadge/Badge/Time:GuiText+viptime", "VipBadge/Dot:qiaotixing1", "Float:GuiTransform+GuiText+fudongziti", "Float1:GuiTransform+GuiText+fudongziti1", "Qiandao:", "Qiandao/Close:BoxCollider+closeQD", "QiandaoDot:qiaotixing",
			"libao:", "libao/Close:BoxCollider+libao+changetuisong", "ONEBUY:", "ONEBUY/Buy:BoxCollider+ONEBUY", "ONEBUY/Buy1:BoxCollider+ONEBUY1", "ONEBUY/Close:BoxCollider+vip113", "HUAWEI:", "HUAWEI/Close:BoxCollider+vip114",
			"TimeLibao:", "TimeLibao/Time:GuiText+libaotime", "TimeLibao/Buy:BoxCollider+buylibao", "TimeLibao/Buy/Price:GuiText", "TimeLibao/Buy1:BoxCollider+buylibao1", "TimeLibao/Buy1/Price:GuiText", "TimeLibao/Close:BoxCollider+taozhuang5",
			"Rotation:test+monzo+meiriqiandao", "JinBi:BoxCollider+MoenyToJinBi", "BuyJinBiView:", "vip:", "vip/Close:BoxCollider+vip", "vip/Close1:BoxCollider+vip111",
		};
		for (int i = 1; i <= 8; i++)
		{
			specs.AddRange(new[] { "VIPQD/Icon" + i + "/select" + i + ":", "VIPQD/Icon" + i + "/Icon" + i + ":" });
		}
		for (int i = 0; i < 8; i++)
		{
			string number = i > 0 ? i.ToString() : "";
			specs.AddRange(i < 6 ? new[] { "tuisong" + number + ":", "tuisong" + number + "/Close:BoxCollider+tuisong" + number } : new string[0]);
			specs.AddRange(new[] { "vipmodel" + number + ":", "vipmodel" + number + "/Close:BoxCollider+vipmodel" + number });
		}
		// The bundle panels: the name the scripts use, the menu's field and material, the close script.
		string[][] bargains =
		{
			new[] { "bargain_DaVinci01", "DaVinci", "closeDavinci" }, new[] { "bargain_Engines01", "Engines", "closeEnginess" }, new[] { "bargain_Kids01", "Kids", "closeKids" },
			new[] { "bargain_Prehistoric01", "Prehistoric", "closePrehistoric" }, new[] { "bargain_BornToRide", "BornToRide", "closeBornToRide" }, new[] { "bargain_Guns01", "Guns", "closeGuns" },
			new[] { "bargain_DaVinci02", "Space", "closeSpace" }, new[] { "bargain_DaVinci03", "Sea", "closeSea" },
		};
		foreach (string[] b in bargains)
		{
			specs.AddRange(new[] { b[0] + ":", b[0] + "/Icon:GuiImage", b[0] + "/buylibao:BoxCollider+taozhuangzhekou", b[0] + "/buylibao/Price:GuiText", b[0] + "/Close:BoxCollider+" + b[2] });
		}
		Objects(root, specs.ToArray());
		Func<string, GameObject> at = path => root.transform.Find(path).gameObject;

		youarevip gate = root.AddComponent<youarevip>();
		gate.hhub = box;
		gate.huawei = at("HUAWEI");
		foreach (string[] b in bargains)
		{
			Set(gate, b[0], at(b[0]));
			Set(menu, b[1], at(b[0]));
			Set(menu, "m_" + b[1], Blank());
		}
		foreach (string name in new[] { "Qiandao", "VIPQD", "QDTX", "ONEBUY", "libao" })
		{
			Set(gate, name, at(name));
		}
		foreach (string[] link in new[] { new[] { "tuisong5", "tuisong5" }, new[] { "tuisong6", "libao" }, new[] { "VIPQD", "VIPQD" }, new[] { "QDTX", "QDTX" }, new[] { "OneBuy", "ONEBUY" }, new[] { "Qiandao", "Qiandao" }, new[] { "TimeLibao", "TimeLibao" } })
		{
			Set(menu, link[0], at(link[1]));
		}
		VIPQD signIn = at("VIPQD/Button").GetComponent<VIPQD>();
		signIn.QDTX = at("QDTX");
		signIn.VIPQD1 = at("VIPQD");
		libao push = at("libao/Close").GetComponent<libao>();
		push.libaoo = at("libao");
		push.Chaozhi = at("ONEBUY");
		push.QD = at("Qiandao");
		foreach (MonoBehaviour offer in new MonoBehaviour[] { at("ONEBUY/Buy").GetComponent<ONEBUY>(), at("ONEBUY/Buy1").GetComponent<ONEBUY1>() })
		{
			Set(offer, "onebuy", at("ONEBUY"));
			Set(offer, "VIPQD", at("VIPQD"));
		}
		at("Rotation").GetComponent<meiriqiandao>().hub = menu.gameObject;
		// The native SDK's callback target.
		Make("DuiHuanMa", null).AddComponent<DuiHuanMa>().viptime = at("VipBadge/Badge/Time");

		// On the hub menu: the challenge's and the share reward's notes with their close buttons, the tutorial hints.
		Objects(menu.gameObject, "button_BestOfPage/About/Close:BoxCollider+guanbirenwu", "button_FBPage/About1:sharejiangli", "button_FBPage/About1/Label:GuiText", "button_FBPage/About1/Close:BoxCollider+guanbirenwu1",
			"button_qiandao/Hint:twomxiaoshi", "button_vip/Hint:twomxiaoshi1");
		menu.transform.Find("button_FBPage/About1").GetComponent<sharejiangli>().about = menu.transform.Find("button_FBPage/About1").gameObject;
	}

	/// <summary>
	/// The scripts on the hub's other screens: the bundle popup's price button, the photo editor's share button.
	/// </summary>
	static void PromoScreens(GameObject gui)
	{
		Objects(gui, "Popup_ProductBundle/ModelInfo/AcceptButton:taozhuangannv", "Screen_PhotoEditor/PhotoEditor/MainButtonsGroup:hideshare1");
	}

	/// <summary>
	/// The workshop's daily challenge (its countdown and lost note over the workshop's screens, so that the countdown's
	/// end is seen at the box too; the won note; the way back to the hub; its progress read from the workbench's
	/// progress bar), the paint and sticker shops' offers of a locked pack, and the photo editor's share button.
	/// </summary>
	static void Challenge(GameObject gui)
	{
		Objects(gui, "Overlay/Challenge:WanChengRenWu", "Overlay/Challenge/jishi/Label:GuiText", "Overlay/Challenge/tiaozhan:", "Overlay/Challenge/tiaozhan:BoxCollider+guanbitiaozhuan",
			"Overlay/Challenge/tiaozhan/Label:GuiText", "Overlay/Challenge/tiaozhan/Label1:GuiText", "Screen_GameMode/tiaozhan:", "Screen_GameMode/tiaozhan/Label:GuiText", "Screen_GameMode/tiaozhan/Label1:GuiText",
			"Screen_PaintShop:clearbuy", "Screen_PaintShop/NoBuy:BoxCollider+taozhuang1", "Screen_PaintShop/NoBuy/Image:GuiImage", "Screen_PaintShop/NoBuy/Close:BoxCollider+taozhuang2",
			"Screen_StickerShop/NoBuy:BoxCollider+taozhuang3", "Screen_StickerShop/NoBuy/Image:GuiImage", "Screen_StickerShop/NoBuy/Label:GuiText", "Screen_StickerShop/NoBuy/Close:BoxCollider+taozhuang4",
			"Screen_StickerShop/NoBuy1:BoxCollider+taozhuang1", "Screen_StickerShop/NoBuy1/Image:GuiImage", "Screen_StickerShop/NoBuy1/Close:BoxCollider+taozhuang2", "Screen_PhotoEditor/PhotoEditor/MainButtonsGroup:hideshare1");
		Transform screen = gui.transform;
		screen.Find("Overlay/Challenge").GetComponent<WanChengRenWu>().text1 = screen.Find("Screen_Workbench/progressBar/Label").GetComponent<GuiText>();
		screen.Find("Overlay/Challenge/tiaozhan").GetComponent<guanbitiaozhuan>().button_hub = screen.Find("Screen_GameMode/button_Hub").gameObject;
		foreach (string offer in new[] { "Screen_PaintShop/NoBuy", "Screen_StickerShop/NoBuy", "Screen_StickerShop/NoBuy1" })
		{
			MonoBehaviour script = screen.Find(offer).GetComponent<taozhuang1>() ?? (MonoBehaviour)screen.Find(offer).GetComponent<taozhuang3>();
			Set(script, "show", screen.Find(offer + "/Image").gameObject);
			for (int i = 1; i <= (script is taozhuang1 ? 7 : 19); i++)
			{
				Set(script, (script is taozhuang1 ? "color" : "sticker") + i, Blank());
			}
		}
	}

	/// <summary>
	/// Plain objects below the root by path: "a/b/name:Type+Type" carries those components (a GuiTransform first where
	/// one is a GUI widget), "a/b/name:" is a new inactive object; an object that exists takes the components. Images
	/// get a blank material; colliders a cell of a grid in front of the camera above them, or of the main camera where none
	/// is (TapCells), to be tapped.
	/// </summary>
	static void Objects(GameObject root, params string[] specs)
	{
		foreach (string spec in specs)
		{
			string[] parts = spec.Split(':');
			string[] names = parts[0].Split('/');
			GameObject go = root;
			for (int i = 0; i < names.Length; i++)
			{
				Transform found = go.transform.Find(names[i]);
				go = found != null ? found.gameObject : Make(names[i], go);
				if (found == null && i == names.Length - 1 && parts[1].Length == 0)
				{
					go.SetActive(false);
				}
			}
			foreach (string type in parts[1].Split(new[] { '+' }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (type.StartsWith("Gui") && type != "GuiTransform" && go.GetComponent<GuiTransform>() == null)
				{
					go.AddComponent<GuiTransform>();
				}
				Component c = go.AddComponent(GameType(type));
				if (c is GuiImage)
				{
					((GuiImage)c).Material = new Material(Shader.Find("Gui/Image"));
				}
				if (c is BoxCollider)
				{
					((BoxCollider)c).size = new Vector3(0.2f, 0.2f, 0.2f);
					Vector3 cell = new Vector3(-2.4f + 0.4f * (s_Cell % 13), 1.4f - 0.25f * (s_Cell++ / 13 % 4), 3f);
					if (root.GetComponentInParent<Camera>() != null)
					{
						go.transform.position = root.transform.TransformPoint(cell);
					}
					else
					{
						(root.transform.root.GetComponent<TapCells>() ?? root.transform.root.gameObject.AddComponent<TapCells>()).Add(go.transform, cell);
					}
				}
			}
		}
	}

	/// <summary>
	/// Whether the object at the path is shown, and its label's text.
	/// </summary>
	public static string Show(string path)
	{
		GameObject go = GameObject.Find(path);
		GuiText label = go != null ? go.GetComponent<GuiText>() : null;
		return go == null ? path + " not shown" : path + (go.activeInHierarchy ? " shown" : " hidden") + (label != null ? " '" + label.Text + "'" : "");
	}

	// ---- workshop ----

	static void BuildWorkshop()
	{
		s_Cell = 0;
		s_List = 0;
		GameObject game = Make("Game", null);
		game.AddComponent<Options>();
		Music(game);
		game.AddComponent<Game>();
		game.AddComponent<GameGui>();
		game.AddComponent<ChooseModel>();
		Make("ModelPartSelector", game).AddComponent<ModelPartSelector>();

		GameObject camera = Make("GameCamera", null);
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 0.5f, -6f);
		camera.AddComponent<Camera>();
		Make("BoxCamera", camera).AddComponent<Camera>().enabled = false;
		camera.AddComponent<CameraAutoRotate>();
		camera.AddComponent<CameraBackground>();
		camera.AddComponent<GameCamera>();

		// The VR rig on the main camera, and the GUI's camera, which the cardboard manager looks up.
		camera.AddComponent<CardboardHead>();
		camera.AddComponent<StereoController>();
		foreach (CardboardEye.Eye eye in new[] { CardboardEye.Eye.Left, CardboardEye.Eye.Right })
		{
			GameObject eyeObject = Make(eye + "Eye", camera);
			eyeObject.AddComponent<Camera>().enabled = false;
			eyeObject.AddComponent<CardboardEye>().eye = eye;
		}
		Make("GuiCamera", null).AddComponent<Camera>();
		Make("CardboardManager", game).AddComponent<CardboardManager>();
		// The VR interface, which puts itself under the VR head and shows its root while VR mode is on.
		UiFrontendVR frontendVR = Make("FrontendVR", null).AddComponent<UiFrontendVR>();
		GameObject vrRoot = Make("UIRoot", frontendVR.gameObject);
		vrRoot.SetActive(false);
		Set(frontendVR, "m_Parent", camera.transform);
		Set(frontendVR, "m_UIRoot", vrRoot);

		Make("StickerCamera", camera).AddComponent<Camera>().enabled = false;

		Make("Player", null).AddComponent<Player>();

		Manual(game);
		Kit(Tutorial.Instance.startModel, game);
		// The built-in model that the hub's daily build falls back to (GuiMenuHub.getModelPackageName).
		Kit("AlternateRotation", game);
		KitBox(Make("BoxManager", game).AddComponent<BoxManager>().gameObject);
		PaintsAndStickers(game);
		PhotoStudio(game);
		PhotoEditor();

		GameObject gui = Make("Gui", null);
		View<GuiViewLoadingScreen>(gui, "Screen_Loading", "progressBar:GuiProgressBar", "Hub", "Tutorial", "Workshop", "Cardboard");
		GuiView tutorial = View<GuiMenuTutorial>(gui, "Screen_Tutorial", "tutorial_Hint:GuiGroup+TutorialHint", "tutorial_Hint/Label:GuiText", "button_SkipTutorial", "Finger:GuiImage+GuiTransformInterpolator");
		Set(tutorial.gameObject.AddComponent<TutorialFingerManager>(), "m_Finger", tutorial.transform.Find("Finger").GetComponent<GuiImage>());
		GuiView gameMode = View<GuiMenuGameMode>(gui, "Screen_GameMode", "button_Workbench", "button_PaintShop", "button_StickerShop", "button_StickerShop/button_StickersNotAvailable", "button_PhotoStudio", "button_Hub", "button_Jobs", "TopBackground:GuiImage", "button_Disassemble", "button_VR");
		// The scene's wiring of the button back to the hub, as the hub's bottom row is wired.
		gameMode.transform.Find("button_Hub").GetComponent<GuiButton>().Released = button => Game.Instance.LoadScene("hub");
		GuiMenuWorkbench workbench = View<GuiMenuWorkbench>(gui, "Screen_Workbench", "button_BoxView", "button_Assemble", "button_AssemblePage", "button_PutBack", "button_MyModels", "text_Hint:GuiGroup+GuiTransformInterpolator", "text_Hint/Label:GuiText", "progressBar:GuiProgressBar", "progressBar/Label:GuiText",
			"scroller_Inventory:GuiScroller+GuiInventory", "scroller_Inventory/ItemRenderer:GuiInventoryRenderer", "scroller_Inventory/ItemRenderer/Item/Image:GuiImage", "scroller_Inventory/ItemRenderer/Item/Count/Value:GuiText", "scroller_Inventory/CloseButton", "AnimatedItemImage:GuiImage", "image_ManualCheck:GuiGroup+GuiManualCheckAnim+GuiTransformInterpolator", "TapPoints/button_TapPoint", "button_Celeb1", "button_Celeb2");
		// The manual's check mark plays in and out over 1.2 s each way (a show after a command's 100 frames sees it).
		Set(workbench.transform.Find("image_ManualCheck").GetComponent<GuiTransformInterpolator>(), "m_Duration", 1.2f);
		// The finished models' reward icons, hidden.
		foreach (FieldInfo icon in typeof(GuiMenuWorkbench).GetFields())
		{
			if (icon.FieldType == typeof(GameObject))
			{
				GameObject go = Make(icon.Name, workbench.gameObject);
				go.AddComponent<GuiTransform>();
				go.SetActive(false);
				icon.SetValue(workbench, go);
			}
		}
		View<GuiMenuBox>(gui, "Screen_Box");
		PaintShopScreen(gui);
		StickerShopScreen(gui);
		View<GuiMenuPhotoStudio>(gui, "Screen_PhotoStudio", "CloseLiveBackground:GuiButton", "toggle_Fov:GuiToggle+GuiTransformInterpolator", "toggle_CrossSection:GuiToggle+GuiTransformInterpolator", "button_AnimActions:GuiButton+GuiTransformInterpolator",
			"button_PhotoAlbum:GuiButton+GuiTransformInterpolator", "button_PhotoAlbum/HintContest:GuiImage", "button_Shoot:GuiButton+GuiTransformInterpolator", "button_Shoot/Hint:GuiImage",
			"slider_Fov:GuiSlider+GuiTransformInterpolator", "button_Camera:GuiButtonHidingLabel+GuiTransformInterpolator", "PhotoCounter:GuiText", "Flash:GuiImage", "capturedPhotoImage:GuiImage", "Caption:GuiText", "UpperBackground:GuiImage",
			"scroller_Backgrounds:GuiScroller+GuiPhotoBackgroudsInventory", "scroller_Backgrounds/BackgroundItem:GuiListItemRenderer", "scroller_Backgrounds/BackgroundItem/Image:GuiImage", "scroller_Backgrounds/CloseButton");
		PhotoEditorScreen(gui);
		View<GuiMenuSimple>(gui, GuiMenuWorkbench.viewName_ScreenCelebrationModel, "CloseButton");
		View<GuiMenuSimple>(gui, GuiMenuWorkbench.viewName_ScreenCelebrationModelExpert, "CloseButton");
		View<GuiMenuSimple>(gui, "Screen_CelebrationFinishedBag", "CloseButton");
		// The manage button sits in a group of its own, which the jobs screen shows while there is more than one job.
		View<GuiViewJobs>(gui, "Screen_Jobs", "list_Jobs:GuiList", "list_Jobs/JobItem:GuiJobRenderer", "list_Jobs/JobItem/ButtonDelete", "Fader:GuiImage", "Hint", "DoneGroup", "DoneGroup/Button_Done", "ManageGroup/ButtonManage", "CloseButton");
		// The new-job popup's group, which the jobs screen places beside the picked slot, with its arrow and choices.
		View<GuiViewPopupNewJob>(gui, "Popup_NewJob", "Group/arrow:GuiImage", "Group/button_Duplicate", "Group/button_PaintjobOnly", "Group/button_New", "CloseButton");
		Popups(gui);
		Popup<GuiViewPopupSkipTutorial>(gui, "Popup_SkipTutorial");
		Popup<GuiViewPopupYesNoPaint>(gui, "Popup_YesNoPaint");
		Popup<GuiViewPopupYesNoPaint>(gui, "Popup_DisassemblyYesNo");
		Popup<GuiViewPopupYesNoGoToTheShop>(gui, "Popup_YesNoGoToTheShop");
		Challenge(gui);
		GuiFrontendMain frontend = gui.AddComponent<GuiFrontendMain>();
		Defaults(frontend);
	}

	/// <summary>
	/// The paint sets and sticker sets. The paint shop adds the Thinner in its own category, which sorts first and is
	/// always open; the set that comes with the game is the second category (open once the tutorial has been seen), a
	/// bought set the third, behind its pack key (GuiPaintCategories). A sticker set stands at each position of the
	/// sticker categories, the free shapes first, then the packs in the order of their keys (GuiStickerCategories).
	/// </summary>
	static void PaintsAndStickers(GameObject game)
	{
		GameObject instances = Make("PaintShop_PaintInstances", game);
		instances.AddComponent<PaintShop>();
		PaintSet(instances, "Basic", 1900, new Dictionary<string, Color> { { "BaseWhite", Color.white }, { "Red", Color.red }, { "Blue", Color.blue } });
		PaintSet(instances, "BritishAircraft", 1902, new Dictionary<string, Color> { { "RafGreen", new Color(0.3f, 0.35f, 0.2f) } });
		GameObject sets = Make("StickerSets", game);
		string[] packs = { "BasicShapes", "Dinosaurs01", "Letters", "Numbers", "Bikers01", "Camouflage01", "Damage01", "DirtAndRust01", "ExtendedShapes01", "ForgedDetails01",
			"Gradients01", "Luftwaffe01", "Luftwaffe_Hartmann", "Ornaments01", "RAF01", "Racing01", "Racing02", "Racing03", "Wehrmacht01", "Wehrmacht02" };
		for (int i = 0; i < packs.Length; i++)
		{
			GameObject set = Make(packs[i], sets);
			Category category = set.AddComponent<Category>();
			category.OrderOverride = i;
			category.NameId = 1910 + i;
			Texture2D sheet = new Texture2D(8, 8);
			sheet.name = i == 0 ? "Circle" : packs[i] + "_1";
			Set(Make(sheet.name, set).AddComponent<Sticker>(), "m_Texture", sheet);
		}
	}

	static void PaintSet(GameObject instances, string name, int nameId, Dictionary<string, Color> colors)
	{
		GameObject set = Make(name, instances);
		set.AddComponent<Category>().NameId = nameId;
		foreach (KeyValuePair<string, Color> it in colors)
		{
			Paint paint = Make(it.Key, set).AddComponent<Paint>();
			Set(paint, "m_Id", it.Key);
			Set(paint, "m_Color", it.Value);
			Material material = Blank();
			material.color = it.Value;
			Set(paint, "m_Material", material);
		}
	}

	/// <summary>
	/// The photo studio with two backgrounds, each a blank picture that the engine's Resources hold by its name.
	/// </summary>
	static void PhotoStudio(GameObject game)
	{
		GameObject studio = Make("PhotoStudio", game);
		studio.AddComponent<PhotoStudio>();
		for (int i = 1; i <= 2; i++)
		{
			Texture2D picture = new Texture2D(8, 8);
			picture.name = "PhotoBackground0" + i;
			EngineHost.RegisterResource("Backgrounds/" + picture.name, picture);
			BackgroundBase background = Make("Background0" + i, studio).AddComponent<BackgroundBase>();
			Set(background, "m_Id", i);
			Set(background, "m_TextureFullName", "Backgrounds/" + picture.name);
			Set(background, "m_TextureGui", picture);
		}
	}

	/// <summary>
	/// The photo editor and its off-screen render set-up, with two effects and two borders: the first of each is the
	/// plain photo, of id 0, the id a new photo has and a border not found falls back to (PhotoEditor.RenderPhoto); the
	/// second is behind its reward key.
	/// </summary>
	static void PhotoEditor()
	{
		GameObject editor = Make("PhotoEditor", null);
		editor.AddComponent<PhotoEditor>();
		PhotoEditorRenderManager render = editor.AddComponent<PhotoEditorRenderManager>();
		render.m_PhotoCamera = Make("PhotoCamera", editor).AddComponent<Camera>();
		render.m_PhotoCamera.enabled = false;
		render.m_PhotoCamera.orthographic = true;
		render.m_TelrotroLogo = Blank();
		render.m_ModelNameLogo = Blank();
		GameObject wall = Make("Wall", editor);
		wall.AddComponent<MeshFilter>();
		wall.AddComponent<MeshRenderer>().sharedMaterial = Blank();
		wall.AddComponent<PhotoEffectWall>();
		EngineHost.RegisterResource("Materials/PhotoEditor/PhotoEffects/PhotoEffectBW", Blank());
		Make("Effect_None", editor).AddComponent<PhotoEffectBase>();
		GameObject bw = Make("Effect_BW", editor);
		Set(bw.AddComponent<PhotoEffectBase>(), "m_Id", 1);
		bw.AddComponent<PhotoEffectProcedureBW>();
		Make("Border_None", editor).AddComponent<PhotoBorderBase>();
		PhotoBorderBase frame = Make("Border_Frame", editor).AddComponent<PhotoBorderBase>();
		Set(frame, "m_Id", 1);
		Set(frame, "m_Material", Blank());
	}

	static void PaintShopScreen(GameObject gui)
	{
		GuiView shop = View<GuiMenuPaintShop>(gui, "Screen_PaintShop", "freesign:", "NoBuy:", "button_Assemble", "button_ResetZoom", "button_Clear:GuiButtonHidingLabel", "button_Undo:GuiButtonHidingLabel", "button_PaintAll",
			"scroller_Paints:GuiScrollingList+GuiPaintsInventory", "scroller_Paints/PaintItem:GuiPaintsRenderer", "scroller_Paints/PaintItem/Item/Image:GuiImage", "scroller_Paints/PaintItem/Separator:GuiImage", "scroller_Paints/CloseButton",
			"scroller_Categories:GuiScroller+GuiPaintCategories", "scroller_Categories/CategoryItem:GuiPaintCategoryRenderer", "scroller_Categories/CategoryItem/Item/ShopImage:GuiImage", "scroller_Categories/CategoryItem/Label:GuiText");
		shop.GetComponentInChildren<GuiPaintCategories>(true).m_PaintsInventory = shop.GetComponentInChildren<GuiPaintsInventory>(true);
		// The tutorial's screen carries the script that marks the tutorial as seen as it first shows ("monzoTutorial"),
		// which keeps the paint shop's second category open.
		gui.transform.Find("Screen_Tutorial").gameObject.AddComponent<tutorial>();
	}

	static void StickerShopScreen(GameObject gui)
	{
		GuiView shop = View<GuiMenuStickerShop>(gui, "Screen_StickerShop", "freesign:", "NoBuy:", "NoBuy1:", "button_Clear:GuiButtonHidingLabel", "button_Camera:GuiButtonHidingLabel",
			"list_StickerCategories:GuiCoreList+GuiStickerCategories", "list_StickerCategories/CategoryItem:GuiStickerCategoryRenderer", "list_StickerCategories/CategoryItem/Item/ShopImage:GuiImage", "list_StickerCategories/CategoryItem/Label:GuiText",
			"scroller_Stickers:GuiScroller+GuiStickersInventory", "scroller_Stickers/StickerItem:GuiStickerRenderer", "scroller_Stickers/StickerItem/Item/Image:GuiImage", "scroller_Stickers/CloseButton",
			"scroller_PaintCategories:GuiScroller+GuiPaintCategories", "scroller_PaintCategories/CategoryItem:GuiPaintCategoryRenderer", "scroller_PaintCategories/CategoryItem/Item/ShopImage:GuiImage", "scroller_PaintCategories/CategoryItem/Label:GuiText",
			"scroller_PaintsInventory:GuiScrollingList+GuiPaintsInventory", "scroller_PaintsInventory/PaintItem:GuiPaintsRenderer", "scroller_PaintsInventory/PaintItem/Item/Image:GuiImage",
			"scroller_PaintsInventory/toggle_Show:GuiToggle", "scroller_PaintsInventory/toggle_Show/Hint:GuiButton", "scroller_PaintsInventory/toggle_Show/Image:GuiImage",
			"Gizmo:GuiStickerGizmo", "Gizmo/button_Apply", "Gizmo/button_Delete", "Gizmo/button_Up", "Gizmo/button_Down", "Gizmo/button_RotateScale", "Gizmo/toggle_PassThrough:GuiToggle", "Gizmo/toggle_Twins:GuiToggle", "Gizmo/toggle_Mirror:GuiToggle", "Gizmo/image_Sticker:GuiImage");
		// The colour panel and its categories on the left, the sticker sets and stickers on the right: the gizmo moves on
		// the model between the colour panel and the stickers.
		string[] lists = { "scroller_PaintsInventory", "scroller_PaintCategories", "list_StickerCategories", "scroller_Stickers" };
		for (int i = 0; i < lists.Length; i++)
		{
			shop.transform.Find(lists[i]).GetComponent<GuiTransform>().LocalPosition = new Rect(new[] { 0f, 160f, 970f, 1130f }[i], 300f, 150f, 360f);
		}
		// Saved inactive: the frontend shows it while it is stacked; until then its lists are not woken.
		shop.gameObject.SetActive(false);
		shop.GetComponentInChildren<GuiStickerCategories>(true).screen_Tutorial1 = gui.transform.Find("Screen_Tutorial").gameObject;
		GuiPaintsInventory colors = shop.transform.Find("scroller_PaintsInventory").GetComponent<GuiPaintsInventory>();
		colors.UseMask = ItemPaint.UseMask.Sticker;
		colors.AllowUnselectItem = false;
		shop.transform.Find("scroller_PaintCategories").GetComponent<GuiPaintCategories>().m_PaintsInventory = colors;
		shop.transform.Find("scroller_PaintsInventory/toggle_Show").GetComponent<GuiToggle>().Value = true;
	}

	/// <summary>
	/// The photo editor's screen: the album's thumbnails with their manage buttons, the edited photo with the effects
	/// and frames lists, the full-screen image and over them the full-screen button, which moves onto the edited photo.
	/// </summary>
	static void PhotoEditorScreen(GameObject gui)
	{
		GuiView screen = View<GuiMenuPhotoEditor>(gui, "Screen_PhotoEditor", "HideGui/CloseButton", "Caption:GuiText", "CaptionDirector:GuiText", "PhotoDirector/MainButtonsGroup:GuiGroup+GuiTransformInterpolator", "PhotoDirector/MainButtonsGroup/button_Manage",
			"PhotoDirector/DoneGroup/Group:GuiGroup+GuiTransformInterpolator", "PhotoDirector/DoneGroup/Group/button_Done", "PhotoDirector/DoneGroup/Fade:GuiImage",
			"PhotoDirector/scroller_Photos:GuiScroller+GuiPhotoEditorPhotosInventory", "PhotoDirector/scroller_Photos/PhotoItem:GuiListItemRenderer", "PhotoDirector/scroller_Photos/PhotoItem/Image:GuiImage", "PhotoDirector/scroller_Photos/PhotoItem/Delete:GuiImage",
			"PhotoEditor/EditedPhotoGroup:GuiScroller", "PhotoEditor/EditedPhotoGroup/EditedItem:GuiListItemRenderer", "PhotoEditor/EditedPhotoGroup/EditedItem/Image:GuiImage",
			"PhotoEditor/MainButtonsGroup/button_Effects", "PhotoEditor/MainButtonsGroup/button_Frames", "PhotoEditor/MainButtonsGroup/button_Share", "PhotoEditor/MainButtonsGroup/button_Share/HintContest:GuiImage",
			"PhotoEditor/EditGroup/scroller_Effects:GuiScroller+GuiPhotoEffectsInventory", "PhotoEditor/EditGroup/scroller_Effects/Icon:GuiPhotoEffectsRenderer", "PhotoEditor/EditGroup/scroller_Effects/Icon/Image:GuiImage",
			"PhotoEditor/EditGroup/scroller_Borders:GuiScroller+GuiPhotoBorderInventory", "PhotoEditor/EditGroup/scroller_Borders/Icon:GuiListItemRenderer", "PhotoEditor/EditGroup/scroller_Borders/Icon/Image:GuiImage",
			"ImageFullscreen:GuiImage", "ImageFullscreen43:GuiImage", "ButtonFullscreen:GuiButton+GuiTransformInterpolator+GuiTransformInterpolator", "Tip:GuiGroup+tishi", "Tip/tishi:", "Tip/tishi/Label:GuiText");
		GuiTransformInterpolator[] fullscreen = screen.transform.Find("ButtonFullscreen").GetComponents<GuiTransformInterpolator>();
		Set(fullscreen[0], "m_Name", "ScaleIn");
		Set(fullscreen[1], "m_Name", "MoveIn");
		Set(screen.transform.Find("PhotoDirector/MainButtonsGroup").GetComponent<GuiTransformInterpolator>(), "m_Name", "DoPrdeleAZ5");
		Set(screen.transform.Find("PhotoDirector/DoneGroup/Group").GetComponent<GuiTransformInterpolator>(), "m_Name", "DoPrdeleAZ5");
		// The editor's share button pushes the share popup by type.
		GuiView share = View<GuiViewPopupShare>(gui, "Popup_Share", "CaptionLabel:GuiText", "ImageThumbnail:GuiImage", "ShareTextInput:GuiTextInput", "ShareTextInput/Label:GuiText",
			"ShareButtonList:GuiList", "ShareButtonList/ShareItem:GuiButton", "ShareButtonList/ShareItem/Icon_PhotoGallery:GuiImage", "ShareButtonList/ShareItem/Icon_SystemDialog:GuiImage", "ShareButtonList/ShareItem/Icon_Contest:GuiImage", "CloseButton");
		// The scene's wiring of its close button.
		share.transform.Find("CloseButton").GetComponent<GuiButton>().Released = button => share.Close();
	}

	/// <summary>
	/// The popups that both scenes push: yes/no, error, disk full, toast, the black backdrop. A view pushed by type is
	/// the first of the type, so these come before the other popups of their kinds.
	/// </summary>
	static void Popups(GameObject gui)
	{
		Popup<GuiViewPopupYesNo>(gui, "Popup_YesNo");
		Popup<GuiViewPopupError>(gui, "Popup_Error");
		Popup<GuiViewPopupOk>(gui, "Popup_DiskFullOk");
		View<GuiViewPopupToast>(gui, "Popup_Toast", "Text:GuiText");
		View<GuiViewBlack>(gui, "Screen_Black");
	}

	/// <summary>
	/// The manual's book, as the workshop's prefab holds it.
	/// </summary>
	static void Manual(GameObject game)
	{
		GameObject manual = Make("Manual", game);
		manual.AddComponent<Manual>();
		GameObject book = Make("Book", Make("BookHolder", manual));
		book.AddComponent<AudioSource>();
		Drawn<Page>(Make("LeftPage", book));
		Drawn<Page>(Make("RightPage", book));
		Drawn<Page>(Make("NewPage", book));
		Drawn<ActivePage>(Make("ActivePage", book));
		Drawn<BookBackground>(Make("BookBackground", book));
		Drawn<ResizeHelper>(Make("ResizeHelper", book));
		Book component = book.AddComponent<Book>();
		component.m_BasicMaterials = new[] { Blank(), Blank(), Blank(), Blank() };
		component.m_PaperTextures = new Texture[] { new Texture2D(4, 4), new Texture2D(4, 4) };
		component.m_PageTextures = new Texture[1];
	}

	// ---- the tutorial's model ----

	internal static Mesh Cube()
	{
		Mesh mesh = new Mesh();
		mesh.vertices = new[] { new Vector3(-0.2f, -0.2f, -0.2f), new Vector3(0.2f, 0.2f, 0.2f) };
		mesh.RecalculateBounds();
		return mesh;
	}

	internal static Material Blank()
	{
		return new Material(Shader.Find("Monzo/Lit"));
	}

	internal static T Drawn<T>(GameObject go) where T : Component
	{
		go.AddComponent<MeshFilter>().mesh = Cube();
		go.AddComponent<MeshRenderer>().sharedMaterials = new[] { Blank() };
		return go.AddComponent<T>();
	}

	internal static ManualPage Page(params Part[] parts)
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
	/// A placeholder kit of the name, inactive, as its asset holds it: four parts with colliders, which its bag holds
	/// (the first one its initial part) in the box of the scene, a tap part with two tap points on the third part, an
	/// animation of the model's Animator parameter that a tap on the finished model plays, and a manual in the bag's
	/// chapter: its cover (which asks for no part, so the book opens on the bag's initial part) and three pages, the
	/// first of which asks for the initial part and the last part (the third one of the inventory, as the tutorial's
	/// inventory step has it).
	/// </summary>
	public static GameObject Kit(string name, GameObject parent)
	{
		GameObject kit = Make(name, parent);
		kit.SetActive(false);
		Model model = kit.AddComponent<Model>();
		model.AssetBundleInfo = new ModelInfo { PackageName = name, BoxArt = new Texture2D(4, 4) };
		model.BoxName = "Box";
		model.BoxContentRootName = "BoxContent";
		GameObject root = Make("Root", kit);
		model.RootObject = root;
		root.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController();
		GameObject cameraDefault = Make("CameraDefault", kit);
		cameraDefault.transform.position = new Vector3(0f, 1f, -4f);
		cameraDefault.transform.LookAt(Vector3.zero);
		model.CameraDefault = cameraDefault.transform;
		// Parts of a car's size: cubes of 1.6, side by side.
		Part[] parts = new Part[4];
		for (int i = 0; i < parts.Length; i++)
		{
			GameObject go = Make("Part" + (char)('A' + i), root);
			go.transform.position = new Vector3(1.6f * (i % 2), 1.6f * (i / 2), 0f);
			go.transform.localScale = Vector3.one * 4f;
			go.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
			parts[i] = Drawn<Part>(go);
		}

		// The cut: it takes the second part away.
		GameObject cut = Make("CrossSection", kit);
		cut.AddComponent<CrossSection>().ObjectsToHide.Add(parts[1].gameObject);
		cut.AddComponent<CrossSectionManager>();

		// The bag in the box's content, a dummy for each part, its case in the box named as the bag.
		Bag bag = Drawn<Bag>(Make("Bag1", Make("BoxContent", kit)));
		bag.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
		bag.transform.localPosition = new Vector3(0f, 0f, 0.5f);
		bag.m_Scale = 1f;
		bag.m_HiddenParts = new GameObject[0];
		foreach (Part part in parts)
		{
			GameObject dummy = Make(part.name, bag.gameObject);
			bag.m_InitialPartDummy = bag.m_InitialPartDummy ?? dummy;
		}

		// The tap part: its mesh put at each tap point (whose right axis looks away from the camera) once the parts
		// that it needs are in.
		TapPart tapPart = Make("Screws", kit).AddComponent<TapPart>();
		tapPart.Mesh = Drawn<BoxCollider>(Make("Screw", tapPart.gameObject)).GetComponent<MeshRenderer>();
		tapPart.RequiredParts = new List<Part> { parts[2] };
		tapPart.TapPoints = new List<Transform>();
		for (int i = 0; i < 2; i++)
		{
			GameObject point = Make("TapPoint" + i, tapPart.gameObject);
			point.transform.position = parts[2].transform.position + new Vector3(0.4f * i, 0f, -0.8f);
			point.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
			tapPart.TapPoints.Add(point.transform);
		}

		// The animation: named as its Animator parameter, played by a tap on a part it lights once all parts are in.
		AnimParamSetup anim = Make("Spin", kit).AddComponent<AnimParamSetup>();
		anim.ShowPlayButton = true;
		anim.AnimationParameter = new AnimParam("Spin", AnimParam.E_ParamType.Bool, model);
		anim.AdditionalParamsToSet = new List<AnimParam>();
		anim.RequiredParts = new List<Part>(parts);
		anim.RequiredMultiParts = new List<MultiPart>();
		anim.BannedParts = new List<Part>();
		anim.BannedMultiParts = new List<MultiPart>();
		anim.RequiredAnimParamState = new List<AnimParamState>();
		anim.Highlighters = new List<Renderer>(Array.ConvertAll(parts, part => (Renderer)part.GetComponent<MeshRenderer>()));

		AssemblyManualContent content = kit.AddComponent<AssemblyManualContent>();
		content.Chapters = new List<ManualChapter>
		{
			new ManualChapter { Pages = new List<ManualPage> { Page(), Page(parts[0], parts[3]), Page(parts[1]), Page(parts[2]) }, Papers = new List<ManualPaper>() },
		};
		return kit;
	}

	/// <summary>
	/// The box of the scene, inactive until a kit that names it opens it: its lid and the case of the kits' bag, seen
	/// from its camera dummy.
	/// </summary>
	static void KitBox(GameObject parent)
	{
		GameObject go = Make("Box", parent);
		go.SetActive(false);
		Drawn<Animator>(Make("BoxMesh", go)).runtimeAnimatorController = new RuntimeAnimatorController();
		GameObject cover = Make("Cover", go);
		cover.transform.localPosition = new Vector3(0f, 0f, -0.5f);
		Drawn<BoxCollider>(cover).size = new Vector3(0.4f, 0.4f, 0.4f);
		GameObject bagCase = Make("Bag1", go);
		bagCase.transform.localPosition = new Vector3(0f, 0f, 0.5f);
		GameObject camera = Make("CameraDefault", go);
		camera.transform.position = new Vector3(0f, 0.5f, -3f);
		camera.transform.LookAt(Vector3.zero);
		Box box = go.AddComponent<Box>();
		box.m_Cover = cover;
		box.m_CameraDefault = camera.transform;
		box.m_CameraTarget = go.transform;
		box.m_AnimationRoot = go.transform;
		box.m_BagCases = new[] { new Box.BagCase { m_CaseRoot = bagCase.transform, m_Cover = Drawn<BoxCollider>(Make("BagCover", bagCase)).GetComponent<MeshRenderer>() } };
	}

}
