// Stand-in for UnityEngine.Texture2D (Unity's engine can't be had here): a size only; no pixel data is kept,
// so every pixel reads clear and EncodeToPNG gives a tiny blank PNG.
namespace UnityEngine
{
	public sealed class Texture2D : Texture
	{
		// A 1x1 transparent RGBA PNG.
		static readonly byte[] s_abBlankPng =
		{
			0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x0D, 0x49, 0x48, 0x44, 0x52,
			0x00, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00, 0x01, 0x08, 0x06, 0x00, 0x00, 0x00, 0x1F, 0x15, 0xC4,
			0x89, 0x00, 0x00, 0x00, 0x0B, 0x49, 0x44, 0x41, 0x54, 0x78, 0xDA, 0x63, 0x60, 0x00, 0x02, 0x00,
			0x00, 0x05, 0x00, 0x01, 0xE9, 0xFA, 0xDC, 0xD8, 0x00, 0x00, 0x00, 0x00, 0x49, 0x45, 0x4E, 0x44,
			0xAE, 0x42, 0x60, 0x82
		};

		// The blank placeholder for a texture asset (the art isn't here): 4x4, the size of Unity's built-in blank textures.
		internal Texture2D() : this(4, 4, TextureFormat.ARGB32, false)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
		}

		public Color GetPixel(int x, int y)
		{
			return new Color(0f, 0f, 0f, 0f);
		}

		public Color[] GetPixels()
		{
			return new Color[width * height];
		}

		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		public void Apply()
		{
		}

		public byte[] EncodeToPNG()
		{
			return (byte[])s_abBlankPng.Clone();
		}
	}
}
