using AdvancedInspector;
using ConfigSystem;
using DG.Tweening;
using InBetween;
using RSG;
using UnityEngine;

namespace BellaLix
{
	/// <summary>
	/// A loading spinner that fades in and out.
	/// </summary>
	public class UISpinner : Behavior
	{
		protected float _alpha;
		protected float _fadeDuration;
		protected Between _tween = new Between();

		[Inspect]
		public float alpha
		{
			get => _alpha;
			protected set => _alpha = Mathf.Clamp01(value);
		}

		public IPromise ShowFade()
		{
			return Fade(1.0f);
		}

		public IPromise HideFade()
		{
			return Fade(0.0f);
		}

		protected IPromise Fade(float target)
		{
			return _tween.KillAndReset()
				.Append(DOTween.To(() => alpha, x => alpha = x, target, _fadeDuration))
				.Promise();
		}

		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();
			ApplyConfig();
		}

		protected override void ApplyConfig()
		{
			base.ApplyConfig();

			_fadeDuration = Singleton<ConfigManager>.instance.Float("ui.spinner.fadeDuration", 0.25f);
		}
	}
}
