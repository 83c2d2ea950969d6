// Engine stand-in: UnityEngine.Application (settable platform and paths, scene loading through EngineHost) and its enums.
using System;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11 }

	public enum SystemLanguage
	{
		Chinese = 6, Czech = 7, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23, Portuguese = 28,
		Russian = 30, Spanish = 34, ChineseSimplified = 40, ChineseTraditional = 41
	}

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public enum ThreadPriority { Normal = 2, High = 4 }

	public static class Application
	{
		internal static string s_LoadedLevelName = "";
		static string s_PersistentDataPath;
		static string s_TemporaryCachePath;

		public static RuntimePlatform platform { get; set; }
		public static bool isEditor { get; set; }
		/// <summary>
		/// Always true here, unlike Unity, where the editor outside play mode reports false.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static SystemLanguage systemLanguage { get; set; }
		public static NetworkReachability internetReachability { get; set; }
		public static ThreadPriority backgroundLoadingPriority { get; set; }
		public static string dataPath { get; set; }
		public static string loadedLevelName { get { return s_LoadedLevelName; } }

		public static string persistentDataPath
		{
			get { return Folder(s_PersistentDataPath); }
			set
			{
				s_PersistentDataPath = value;
				PlayerPrefs.PathChanged();
			}
		}

		public static string temporaryCachePath { get { return Folder(s_TemporaryCachePath); } set { s_TemporaryCachePath = value; } }

		static Application() { Defaults(); }

		static string Folder(string path)
		{
			Directory.CreateDirectory(path);
			return path;
		}

		internal static void Defaults()
		{
			string root = Path.Combine(Path.GetTempPath(), "UnityStandIn", Assembly.GetEntryAssembly() == null ? "Player" : Assembly.GetEntryAssembly().GetName().Name);
			s_PersistentDataPath = Path.Combine(root, "persistent");
			s_TemporaryCachePath = Path.Combine(root, "cache");
			PlayerPrefs.PathChanged();
			dataPath = Path.Combine(root, "data");
			platform = RuntimePlatform.Android;
			isEditor = false;
			systemLanguage = SystemLanguage.English;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			backgroundLoadingPriority = ThreadPriority.Normal;
			s_LoadedLevelName = "";
		}

		public static void LoadLevel(string name) { EngineHost.LoadLevel(name); }
		public static AsyncOperation LoadLevelAsync(string name) { return EngineHost.LoadLevelAsync(name); }
		/// <summary>
		/// Only logs the URL here, while Unity opens it in the device's browser.
		/// </summary>
		public static void OpenURL(string url) { EngineHost.AddLog("OpenURL: " + url, false); }
		public static void Quit() { EngineHost.Quit(); }
		/// <summary>
		/// Writes no file in this stub, unlike Unity, which saves a PNG screenshot at the given
		/// path.
		/// </summary>
		public static void CaptureScreenshot(string filename) { }
	}
}
