// Stand-in for Unity's Texture, Texture2D, RenderTexture and Sprite: pixels are kept, PNG read and written for real; nothing is drawn.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, ARGB2101010 = 8, DefaultHDR = 9, ARGBFloat = 11, RGFloat = 12, RGHalf = 13, RFloat = 14, RHalf = 15, R8 = 16 }
	public enum RenderTextureReadWrite { Default, Linear, sRGB }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }

	public class Texture : Object
	{
		internal int m_Width, m_Height;
		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		Color32[] m_Pixels;
		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true, false) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
		{
			m_Width = width; m_Height = height; format = textureFormat;
			m_Pixels = new Color32[width * height];
			for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = new Color32(205, 205, 205, 255);
		}

		public Color GetPixel(int x, int y)
		{
			// Out-of-range coordinates are always clamped to the edge here, whatever wrapMode
			// says. Unity repeats them when wrapMode is Repeat.
			x = Mathf.Clamp(x, 0, m_Width - 1); y = Mathf.Clamp(y, 0, m_Height - 1);
			return m_Pixels[y * m_Width + x];
		}
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) m_Pixels[y * m_Width + x] = color; }
		public Color[] GetPixels() { Color[] c = new Color[m_Pixels.Length]; for (int i = 0; i < c.Length; i++) c[i] = m_Pixels[i]; return c; }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] c = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) c[j * blockWidth + i] = GetPixel(x + i, y + j);
			return c;
		}
		public void SetPixels(Color[] colors) { for (int i = 0; i < m_Pixels.Length && i < colors.Length; i++) m_Pixels[i] = colors[i]; }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}
		public Color32[] GetPixels32() { return (Color32[])m_Pixels.Clone(); }
		public void SetPixels32(Color32[] colors) { Array.Copy(colors, m_Pixels, Math.Min(colors.Length, m_Pixels.Length)); }
		/// <summary>
		/// Apply does nothing in this stub. Unity uploads the changed pixels to the GPU, and with
		/// makeNoLongerReadable it also frees the CPU copy.
		/// </summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		/// <summary>
		/// Here the new buffer is all transparent black (0,0,0,0). Unity leaves the contents
		/// undefined after a resize.
		/// </summary>
		public bool Resize(int width, int height) { m_Width = width; m_Height = height; m_Pixels = new Color32[width * height]; return true; }
		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { this.format = format; return Resize(width, height); }
		/// <summary>
		/// Both overloads are empty here, so the pixels stay as they were. Unity copies the given
		/// rectangle of the active render target into the texture.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }

		// Raw data in RGBA32 layout (4 bytes a pixel, rows from the bottom), the layout the game hands in.
		public void LoadRawTextureData(byte[] data)
		{
			// The texture's format is ignored. Too little data just leaves the remaining pixels
			// untouched. Unity reads the bytes in the texture's own format and raises an error
			// when there are too few.
			for (int i = 0; i < m_Pixels.Length && i * 4 + 3 < data.Length; i++)
				m_Pixels[i] = new Color32(data[i * 4], data[i * 4 + 1], data[i * 4 + 2], data[i * 4 + 3]);
		}

		public bool LoadImage(byte[] data) { return LoadImage(data, false); }
		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			int w, h; Color32[] px;
			// Only PNG is read, through Png.Decode, so JPG data returns false here. Unity loads
			// JPG as well. markNonReadable and format are left as they were.
			if (!Png.Decode(data, out w, out h, out px)) return false;
			m_Width = w; m_Height = h; m_Pixels = px;
			return true;
		}
		public byte[] EncodeToPNG() { return Png.Encode(m_Width, m_Height, m_Pixels); }
	}

	// Minimal PNG codec: writes 8-bit RGBA; reads 8-bit grey/RGB/palette/grey-alpha/RGBA, non-interlaced.
	internal static class Png
	{
		static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
		static uint[] s_Crc;

		static uint Crc(byte[] type, byte[] data)
		{
			if (s_Crc == null)
			{
				uint[] t = new uint[256];
				for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; t[n] = c; }
				s_Crc = t;
			}
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in type) crc = s_Crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
			foreach (byte b in data) crc = s_Crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFFu;
		}

		static void WriteBE(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
			WriteBE(s, (uint)data.Length); s.Write(t, 0, 4); s.Write(data, 0, data.Length); WriteBE(s, Crc(t, data));
		}

		// Unity's rows run bottom-up; PNG rows run top-down.
		public static byte[] Encode(int w, int h, Color32[] px)
		{
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[w * 4 + 1];
				for (int y = h - 1; y >= 0; y--)
				{
					row[0] = 0;
					for (int x = 0; x < w; x++) { Color32 c = px[y * w + x]; int o = 1 + x * 4; row[o] = c.r; row[o + 1] = c.g; row[o + 2] = c.b; row[o + 3] = c.a; }
					z.Write(row, 0, row.Length);
				}
			}
			MemoryStream ms = new MemoryStream();
			ms.Write(Signature, 0, 8);
			MemoryStream ihdr = new MemoryStream();
			WriteBE(ihdr, (uint)w); WriteBE(ihdr, (uint)h); ihdr.WriteByte(8); ihdr.WriteByte(6); ihdr.WriteByte(0); ihdr.WriteByte(0); ihdr.WriteByte(0);
			Chunk(ms, "IHDR", ihdr.ToArray());
			Chunk(ms, "IDAT", raw.ToArray());
			Chunk(ms, "IEND", new byte[0]);
			return ms.ToArray();
		}

		static int BE(byte[] d, int o) { return (d[o] << 24) | (d[o + 1] << 16) | (d[o + 2] << 8) | d[o + 3]; }

		public static bool Decode(byte[] d, out int w, out int h, out Color32[] px)
		{
			w = h = 0; px = null;
			if (d == null || d.Length < 8) return false;
			for (int i = 0; i < 8; i++) if (d[i] != Signature[i]) return false;
			int depth = 0, type = 0, interlace = 0; byte[] palette = null, trns = null;
			MemoryStream idat = new MemoryStream();
			for (int p = 8; p + 8 <= d.Length;)
			{
				int len = BE(d, p); string t = System.Text.Encoding.ASCII.GetString(d, p + 4, 4); int o = p + 8;
				if (o + len > d.Length) return false;
				if (t == "IHDR") { w = BE(d, o); h = BE(d, o + 4); depth = d[o + 8]; type = d[o + 9]; interlace = d[o + 12]; }
				else if (t == "PLTE") { palette = new byte[len]; Array.Copy(d, o, palette, 0, len); }
				else if (t == "tRNS") { trns = new byte[len]; Array.Copy(d, o, trns, 0, len); }
				else if (t == "IDAT") idat.Write(d, o, len);
				else if (t == "IEND") break;
				p = o + len + 4;
			}
			if (depth != 8 || interlace != 0 || w <= 0 || h <= 0) return false;
			int ch = type == 0 ? 1 : type == 2 ? 3 : type == 3 ? 1 : type == 4 ? 2 : type == 6 ? 4 : 0;
			if (ch == 0) return false;
			int stride = w * ch;
			byte[] data = new byte[(stride + 1) * h];
			idat.Position = 0;
			using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
			{
				int read = 0, n;
				while (read < data.Length && (n = z.Read(data, read, data.Length - read)) > 0) read += n;
				if (read < data.Length) return false;
			}
			byte[] prev = new byte[stride], cur = new byte[stride];
			px = new Color32[w * h];
			for (int y = 0; y < h; y++)
			{
				int f = data[y * (stride + 1)];
				Array.Copy(data, y * (stride + 1) + 1, cur, 0, stride);
				for (int i = 0; i < stride; i++)
				{
					int a = i >= ch ? cur[i - ch] : 0, b = prev[i], c = i >= ch ? prev[i - ch] : 0;
					int add = f == 1 ? a : f == 2 ? b : f == 3 ? (a + b) / 2 : f == 4 ? Paeth(a, b, c) : 0;
					cur[i] = (byte)(cur[i] + add);
				}
				int row = h - 1 - y;
				for (int x = 0; x < w; x++)
				{
					int o = x * ch; Color32 col;
					switch (type)
					{
						case 0: col = new Color32(cur[o], cur[o], cur[o], 255); break;
						case 2: col = new Color32(cur[o], cur[o + 1], cur[o + 2], 255); break;
						case 3:
							int idx = cur[o];
							col = palette != null && idx * 3 + 2 < palette.Length ? new Color32(palette[idx * 3], palette[idx * 3 + 1], palette[idx * 3 + 2], trns != null && idx < trns.Length ? trns[idx] : (byte)255) : new Color32(0, 0, 0, 255);
							break;
						case 4: col = new Color32(cur[o], cur[o], cur[o], cur[o + 1]); break;
						default: col = new Color32(cur[o], cur[o + 1], cur[o + 2], cur[o + 3]); break;
					}
					px[row * w + x] = col;
				}
				byte[] tmp = prev; prev = cur; cur = tmp;
			}
			return true;
		}

		static int Paeth(int a, int b, int c)
		{
			int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
			return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { m_Width = width; m_Height = height; this.depth = depth; this.format = format; }
		/// <summary>
		/// The readWrite argument is not kept. Unity uses it to choose sRGB or linear conversion.
		/// </summary>
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : this(width, height, depth, format) { }
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public bool IsCreated() { return m_Created; }
		bool m_Created;
		public bool Create() { m_Created = true; return true; }
		public void Release() { m_Created = false; }
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public Vector4 border { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f, 0, Vector4.zero); }
		/// <summary>
		/// extrude is ignored because no sprite mesh is built. Unity uses it when generating the
		/// mesh.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude = 0, Vector4 border = default(Vector4))
		{
			return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, border = border, name = texture != null ? texture.name : "" };
		}
	}
}
