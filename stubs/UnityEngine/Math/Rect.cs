// Stand-in for UnityEngine (the Unity engine): Rect and Bounds, 2D rectangles and 3D boxes with their math.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }

		public static Rect zero => new Rect(0f, 0f, 0f, 0f);
		public Vector2 position { get => new Vector2(x, y); set { x = value.x; y = value.y; } }
		public Vector2 size { get => new Vector2(width, height); set { width = value.x; height = value.y; } }
		public Vector2 center { get => new Vector2(x + width / 2f, y + height / 2f); set { x = value.x - width / 2f; y = value.y - height / 2f; } }
		public Vector2 min => new Vector2(xMin, yMin);
		public Vector2 max => new Vector2(xMax, yMax);
		public float xMin => Math.Min(x, x + width);
		public float xMax => Math.Max(x, x + width);
		public float yMin => Math.Min(y, y + height);
		public float yMax => Math.Max(y, y + height);
		public bool Contains(Vector2 point) => point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		public bool Contains(Vector3 point) => Contains((Vector2)point);
		public bool Overlaps(Rect other) => other.xMax > xMin && other.xMin < xMax && other.yMax > yMin && other.yMin < yMax;
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
	}

	[Serializable]
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

		public Vector3 size { get => extents * 2f; set => extents = value * 0.5f; }
		public Vector3 min { get => center - extents; set => SetMinMax(value, max); }
		public Vector3 max { get => center + extents; set => SetMinMax(min, value); }
		public void SetMinMax(Vector3 min, Vector3 max) { extents = (max - min) * 0.5f; center = min + extents; }
		public void Encapsulate(Vector3 point) => SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
		public void Encapsulate(Bounds bounds) { Encapsulate(bounds.min); Encapsulate(bounds.max); }
		public bool Contains(Vector3 p) { Vector3 a = min, b = max; return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z; }
		public bool Intersects(Bounds o) { Vector3 a = min, b = max, c = o.min, d = o.max; return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z; }
		public override string ToString() => string.Format("Center: {0}, Extents: {1}", center, extents);
	}
}
