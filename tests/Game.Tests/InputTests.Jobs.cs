using System.Collections.Generic;
using ModelElements;
using UnityEngine;
using Xunit;
using static TestScenes;

/// <summary>
/// The input jobs in the workshop ("dlc") scene, as a scene holds it: the Game with its part selector and paint
/// shop, the game camera rig, the player, the manual book and a two-part model. Touches go in through the engine's
/// scripted input, so they pass the input manager's controllers in the game's own order.
/// </summary>
public partial class InputTests
{
	Game m_Game;
	Model m_Model;

	void BuildWorkshop()
	{
		m_Game = NewWorkbench();
		m_Model = NewKit(m_Game, "TestKit", new Vector3(0f, 1f, -4f));
		Part a = Drawn<Part>(Child(m_Model.RootObject, "PartA"));
		GameObject b = Child(m_Model.RootObject, "PartB");
		b.transform.position = new Vector3(0.4f, 0f, 0f);
		m_Model.gameObject.AddComponent<AssemblyManualContent>().Chapters = new List<ManualChapter>
		{
			new ManualChapter { Pages = new List<ManualPage> { Page(a, Drawn<Part>(b)) }, Papers = new List<ManualPaper>() },
		};
	}

	/// <summary>
	/// Loads the workshop for the kit, as the hub does, and opens the workbench.
	/// </summary>
	void LoadWorkbench()
	{
		Application.persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "InputTests", System.Guid.NewGuid().ToString("N"));
		GameSave.TutorialProgress = Tutorial.E_Progress.End.ToString();
		LoadWorkshop(BuildWorkshop, "TestKit");
		m_Game.OpenWorkbench();
		EngineHost.Run(30);
	}

	static void Drag(float x, float y, float stepX, int frames)
	{
		Frame(Finger(0, TouchPhase.Began, x, y));
		for (int i = 0; i < frames; ++i)
		{
			x += stepX;
			Frame(Finger(0, TouchPhase.Moved, x, y));
		}
		Frame(Finger(0, TouchPhase.Ended, x, y));
		EngineHost.Run(60);
	}

	/// <summary>
	/// Two fingers left and right of the screen centre, moving apart (step &gt; 0) or together.
	/// </summary>
	static void Pinch(float step, int frames)
	{
		float x = Screen.width * 0.5f;
		float y = Screen.height * 0.5f;
		float gap = step > 0f ? 50f : 300f;
		Frame(Finger(0, TouchPhase.Began, x - gap, y), Finger(1, TouchPhase.Began, x + gap, y));
		for (int i = 0; i < frames; ++i)
		{
			gap += step;
			Frame(Finger(0, TouchPhase.Moved, x - gap, y), Finger(1, TouchPhase.Moved, x + gap, y));
		}
		Frame(Finger(0, TouchPhase.Ended, x - gap, y), Finger(1, TouchPhase.Ended, x + gap, y));
		EngineHost.Run(120);
	}

	float CameraDistance()
	{
		return Vector3.Distance(GameCamera.Instance.Transform.position, m_Model.WorkGroup.position);
	}

	[Fact]
	public void AOneFingerDragOrbitsTheGameCamera()
	{
		LoadWorkbench();
		Transform camera = GameCamera.Instance.Transform;
		Quaternion before = camera.rotation;
		float distance = CameraDistance();

		Drag(Screen.width * 0.5f, Screen.height * 0.5f, 10f, 20);

		Assert.True(Quaternion.Angle(before, camera.rotation) > 30f);
		Assert.Equal(before.eulerAngles.x, camera.rotation.eulerAngles.x, 1);
		Assert.Equal(distance, CameraDistance(), 2);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void APinchZoomsTheGameCameraWithinItsLimits()
	{
		LoadWorkbench();
		m_Model.AddToWorkGroup(m_Model.PartGroups[0], E_ChangeWG_Reason.Drag);
		EngineHost.Run(120);
		float start = CameraDistance();

		// Fingers closing zoom out, at most to 1.35 times the framing distance while the model is unfinished.
		Pinch(-8f, 30);
		float zoomedOut = CameraDistance();
		Pinch(-8f, 30);

		Assert.True(zoomedOut > start * 1.1f);
		Assert.True(zoomedOut <= start * 1.35f + 0.001f);
		Assert.Equal(zoomedOut, CameraDistance(), 3);
		Assert.True(Player.Instance.BlackBoard.Desire.CanBeReset);

		// Fingers spreading zoom in, at most to the nearest distance that keeps the model before the camera.
		Pinch(8f, 30);
		float zoomedIn = CameraDistance();
		Pinch(8f, 30);

		Assert.True(zoomedIn < zoomedOut);
		Assert.True(zoomedIn >= start - 0.001f);
		Assert.Equal(zoomedIn, CameraDistance(), 3);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void ATouchTheManualTakesIsNotAlsoAnOrbit()
	{
		LoadWorkbench();
		Book book = m_Game.AssemblyManual.book;
		Assert.True(book.IsInFront());
		Vector2 onPage = Vector2.zero;
		for (float y = Screen.height; y > 0f && onPage == Vector2.zero; y -= 10f)
		{
			for (float x = Screen.width; x > 0f; x -= 10f)
			{
				if (book.IsPosOnBook(new Vector2(x, y)) == TapPlacesManager.E_TapPlaceType.PageRight)
				{
					onPage = new Vector2(x - 20f, y - 20f);
					break;
				}
			}
		}
		Assert.NotEqual(Vector2.zero, onPage);
		Transform camera = GameCamera.Instance.Transform;
		Quaternion before = camera.rotation;

		Drag(onPage.x, onPage.y, -10f, 20);

		Assert.Equal(0f, Quaternion.Angle(before, camera.rotation), 2);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	sealed class WorkshopFrontend : GuiFrontend
	{
	}

	[Fact]
	public void ATouchOnAGuiButtonReachesTheFrontendBeforeTheCamera()
	{
		LoadWorkbench();
		WorkshopFrontend frontend = new GameObject("Gui").AddComponent<WorkshopFrontend>();
		GuiView view = Gui<GuiView>(frontend.gameObject, "Screen_Workbench", new Rect(0f, 0f, Screen.width, Screen.height));
		GuiButton button = Gui<GuiButton>(view.gameObject, "button_Paint", new Rect(540f, 260f, 200f, 200f));
		EngineHost.Run(2);
		frontend.PushView(view);
		EngineHost.Run(1);
		int released = 0;
		button.Released += (GuiButton b) => ++released;
		Transform camera = GameCamera.Instance.Transform;
		Quaternion before = camera.rotation;

		// On the button: the button has the whole touch, the camera none of it.
		Drag(600f, 360f, 3f, 20);

		Assert.Equal(1, released);
		Assert.Equal(0f, Quaternion.Angle(before, camera.rotation), 2);

		// Beside the button the view lets the touch through to the camera.
		Drag(200f, 360f, 10f, 20);

		Assert.Equal(1, released);
		Assert.True(Quaternion.Angle(before, camera.rotation) > 30f);
		Assert.Equal(0, EngineHost.ErrorCount);
	}
}
