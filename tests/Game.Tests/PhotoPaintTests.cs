using System;
using System.IO;
using ModelElements;
using UnityEngine;
using Xunit;

/// <summary>
/// Paint, stickers, photos and paint jobs through the start's own scene builders: the tutorial is over, the hub's box
/// opens the tutorial's model in the workshop, and the model is built by taps and drags as the start's commands build it.
/// </summary>
public class PhotoPaintTests
{
	public PhotoPaintTests()
	{
		EngineHost.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "PhotoPaintTests", Guid.NewGuid().ToString("N"));
		GameSave.TutorialProgress = Tutorial.E_Progress.End.ToString();
	}

	static string Kit
	{
		get { return Tutorial.Instance.startModel; }
	}

	const string Item = "Screen_Workbench/scroller_Inventory/ItemRenderer";
	// Where a finger drops a part onto its place: the part is dragged 96 px left of and 108 px above the finger.
	const string Drop = "+96,-108";

	/// <summary>
	/// The start, the box tapped, its bag taken out and the model built page by page by drags, as the start's commands
	/// do; its celebration closed into the workshop's game-mode menu.
	/// </summary>
	static void Workshop(bool skipTutorial = false)
	{
		Scenes.Register(TestScenes.ServerFolder());
		Application.LoadLevel("hub");
		EngineHost.Run(100);
		if (skipTutorial)
		{
			Tap("Screen_Tutorial/button_SkipTutorial");
			Tap("Popup_SkipTutorial/AcceptButton", 100);
		}
		Tap("Hub/BoxDummy/Box", 100);
		Tap("Game/BoxManager/Box/Cover");
		Tap("Game/BoxManager/Box/Bag1/Bag1", 100);
		string part = "Game/" + Kit + "/Root/Part";
		Drag("1890,960", "1560,960");
		Drag(Item + 2, part + "D" + Drop);
		Drag(Item + 0, part + "B" + Drop);
		Drag("1890,960", "1560,960");
		Drag(Item + 0, part + "C" + Drop);
		Assert.True(Game.Instance.Model.completed);
		Tap(GuiMenuWorkbench.viewName_ScreenCelebrationModel + "/CloseButton");
		Assert.Equal("Screen_GameMode", Scenes.TopView());
	}

	/// <summary>
	/// A finger drags from one point or object to another (following it as the camera moves), as the start's drag does.
	/// </summary>
	static void Drag(string from, string to)
	{
		Scenes.Fingers(new[] { Scenes.Point(from).Value }, new[] { Scenes.Point(to).Value }, 20, 1, to);
		EngineHost.Run(100);
	}

	static void Tap(string path, int frames = 30)
	{
		Assert.True(Scenes.Tap(path), "nothing to tap at " + path);
		EngineHost.Run(frames);
	}

	/// <summary>
	/// Nothing the engine ran threw or logged an error; the message shows what did.
	/// </summary>
	static void NoErrors()
	{
		Assert.True(EngineHost.ErrorCount == 0, string.Join("\n", EngineHost.Logs.FindAll(l => l.StartsWith("Exception: ") || l.StartsWith("Error: "))));
	}

	static int[] Jobs()
	{
		int current, count;
		GameSave.GetModelSavesInfo(Kit, out current, out count);
		return new[] { current, count };
	}

	/// <summary>
	/// From the game-mode menu: the paint shop's game set, a paint of it tapped onto the first part, back to the menu.
	/// </summary>
	static Paint PaintPartA(int paint)
	{
		Tap("Screen_GameMode/button_PaintShop");
		Tap("Screen_PaintShop/scroller_Categories/CategoryItem1");
		Tap("Screen_PaintShop/scroller_Paints/PaintItem" + paint);
		Tap("Game/" + Kit + "/Root/PartA");
		Scenes.Back();
		EngineHost.Run(30);
		return PaintOn("PartA");
	}

	[Fact]
	public void ASecondPaintJobIsMadeSwitchedToAndDeleted()
	{
		PlayerPrefs.DeleteAll();
		Workshop(true);
		Paint first = PaintPartA(0);
		Tap("Screen_GameMode/button_Jobs");
		Assert.Equal("Screen_Jobs", Scenes.TopView());

		// The free slot asks how the new job starts; a duplicate is saved in its slot and becomes current, its model
		// shown again to be painted otherwise.
		Tap("Screen_Jobs/list_Jobs/JobItem1");
		Assert.Equal("Popup_NewJob", Scenes.TopView());
		Tap("Popup_NewJob/Group/button_Duplicate", 100);
		Assert.Equal(new[] { 1, 2 }, Jobs());
		Scenes.Back();
		Paint second = PaintPartA(1);
		Assert.NotSame(first, second);

		// Switching back loads the first job's paint.
		Tap("Screen_GameMode/button_Jobs");
		Tap("Screen_Jobs/list_Jobs/JobItem0", 100);
		Assert.Equal(new[] { 0, 2 }, Jobs());
		Assert.Same(first, PaintOn("PartA"));

		Tap("Screen_Jobs/ManageGroup/ButtonManage");
		Tap("Screen_Jobs/list_Jobs/JobItem1/ButtonDelete");
		Assert.Equal("Popup_YesNoGoToTheShop", Scenes.TopView());
		Tap("Popup_YesNoGoToTheShop/" + GuiViewPopupYesNo.YES_BUTTON, 100);
		Assert.Equal(new[] { 0, 1 }, Jobs());
		NoErrors();
	}

	[Fact]
	public void ANewPaintJobFromTheBoxIsCountedAndSwitchedBackFrom()
	{
		Workshop();
		Tap("Screen_GameMode/button_Jobs");
		Tap("Screen_Jobs/list_Jobs/JobItem1");
		Tap("Popup_NewJob/Group/button_New", 100);
		Assert.Equal(new[] { 1, 2 }, Jobs());

		// The new job, started again from its box, is counted, so switching back from it saves it in its own slot.
		Tap("Screen_Jobs/list_Jobs/JobItem0", 100);
		Assert.Equal(new[] { 0, 2 }, Jobs());
	}

	[Fact]
	public void PhotosTakenOnTwoBackgroundsAreInTheHubsGallery()
	{
		Workshop();
		Tap("Screen_GameMode/button_PhotoStudio");
		Assert.Equal("Screen_PhotoStudio", Scenes.TopView());

		// The backgrounds list shows both; each one picked is behind the model as it is shot.
		Tap("Screen_PhotoStudio/scroller_Backgrounds/BackgroundItem0");
		Assert.Equal("Backgrounds/PhotoBackground01", GameCamera.Instance.Background.BackgroundTextureName);
		Tap("Screen_PhotoStudio/button_Shoot", 60);
		Tap("Screen_PhotoStudio/scroller_Backgrounds/BackgroundItem1");
		Assert.Equal("PhotoBackground02", GameCamera.Instance.Background.BackgroundTexture.name);
		Tap("Screen_PhotoStudio/button_Shoot", 60);
		Assert.Equal(2, PhotoMeta.Load(Kit).ItemsCount());

		// The field-of-view toggle shows its slider, whose value sets the camera's wanted field of view.
		Tap("Screen_PhotoStudio/toggle_Fov");
		Vector2 slider = Scenes.Point("Screen_PhotoStudio/slider_Fov").Value;
		Scenes.Fingers(new[] { slider - new Vector2(25f, 0f) }, new[] { slider + new Vector2(25f, 0f) }, 8, 1);
		EngineHost.Run(30);
		Assert.NotEqual(0f, Player.Instance.BlackBoard.Desire.FOV);

		// The cross-section toggle shows the model's cut (it takes the second part away) and hides it again.
		GameObject cut = PartOf("PartB").gameObject;
		Tap("Screen_PhotoStudio/toggle_CrossSection");
		Assert.False(cut.activeSelf);
		Tap("Screen_PhotoStudio/toggle_CrossSection");
		Assert.True(cut.activeSelf);

		// Back at the hub, the gallery lists the model's two photos.
		Scenes.Back();
		Scenes.Back();
		Tap("Screen_GameMode/button_Hub", 200);
		Assert.Equal("hub", Application.loadedLevelName);
		Tap("Screen_Hub/BottomGroup/button_Photos");
		Assert.Equal(GuiFrontendHub.viewName_PhotoGallery, Scenes.TopView());
		GameObject cell = GameObject.Find(GuiFrontendHub.viewName_PhotoGallery + "/scroller_Gallery/Line0/PagePhotoGroup/PhotoGroup_0 (Instance)");
		Assert.True(cell.transform.Find("Occupied").gameObject.activeSelf);
		Assert.Equal("2", cell.transform.Find("Number").GetComponent<GuiText>().Text);
		NoErrors();
	}

	[Fact]
	public void APhotoGetsAnEffectAndABorderIsSharedAndDeleted()
	{
		// The second border was won as a challenge reward.
		PlayerPrefs.SetInt("choosejiangli8", 1);
		Workshop();
		Tap("Screen_GameMode/button_PhotoStudio");
		Tap("Screen_PhotoStudio/button_Shoot", 60);
		Tap("Screen_PhotoStudio/button_PhotoAlbum");
		Assert.Equal("Screen_PhotoEditor", Scenes.TopView());

		const string editor = "Screen_PhotoEditor/PhotoEditor/";
		Tap("Screen_PhotoEditor/PhotoDirector/scroller_Photos/PhotoItem0");
		Tap(editor + "MainButtonsGroup/button_Effects");
		// The second effect is locked until its reward key is set: its tip shows, the effect stays.
		Tap(editor + "EditGroup/scroller_Effects/Icon1");
		Assert.True(GameObject.Find("Screen_PhotoEditor/Tip/tishi") != null);
		Assert.Equal(0, PhotoEditor.Instance.selectedPhotoEffectId);
		PlayerPrefs.SetInt("choosejiangli1", 1);
		Tap(editor + "EditGroup/scroller_Effects/Icon0");
		Tap(editor + "EditGroup/scroller_Effects/Icon1");
		Assert.Equal(1, PhotoEditor.Instance.selectedPhotoEffectId);
		Tap("Screen_PhotoEditor/HideGui/CloseButton");
		Tap(editor + "MainButtonsGroup/button_Frames");
		Tap(editor + "EditGroup/scroller_Borders/Icon1");
		Assert.Equal(1, PhotoEditor.Instance.selectedPhotoBorderId);
		Tap("Screen_PhotoEditor/HideGui/CloseButton");

		// Full screen and back; a share button of the share popup (the stand-in shares nothing), and the popup closed.
		Tap(editor + "EditedPhotoGroup/EditedItem0");
		Assert.True(GameObject.Find("Screen_PhotoEditor/ButtonFullscreen") != null);
		Tap("Screen_PhotoEditor/ButtonFullscreen", 60);
		Tap(editor + "MainButtonsGroup/button_Share");
		Assert.Equal("Popup_Share", Scenes.TopView());
		Tap("Popup_Share/ShareButtonList/ShareItem0", 300);
		Tap("Popup_Share/CloseButton");
		Assert.Equal("Screen_PhotoEditor", Scenes.TopView());

		// Back to the album saves the edit; the album's manage mode deletes the photo.
		Tap("Screen_PhotoEditor/HideGui/CloseButton");
		PhotoMeta.ItemData saved = PhotoMeta.Load(Kit).GetExistingItem(0);
		Assert.Equal(1, saved.EffectId);
		Assert.Equal(1, saved.BorderId);
		Tap("Screen_PhotoEditor/PhotoDirector/MainButtonsGroup/button_Manage");
		Tap("Screen_PhotoEditor/PhotoDirector/scroller_Photos/PhotoItem0");
		Assert.Equal(0, PhotoMeta.Load(Kit).ItemsCount());
		NoErrors();
	}

	static Part PartOf(string name)
	{
		return GameObject.Find("Game/" + Kit + "/Root/" + name).GetComponent<Part>();
	}

	static Paint PaintOn(string part)
	{
		Part.PaintRecord record = PartOf(part).GetPaintRecord(null, 0);
		return record != null ? record.paint : null;
	}

	[Fact]
	public void AFinishedModelIsPaintedPartByPartUndoneAllPaintedAndCleared()
	{
		// A fresh save: the tutorial's screen has shown, so the game's paint set is open.
		PlayerPrefs.DeleteAll();
		Workshop(true);
		Tap("Screen_GameMode/button_PaintShop");
		Assert.Equal("Screen_PaintShop", Scenes.TopView());
		Tap("Screen_PaintShop/scroller_Categories/CategoryItem1");
		Tap("Screen_PaintShop/scroller_Paints/PaintItem0");
		Paint first = PaintShop.Instance.selectedPaint.paint;
		Tap("Game/" + Kit + "/Root/PartA");
		Assert.Same(first, PaintOn("PartA"));
		Tap("Screen_PaintShop/scroller_Paints/PaintItem1");
		Paint second = PaintShop.Instance.selectedPaint.paint;
		Assert.NotSame(first, second);
		Tap("Game/" + Kit + "/Root/PartB");
		Assert.Same(second, PaintOn("PartB"));

		Tap("Screen_PaintShop/button_Undo");
		Assert.Null(PaintOn("PartB"));
		Assert.Same(first, PaintOn("PartA"));

		Tap("Screen_PaintShop/button_PaintAll");
		Tap("Popup_YesNoPaint/" + GuiViewPopupYesNo.YES_BUTTON);
		Assert.All(new[] { "PartA", "PartB", "PartC" }, part => Assert.Same(second, PaintOn(part)));
		Tap("Screen_PaintShop/button_Clear");
		Tap("Popup_YesNoPaint/" + GuiViewPopupYesNo.YES_BUTTON);
		Assert.All(new[] { "PartA", "PartB", "PartC" }, part => Assert.Empty(PartOf(part).paintMemory));
		NoErrors();
	}

	[Fact]
	public void ThePaintShopsHintShowsWhenItOpensAndGoesAfterItsTime()
	{
		PlayerPrefs.DeleteAll();
		Workshop(true);
		Tap("Screen_GameMode/button_PaintShop");
		GameObject label = GameObject.Find("StaticHint/Label");
		Assert.Equal(5002, label.GetComponent<GuiText>().TextID);
		EngineHost.Run(240);
		Assert.False(label.activeSelf);
	}

	static Model.StickerRecord Record()
	{
		return Game.Instance.Model.Stickers[0];
	}

	static Vector2 At(string path)
	{
		return Scenes.Point(path).Value;
	}

	[Fact]
	public void AStickerIsPlacedMovedTurnedScaledMirroredAndDeleted()
	{
		// The Dinosaurs01 pack was bought.
		PlayerPrefs.SetInt("stickerSet_Dinosaurs01", 1);
		Workshop();
		Tap("Screen_GameMode/button_StickerShop");
		Assert.Equal("Screen_StickerShop", Scenes.TopView());
		Tap("Screen_StickerShop/list_StickerCategories/CategoryItem1");
		Tap("Screen_StickerShop/scroller_Stickers/StickerItem0");
		Assert.Equal("Dinosaurs01_1", Assert.Single(Game.Instance.Model.Stickers).Sticker.name);
		Vector3 placed = Record().Projector.Position;
		float size = Record().Projector.Size;

		// A drag of the gizmo moves the sticker on the model; a drag of its handle out turns it and makes it bigger.
		Vector2 center = At("Screen_StickerShop/Gizmo");
		Scenes.Fingers(new[] { center }, new[] { center + new Vector2(60f, 0f) }, 8, 1);
		EngineHost.Run(30);
		Assert.True(Record().Projector.Position.x > placed.x + 0.03f);
		Quaternion turned = Record().Projector.Rotation;
		center = At("Screen_StickerShop/Gizmo");
		Scenes.Fingers(new[] { At("Screen_StickerShop/Gizmo/button_RotateScale") }, new[] { center + new Vector2(150f, -150f) }, 8, 1);
		EngineHost.Run(30);
		Assert.True(Record().Projector.Size > size * 1.2f);
		Assert.True(Quaternion.Angle(turned, Record().Projector.Rotation) > 30f);

		Tap("Screen_StickerShop/Gizmo/toggle_Mirror");
		Assert.True(Record().Mirror);
		Tap("Screen_StickerShop/Gizmo/button_Delete");
		Assert.Empty(Game.Instance.Model.Stickers);
		NoErrors();
	}
}
