// Stand-in for UnityEngine (the Unity engine): Gradient and its keys, evaluated for real.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct GradientColorKey
	{
		public Color color;
		public float time;
		public GradientColorKey(Color col, float time) { color = col; this.time = time; }
	}

	[Serializable]
	public class Gradient
	{
		GradientColorKey[] _colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };

		public GradientColorKey[] colorKeys { get => (GradientColorKey[])_colorKeys.Clone(); set => _colorKeys = Sorted(value, k => k.time); }
		static T[] Sorted<T>(T[] keys, Func<T, float> time) { var copy = (T[])(keys ?? new T[0]).Clone(); Array.Sort(copy, (a, b) => time(a).CompareTo(time(b))); return copy; }

		public Color Evaluate(float time)
		{
			Color c = EvaluateKeys(_colorKeys, k => k.time, k => (Vector4)k.color, time);
			c.a = 1f; // no alpha keys are set: Unity's default, opaque throughout
			return c;
		}
		Vector4 EvaluateKeys<T>(T[] keys, Func<T, float> time, Func<T, Vector4> value, float t)
		{
			if (keys.Length == 0) return Vector4.one;
			if (t <= time(keys[0])) return value(keys[0]);
			for (int i = 1; i < keys.Length; i++)
			{
				if (t > time(keys[i])) continue;
				float t0 = time(keys[i - 1]), t1 = time(keys[i]);
				return Vector4.Lerp(value(keys[i - 1]), value(keys[i]), t1 > t0 ? (t - t0) / (t1 - t0) : 1f);
			}
			return value(keys[keys.Length - 1]);
		}
	}
}
