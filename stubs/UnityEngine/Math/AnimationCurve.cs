// Stand-in for UnityEngine (the Unity engine): AnimationCurve (Hermite keys, evaluated for real), Keyframe, Gradient and its keys.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;

		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	public enum WrapMode { Loop = 2, PingPong = 4 }

	[Serializable]
	public class AnimationCurve
	{
		readonly List<Keyframe> _keys = new List<Keyframe>();

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public AnimationCurve() { }

		public Keyframe[] keys
		{
			get => _keys.ToArray();
			set { _keys.Clear(); if (value != null) _keys.AddRange(value); _keys.Sort((a, b) => a.time.CompareTo(b.time)); }
		}
		public WrapMode preWrapMode { get; set; }
		public WrapMode postWrapMode { get; set; }

		public int AddKey(Keyframe key)
		{
			if (_keys.Exists(k => k.time == key.time)) return -1;
			var i = _keys.FindIndex(k => k.time > key.time);
			if (i < 0) i = _keys.Count;
			_keys.Insert(i, key);
			return i;
		}

		public float Evaluate(float time)
		{
			if (_keys.Count == 0) return 0f;
			Keyframe first = _keys[0], last = _keys[_keys.Count - 1];
			if (_keys.Count == 1) return first.value;
			float span = last.time - first.time;
			if (time < first.time) time = Wrap(preWrapMode, time, first.time, span);
			else if (time > last.time) time = Wrap(postWrapMode, time, first.time, span);
			if (time <= first.time) return first.value;
			if (time >= last.time) return last.value;
			int i = 1;
			while (_keys[i].time < time) i++;
			Keyframe k0 = _keys[i - 1], k1 = _keys[i];
			float dt = k1.time - k0.time;
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
			float t = (time - k0.time) / dt, t2 = t * t, t3 = t2 * t;
			float h00 = 2f * t3 - 3f * t2 + 1f, h10 = t3 - 2f * t2 + t, h01 = -2f * t3 + 3f * t2, h11 = t3 - t2;
			return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
		}
		static float Wrap(WrapMode mode, float time, float start, float span)
		{
			if (span <= 0f) return start;
			if (mode == WrapMode.Loop) return start + Mathf.Repeat(time - start, span);
			if (mode == WrapMode.PingPong) return start + Mathf.PingPong(time - start, span);
			return time;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
			float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}
	}

	[Serializable]
	public struct GradientColorKey
	{
		public Color color;
		public float time;
		public GradientColorKey(Color col, float time) { color = col; this.time = time; }
	}

	[Serializable]
	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;
		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
	}

	public enum GradientMode { Fixed = 1 }

	[Serializable]
	public class Gradient
	{
		GradientColorKey[] _colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		GradientAlphaKey[] _alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		public GradientMode mode { get; set; }
		public GradientColorKey[] colorKeys { get => (GradientColorKey[])_colorKeys.Clone(); set => _colorKeys = Sorted(value, k => k.time); }
		public GradientAlphaKey[] alphaKeys { get => (GradientAlphaKey[])_alphaKeys.Clone(); set => _alphaKeys = Sorted(value, k => k.time); }
		static T[] Sorted<T>(T[] keys, Func<T, float> time) { var copy = (T[])(keys ?? new T[0]).Clone(); Array.Sort(copy, (a, b) => time(a).CompareTo(time(b))); return copy; }

		public Color Evaluate(float time)
		{
			Color c = EvaluateKeys(_colorKeys, k => k.time, k => (Vector4)k.color, time);
			Vector4 a = EvaluateKeys(_alphaKeys, k => k.time, k => new Vector4(k.alpha, 0f, 0f, 0f), time);
			c.a = _alphaKeys.Length == 0 ? 1f : a.x;
			return c;
		}
		Vector4 EvaluateKeys<T>(T[] keys, Func<T, float> time, Func<T, Vector4> value, float t)
		{
			if (keys.Length == 0) return Vector4.one;
			if (t <= time(keys[0])) return value(keys[0]);
			for (int i = 1; i < keys.Length; i++)
			{
				if (t > time(keys[i])) continue;
				if (mode == GradientMode.Fixed) return value(keys[i]);
				float t0 = time(keys[i - 1]), t1 = time(keys[i]);
				return Vector4.Lerp(value(keys[i - 1]), value(keys[i]), t1 > t0 ? (t - t0) / (t1 - t0) : 1f);
			}
			return value(keys[keys.Length - 1]);
		}
	}
}
