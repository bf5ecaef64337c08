/*
 * Fades the object's CanvasGroup alpha to 1 or 0 over a configured duration, through one lazily
 * made Visibility helper that owns a single shared tween. Show activates the object before fading
 * in. Hide deactivates it once the fade-out promise resolves. The group is found or added the
 * first time it is needed.
 */
using ConfigSystem;
using DG.Tweening;
using InBetween;
using RSG;
using UnityEngine;

namespace UserInterface_Old
{
	/// <summary>
	/// A group of UI shown and hidden together: visibility fades its CanvasGroup in and out.
	/// </summary>
	public class UICanvasGroup : Behavior
	{
		public class Visibility
		{
			protected UICanvasGroup _owner;
			protected Between _tween = new Between();

			public Visibility(UICanvasGroup owner)
			{
				_owner = owner;
			}

			public IPromise Show()
			{
				_owner.gameObject.SetActive(true);

				// Restarts the shared tween from the current alpha. A Show that arrives mid-Hide
				// therefore fades up from wherever alpha stands. The duration is read at call
				// time, so a later ApplyConfig affects the next fade.
				return _tween.KillAndReset()
					.Append(DOTween.To(() => _owner.canvasGroup.alpha, x => _owner.canvasGroup.alpha = x, 1.0f, _owner._fadeDuration))
					.Promise();
			}

			public IPromise Hide()
			{
				return _tween.KillAndReset()
					.Append(DOTween.To(() => _owner.canvasGroup.alpha, x => _owner.canvasGroup.alpha = x, 0.0f, _owner._fadeDuration))
					.Promise()
					.Then(() => _owner.gameObject.SetActive(false));
			}
		}

		protected Visibility _visibility;
		protected CanvasGroup _canvasGroup;
		protected float _fadeDuration;

		public Visibility visibility
		{
			get
			{
				if (_visibility == null)
				{
					_visibility = new Visibility(this);
				}

				return _visibility;
			}
		}

		/// <summary>
		/// The component is cached after the first lookup and added if the object has none, so
		/// every fade has a group to drive.
		/// </summary>
		public CanvasGroup canvasGroup
		{
			get
			{
				if (_canvasGroup == null)
				{
					_canvasGroup = GetComponent<CanvasGroup>();
				}

				if (_canvasGroup == null)
				{
					_canvasGroup = gameObject.AddComponent<CanvasGroup>();
				}

				return _canvasGroup;
			}
		}

		protected override void ApplyConfig()
		{
			base.ApplyConfig();
			_fadeDuration = Singleton<ConfigManager>.instance.Float("ui.canvasGroup.fadeDuration", 0.25f);
		}
	}
}
