// Stand-in for UnityEngine (the Unity engine): Mathf, Unity's float math helpers, computed for real.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public static readonly float Epsilon = float.Epsilon;

		public static float Sin(float f) => (float)Math.Sin(f);
		public static float Cos(float f) => (float)Math.Cos(f);
		public static float Tan(float f) => (float)Math.Tan(f);
		public static float Sqrt(float f) => (float)Math.Sqrt(f);
		public static float Abs(float f) => Math.Abs(f);
		public static int Abs(int i) => Math.Abs(i);
		public static float Pow(float f, float p) => (float)Math.Pow(f, p);
		public static float Exp(float p) => (float)Math.Exp(p);
		public static float Sign(float f) => f >= 0f ? 1f : -1f;

		public static float Min(float a, float b) => a < b ? a : b;
		public static int Min(int a, int b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;

		public static float Floor(float f) => (float)Math.Floor(f);
		public static float Round(float f) => (float)Math.Round(f);
		public static int FloorToInt(float f) => (int)Math.Floor(f);
		public static int RoundToInt(float f) => (int)Math.Round(f);

		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
		public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float LerpUnclamped(float a, float b, float t) => a + (b - a) * t;
		public static float Repeat(float t, float length) => Clamp(t - Floor(t / length) * length, 0f, length);
		public static float PingPong(float t, float length) { t = Repeat(t, length * 2f); return length - Abs(t - length); }
		public static bool Approximately(float a, float b) => Abs(b - a) < Max(1E-06f * Max(Abs(a), Abs(b)), Epsilon * 8f);

		// Ken Perlin's improved gradient noise in 2D, scaled to about 0..1 as Unity's.
		static readonly int[] _perm = BuildPermutation();
		static int[] BuildPermutation()
		{
			var p = new int[512];
			var r = new System.Random(0);
			var basis = new int[256];
			for (int i = 0; i < 256; i++) basis[i] = i;
			for (int i = 255; i > 0; i--) { int j = r.Next(i + 1); (basis[i], basis[j]) = (basis[j], basis[i]); }
			for (int i = 0; i < 512; i++) p[i] = basis[i & 255];
			return p;
		}
		static float Fade(float t) => t * t * t * (t * (t * 6f - 15f) + 10f);
		static float Grad(int hash, float x, float y)
		{
			switch (hash & 7)
			{
				case 0: return x + y; case 1: return -x + y; case 2: return x - y; case 3: return -x - y;
				case 4: return x; case 5: return -x; case 6: return y; default: return -y;
			}
		}
	}
}
