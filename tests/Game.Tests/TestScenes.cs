using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// What the tests need beside the start's own builders (example/Scenes.cs): a GUI widget at a rect, and the way to
/// the stand-in server.
/// </summary>
static class TestScenes
{
	/// <summary>
	/// A GUI widget at a rect of its parent.
	/// </summary>
	public static T Gui<T>(GameObject parent, string name, Rect rect) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		go.AddComponent<GuiTransform>().LocalPosition = rect;
		return go.AddComponent<T>();
	}

	/// <summary>
	/// The stand-in server, the folder server/ of the repository.
	/// </summary>
	public static string ServerFolder([CallerFilePath] string sourceFile = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(sourceFile), "..", "..", "server"));
	}

	/// <summary>
	/// Points the game at the stand-in server.
	/// </summary>
	public static void UseServer()
	{
		SetServerUrl("file://" + ServerFolder());
	}

	public static void SetServerUrl(string url)
	{
		GlobalSettings settings = GlobalSettings.Load(DLC.SERVER_SETTINGS);
		settings.SetString(DLC.SERVER_URL_KEY, url);
		settings.Save();
	}
}
