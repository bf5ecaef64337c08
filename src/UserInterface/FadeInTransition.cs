using AdvancedInspector;
using ConfigSystem;
using DG.Tweening;
using InBetween;
using RSG;
using UnityEngine;

namespace UserInterface
{
	/// <summary>
	/// Fades a piece of UI in after a short delay.
	/// </summary>
	public class FadeInTransition : Behavior
	{
		protected float _alpha;
		protected float _delay;
		protected float _duration;
		protected Between _tween = new Between();

		[Inspect]
		public float alpha
		{
			get => _alpha;
			protected set => _alpha = Mathf.Clamp01(value);
		}

		public IPromise Animate()
		{
			alpha = 0.0f;

			return _tween.KillAndReset()
				.AppendInterval(_delay)
				.Append(DOTween.To(() => alpha, x => alpha = x, 1.0f, _duration))
				.Promise();
		}

		public void ResetUI()
		{
			_tween.KillAndReset();
			alpha = 0.0f;
		}

		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();
			ApplyConfig();
		}

		protected override void ApplyConfig()
		{
			base.ApplyConfig();

			_delay = Singleton<ConfigManager>.instance.Float("ui.fadeIn.delay", 0.25f);
			_duration = Singleton<ConfigManager>.instance.Float("ui.fadeIn.duration", 0.5f);
		}
	}
}
