// A value kept from 0 to 1 (an alpha, a blur) that To tweens to a target, after a delay if given, through its own Between.
using DG.Tweening;
using RSG;
using UnityEngine;

namespace InBetween
{
	public class Fade
	{
		protected float _value;

		public Between tween { get; } = new Between();

		public float value
		{
			get => _value;
			set => _value = Mathf.Clamp01(value);
		}

		public IPromise To(float target, float duration, float delay = 0.0f)
		{
			return tween.KillAndReset()
				.AppendInterval(delay)
				.Append(DOTween.To(() => value, x => value = x, target, duration))
				.Promise();
		}
	}
}
