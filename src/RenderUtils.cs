using UnityEngine;

public static class RenderUtils
{
	/// <summary>
	/// Reads the block of the render texture back to the CPU, row by row from the bottom (index
	/// x + y * w). flipY reads the rows from the top instead.
	/// </summary>
	public static Color[] GetPixels(RenderTexture texture, int x, int y, int w, int h, bool flipY)
	{
		RenderTexture previous = RenderTexture.active;
		RenderTexture.active = texture;
		Texture2D readback = new Texture2D(w, h, TextureFormat.ARGB32, false);
		readback.ReadPixels(new Rect(x, y, w, h), 0, 0);
		readback.Apply();
		RenderTexture.active = previous;

		Color[] pixels = readback.GetPixels();
		Object.Destroy(readback);
		if (flipY)
		{
			Color[] flipped = new Color[pixels.Length];
			for (int row = 0; row < h; ++row)
			{
				System.Array.Copy(pixels, row * w, flipped, (h - 1 - row) * w, w);
			}
			pixels = flipped;
		}
		return pixels;
	}

	/// <summary>
	/// Hue in degrees (0..360), saturation and lightness in 0..1.
	/// </summary>
	public static void RGBtoHSL(Color color, out float h, out float s, out float l)
	{
		float max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
		float min = Mathf.Min(color.r, Mathf.Min(color.g, color.b));
		float delta = max - min;

		l = (max + min) * 0.5f;
		if (delta <= 0.0f)
		{
			h = 0.0f;
			s = 0.0f;
			return;
		}

		s = l > 0.5f ? delta / (2.0f - max - min) : delta / (max + min);

		if (max == color.r)
		{
			h = (color.g - color.b) / delta + (color.g < color.b ? 6.0f : 0.0f);
		}
		else if (max == color.g)
		{
			h = (color.b - color.r) / delta + 2.0f;
		}
		else
		{
			h = (color.r - color.g) / delta + 4.0f;
		}
		h *= 60.0f;
	}
}
