using System;
using System.IO;
using ModelElements;
using UnityEngine;
using Xunit;

/// <summary>
/// Paint, stickers, photos and paint jobs through the start's own scene builders: the tutorial is over, the hub's box
/// opens the tutorial's model in the workshop, and the model is built as the workbench's assemble-all builds it.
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

	/// <summary>
	/// The start, the box tapped, the model built, back in the workshop's game-mode menu.
	/// </summary>
	// TODO(i13kit): assemble-all by input once the kit can be finished; until then the test's own call marks it built.
	static void Workshop()
	{
		Scenes.Register(TestScenes.ServerFolder());
		Application.LoadLevel("hub");
		EngineHost.Run(100);
		Assert.True(Scenes.Tap("Hub/BoxDummy/Box"));
		EngineHost.Run(100);
		Game.Instance.Model.WasBuiltEver = true;
		Scenes.Back();
		EngineHost.Run(30);
		Assert.Equal("Screen_GameMode", Scenes.TopView());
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

	[Fact]
	public void ASecondPaintJobIsMadeSwitchedToAndDeleted()
	{
		Workshop();
		Tap("Screen_GameMode/button_Jobs");
		Assert.Equal("Screen_Jobs", Scenes.TopView());

		// The free slot asks how the new job starts; a duplicate is saved in its slot and becomes current.
		Tap("Screen_Jobs/list_Jobs/JobItem1");
		Assert.Equal("Popup_NewJob", Scenes.TopView());
		Tap("Popup_NewJob/Group/button_Duplicate", 100);
		Assert.Equal(new[] { 1, 2 }, Jobs());

		Tap("Screen_Jobs/list_Jobs/JobItem0", 100);
		Assert.Equal(new[] { 0, 2 }, Jobs());

		Tap("Screen_Jobs/ManageGroup/ButtonManage");
		Tap("Screen_Jobs/list_Jobs/JobItem1/ButtonDelete");
		Assert.Equal("Popup_YesNoGoToTheShop", Scenes.TopView());
		Tap("Popup_YesNoGoToTheShop/" + GuiViewPopupYesNo.YES_BUTTON, 100);
		Assert.Equal(new[] { 0, 1 }, Jobs());
		NoErrors();
	}
}
