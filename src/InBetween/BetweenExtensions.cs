// The maker's tween shortcut: duration.Tween(getter, setter, endValue) tweens a value over that many seconds.
using DG.Tweening;
using UnityEngine;

namespace InBetween
{
	public static class BetweenExtensions
	{
		public static Tweener Tween(this float duration, DOGetter<float> getter, DOSetter<float> setter, float endValue)
		{
			return DOTween.To(getter, setter, endValue, duration);
		}

		public static Tweener Tween(this float duration, DOGetter<Color> getter, DOSetter<Color> setter, Color endValue)
		{
			return DOTween.To(getter, setter, endValue, duration);
		}
	}
}
