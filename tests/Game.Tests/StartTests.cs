using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The start as the example runs it: its scene builders, the hub loaded, the frame loop run; on a fresh save the hub
/// sends the player to the tutorial's workshop, and a finished tutorial stays at the hub menu.
/// </summary>
public class StartTests
{
	public StartTests()
	{
		EngineHost.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "StartTests", Guid.NewGuid().ToString("N"));
		// No daily challenge runs (the hub's BestOfPage starts one).
		WanChengRenWu.time = 0;
	}

	static void Start()
	{
		Scenes.Register(TestScenes.ServerFolder());
		Application.LoadLevel("hub");
		EngineHost.Run(100);
	}

	[Fact]
	public void AFreshSaveStartsTheTutorialInTheWorkshopAndSkippingItLeadsToTheHubMenuAndBack()
	{
		Start();
		Assert.Equal("dlc", Application.loadedLevelName);
		Assert.Equal(Tutorial.Instance.startModel, Game.Instance.Model.ProductInfo.PackageName);
		Assert.True(GuiFrontendTelrotro.IsStacked<GuiMenuTutorial>());
		Assert.Equal("Screen_Box", Scenes.TopView());

		Assert.True(Scenes.Tap("Screen_Tutorial/button_SkipTutorial"));
		Assert.Equal("Popup_SkipTutorial", Scenes.TopView());
		Assert.True(Scenes.Tap("Popup_SkipTutorial/AcceptButton"));
		EngineHost.Run(100);

		Assert.True(Tutorial.Instance.finished);
		Assert.Equal("hub", Application.loadedLevelName);
		Assert.Equal("Screen_Hub", Scenes.TopView());

		// The box opens the current model in the workshop at its box.
		Assert.True(Scenes.Tap("Hub/BoxDummy/Box"));
		EngineHost.Run(100);
		Assert.Equal("dlc", Application.loadedLevelName);
		Assert.Equal("Screen_Box", Scenes.TopView());
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void AFinishedTutorialStartsAtTheHubMenuFromWhichTheShopOpens()
	{
		GameSave.TutorialProgress = Tutorial.E_Progress.End.ToString();
		Start();
		Assert.Equal("hub", Application.loadedLevelName);
		Assert.Equal("Screen_Hub", Scenes.TopView());
		Assert.Equal(Hub.E_Mode.Hub, Hub.Instance.mode);

		// The store, the models, a model's tile once its box art is in: its detail popup.
		Assert.True(Scenes.Tap("Screen_Hub/BottomGroup/button_Store"));
		Assert.True(Scenes.Tap("Screen_ShopStart/buttons/button_models"));
		EngineHost.Run(30);
		Assert.True(Scenes.Tap("Screen_Shop/Models/scroller_ProductsTwo/Page0/ModelSmall_1 (Instance)/Box/Button"));
		Assert.Equal("Popup_ProductStandard", Scenes.TopView());
		Assert.Equal(Hub.E_Mode.Shop, Hub.Instance.mode);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	const string Part = "Game/DodgeViper_prefab/Root/Part";
	const string Item = "Screen_Workbench/scroller_Inventory/ItemRenderer";
	// Where a finger drops a part onto its place: the part is dragged 96 px left of and 108 px above the finger.
	const string Drop = "+96,-108";

	/// <summary>
	/// A finger drags from one point or object to another (following it as the camera moves), as the start's drag does.
	/// </summary>
	static void Drag(string from, string to)
	{
		Scenes.Fingers(new[] { Scenes.Point(from).Value }, new[] { Scenes.Point(to).Value }, 20, 1, to);
		EngineHost.Run(100);
	}

	static void Fingers(Vector2[] from, Vector2[] to)
	{
		Scenes.Fingers(from, to, 20, 1);
		EngineHost.Run(100);
	}

	/// <summary>
	/// Opens the kit's box and takes its bag out, then opens the manual at its first page by turning its cover.
	/// </summary>
	static void OpenBoxAndManual()
	{
		Tap("Game/BoxManager/Box/Cover");
		Tap("Game/BoxManager/Box/Bag1/Bag1");
		EngineHost.Run(100);
		Assert.Equal("Screen_Workbench", Scenes.TopView());
		Quaternion camera = Camera.main.transform.rotation;
		Drag("1890,960", "1560,960");
		Assert.Equal(1, Game.Instance.AssemblyManual.LeftPageIndex);
		// The manual took the drag: the camera did not orbit.
		Assert.Equal(0f, Quaternion.Angle(camera, Camera.main.transform.rotation), 2);
	}

	[Fact]
	public void TheTutorialGoesByTapsAndDragsFromItsWelcomeToItsEnd()
	{
		Start();
		Assert.Equal(Tutorial.E_Progress.OpenBox, Tutorial.Instance.progress);
		OpenBoxAndManual();
		Assert.Equal(Tutorial.E_Progress.DragPart, Tutorial.Instance.progress);
		Drag(Item + 0, Part + "A" + Drop);
		Assert.Equal(Tutorial.E_Progress.Orbit, Tutorial.Instance.progress);
		Drag("1000,300", "1900,300");
		Fingers(new[] { new Vector2(950, 300), new Vector2(1850, 300) }, new[] { new Vector2(1375, 300), new Vector2(1425, 300) });
		Fingers(new[] { new Vector2(1350, 300), new Vector2(1450, 300) }, new[] { new Vector2(1350, 700), new Vector2(1450, 700) });
		Assert.Equal(Tutorial.E_Progress.ResetZoom, Tutorial.Instance.progress);
		Assert.True(Scenes.Tap("1400,300", 2));
		EngineHost.Run(100);
		// The inventory's third part can be placed: the part to connect.
		Assert.Equal(Tutorial.E_Progress.ConnectFirstPart, Tutorial.Instance.progress);
		Drag(Item + 2, Part + "D" + Drop);
		Drag(Item + 0, Part + "B" + Drop);
		Assert.Equal(Tutorial.E_Progress.AssembleWholeModel, Tutorial.Instance.progress);
		Drag("1890,960", "1560,960");
		Drag(Item + 0, Part + "C" + Drop);
		Assert.True(Game.Instance.Model.completed);
		// Once the celebration is closed, its hint shows the way to the paint shop.
		Tap("Screen_CelebrationFinishedModel/CloseButton");
		EngineHost.Run(100);
		Tap("Screen_GameMode/button_PaintShop");
		EngineHost.Run(100);
		Assert.Equal(Tutorial.E_Progress.PaintFirstPart, Tutorial.Instance.progress);
		// A paint of the game's set (the tutorial opened it) on a part; the shops and the photo studio, each opened
		// and closed by its buttons; the hub's button ends the tutorial.
		const string stickers = "Screen_StickerShop/";
		foreach ((string tap, Tutorial.E_Progress step) in new[] {
			("Screen_PaintShop/scroller_Categories/CategoryItem1", Tutorial.E_Progress.PaintFirstPart), ("Screen_PaintShop/scroller_Paints/PaintItem1", Tutorial.E_Progress.PaintFirstPart),
			(Part + "A", Tutorial.E_Progress.AfterPainted), ("Screen_PaintShop/scroller_Paints/CloseButton", Tutorial.E_Progress.StickerShop),
			("Screen_GameMode/button_StickerShop", Tutorial.E_Progress.DragSticker), (stickers + "list_StickerCategories/CategoryItem0", Tutorial.E_Progress.DragSticker),
			(stickers + "scroller_Stickers/StickerItem0", Tutorial.E_Progress.ApplySticker), (stickers + "Gizmo/button_Apply", Tutorial.E_Progress.AfterStickered),
			(stickers + "scroller_Stickers/CloseButton", Tutorial.E_Progress.PhotoStudio), ("Screen_GameMode/button_PhotoStudio", Tutorial.E_Progress.InPhotoStudio),
			("Screen_PhotoStudio/scroller_Backgrounds/CloseButton", Tutorial.E_Progress.MainMenu), ("Screen_GameMode/button_Hub", Tutorial.E_Progress.End) })
		{
			Tap(tap);
			EngineHost.Run(100);
			Assert.Equal(step, Tutorial.Instance.progress);
		}
		Assert.Equal("Screen_Hub", Scenes.TopView());
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void TheKitIsBuiltPageByPageByDragsAndATapOnTheFinishedModelPlaysItsAnimation()
	{
		GameSave.TutorialProgress = Tutorial.E_Progress.End.ToString();
		Start();
		Tap("Hub/BoxDummy/Box");
		EngineHost.Run(100);
		Assert.Equal("Screen_Box", Scenes.TopView());
		OpenBoxAndManual();
		Model model = Game.Instance.Model;
		Assert.Equal(new[] { "PartA" }, model.WorkGroup.parts.ConvertAll(p => p.name).ToArray());

		// A drop away from its place leaves the part loose; on its place it joins. The second page's part, then the
		// next spread's.
		Drag(Item + 2, "1500,200");
		Assert.Single(model.WorkGroup.parts);
		// The inventory's second part (C) is on no open page: on its place it does not join either.
		Drag(Item + 1, Part + "C" + Drop);
		Assert.Single(model.WorkGroup.parts);
		Drag(Item + 2, Part + "D" + Drop);
		Drag(Item + 0, Part + "B" + Drop);
		Drag("1890,960", "1560,960");
		Assert.Equal(3, Game.Instance.AssemblyManual.LeftPageIndex);
		Drag(Item + 0, Part + "C" + Drop);
		// The screws go into their tap points once their part is in; the model is finished.
		Assert.Equal(4, model.WorkGroup.parts.Count);
		Assert.Empty(model.TapParts[0].availableTapPoints);
		Assert.Equal(2, model.WorkGroup.parts.Find(p => p.name == "PartC").SubParts.FindAll(sp => sp.name.StartsWith("Screw")).Count);
		Assert.True(model.completed);
		Assert.Equal(GuiMenuWorkbench.viewName_ScreenCelebrationModel, Scenes.TopView());

		Tap("Screen_CelebrationFinishedModel/CloseButton");
		Tap(Part + "A");
		Assert.True(model.AnimParams[0].AnimationParameter.IsOn(model.Animator));
		Tap(Part + "A");
		Assert.False(model.AnimParams[0].AnimationParameter.IsOn(model.Animator));
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void TheWorkshopLeftToTheHubAndOpenedAgainHoldsThePlacedParts()
	{
		GameSave.TutorialProgress = Tutorial.E_Progress.End.ToString();
		Start();
		Tap("Hub/BoxDummy/Box");
		EngineHost.Run(100);
		OpenBoxAndManual();
		Drag(Item + 2, Part + "D" + Drop);
		Scenes.Back();
		Tap("Screen_GameMode/button_Hub");
		EngineHost.Run(100);
		Assert.Equal("Screen_Hub", Scenes.TopView());

		Tap("Screen_Hub/BottomGroup/button_Workbench");
		EngineHost.Run(100);
		Assert.Equal("Screen_Workbench", Scenes.TopView());
		Assert.Equal(new[] { "PartA", "PartD" }, Game.Instance.Model.WorkGroup.parts.ConvertAll(p => p.name).ToArray());
		Assert.Equal(1, Game.Instance.AssemblyManual.LeftPageIndex);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	static string[] Names(List<ModelElements.Part> parts)
	{
		return parts.ConvertAll(p => p.name).ToArray();
	}

	[Fact]
	public void ExpertModeIsKeptInTheSaveAndAsksForEveryPartOfTheChapter()
	{
		StartAtTheHub();
		Tap("Hub/BoxDummy/Box");
		EngineHost.Run(100);
		OpenBoxAndManual();
		Game.Instance.AssemblyManual.book.ExpertMode = true;
		Scenes.Back();
		Tap("Screen_GameMode/button_Hub");
		EngineHost.Run(100);
		Tap("Screen_Hub/BottomGroup/button_Workbench");
		EngineHost.Run(100);

		Assert.True(Game.Instance.AssemblyManual.book.ExpertMode);
		string[] asked = Names(Game.Instance.AssemblyManual.pageRequiredParts);
		Array.Sort(asked);
		Assert.Equal(new[] { "PartA", "PartB", "PartC", "PartD" }, asked);
		// The last page's part goes on before the first page is done.
		Drag(Item + 1, Part + "C" + Drop);
		Assert.Equal(new[] { "PartA", "PartC" }, Names(Game.Instance.Model.WorkGroup.parts));
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void TheCutTellsTheTapPartWhichOfItsPointsItTakesAway()
	{
		StartAtTheHub();
		Tap("Hub/BoxDummy/Box");
		EngineHost.Run(100);
		Model model = Game.Instance.Model;
		TapPart screws = model.TapParts[0];
		// The cut takes the first tap point away too.
		model.GetComponentInChildren<CrossSection>().ObjectsToHide.Add(screws.TapPoints[0].gameObject);

		model.GetComponentInChildren<CrossSectionManager>().ShowCrossSection(true);
		Assert.True(screws.availableTapPoints.Find(tp => tp.TapPointA.name == "TapPoint0").Transparent);
		Assert.False(screws.availableTapPoints.Find(tp => tp.TapPointA.name == "TapPoint1").Transparent);
		Assert.False(screws.TapPoints[0].gameObject.activeSelf);

		model.GetComponentInChildren<CrossSectionManager>().ShowCrossSection(false);
		Assert.False(screws.availableTapPoints.Find(tp => tp.TapPointA.name == "TapPoint0").Transparent);
		Assert.True(screws.TapPoints[0].gameObject.activeSelf);
	}

	const string Shop = "Screen_Shop/";
	const string Page = "Screen_Shop/Models/scroller_ProductsTwo/Page";
	const string Accept = "Popup_ProductStandard/ModelInfo/AcceptButton";

	static void StartAtTheHub()
	{
		GameSave.TutorialProgress = Tutorial.E_Progress.End.ToString();
		Start();
	}

	static void Tap(string path)
	{
		Assert.True(Scenes.Tap(path), path);
		EngineHost.Run(30);
	}

	static string Tile(int page, int tile)
	{
		return Page + page + "/ModelSmall_" + tile + " (Instance)/Box/Button";
	}

	[Fact]
	public void TheShopShowsItsTextsIsBrowsedByKindCategoryAndPageSizeAndAClosedPopupLeavesNoBackdrop()
	{
		StartAtTheHub();
		Tap("Screen_Hub/BottomGroup/button_Store");
		Tap("Screen_ShopStart/buttons/button_models");
		Assert.Contains("Models", Scenes.TopTexts());
		// The four-box view: two pages of two tiles, all four filled.
		for (int i = 0; i < 4; i++)
		{
			Assert.True(GameObject.Find(Page + (i / 2) + "/ModelSmall_" + (i % 2) + " (Instance)").GetComponent<GuiGroup>().IsVisible);
		}

		// A category, then another kind: the categories are not indexed with "no selection".
		Tap(Shop + "scroller_ModelCategory/CategoryItem1");
		Tap(Shop + "TopNavigation/Border/Paints_Toggle");
		Tap(Shop + "GallerySize/Border/NineBoxPage_Toggle");
		Tap(Shop + "TopNavigation/Border/Models_Toggle");
		Tap(Shop + "GallerySize/Border/FourBoxPage_Toggle");

		Tap(Tile(1, 0));
		Assert.Equal("Popup_ProductStandard", Scenes.TopView());
		Assert.Equal("Hammer | Download free | Model | A water-driven hammer. | Parts | 0 | Condition: none", Scenes.TopTexts());
		Tap("Popup_ProductStandard/CloseButton");
		Assert.Equal("Screen_Shop", Scenes.TopView());
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void TheFreeModelIsDownloadedThenOpenedInTheWorkshopAndAPaidOneIsRefused()
	{
		StartAtTheHub();
		Tap("Screen_Hub/BottomGroup/button_Store");
		Tap("Screen_ShopStart/buttons/button_models");

		Tap(Tile(3, 0));
		Assert.Contains("Formula One Car", Scenes.TopTexts());
		Tap(Accept);
		Assert.Equal("Popup_ProductStandard", Scenes.TopView());
		Assert.False(ProductIndexLoader.Instance.IsPurchased(ProductIndexLoader.Instance.productInfo.Find(p => p.PackageName == "Formule1")));
		Tap("Popup_ProductStandard/CloseButton");

		Tap(Tile(1, 0));
		Tap(Accept);
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Hammer.unity3d")));
		Assert.Contains("Open", Scenes.TopTexts());
		Tap(Accept);
		EngineHost.Run(100);
		Assert.Equal("dlc", Application.loadedLevelName);
		Assert.Equal("Hammer", Game.Instance.Model.ProductInfo.PackageName);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void AFreeModelDownloadWithoutNetworkKeepsShowingThatItFailed()
	{
		StartAtTheHub();
		Tap("Screen_Hub/BottomGroup/button_Store");
		Tap("Screen_ShopStart/buttons/button_models");
		Tap(Tile(1, 0));
		Application.internetReachability = NetworkReachability.NotReachable;
		Tap(Accept);
		Assert.Contains("Download failed.", Scenes.TopTexts());
	}

	[Fact]
	public void TheBuiltInModelOpensFromTheCollectionAndBestOfPageOpensItsModelForTheDailyChallengeWhoseWinGrantsTheNextPhotoRewardOnce()
	{
		PlayerPrefs.SetInt("tiaozhanjl", 8);
		StartAtTheHub();
		// The hub shows its 3D collection while the collection screen is open.
		GameObject collection = ModelCollection.Instance.gameObject;
		Assert.False(collection.activeInHierarchy);
		Tap("Screen_Hub/BottomGroup/button_Collection");
		Assert.True(collection.activeInHierarchy);
		Scenes.Back();
		EngineHost.Run(30);
		Assert.Equal("Screen_Hub", Scenes.TopView());
		Assert.False(collection.activeInHierarchy);
		Tap("Screen_Hub/BottomGroup/button_Collection");
		Tap("Screen_Collection/Models/scroller_ProductsTwo/Page0/ModelSmall_0 (Instance)/Box/Button");
		Tap(Accept);
		EngineHost.Run(100);
		Assert.Equal(Tutorial.Instance.startModel, Game.Instance.Model.ProductInfo.PackageName);
		// It opens at its box; once its bag is out, back leads to the game mode menu and the hub.
		Tap("Game/BoxManager/Box/Cover");
		Tap("Game/BoxManager/Box/Bag1/Bag1");
		EngineHost.Run(100);
		Scenes.Back();
		Scenes.Back();
		EngineHost.Run(100);
		Assert.Equal("Screen_Hub", Scenes.TopView());

		Tap("Screen_Hub/button_BestOfPage");
		EngineHost.Run(100);
		Assert.Equal("dlc", Application.loadedLevelName);
		Assert.Equal("AlternateRotation", Game.Instance.Model.ProductInfo.PackageName);
		Transform gui = GameObject.Find("Gui").transform;
		GameObject won = gui.Find("Screen_GameMode/tiaozhan").gameObject;
		Assert.False(won.activeSelf);

		// It is taken apart into its box and built again from there as the start's commands do: the workbench's
		// progress bar reads 100 as its last part goes in.
		Assert.Equal("Screen_Box", Scenes.TopView());
		OpenBoxAndManual();
		const string Day = "Game/AlternateRotation/Root/Part";
		Drag(Item + 2, Day + "D" + Drop);
		Drag(Item + 0, Day + "B" + Drop);
		Drag("1890,960", "1560,960");
		Drag(Item + 0, Day + "C" + Drop);
		Assert.True(won.activeSelf);
		Assert.Equal("Challenge complete!", won.transform.Find("Label").GetComponent<GuiText>().Text);
		Assert.Equal("奖励:黑细线边框", won.transform.Find("Label1").GetComponent<GuiText>().Text);
		Assert.Equal(9, PlayerPrefs.GetInt("tiaozhanjl"));
		Assert.Equal(4, PlayerPrefs.GetInt("meirirenwu"));
		Assert.Equal(0, WanChengRenWu.time);
		Assert.Equal(0, EngineHost.ErrorCount);
	}
}
