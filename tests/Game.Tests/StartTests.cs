using System;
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

	/// <summary>
	/// Taps the box's object where the box camera shows it.
	/// </summary>
	static void TapInBox(GameObject go)
	{
		Vector2 point = GameCamera.Instance.BoxCamera.WorldToScreenPoint(go.transform.position);
		Assert.True(Scenes.Tap(point.x + "," + point.y));
		EngineHost.Run(100);
	}

	[Fact]
	public void TheTutorialGoesFromItsWelcomeThroughTheBoxAndTheBagToItsManualStepByTaps()
	{
		Start();
		Assert.Equal(Tutorial.E_Progress.OpenBox, Tutorial.Instance.progress);
		Assert.Equal("Screen_Box", Scenes.TopView());

		TapInBox(Game.Instance.Model.Box.m_Cover);
		Assert.Equal(Tutorial.E_Progress.StartAssembly, Tutorial.Instance.progress);
		TapInBox(Game.Instance.Model.Box.bags[0].gameObject);
		Assert.Equal(Tutorial.E_Progress.OpenManual, Tutorial.Instance.progress);
		Assert.Equal("Screen_Workbench", Scenes.TopView());
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void TheKitsBagTakenFromTheBoxPutsItsInitialPartOnTheBench()
	{
		GameSave.TutorialProgress = Tutorial.E_Progress.End.ToString();
		Start();
		Assert.True(Scenes.Tap("Hub/BoxDummy/Box"));
		EngineHost.Run(100);
		Assert.Equal("Screen_Box", Scenes.TopView());
		TapInBox(Game.Instance.Model.Box.m_Cover);
		TapInBox(Game.Instance.Model.Box.bags[0].gameObject);
		Model model = Game.Instance.Model;
		Assert.Equal("Screen_Workbench", Scenes.TopView());
		Assert.Equal(new[] { "PartA" }, model.WorkGroup.parts.ConvertAll(p => p.name).ToArray());
		Assert.Equal(0, EngineHost.ErrorCount);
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
	public void TheBuiltInModelOpensFromTheCollectionAndBestOfPageOpensItsModel()
	{
		StartAtTheHub();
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
		Assert.Equal(0, EngineHost.ErrorCount);
	}
}
