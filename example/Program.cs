// The start: does the engine's part for the game. It registers a builder for each scene that the game loads, which
// creates the scene's root objects with the game's own components on them, loads "hub", runs the frame loop and
// prints what the game logs. Scenes, prefabs and art are engine assets: a builder makes plain objects of the names
// that the code looks for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : 300;
		EngineHost.Logged += Console.WriteLine;
		EngineHost.RegisterScene("hub", BuildHub);
		EngineHost.RegisterScene("dlc", BuildWorkshop);

		// the game's server (product index, packages, box art, settings) is the folder server/ of the repository
		GlobalSettings server = GlobalSettings.Load(DLC.SERVER_SETTINGS);
		server.SetString(DLC.SERVER_URL_KEY, "file://" + Path.GetFullPath(Path.Combine(ExampleFolder(), "..", "server")));
		server.Save();

		Application.LoadLevel("hub");
		EngineHost.Run(frames);

		Console.WriteLine("ran " + Time.frameCount + " frames in scene '" + Application.loadedLevelName + "', " + EngineHost.ErrorCount + " errors");
		return 0;
	}

	static string ExampleFolder([CallerFilePath] string sourceFile = "")
	{
		return Path.GetDirectoryName(sourceFile);
	}

	static GameObject Make(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.SetParent(parent, false);
		}
		return go;
	}

	static void BuildHub()
	{
		GameObject camera = Make("Main Camera", null);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();

		GameObject hub = Make("Hub", null);
		hub.AddComponent<BoxCollider>();

		// the promo panels of the hub start hidden; the gate lets the hub take clicks while all of them are
		youarevip gate = Make("Promo", null).AddComponent<youarevip>();
		List<GameObject> panels = new List<GameObject>();
		for (int i = 0; i < 14; i++)
		{
			GameObject panel = Make("Panel" + i, gate.transform);
			panel.SetActive(false);
			panels.Add(panel);
		}
		gate.bargain_DaVinci01 = panels[0];
		gate.bargain_Engines01 = panels[1];
		gate.bargain_Kids01 = panels[2];
		gate.bargain_Prehistoric01 = panels[3];
		gate.bargain_BornToRide = panels[4];
		gate.bargain_Guns01 = panels[5];
		gate.bargain_DaVinci02 = panels[6];
		gate.bargain_DaVinci03 = panels[7];
		gate.Qiandao = panels[8];
		gate.VIPQD = panels[9];
		gate.QDTX = panels[10];
		gate.ONEBUY = panels[11];
		gate.libao = panels[12];
		gate.huawei = panels[13];
		gate.hhub = hub;
	}

	static void BuildWorkshop()
	{
		GameObject camera = Make("Main Camera", null);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
	}
}
