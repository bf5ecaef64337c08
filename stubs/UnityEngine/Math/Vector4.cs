// Stand-in for UnityEngine (the Unity engine): Vector4, a four-float value as shaders take it.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Vector4 : IEquatable<Vector4>
	{
		public float x, y, z, w;

		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Vector4 one => new Vector4(1f, 1f, 1f, 1f);
		public static Vector4 Lerp(Vector4 a, Vector4 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }

		public static Vector4 operator +(Vector4 a, Vector4 b) => new Vector4(a.x + b.x, a.y + b.y, a.z + b.z, a.w + b.w);
		public static Vector4 operator -(Vector4 a, Vector4 b) => new Vector4(a.x - b.x, a.y - b.y, a.z - b.z, a.w - b.w);
		public static Vector4 operator *(Vector4 a, float d) => new Vector4(a.x * d, a.y * d, a.z * d, a.w * d);
		public static bool operator ==(Vector4 a, Vector4 b) { var d = a - b; return d.x * d.x + d.y * d.y + d.z * d.z + d.w * d.w < 9.99999944E-11f; }
		public static bool operator !=(Vector4 a, Vector4 b) => !(a == b);

		public bool Equals(Vector4 other) => x == other.x && y == other.y && z == other.z && w == other.w;
		public override bool Equals(object other) => other is Vector4 v && Equals(v);
		public override int GetHashCode() => HashCode.Combine(x, y, z, w);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2}, {3:F2})", x, y, z, w);
	}
}
