// Stand-in for DOTween (Demigiant tweening engine): the ease types used, computed with Robert Penner's equations as DOTween does.
using System;

namespace DG.Tweening {
	public enum Ease { Linear, InSine, InQuad, OutQuad, InOutQuad, InQuart, OutQuart, OutExpo, OutElastic }

	public static class EaseManager {
		const float Overshoot = 1.70158f;
		const float TwoPi = (float) (Math.PI * 2);

		// t: elapsed fraction 0..1 of the tween; returns the eased fraction.
		public static float Evaluate(Ease ease, float t) {
			switch (ease) {
				case Ease.Linear: return t;
				case Ease.InSine: return 1f - (float) Math.Cos(t * Math.PI / 2);
				case Ease.InQuad: return t * t;
				case Ease.OutQuad: return -t * (t - 2f);
				case Ease.InOutQuad:
					t *= 2f;
					if (t < 1f) return 0.5f * t * t;
					t -= 1f;
					return -0.5f * (t * (t - 2f) - 1f);
				case Ease.InQuart: return t * t * t * t;
				case Ease.OutQuart: t -= 1f; return -(t * t * t * t - 1f);
				case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float) Math.Pow(2, -10 * t);
				case Ease.OutElastic: {
					if (t <= 0f) return 0f;
					if (t >= 1f) return 1f;
					const float period = 0.3f;
					float s = period / TwoPi * (float) Math.Asin(1 / Overshoot);
					return Overshoot * (float) Math.Pow(2, -10 * t) * (float) Math.Sin((t - s) * TwoPi / period) + 1f;
				}
				default: throw new ArgumentOutOfRangeException("ease", ease, null);
			}
		}
	}
}
