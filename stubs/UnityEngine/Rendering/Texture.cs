// Stand-in for UnityEngine (the Unity engine): Texture, Texture2D (keeps its pixels), RenderTexture and Sprite, holders of the values they are given.
namespace UnityEngine
{
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, RGBAFloat = 20 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] _pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width; this.height = height; format = textureFormat;
			_pixels = new Color[width * height];
		}

		public TextureFormat format { get; }
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) _pixels[y * width + x] = color; }
		public Color GetPixel(int x, int y) => _pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
		public void SetPixels(Color[] colors) => _pixels = (Color[])colors.Clone();
		public Color[] GetPixels() => (Color[])_pixels.Clone();
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
		public int depth { get; set; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }
		public Bounds bounds => new Bounds(new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));

		// pivot is given relative to the rect (0..1) and kept in pixels, as Unity does
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
			new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
	}
}
