// Stand-in for the engine's dynamic fonts: every character is present, with fixed metrics.
using System;

namespace UnityEngine
{
	public enum FontStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldAndItalic = 3,
	}

	/// <summary>
	/// A glyph's placement in pixels (relative to the pen position and baseline) and in the font texture.
	/// </summary>
	public struct CharacterInfo
	{
		public int advance { get; set; }
		public int minX { get; set; }
		public int maxX { get; set; }
		public int minY { get; set; }
		public int maxY { get; set; }
		public Vector2 uvTopLeft { get; set; }
		public Vector2 uvBottomRight { get; set; }
	}

	public sealed class Font : Object
	{
		public static event Action<Font> textureRebuilt;

		public Material material { get; set; }

		public bool HasCharacter(char c)
		{
			return true;
		}

		/// <summary>
		/// Would render the characters into the font texture; all are always there.
		/// </summary>
		public void RequestCharactersInTexture(string characters, int size, FontStyle style)
		{
		}

		/// <summary>
		/// A box 0.6 of the size wide and the size high standing on the baseline, mapped to the
		/// whole texture the way an unrotated glyph is (v grows downwards in a font texture).
		/// </summary>
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
		{
			int height = Math.Max(size, 1);
			int width = Math.Max((int)(height * 0.6f + 0.5f), 1);
			info = new CharacterInfo
			{
				advance = width,
				minX = 0,
				maxX = width,
				minY = 0,
				maxY = height,
				uvTopLeft = new Vector2(0f, 0f),
				uvBottomRight = new Vector2(1f, 1f),
			};
			return true;
		}
	}
}
