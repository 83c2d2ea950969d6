// Engine stand-in: UnityEngine.Screen, SleepTimeout, SystemInfo, QualitySettings, Handheld (settable values for tests; nothing drawn or vibrated).
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; }
		public static int height { get; set; }
		public static float dpi { get; set; }
		public static int sleepTimeout { get; set; }

		static Screen() { Defaults(); }

		internal static void Defaults()
		{
			width = 1280;
			height = 720;
			dpi = 160f;
			sleepTimeout = SleepTimeout.SystemSetting;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class SystemInfo
	{
		public static string deviceModel { get; set; }
		public static string graphicsDeviceName { get; set; }
		public static string deviceUniqueIdentifier { get; set; }
		/// <summary>The system's name and version; on Android with its API level as "API-&lt;level&gt;".</summary>
		public static string operatingSystem { get; set; }

		static SystemInfo() { Defaults(); }

		// The identifier is derived from the machine name, so it is the same on every run.
		internal static void Defaults()
		{
			deviceModel = "Stand-in Device";
			graphicsDeviceName = "Stand-in Graphics";
			operatingSystem = "Stand-in OS";
			byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
			deviceUniqueIdentifier = Convert.ToHexString(hash).ToLowerInvariant();
		}
	}

	public static class QualitySettings
	{
		static int s_Level;

		public static string[] names { get { return new string[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
		public static int antiAliasing { get; set; }
		public static int GetQualityLevel() { return s_Level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_Level = index; }

		static QualitySettings() { Defaults(); }

		internal static void Defaults()
		{
			s_Level = 3;
			antiAliasing = 0;
		}
	}

	public static class Handheld
	{
		public static void Vibrate() { }
	}
}
