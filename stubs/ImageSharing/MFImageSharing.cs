// Stand-in for the Android image-sharing plug-in (native bridge to the media scanner and share
// intents). Off Android there is no intent: the pictures folder is one under the app's data folder,
// and every call that would open a native dialog only logs it.
using System.IO;
using UnityEngine;

public static class MFImageSharing
{
	public static void Init()
	{
	}

	public static void Close()
	{
	}

	/// <summary>
	/// The path of a picture file in the pictures folder; the folder is created.
	/// </summary>
	public static string GetExternalStoragePicturesFilepath(string folder, string file)
	{
		string directory = Path.Combine(Application.persistentDataPath, "Pictures", folder);
		Directory.CreateDirectory(directory);
		return Path.Combine(directory, file);
	}

	public static void InvokeMediaScanner(string path)
	{
		Debug.Log("MFImageSharing: media scan of " + path);
	}

	/// <summary>
	/// No share target is installed here.
	/// </summary>
	public static bool IsShareTargetAvailable(string app, string mimeType)
	{
		return false;
	}

	public static void NativeIntentWithoutUsedApps(string imagePath, string text, string subject, string chooserText)
	{
		Debug.Log("MFImageSharing: share " + imagePath + " (no share dialog here)");
	}

	public static void NativeIntentSpecificApp(string app, string imagePath, string text, string subject, string chooserText)
	{
		Debug.Log("MFImageSharing: share " + imagePath + " with " + app + " (no share dialog here)");
	}

	public static void NativeIntentEmail(string to, string subject, string body, string imagePath, string chooserText)
	{
		Debug.Log("MFImageSharing: e-mail " + imagePath + " to " + to + " (no mail dialog here)");
	}
}
