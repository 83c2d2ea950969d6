using System.IO;
using UnityEngine;

public static class NativeUtils
{
	/// <summary>
	/// Free bytes on the drive that holds the save folder.
	/// </summary>
	public static long GetFreeDiskspace()
	{
		DriveInfo drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(Application.persistentDataPath)));
		return drive.AvailableFreeSpace;
	}

	/// <summary>
	/// The Android API level, which the system's name carries as "API-&lt;level&gt;"; 0 where the game does not run on
	/// Android.
	/// </summary>
	public static int GetAndroidSDKversion()
	{
		string system = SystemInfo.operatingSystem ?? "";
		int at = system.IndexOf("API-");
		int end = at + 4;
		while (at >= 0 && end < system.Length && char.IsDigit(system[end]))
		{
			end++;
		}
		int level;
		return Application.platform == RuntimePlatform.Android && at >= 0 && int.TryParse(system.Substring(at + 4, end - at - 4), out level) ? level : 0;
	}
}
