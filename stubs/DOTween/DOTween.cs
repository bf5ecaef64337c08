// Stand-in for DOTween (Demigiant tweening engine): DOTween.To/Sequence/Kill, DOVirtual, the DOPunchPosition shortcut; ticks tweens once a frame from Simulation.onUpdate.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
	public static class DOTween {
		static readonly List<Tween> _tweens = new List<Tween>();

		static DOTween() {
			Simulation.onUpdate += Tick;
			Simulation.onReset += () => {
				foreach (var t in _tweens) t.Deactivate();
				_tweens.Clear();
			};
		}

		internal static void Add(Tween t) { _tweens.Add(t); }
		internal static void Remove(Tween t) { _tweens.Remove(t); }

		// Advances every playing top-level tween by the frame's time (unscaled for SetUpdate(true)).
		static void Tick() {
			float deltaTime = Time.deltaTime, unscaledDeltaTime = Time.unscaledDeltaTime;
			foreach (var t in _tweens.ToArray()) {
				if (!t.active || !t.isPlaying || t.sequenceParent != null) continue;
				float dt = t.isIndependentUpdate ? unscaledDeltaTime : deltaTime;
				if (dt <= 0f) continue;
				try {
					t.Update(dt);
				} catch (Exception ex) {
					Debug.LogWarning("DOTween: tween killed after an error in its setter or callback: " + ex);
					try { t.DoKill(false); } catch (Exception) { }
				}
			}
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) {
			return new ValueTweener<float>(getter, setter, endValue, duration, LerpFloat);
		}

		public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) {
			return new ValueTweener<float>(setter, startValue, endValue, duration, LerpFloat);
		}

		public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) {
			return new ValueTweener<Vector3>(getter, setter, endValue, duration, LerpVector3);
		}

		public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) {
			return new ValueTweener<Color>(getter, setter, endValue, duration, LerpColor);
		}

		public static Sequence Sequence() { return new Sequence(); }

		// Unclamped, so eases that overshoot (OutElastic) go past the end value as DOTween does.
		static float LerpFloat(float a, float b, float t) { return a + (b - a) * t; }
		static Vector3 LerpVector3(Vector3 a, Vector3 b, float t) {
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}
		static Color LerpColor(Color a, Color b, float t) {
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}
	}

	public static class DOVirtual {
		// A callback after delay seconds (real time unless ignoreTimeScale is false), as DOTween does with an interval sequence.
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true) {
			return DOTween.Sequence().AppendInterval(delay).OnComplete(callback).SetUpdate(ignoreTimeScale);
		}
	}

	public static class ShortcutExtensions {
		// Shakes localPosition along punch, back and forth vibrato times per second, decaying, back to the start.
		public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false) {
			return new PunchTweener(target, punch, duration, vibrato, elasticity);
		}
	}

	// DOTween's Punch: a chain of offsets from the start value, each segment eased, the last one back to zero.
	internal sealed class PunchTweener : Tweener {
		readonly Transform _target;
		readonly Vector3[] _offsets;
		readonly float[] _durations;
		Vector3 _start;

		public PunchTweener(Transform target, Vector3 direction, float duration, int vibrato, float elasticity) {
			_target = target;
			this.duration = duration;
			elasticity = Mathf.Clamp01(elasticity);
			float strength = direction.magnitude;
			int count = Math.Max(2, (int) (vibrato * duration));
			float decay = strength / count;
			_durations = new float[count];
			float sum = 0f;
			for (int i = 0; i < count; i++) sum += _durations[i] = duration * (i + 1) / count;
			for (int i = 0; i < count; i++) _durations[i] *= duration / sum;
			_offsets = new Vector3[count];
			for (int i = 0; i < count - 1; i++) {
				if (i == 0) _offsets[i] = direction;
				else if (i % 2 != 0) _offsets[i] = Clamp(direction, strength * elasticity) * -1f;
				else _offsets[i] = Clamp(direction, strength);
				strength -= decay;
			}
			_offsets[count - 1] = Vector3.zero;
		}

		static Vector3 Clamp(Vector3 v, float max) {
			float m = v.magnitude;
			return m > max && m > 0f ? v * (max / m) : v;
		}

		internal override void Startup() { _start = _target.localPosition; }

		internal override void Apply(double t01, bool backward) {
			float time = (float) t01 * duration, from = 0f;
			int i = 0;
			while (i < _durations.Length - 1 && time > from + _durations[i]) from += _durations[i++];
			float k = _durations[i] > 0f ? EaseManager.Evaluate(easeType, Mathf.Clamp01((time - from) / _durations[i])) : 1f;
			Vector3 a = i == 0 ? Vector3.zero : _offsets[i - 1], b = _offsets[i];
			_target.localPosition = _start + a + (b - a) * k;
		}
	}
}
