// Stand-in for the engine's downloads and loaded assets: WWW through a pluggable fetcher, asset bundles, the bundle cache, audio clips, sprites.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// A download. It completes in its constructor through Fetcher, so it is done when first yielded.
	/// </summary>
	public sealed class WWW : IDisposable
	{
		static Func<string, byte[]> s_Fetcher;

		byte[] m_Bytes;
		string m_Error;

		/// <summary>
		/// Returns the body for a URL, or null when there is none. The default reads a file:// URL
		/// or a plain path from disk and has no body for any other URL. Setting null restores it.
		/// </summary>
		public static Func<string, byte[]> Fetcher
		{
			get { return s_Fetcher ?? ReadFromDisk; }
			set { s_Fetcher = value; }
		}

		internal static void Defaults()
		{
			s_Fetcher = null;
		}

		public WWW(string url)
		{
			byte[] body = null;
			try
			{
				body = Fetcher(url);
			}
			catch (Exception e)
			{
				m_Error = e.Message;
			}
			if (body == null && m_Error == null)
			{
				m_Error = "Cannot resolve destination host: " + url;
			}
			m_Bytes = body ?? new byte[0];
		}

		public bool isDone
		{
			get { return true; }
		}

		public float progress
		{
			get { return 1f; }
		}

		public byte[] bytes
		{
			get { return m_Bytes; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(m_Bytes); }
		}

		/// <summary>
		/// Null when the download succeeded.
		/// </summary>
		public string error
		{
			get { return m_Error; }
		}

		/// <summary>
		/// A new texture decoded from the body (a 2x2 one when it is no image).
		/// </summary>
		public Texture2D texture
		{
			get
			{
				var tex = new Texture2D(2, 2);
				tex.LoadImage(m_Bytes);
				return tex;
			}
		}

		public void Dispose()
		{
		}

		static byte[] ReadFromDisk(string url)
		{
			string path = url;
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				path = Uri.UnescapeDataString(url.Substring("file://".Length));
			}
			else if (url.Contains("://"))
			{
				return null;
			}
			return File.Exists(path) ? File.ReadAllBytes(path) : null;
		}
	}

	/// <summary>
	/// A loaded bundle: the assets put into it by name (the stand-in has no bundle file format).
	/// </summary>
	public class AssetBundle : Object
	{
		readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>();

		/// <summary>
		/// The bundle of a file: the assets that the engine's host registered for the file's name; null without the file.
		/// </summary>
		public static AssetBundle CreateFromFile(string path)
		{
			if (!File.Exists(path))
			{
				return null;
			}
			AssetBundle bundle = new AssetBundle();
			foreach (Object asset in EngineHost.BundleAssets(Path.GetFileNameWithoutExtension(path)))
			{
				bundle.AddAsset(asset.name, asset);
			}
			return bundle;
		}

		/// <summary>
		/// Puts an asset into the bundle, as building the bundle would have.
		/// </summary>
		public void AddAsset(string assetName, Object asset)
		{
			m_Assets[assetName] = asset;
		}

		public Object LoadAsset(string name)
		{
			Object asset;
			return m_Assets.TryGetValue(name, out asset) ? asset : null;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			m_Assets.Clear();
		}
	}

	/// <summary>
	/// The downloaded-bundle cache: always ready and empty, with a large limit.
	/// </summary>
	public sealed class Caching
	{
		const long DEFAULT_MAXIMUM_SPACE = 4L * 1024 * 1024 * 1024;

		static long s_MaximumAvailableDiskSpace = DEFAULT_MAXIMUM_SPACE;
		static long s_SpaceOccupied;

		internal static void Defaults()
		{
			s_MaximumAvailableDiskSpace = DEFAULT_MAXIMUM_SPACE;
			s_SpaceOccupied = 0;
		}

		public static bool ready
		{
			get { return true; }
		}

		public static long maximumAvailableDiskSpace
		{
			get { return s_MaximumAvailableDiskSpace; }
			set { s_MaximumAvailableDiskSpace = value; }
		}

		public static long spaceOccupied
		{
			get { return s_SpaceOccupied; }
		}

		public static long spaceFree
		{
			get { return Math.Max(0L, s_MaximumAvailableDiskSpace - s_SpaceOccupied); }
		}

		public static bool CleanCache()
		{
			s_SpaceOccupied = 0;
			return true;
		}
	}

	public sealed class AudioClip : Object
	{
		float m_Length;

		public float length
		{
			get { return m_Length; }
		}

		/// <summary>A clip of the given number of samples at the frequency, silent (nothing sounds here).</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, m_Length = lengthSamples / (float)frequency };
		}
	}

	public sealed class Sprite : Object
	{
	}
}

namespace UnityEngine.Sprites
{
	/// <summary>
	/// Sprite data helpers; nothing in the game calls them.
	/// </summary>
	public sealed class DataUtility
	{
	}
}
