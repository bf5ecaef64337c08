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

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
	}

	[Serializable]
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

		public Vector3 min { get => center - extents; set => SetMinMax(value, max); }
		public Vector3 max { get => center + extents; set => SetMinMax(min, value); }
		public void SetMinMax(Vector3 min, Vector3 max) { extents = (max - min) * 0.5f; center = min + extents; }
		public void Encapsulate(Vector3 point) => SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
		public override string ToString() => string.Format("Center: {0}, Extents: {1}", center, extents);
	}
}
