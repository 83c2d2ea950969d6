// Engine stand-in: UnityEngine.Application (settable platform and paths, scene loading through EngineHost) and its enums.
using System;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum SystemLanguage
	{
		Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8,
		Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17,
		Hugarian = 18, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24,
		Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31,
		Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39,
		ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
	}

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public static class Application
	{
		internal static string s_LoadedLevelName = "";
		static string s_PersistentDataPath;
		static string s_TemporaryCachePath;

		public static RuntimePlatform platform { get; set; }
		public static bool isEditor { get; set; }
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
		public static void OpenURL(string url) { EngineHost.AddLog("OpenURL: " + url, false); }
		public static void Quit() { EngineHost.Quit(); }
		public static void CaptureScreenshot(string filename) { }
	}
}
