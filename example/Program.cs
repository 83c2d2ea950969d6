// The start: does the engine's part for the game. It registers the scene builders (Scenes.cs), loads "hub", runs the
// frame loop for the given number of frames, then each scripted tap ("tap Screen_Hub/button_vip") or press of the back
// key ("back") and as many frames again, and prints what the game logs, which view is on top and the texts it shows.
// Usage: dotnet run --project example -- <frames> [tap <path> | back ...]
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
			else if (args[i] == "tap" && i + 1 < args.Length)
			{
				i++;
				done = (Scenes.Tap(args[i]) ? "tap " : "nothing to tap at ") + args[i];
			}
			else
			{
				Console.WriteLine("unknown command '" + args[i] + "'");
				return 1;
			}
			EngineHost.Run(frames);
			Console.WriteLine(done + ": scene '" + Application.loadedLevelName + "', top view " + Scenes.TopView());
			Console.WriteLine("  shows: " + Scenes.TopTexts());
		}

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
