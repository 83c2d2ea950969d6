using UnityEngine;

/// <summary>
/// Colour conversion and reading render targets back into memory: pixels, textures and encoded
/// images.
/// </summary>
public static class RenderUtils
{
	/// <summary>
	/// Hue in degrees (0..360), saturation and lightness in 0..1. Greys have hue and saturation 0.
	/// </summary>
	public static void RGBtoHSL(Color color, out float h, out float s, out float l)
	{
		float max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
		float min = Mathf.Min(color.r, Mathf.Min(color.g, color.b));
		float delta = max - min;

		l = (max + min) * 0.5f;
		h = 0f;
		s = 0f;
		if (delta <= 0f)
		{
			return;
		}

		s = (l < 0.5f) ? delta / (max + min) : delta / (2f - max - min);

		if (max == color.r)
		{
			h = (color.g - color.b) / delta;
		}
		else if (max == color.g)
		{
			h = 2f + (color.b - color.r) / delta;
		}
		else
		{
			h = 4f + (color.r - color.g) / delta;
		}

		h *= 60f;
		if (h < 0f)
		{
			h += 360f;
		}
	}

	/// <summary>
	/// Reads a block of the render target, row after row: the pixel (x + i, y + j) is at
	/// i + j * width, rows counted from the bottom, or from the top when flipVertically is set.
	/// </summary>
	public static Color[] GetPixels(RenderTexture texture, int x, int y, int width, int height, bool flipVertically)
	{
		Texture2D readback = new Texture2D(width, height, TextureFormat.RGBA32, false);
		ReadInto(texture, new Rect(x, y, width, height), readback);
		Color[] pixels = readback.GetPixels();
		Object.Destroy(readback);

		if (flipVertically)
		{
			Color[] flipped = new Color[pixels.Length];
			for (int j = 0; j < height; j++)
			{
				System.Array.Copy(pixels, j * width, flipped, (height - 1 - j) * width, width);
			}
			pixels = flipped;
		}
		return pixels;
	}

	public static Texture2D RenderTextureToTexture2D(RenderTexture texture, TextureFormat format)
	{
		Texture2D result = new Texture2D(texture.width, texture.height, format, false);
		ReadInto(texture, new Rect(0, 0, texture.width, texture.height), result);
		return result;
	}

	public static byte[] RenderTextureToPngImage(this RenderTexture texture)
	{
		Texture2D image = RenderTextureToTexture2D(texture, TextureFormat.RGB24);
		byte[] bytes = image.EncodeToPNG();
		Object.Destroy(image);
		return bytes;
	}

	public static byte[] RenderTextureToJpegImage(this RenderTexture texture, int quality)
	{
		Texture2D image = RenderTextureToTexture2D(texture, TextureFormat.RGB24);
		byte[] bytes = image.EncodeToJPG(quality);
		Object.Destroy(image);
		return bytes;
	}

	private static void ReadInto(RenderTexture source, Rect block, Texture2D target)
	{
		RenderTexture previous = RenderTexture.active;
		RenderTexture.active = source;
		target.ReadPixels(block, 0, 0);
		target.Apply();
		RenderTexture.active = previous;
	}
}
