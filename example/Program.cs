// The start: does the engine's part for the game. It registers the scene builders (Scenes.cs), loads "hub", runs the
// frame loop for the given number of frames, then each scripted command (a tap, drag, pinch or pan of fingers, a press of
// the back key) and as many frames again, and prints what the game logs, which view is on top and the texts it shows; "show <path>"
// prints whether that object is shown and its label.
// Usage: dotnet run --project example -- <frames> [tap <at> | doubletap <at> | drag <at> <at> | pan <at> <at> |
// pinch <x,y> <distance> <distance> | back | show <path> ...], where <at> is a path ("Screen_Hub/button_vip"), a screen point "x,y" or a path and pixels to move by ("path+x,y")
using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : 600;
		Scenes.Register(ServerFolder());
		Application.LoadLevel("hub");
		EngineHost.Run(frames);
		Console.WriteLine("after " + Time.frameCount + " frames: scene '" + Application.loadedLevelName + "', top view " + Scenes.TopView());

		for (int i = 1; i < args.Length; i++)
		{
			string done;
			if (args[i] == "back")
			{
				Scenes.Back();
				done = "back";
			}
			else if ((args[i] == "tap" || args[i] == "doubletap") && i + 1 < args.Length)
			{
				done = (Scenes.Tap(args[i + 1], args[i] == "tap" ? 1 : 2) ? args[i] + " " : "nothing to tap at ") + args[i + 1];
				i++;
			}
			else if ((args[i] == "drag" || args[i] == "pan" || args[i] == "pinch") && i + 2 < args.Length)
			{
				// A pan is two fingers 100 pixels apart moving together; a pinch, two fingers on a line through the point
				// from one distance apart to the other.
				bool pinch = args[i] == "pinch";
				Vector2? from = Scenes.Point(args[i + 1]), to = pinch ? from : Scenes.Point(args[i + 2]);
				done = args[i] + " " + args[i + 1] + " " + args[i + 2] + (pinch && i + 3 < args.Length ? " " + args[i + 3] : "");
				if (from == null || to == null || (pinch && i + 3 >= args.Length))
				{
					done = "nothing to " + done;
				}
				else if (args[i] == "drag")
				{
					Scenes.Fingers(new[] { from.Value }, new[] { to.Value }, 20, 1, args[i + 2]);
				}
				else
				{
					Vector2 apart = new Vector2(pinch ? float.Parse(args[i + 2]) / 2 : 50, 0), apartTo = pinch ? new Vector2(float.Parse(args[i + 3]) / 2, 0) : apart;
					Scenes.Fingers(new[] { from.Value - apart, from.Value + apart }, new[] { to.Value - apartTo, to.Value + apartTo }, 20, 1);
				}
				i += pinch ? 3 : 2;
			}
			else if (args[i] == "show" && i + 1 < args.Length)
			{
				i++;
				done = Scenes.Show(args[i]);
			}
			else
			{
				Console.WriteLine("unknown command '" + args[i] + "'");
				return 1;
			}
			EngineHost.Run(frames);
			Console.WriteLine(done + ": scene '" + Application.loadedLevelName + "', top view " + Scenes.TopView() + (Camera.main != null ? ", camera at " + Camera.main.transform.position : "") + (Game.Instance != null && Game.Instance.CardboardManager.VRModeActive ? ", VR mode" : "") + ", " + Scenes.MusicState());
			Model model = Game.Instance != null ? Game.Instance.Model : null;
			Console.WriteLine("  tutorial " + Tutorial.Instance.progress + (model == null ? "" : ", " + model.name + ": " + model.WorkGroup.parts.Count + " parts placed, manual at page " + Game.Instance.AssemblyManual.LeftPageIndex + ", " + model.TapParts.FindAll(t => t.availableTapPoints.Count == 0).Count + " tap parts done, " + model.AnimParams.FindAll(a => a.AnimationParameter.IsOn(model.Animator)).Count + " animations on" + (model.completed ? ", completed" : "")));
			string kit = model != null ? model.name : GameSave.CurrentModel;
			if (!string.IsNullOrEmpty(kit))
			{
				int job, jobs;
				GameSave.GetModelSavesInfo(kit, out job, out jobs);
				Console.WriteLine("  " + (model != null && model.AllParts != null ? "paints " + string.Join(" ", model.AllParts.ConvertAll(p => p.name + ":" + (p.paintMemory.Count > 0 ? p.paintMemory[0].paint.id : "-"))) + ", " + model.Stickers.Count + " stickers, background " + GameCamera.Instance.Background.BackgroundTextureName + ", " : "") + PhotoMeta.Load(kit).ItemsCount() + " photos of " + kit + ", paint job " + job + " of " + jobs);
			}
			Console.WriteLine("  shows: " + Scenes.TopTexts());
		}

		// The player closes the game.
		Application.Quit();
		Console.WriteLine(EngineHost.ErrorCount + " errors");
		return 0;
	}

	/// <summary>
	/// The stand-in server's folder, server/ of the repository: below the working directory (the repository's root),
	/// or beside the example's own folder.
	/// </summary>
	static string ServerFolder([CallerFilePath] string sourceFile = "")
	{
		string here = Path.Combine(Directory.GetCurrentDirectory(), "server");
		return Directory.Exists(here) ? here : Path.Combine(Path.GetDirectoryName(sourceFile), "..", "server");
	}
}
