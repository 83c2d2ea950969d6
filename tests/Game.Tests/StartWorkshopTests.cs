using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The workshop of the start after the tutorial (its scene builders, the hub's box opening the model): the camera
/// follows a player's fingers and turns by itself when left alone, VR mode opens from the game mode menu on the start's
/// device, and the jukebox plays.
/// </summary>
public class StartWorkshopTests
{
	public StartWorkshopTests()
	{
		EngineHost.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "StartWorkshopTests", Guid.NewGuid().ToString("N"));
		GameSave.TutorialProgress = Tutorial.E_Progress.End.ToString();
		Scenes.Register(TestScenes.ServerFolder());
		Application.LoadLevel("hub");
		EngineHost.Run(100);
		Assert.True(Scenes.Tap("Hub/BoxDummy/Box"));
		EngineHost.Run(100);
		// The kit opens at its box: the lid, then the bag in its case.
		Assert.True(Scenes.Tap("Game/BoxManager/Box/Cover"));
		EngineHost.Run(100);
		Assert.True(Scenes.Tap("Game/BoxManager/Box/Bag1/Bag1"));
		EngineHost.Run(100);
		Assert.Equal("Screen_Workbench", Scenes.TopView());
	}

	static Vector3 Camera() { return UnityEngine.Camera.main.transform.position; }

	static float Distance() { return Vector3.Distance(Camera(), Game.Instance.Model.WorkGroup.position); }

	/// <summary>
	/// Two fingers from left and right of the screen's x 1400, the left one moving from x to x2, the right one alike.
	/// </summary>
	static void Pinch(float x, float x2)
	{
		Scenes.Fingers(new[] { new Vector2(x, 300), new Vector2(2800 - x, 300) }, new[] { new Vector2(x2, 300), new Vector2(2800 - x2, 300) }, 20, 1);
		EngineHost.Run(60);
	}

	[Fact]
	public void FingersOrbitZoomPanAndResetTheCameraWhichTurnsByItselfWhenIdle()
	{
		// Left alone after the bag's tap (the box took it, the camera input its end), the camera turns by itself.
		Vector3 idle = Camera();
		EngineHost.Run(350, 0.1f);
		Assert.True(Vector3.Distance(idle, Camera()) > 0.1f);

		// The bag's initial part is on the bench: the camera frames it.
		Vector3 before = Camera();
		Scenes.Fingers(new[] { new Vector2(1400, 300) }, new[] { new Vector2(1700, 300) }, 20, 1);
		EngineHost.Run(60);
		Vector3 orbited = Camera();
		Assert.True(Vector3.Distance(before, orbited) > 0.1f);

		// Two fingers closing zoom out, at most to 1.35 times the framing distance while the model is unfinished;
		// spreading zoom in, at most to the nearest distance that keeps the model before the camera; two moving
		// together pan.
		float distance = Distance();
		Pinch(1150, 1350);
		float zoomedOut = Distance();
		Assert.True(Mathf.Abs(zoomedOut - distance) > 0.1f);
		Pinch(1150, 1350);
		Assert.Equal(zoomedOut, Distance(), 3);
		Assert.True(zoomedOut <= distance * 1.35f + 0.001f);
		Pinch(1350, 1150);
		float zoomedIn = Distance();
		Pinch(1350, 1150);
		Assert.True(zoomedIn < zoomedOut);
		Assert.Equal(zoomedIn, Distance(), 3);
		Pinch(1150, 1350);

		Vector3 zoomed = Camera();
		Scenes.Fingers(new[] { new Vector2(1350, 300), new Vector2(1450, 300) }, new[] { new Vector2(1350, 600), new Vector2(1450, 600) }, 20, 1);
		EngineHost.Run(60);
		Assert.True(Vector3.Distance(zoomed, Camera()) > 0.1f);

		// A double tap takes zoom and pan back: the orbit stays.
		Assert.True(Scenes.Tap("1400,300", 2));
		EngineHost.Run(120);
		Assert.True(Vector3.Distance(orbited, Camera()) < 0.05f);

		EngineHost.Run(350, 0.1f);
		Assert.True(Vector3.Distance(orbited, Camera()) > 0.1f);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void VRModeOpensFromTheGameModeMenuAndTheBackKeyClosesIt()
	{
		Scenes.Back();
		EngineHost.Run(60);
		Assert.Equal("Screen_GameMode", Scenes.TopView());
		// The VR interface has moved under the game camera; its root shows only in VR mode.
		GameObject root = UnityEngine.Camera.main.transform.Find("FrontendVR/UIRoot").gameObject;
		Assert.False(root.activeInHierarchy);

		Assert.True(Scenes.Tap("Screen_GameMode/button_VR"));
		EngineHost.Run(400);
		Assert.True(Game.Instance.CardboardManager.VRModeActive);
		Assert.True(UnityEngine.Camera.main.GetComponent<StereoController>().enabled);
		Assert.True(root.activeInHierarchy);

		Scenes.Back();
		EngineHost.Run(60);
		Assert.False(Game.Instance.CardboardManager.VRModeActive);
		Assert.False(UnityEngine.Camera.main.GetComponent<StereoController>().enabled);
		Assert.False(root.activeInHierarchy);
		Assert.Equal("Screen_GameMode", Scenes.TopView());
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void TheJukeboxPlaysItsSongsAndTheMusicSwitchStopsIt()
	{
		Jukebox jukebox = Game.Instance.Jukebox;
		AudioSource source = jukebox.GetComponent<AudioSource>();
		Assert.True(jukebox.isPlaying);
		AudioClip song = source.clip;
		Assert.NotNull(song);

		// A song of a minute ends and the next one starts.
		EngineHost.Run(65, 1f);
		Assert.NotSame(song, source.clip);

		Options.Instance.EnableMusic = false;
		Options.Instance.OptionsChanged(Options.Instance);
		Assert.False(jukebox.isPlaying);
		Assert.Equal(0, EngineHost.ErrorCount);
	}
}
