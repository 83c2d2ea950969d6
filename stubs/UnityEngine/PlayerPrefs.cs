// Engine stand-in: UnityEngine.PlayerPrefs, kept in memory and in a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
		static bool s_Loaded;
		static bool s_Dirty;

		/// <summary>
		/// Unity keeps PlayerPrefs in a platform store, such as the registry on Windows or a plist
		/// on macOS. This stub writes a tab-separated text file under persistentDataPath instead.
		/// </summary>
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static bool HasKey(string key)
		{
			Load();
			return s_Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Load();
			s_Dirty |= s_Values.Remove(key);
		}

		public static void DeleteAll()
		{
			Load();
			s_Values.Clear();
			s_Dirty = true;
		}

		public static void Save()
		{
			Load();
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in s_Values)
			{
				string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string value = pair.Value is float ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString());
			s_Dirty = false;
		}

		static T Get<T>(string key, T defaultValue)
		{
			Load();
			object value;
			return s_Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
		}

		static void Set(string key, object value)
		{
			Load();
			s_Values[key] = value;
			s_Dirty = true;
		}

		static void Load()
		{
			if (s_Loaded)
			{
				return;
			}
			s_Loaded = true;
			s_Values.Clear();
			string path = FilePath;
			if (!File.Exists(path))
			{
				return;
			}
			foreach (string line in File.ReadAllLines(path))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
				{
					continue;
				}
				string key = Unescape(parts[1]);
				string value = Unescape(parts[2]);
				if (parts[0] == "i")
				{
					s_Values[key] = int.Parse(value, CultureInfo.InvariantCulture);
				}
				else if (parts[0] == "f")
				{
					s_Values[key] = float.Parse(value, CultureInfo.InvariantCulture);
				}
				else
				{
					s_Values[key] = value;
				}
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else
				{
					sb.Append(s[i]);
				}
			}
			return sb.ToString();
		}

		// Written at the end of every frame in which a value changed.
		internal static void Flush()
		{
			if (s_Dirty)
			{
				Save();
			}
		}

		internal static void PathChanged()
		{
			s_Loaded = false;
			s_Dirty = false;
		}

		internal static void Clear()
		{
			string path = FilePath;
			if (File.Exists(path))
			{
				File.Delete(path);
			}
			s_Values.Clear();
			s_Loaded = true;
			s_Dirty = false;
		}
	}
}
