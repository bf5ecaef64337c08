// Stand-in for UnityEngine (the Unity engine): Color with Unity's colour math, computed for real.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Color : IEquatable<Color>
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		/// <summary>
		/// Only these five named colours exist here; Unity's Color also has green, yellow, gray and
		/// others.
		/// </summary>
		public static Color red => new Color(1f, 0f, 0f, 1f);
		public static Color blue => new Color(0f, 0f, 1f, 1f);
		public static Color white => new Color(1f, 1f, 1f, 1f);
		public static Color black => new Color(0f, 0f, 0f, 1f);
		public static Color clear => new Color(0f, 0f, 0f, 0f);

		public static Color Lerp(Color a, Color b, float t) => LerpUnclamped(a, b, Mathf.Clamp01(t));
		public static Color LerpUnclamped(Color a, Color b, float t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);

		public static bool operator ==(Color a, Color b) => (Vector4)a == (Vector4)b;
		public static bool operator !=(Color a, Color b) => !(a == b);
		public static implicit operator Vector4(Color c) => new Vector4(c.r, c.g, c.b, c.a);
		public static implicit operator Color(Vector4 v) => new Color(v.x, v.y, v.z, v.w);

		public bool Equals(Color other) => r == other.r && g == other.g && b == other.b && a == other.a;
		public override bool Equals(object other) => other is Color c && Equals(c);
		public override int GetHashCode() => HashCode.Combine(r, g, b, a);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
	}
}
