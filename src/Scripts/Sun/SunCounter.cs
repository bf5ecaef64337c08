/*
 * Shows a number on a text mesh that fades between invisible and a configured maximum alpha, and
 * pulses in size with the thrum intensity every frame. The count starts at 0 on Awake. Hide and
 * Show animate alphaScale through a tween, while an owner reclaim snaps it straight to 0.
 */
using AdvancedInspector;
using DG.Tweening;
using Gamelogic.Extensions;
using InBetween;
using UnityEngine;

namespace BellaLix {
	public class SunCounter : Behavior {
		#region Editor

		[Inspect] public int count {
			get { return _count; }
			set {
				_count = value;
				UpdateText();
			}
		}
		[Inspect] public float alphaScale {
			get { return _alphaScale; }
			set {
				_alphaScale = Mathf.Clamp01(value);
				UpdateColors();
			}
		}

		[Inspect] public Vector3 size {
			get { return transform.localScale; }
			set { transform.localScale = value; }
		}

		[SerializeField, NotNull] protected TextMesh _textMesh;

		/// <summary>
		/// Returns at once when already fully hidden. Otherwise it calls KillAndReset on
		/// _alphaTween, then tweens alphaScale from its current value to 0.
		/// </summary>
		[Inspect] public void Hide () {
			if (alphaScale == 0f) return;

			_alphaTween.KillAndReset(true)
				.Append(DOTween.To(() => alphaScale, x => alphaScale = x, 0f, _hideAnimationDuration));
		}

		/// <summary>
		/// Mirror of Hide: it tweens alphaScale to 1 unless it is already fully shown.
		/// </summary>
		[Inspect] public void Show () {
			if (alphaScale == 1f) return;

			_alphaTween.KillAndReset(true)
				.Append(DOTween.To(() => alphaScale, x => alphaScale = x, 1f, _showAnimationDuration));
		}

		protected float _alphaScale;
		protected int _count;

		protected float _hideAnimationDuration;
		protected float _maxAlpha;
		protected float _showAnimationDuration;
		protected float _sizeThrumRange;

		protected Between _alphaTween = new Between();

		protected void UpdateColors () {
			// alphaScale scales the configured maximum alpha; for example, 0.5 with the default
			// 0.2 gives an alpha of 0.1.
			var alpha = Mathf.Lerp(0f, _maxAlpha, alphaScale);
			_textMesh.color = _textMesh.color.SetA(alpha);
		}

		protected void UpdateText () {
			_textMesh.text = count.ToString();
		}

		protected void UpdateThrum () {
			// Unlike the sun, this pulse is not weakened by any day-based scale. Intensity 1 with
			// the default range 0.2 gives a scale of 1.2.
			var scale = 1f + Singleton<ThrumSystem.ThrumManager>.instance.Intensity() * _sizeThrumRange;
			size = new Vector3(scale, scale, scale);
		}

		// Behavior lifecycle

		protected override void AwakeBehavior () {
			base.AwakeBehavior();
			ApplyConfig();

			// Setting through the property also writes "0" into the text mesh.
			count = 0;
		}

		protected void Update () {
			UpdateThrum();
		}

		// Owner events

		public void OnOwnerReclaim () {
			alphaScale = 0f;
		}

		// Configuration 

		protected override void ApplyConfig () {
			base.ApplyConfig();
			_hideAnimationDuration = Singleton<ConfigSystem.ConfigManager>.instance.Float("sun.counter.hideAnimationDuration", 0.2f);
			_maxAlpha = Singleton<ConfigSystem.ConfigManager>.instance.Float("sun.counter.maxAlpha", 0.2f);
			_showAnimationDuration = Singleton<ConfigSystem.ConfigManager>.instance.Float("sun.counter.showAnimationDuration", 0.2f);
			_sizeThrumRange = Singleton<ConfigSystem.ConfigManager>.instance.Float("sun.counter.sizeThrumRange", 0.2f);
		}

		#endregion
	}
}
