/*
 * Shows the current streak as a pair of 3D text meshes whose alpha follows a single scale. The
 * configured label and number alphas are the values reached when that scale is 1. Show plays one
 * pulse: over the show duration the display moves from the initial z to the final z while it fades
 * in during the first half and out during the second. With the defaults, it moves from -0.2 to -1
 * over 2 s, fading in for 1 s and out for 1 s.
 */
using AdvancedInspector;
using ConfigSystem;
using DG.Tweening;
using InBetween;
using UnityEngine;

namespace BellaLix
{
	public class StreakDisplay : PooledBehavior
	{
		[Inspect]
		public float alphaScale
		{
			get { return _alphaScale; }
			set
			{
				_alphaScale = value;
				UpdateAlphas();
			}
		}
		
		[Inspect]
		public int streak
		{
			get { return _streak; }
			set
			{
				_streak = value;
				UpdateStreak();
			}
		}
		
		[Inspect]
		public float zPosition
		{
			get { return transform.localPosition.z; }
			// Only z is changed; x and y keep their local values.
			set { transform.localPosition = transform.localPosition.SetZ(value); }
		}

		[SerializeField, NotNull]
		protected TextMesh _labelText;
		
		[SerializeField, NotNull]
		protected TextMesh _numberText;
		
		protected float _alphaScale;
		protected int _streak;
		protected float _initialZ;
		protected float _finalZ;
		protected float _labelAlpha;
		protected float _numberAlpha;
		protected float _showDuration;
		protected Between _tween = new Between();
		
		public void Show()
		{
			alphaScale = 0f;
			zPosition = _initialZ;
			
			_tween
				.KillAndReset(true)
				.Append(DOTween.To(() => zPosition, x => zPosition = x, _finalZ, _showDuration))
				.Join(DOTween.To(() => alphaScale, x => alphaScale = x, 1f, _showDuration / 2f))
				.Insert(_showDuration / 2f, DOTween.To(() => alphaScale, x => alphaScale = x, 0f, _showDuration / 2f));
		}
		
		protected void UpdateAlphas()
		{
			// The scale is blended into the configured maximum. A scale of 0.5 gives a label alpha
			// of 0.1 and a number alpha of 0.25 with the defaults.
			var labelAlpha = Mathf.Lerp(0f, _labelAlpha, alphaScale);
			_labelText.color = _labelText.color.SetA(labelAlpha);
			
			var numberAlpha = Mathf.Lerp(0f, _numberAlpha, alphaScale);
			_numberText.color = _numberText.color.SetA(numberAlpha);
		}
		
		protected void UpdateStreak()
		{
			_numberText.text = streak.ToString();
		}
		
		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();
			
			ApplyConfig();
			
			// Config is applied first so this zero-alpha write uses the loaded alphas, and the
			// display stays invisible until Show.
			alphaScale = 0f;
		}
		
		protected override void ApplyConfig()
		{
			base.ApplyConfig();
			
			_initialZ = Singleton<ConfigManager>.instance.Float("streakDisplay.initialZ", -0.2f);
			_finalZ = Singleton<ConfigManager>.instance.Float("streakDisplay.finalZ", -1f);
			_labelAlpha = Singleton<ConfigManager>.instance.Float("streakDisplay.labelAlpha", 0.2f);
			_numberAlpha = Singleton<ConfigManager>.instance.Float("streakDisplay.numberAlpha", 0.5f);
			_showDuration = Singleton<ConfigManager>.instance.Float("streakDisplay.showDuration", 2f);
		}
	}
}
