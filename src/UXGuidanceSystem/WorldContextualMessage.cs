using AdvancedInspector;
using ConfigSystem;
using DG.Tweening;
using InBetween;
using RSG;
using UnityEngine;

namespace UXGuidanceSystem
{
	/// <summary>
	/// A message placed in the world next to what it talks about: presenting it fades it in, holds it, and fades it out.
	/// </summary>
	public class WorldContextualMessage : PooledBehavior
	{
		[SerializeField] [NotNull] protected TextMesh _text;

		protected float _alpha;
		protected float _showDuration;
		protected float _displayDuration;
		protected float _hideDuration;
		protected Between _tween = new Between();

		[Inspect]
		public string text
		{
			get => _text.text;
			set => _text.text = value;
		}

		[Inspect]
		public float alpha
		{
			get => _alpha;
			protected set
			{
				_alpha = Mathf.Clamp01(value);
				_text.color = _text.color.SetA(alpha);
			}
		}

		/// <summary>
		/// Shows the message for a while; resolves once it is gone.
		/// </summary>
		[Inspect]
		public IPromise Present()
		{
			_text.gameObject.SetActive(true);
			alpha = 0.0f;

			return _tween.KillAndReset()
				.Append(DOTween.To(() => alpha, x => alpha = x, 1.0f, _showDuration))
				.AppendInterval(_displayDuration)
				.Append(DOTween.To(() => alpha, x => alpha = x, 0.0f, _hideDuration))
				.Promise()
				.Then(() => _text.gameObject.SetActive(false));
		}

		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();
			ApplyConfig();

			_text.gameObject.SetActive(false);
		}

		protected override void ApplyConfig()
		{
			base.ApplyConfig();

			_showDuration = Singleton<ConfigManager>.instance.Float("uxGuidance.contextualMessage.showDuration", 0.5f);
			_displayDuration = Singleton<ConfigManager>.instance.Float("uxGuidance.contextualMessage.displayDuration", 3.0f);
			_hideDuration = Singleton<ConfigManager>.instance.Float("uxGuidance.contextualMessage.hideDuration", 0.5f);
		}
	}
}
