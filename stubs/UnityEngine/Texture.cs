// Stand-in for the engine's textures: sizes and settings, CPU pixels kept in memory, real PNG encode/decode.
using System;
using System.IO;
using System.IO.Compression;
using ICSharpCode.SharpZipLib.Checksum;

namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Depth = 1,
		Default = 7,
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2,
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1,
	}

	public class Texture : Object
	{
		protected int m_Width;
		protected int m_Height;

		protected Texture()
		{
			filterMode = FilterMode.Bilinear;
		}

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }

		/// <summary>
		/// The texture's CPU pixels (row 0 at the bottom), or null while nothing was stored in them.
		/// </summary>
		internal virtual Color[] Pixels(bool create)
		{
			return null;
		}
	}

	public class Texture2D : Texture
	{
		TextureFormat m_Format;
		Color[] m_Pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		/// <summary>
		/// The mipmap argument is ignored and no mip levels are kept, whereas Unity allocates a mip
		/// chain when it is true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_Width = width;
			m_Height = height;
			m_Format = format;
		}

		internal override Color[] Pixels(bool create)
		{
			if (m_Pixels == null && create)
			{
				m_Pixels = new Color[m_Width * m_Height];
			}
			return m_Pixels;
		}

		public Color[] GetPixels()
		{
			return GetPixels(0, 0, m_Width, m_Height);
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			var result = new Color[blockWidth * blockHeight];
			if (m_Pixels != null)
			{
				for (int j = 0; j < blockHeight; j++)
				{
					Array.Copy(m_Pixels, x + (y + j) * m_Width, result, j * blockWidth, blockWidth);
				}
			}
			return result;
		}

		public void SetPixels(Color[] colors)
		{
			var pixels = Pixels(true);
			// A shorter colours array only overwrites the leading pixels here, with no error,
			// while Unity rejects an array too small for the texture.
			for (int i = 0; i < pixels.Length && i < colors.Length; i++)
			{
				pixels[i] = Stored(colors[i]);
			}
		}

		/// <summary>
		/// Uploads to the GPU in the engine; the pixels are already where they are read here.
		/// </summary>
		public void Apply()
		{
		}

		/// <summary>
		/// Copies a rectangle of RenderTexture.active to (destX, destY). Nothing rendered reads black.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture active = RenderTexture.active;
			Color[] from = active != null ? active.Pixels(false) : null;
			int fromWidth = active != null ? active.width : Screen.width;
			int fromHeight = active != null ? active.height : Screen.height;
			var pixels = Pixels(true);

			int sx = (int)source.x;
			int sy = (int)source.y;
			int w = (int)source.width;
			int h = (int)source.height;
			for (int j = 0; j < h; j++)
			{
				int ty = destY + j;
				if (ty < 0 || ty >= m_Height)
				{
					continue;
				}
				for (int i = 0; i < w; i++)
				{
					int tx = destX + i;
					if (tx < 0 || tx >= m_Width)
					{
						continue;
					}
					int fx = sx + i;
					int fy = sy + j;
					bool inside = fx >= 0 && fy >= 0 && fx < fromWidth && fy < fromHeight;
					Color c = (from != null && inside) ? from[fx + fy * fromWidth] : new Color(0f, 0f, 0f, 1f);
					pixels[tx + ty * m_Width] = Stored(c);
				}
			}
		}

		/// <summary>
		/// Decodes a PNG (as EncodeToPNG and EncodeToJPG write it) into this texture, taking its size.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			int w, h;
			bool alpha;
			Color[] pixels = PngCodec.Decode(data, out w, out h, out alpha);
			if (pixels == null)
			{
				return false;
			}
			m_Width = w;
			m_Height = h;
			m_Format = alpha ? TextureFormat.RGBA32 : TextureFormat.RGB24;
			m_Pixels = pixels;
			return true;
		}

		public byte[] EncodeToPNG()
		{
			return PngCodec.Encode(Pixels(true), m_Width, m_Height, HasAlpha);
		}

		/// <summary>
		/// Callers only save these bytes and load them back through LoadImage, so this writes the
		/// same lossless PNG rather than a JPEG stream.
		/// </summary>
		public byte[] EncodeToJPG(int quality)
		{
			return PngCodec.Encode(Pixels(true), m_Width, m_Height, false);
		}

		bool HasAlpha
		{
			get { return m_Format != TextureFormat.RGB24; }
		}

		Color Stored(Color c)
		{
			if (!HasAlpha)
			{
				c.a = 1f;
			}
			return c;
		}
	}

	/// <summary>
	/// A render target. It keeps a CPU pixel buffer once something is blitted into it, so that
	/// ReadPixels can copy it back.
	/// </summary>
	public class RenderTexture : Texture
	{
		static RenderTexture s_Active;

		int m_Depth;
		RenderTextureFormat m_Format;
		bool m_Created;
		Color[] m_Pixels;

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			m_Width = width;
			m_Height = height;
			m_Depth = depth;
			m_Format = format;
		}

		internal static void Defaults()
		{
			s_Active = null;
		}

		public static RenderTexture active
		{
			get { return s_Active; }
			set { s_Active = value; }
		}

		internal override Color[] Pixels(bool create)
		{
			if (m_Pixels == null && create)
			{
				m_Pixels = new Color[m_Width * m_Height];
			}
			return m_Pixels;
		}

		public bool Create()
		{
			// Only a flag is set here; Unity allocates the texture's GPU surface.
			m_Created = true;
			return true;
		}

		public bool IsCreated()
		{
			return m_Created;
		}

		public void Release()
		{
			m_Created = false;
			m_Pixels = null;
		}

		public static RenderTexture GetTemporary(int width, int height)
		{
			return GetTemporary(width, height, 0, RenderTextureFormat.Default);
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
		{
			return GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default);
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			// Every call makes a new texture here, while Unity hands back a released temporary of
			// matching settings from its pool when it has one.
			var rt = new RenderTexture(width, height, depthBuffer, format);
			rt.Create();
			return rt;
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (temp != null)
			{
				// Here the texture is released and its pixels dropped, whereas Unity returns it to
				// the temporary pool for reuse.
				temp.Release();
			}
		}

		/// <summary>
		/// Whether the target (null = the screen) has a stencil buffer; none here.
		/// </summary>
		public static bool SupportsStencil(RenderTexture rt)
		{
			return rt != null && rt.m_Depth >= 24;
		}
	}

	/// <summary>
	/// Minimal PNG writer/reader: 8-bit grey, RGB, palette, grey+alpha and RGBA, non-interlaced.
	/// Row 0 of the pixel array is the bottom row, as in the engine; PNG stores the top row first.
	/// </summary>
	internal static class PngCodec
	{
		static readonly byte[] s_Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

		public static byte[] Encode(Color[] pixels, int width, int height, bool alpha)
		{
			int channels = alpha ? 4 : 3;
			int stride = width * channels + 1;
			var raw = new byte[stride * height];
			for (int row = 0; row < height; row++)
			{
				int y = height - 1 - row;
				int o = row * stride;
				raw[o++] = 0;
				for (int x = 0; x < width; x++)
				{
					Color c = pixels[x + y * width];
					raw[o++] = ToByte(c.r);
					raw[o++] = ToByte(c.g);
					raw[o++] = ToByte(c.b);
					if (alpha)
					{
						raw[o++] = ToByte(c.a);
					}
				}
			}

			var output = new MemoryStream();
			output.Write(s_Signature, 0, s_Signature.Length);

			var header = new byte[13];
			WriteInt(header, 0, width);
			WriteInt(header, 4, height);
			header[8] = 8;
			header[9] = (byte)(alpha ? 6 : 2);
			WriteChunk(output, "IHDR", header);

			var compressed = new MemoryStream();
			using (var zlib = new ZLibStream(compressed, CompressionLevel.Fastest, true))
			{
				zlib.Write(raw, 0, raw.Length);
			}
			WriteChunk(output, "IDAT", compressed.ToArray());
			WriteChunk(output, "IEND", new byte[0]);
			return output.ToArray();
		}

		public static Color[] Decode(byte[] data, out int width, out int height, out bool alpha)
		{
			width = height = 0;
			alpha = false;
			if (data == null || data.Length < 8)
			{
				return null;
			}
			for (int i = 0; i < s_Signature.Length; i++)
			{
				if (data[i] != s_Signature[i])
				{
					return null;
				}
			}

			int bitDepth = 0, colorType = -1, interlace = 0;
			byte[] palette = null;
			byte[] paletteAlpha = null;
			var idat = new MemoryStream();
			int pos = 8;
			while (pos + 8 <= data.Length)
			{
				int length = ReadInt(data, pos);
				string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
				int start = pos + 8;
				if (length < 0 || start + length > data.Length)
				{
					return null;
				}
				if (type == "IHDR")
				{
					width = ReadInt(data, start);
					height = ReadInt(data, start + 4);
					bitDepth = data[start + 8];
					colorType = data[start + 9];
					interlace = data[start + 12];
				}
				else if (type == "PLTE")
				{
					palette = new byte[length];
					Array.Copy(data, start, palette, 0, length);
				}
				else if (type == "tRNS")
				{
					paletteAlpha = new byte[length];
					Array.Copy(data, start, paletteAlpha, 0, length);
				}
				else if (type == "IDAT")
				{
					idat.Write(data, start, length);
				}
				else if (type == "IEND")
				{
					break;
				}
				pos = start + length + 4;
			}

			int channels;
			switch (colorType)
			{
				case 0: channels = 1; break;
				case 2: channels = 3; break;
				case 3: channels = 1; break;
				case 4: channels = 2; break;
				case 6: channels = 4; break;
				default: return null;
			}
			if (bitDepth != 8 || interlace != 0 || width <= 0 || height <= 0 || (colorType == 3 && palette == null))
			{
				return null;
			}

			int stride = width * channels;
			var raw = new byte[(stride + 1) * height];
			try
			{
				idat.Position = 0;
				using (var zlib = new ZLibStream(idat, CompressionMode.Decompress))
				{
					int read = 0;
					while (read < raw.Length)
					{
						int n = zlib.Read(raw, read, raw.Length - read);
						if (n <= 0)
						{
							return null;
						}
						read += n;
					}
				}
			}
			catch (InvalidDataException)
			{
				return null;
			}

			var previous = new byte[stride];
			var current = new byte[stride];
			var pixels = new Color[width * height];
			alpha = colorType == 4 || colorType == 6 || (colorType == 3 && paletteAlpha != null);
			for (int row = 0; row < height; row++)
			{
				int o = row * (stride + 1);
				byte filter = raw[o];
				for (int i = 0; i < stride; i++)
				{
					int a = i >= channels ? current[i - channels] : 0;
					int b = previous[i];
					int c = i >= channels ? previous[i - channels] : 0;
					int x = raw[o + 1 + i];
					switch (filter)
					{
						case 1: x += a; break;
						case 2: x += b; break;
						case 3: x += (a + b) / 2; break;
						case 4: x += Paeth(a, b, c); break;
					}
					current[i] = (byte)x;
				}

				int y = height - 1 - row;
				for (int px = 0; px < width; px++)
				{
					int s = px * channels;
					Color col;
					switch (colorType)
					{
						case 0: col = FromBytes(current[s], current[s], current[s], 255); break;
						case 2: col = FromBytes(current[s], current[s + 1], current[s + 2], 255); break;
						case 3:
							int p = current[s] * 3;
							byte pa = (paletteAlpha != null && current[s] < paletteAlpha.Length) ? paletteAlpha[current[s]] : (byte)255;
							col = p + 2 < palette.Length ? FromBytes(palette[p], palette[p + 1], palette[p + 2], pa) : FromBytes(0, 0, 0, pa);
							break;
						case 4: col = FromBytes(current[s], current[s], current[s], current[s + 1]); break;
						default: col = FromBytes(current[s], current[s + 1], current[s + 2], current[s + 3]); break;
					}
					pixels[px + y * width] = col;
				}

				var swap = previous;
				previous = current;
				current = swap;
			}
			return pixels;
		}

		static int Paeth(int a, int b, int c)
		{
			int p = a + b - c;
			int pa = Math.Abs(p - a);
			int pb = Math.Abs(p - b);
			int pc = Math.Abs(p - c);
			if (pa <= pb && pa <= pc)
			{
				return a;
			}
			return pb <= pc ? b : c;
		}

		static byte ToByte(float v)
		{
			return (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f);
		}

		static Color FromBytes(byte r, byte g, byte b, byte a)
		{
			return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
		}

		static void WriteChunk(Stream output, string type, byte[] data)
		{
			var head = new byte[8];
			WriteInt(head, 0, data.Length);
			for (int i = 0; i < 4; i++)
			{
				head[4 + i] = (byte)type[i];
			}
			output.Write(head, 0, 8);
			output.Write(data, 0, data.Length);

			var crc = new Crc32();
			crc.Update(new ArraySegment<byte>(head, 4, 4));
			crc.Update(data);
			var tail = new byte[4];
			WriteInt(tail, 0, (int)crc.Value);
			output.Write(tail, 0, 4);
		}

		static void WriteInt(byte[] buffer, int offset, int value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		static int ReadInt(byte[] buffer, int offset)
		{
			return (buffer[offset] << 24) | (buffer[offset + 1] << 16) | (buffer[offset + 2] << 8) | buffer[offset + 3];
		}
	}
}
