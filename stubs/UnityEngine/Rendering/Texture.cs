// Stand-in for UnityEngine (the Unity engine): Texture, Texture2D (keeps its pixels), RenderTexture and Sprite, holders of the values they are given.
namespace UnityEngine
{
	public enum FilterMode { Point = 0, Bilinear = 1 }
	public enum TextureFormat { ARGB32 = 5 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	public class Texture2D : Texture
	{
		Color[] _pixels;

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width; this.height = height;
			_pixels = new Color[width * height];
		}

		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) _pixels[y * width + x] = color; }
		public void Apply() { }
	}

	public class RenderTexture : Texture
	{
	}

	public class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) => new Sprite();
	}
}
