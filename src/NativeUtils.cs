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
	/// The Android API level; 0 where the game does not run on Android.
	/// </summary>
	public static int GetAndroidSDKversion()
	{
		return 0;
	}
}
