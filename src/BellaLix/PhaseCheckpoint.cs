/*
 * Shows a pooled checkpoint marker placed along Z by how many beats remain until its beat,
 * recomputed each frame from the Conductor. It holds a line, a performance readout (percent text,
 * radial meter and labels) and icons for next phase, repeat and level end. Each part's alpha is a
 * configured maximum times an animated 0..1 scale. Any property that touches a part calls the
 * matching Update*Alpha method, so colors and flags never override the fade. Show and Hide drive
 * those scales with DOTween through one shared sequence holder and return a promise.
 */
using AdvancedInspector;
using ConductorSystem;
using ConfigSystem;
using InBetween;
using Lines3D;
using Meters;
using RSG;
using UnityEngine;

namespace BellaLix
{
	public class PhaseCheckpoint : PooledBehavior
	{
		[SerializeField][NotNull] protected SpriteRenderer _endIcon;
		[SerializeField][NotNull] protected TextMesh _leftLabelText;
		[SerializeField][NotNull] protected Ray3D _line;
		[SerializeField][NotNull] protected SpriteRenderer _nextIcon;
		[SerializeField][NotNull] protected TextMesh _nextPhaseText;
		[SerializeField][NotNull] protected TextMesh _performanceText;
		[SerializeField][NotNull] protected WorldRadialMeter _performanceMeter;
		[SerializeField][NotNull] protected SpriteRenderer _repeatIcon;
		[SerializeField][NotNull] protected TextMesh _rightLabelText;

		/// <summary>
		/// Runtime state set by callers; each setter pushes its change into the visuals.
		/// </summary>
		protected double _beat;
		protected Color _color;
		protected float _distance;
		protected bool _endingLevel;
		protected float _lineAlphaScale;
		protected int _nextPhaseNumber;
		protected float _nextPhaseAlphaScale;
		protected bool _performanceHidden;
		protected float _performancePercent;
		protected float _performanceAlphaScale;
		protected bool _repeatingPhase;

		/// <summary>
		/// Durations and alpha caps read by ApplyConfig.
		/// </summary>
		protected float _hideLineDuration;
		protected float _hideNextPhaseDuration;
		protected float _hidePerformanceDuration;
		protected float _labelTextMaxAlpha;
		protected float _lineMaxAlpha;
		protected float _nextPhaseIconMaxAlpha;
		protected float _performanceTextMaxAlpha;
		protected float _radialMeterFillMaxAlpha;
		protected float _radialMeterPlaceholderMaxAlpha;
		protected float _showLineDuration;
		protected float _showNextPhaseDuration;
		protected float _showPerformanceDuration;
		protected float _spread;
		/// <summary>
		/// A single sequence holder shared by Show and Hide; both call KillAndReset on it before
		/// adding tweens.
		/// </summary>
		protected Between _tween = new Between();

		[Inspect]
		public double beat
		{
			get
			{
				return _beat;
			}
			set
			{
				_beat = value;
				// Changing the beat repositions the marker at once rather than on the next Update.
				UpdatePosition();
			}
		}

		[Inspect]
		public Color color
		{
			get
			{
				return _color;
			}
			set
			{
				_color = value;

				// Assigning a color writes its alpha into every part too, so the three alpha
				// updates after this restore the faded alpha values.
				_line.color = color;
				_performanceText.color = color;
				_nextIcon.color = color;
				_repeatIcon.color = color;
				_endIcon.color = color;
				_leftLabelText.color = color;
				_rightLabelText.color = color;
				_performanceMeter.fillColor = color;

				UpdateLineAlpha();
				UpdateNextPhaseAlphas();
				UpdatePerformanceAlphas();
			}
		}

		[Inspect]
		public bool endingLevel
		{
			get
			{
				return _endingLevel;
			}

			set
			{
				_endingLevel = value;
				UpdateNextPhaseAlphas();
			}
		}

		[Inspect]
		public float distance
		{
			get
			{
				return _distance;
			}

			set
			{
				_distance = value;
				// Only Z changes, set to beats remaining times _spread; with beat 64, the
				// conductor at 60 and spread 1, the marker sits at Z 4, and beats already passed
				// give negative Z.
				transform.position = transform.position.SetZ(value * _spread);
			}
		}

		[Inspect]
		public int nextPhaseNumber
		{
			get
			{
				return _nextPhaseNumber;
			}

			set
			{
				_nextPhaseNumber = value;
				_nextPhaseText.text = nextPhaseNumber.ToString();
			}
		}

		public bool performanceHidden
		{
			get
			{
				return _performanceHidden;
			}

			set
			{
				_performanceHidden = value;
				UpdatePerformanceAlphas();
			}
		}

		[Inspect]
		public float performancePercent
		{
			get
			{
				return _performancePercent;
			}
			
			set
			{
				_performancePercent = value;

				// The text shows the fraction as a whole percent with no decimals (0.876 gives
				// 88), while the meter takes the raw fraction.
				_performanceText.text = string.Format("{0:0.}", performancePercent * 100.0f);
				_performanceMeter.percentage = performancePercent;
			}
		}

		[Inspect]
		public bool repeatingPhase
		{
			get
			{
				return _repeatingPhase;
			}

			set
			{
				_repeatingPhase = value;
				UpdateNextPhaseAlphas();
			}
		}

		[Inspect]
		public double beatsRemaining
		{
			get
			{
				// Negative once the conductor has passed this beat.
				return beat - Singleton<Conductor>.instance.beat;
			}
		}

		[Inspect]
		protected float lineAlphaScale
		{
			get
			{
				return _lineAlphaScale;
			}
			set
			{
				_lineAlphaScale = Mathf.Clamp01(value);
				UpdateLineAlpha();
			}
		}

		[Inspect]
		protected float nextPhaseAlphaScale
		{
			get
			{
				return _nextPhaseAlphaScale;
			}
			
			set
			{
				_nextPhaseAlphaScale = Mathf.Clamp01(value);
				UpdateNextPhaseAlphas();
			}
		}

		[Inspect]
		protected float performanceAlphaScale
		{
			get
			{
				return _performanceAlphaScale;
			}

			set
			{
				_performanceAlphaScale = Mathf.Clamp01(value);
				UpdatePerformanceAlphas();
			}
		}

		[Inspect]
		public IPromise Hide()
		{
			// Hide fades all three groups at once, since Join runs each tween alongside the first;
			// it lasts as long as the longest duration, 0.5 s with the defaults.
			return _tween.KillAndReset()
				.Append(DG.Tweening.DOTween.To(x => lineAlphaScale = x, lineAlphaScale, 0.0f, _hideLineDuration))
				.Join(DG.Tweening.DOTween.To(x => performanceAlphaScale = x, performanceAlphaScale, 0.0f, _hidePerformanceDuration))
				.Join(DG.Tweening.DOTween.To(x => nextPhaseAlphaScale = x, nextPhaseAlphaScale, 0.0f, _hideNextPhaseDuration))
				.Promise();
		}

		[Inspect]
		public IPromise Show()
		{
			// Show fades the groups in one after another with Append: line, then performance, then
			// next-phase icon, 2.5 s in total with the defaults.
			return _tween.KillAndReset()
				.Append(DG.Tweening.DOTween.To(x => lineAlphaScale = x, lineAlphaScale, 1.0f, _showLineDuration))
				.Append(DG.Tweening.DOTween.To(x => performanceAlphaScale = x, performanceAlphaScale, 1.0f, _showPerformanceDuration))
				.Append(DG.Tweening.DOTween.To(x => nextPhaseAlphaScale = x, nextPhaseAlphaScale, 1.0f, _showNextPhaseDuration))
				.Promise();
		}

		protected void UpdateLineAlpha()
		{
			// Line alpha is its configured maximum times the animated scale, e.g. 0.4 × 0.5 = 0.2.
			var lineBaseAlpha = _lineMaxAlpha * lineAlphaScale;
			_line.color = _line.color.SetA(lineBaseAlpha);
		}

		protected void UpdateNextPhaseAlphas()
		{
			var iconBaseAlpha = _nextPhaseIconMaxAlpha * nextPhaseAlphaScale;

			// At most one icon gets alpha: an ending level shows the end icon, otherwise a
			// repeating phase shows the repeat icon, otherwise the next icon shows.
			var nextA = repeatingPhase || endingLevel ? 0.0f : iconBaseAlpha;
			_nextIcon.color = _nextIcon.color.SetA(nextA);
			
			var repeatA = !repeatingPhase || endingLevel ? 0.0f : iconBaseAlpha;
			_repeatIcon.color = _repeatIcon.color.SetA(repeatA);
			
			var endA = !endingLevel ? 0.0f : iconBaseAlpha;
			_endIcon.color = _endIcon.color.SetA(endA);
		}

		protected void UpdatePerformanceAlphas()
		{
			var textBaseAlpha = _performanceTextMaxAlpha * performanceAlphaScale;
			var labelBaseAlpha = _labelTextMaxAlpha * performanceAlphaScale;
			var meterPlaceHolderBaseAlpha = _radialMeterPlaceholderMaxAlpha * performanceAlphaScale;
			var meterFillBaseAlpha = _radialMeterFillMaxAlpha * performanceAlphaScale;

			// Hiding the performance zeroes every alpha in the group but leaves
			// performanceAlphaScale unchanged, so unhiding brings back the faded level.
			if (_performanceHidden)
			{
				textBaseAlpha = 0.0f;
				labelBaseAlpha = 0.0f;
				meterPlaceHolderBaseAlpha = 0.0f;
				meterFillBaseAlpha = 0.0f;
			}

			_performanceText.color = _performanceText.color.SetA(textBaseAlpha);

			_leftLabelText.color = _leftLabelText.color.SetA(labelBaseAlpha);
			_rightLabelText.color = _rightLabelText.color.SetA(labelBaseAlpha);

			_performanceMeter.placeholderColor = _performanceMeter.placeholderColor.SetA(meterPlaceHolderBaseAlpha);
			_performanceMeter.fillColor = _performanceMeter.fillColor.SetA(meterFillBaseAlpha);
		}

		protected void UpdatePosition()
		{
			distance = (float)beatsRemaining;
		}

		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();

			// The child components are awoken first because the color and percent setters below
			// write into them.
			_line.EnsureAwoken();
			_performanceMeter.EnsureAwoken();

			// Config comes before the first color so the alpha updates it triggers use the loaded
			// maxima instead of zeros.
			ApplyConfig();

			color = Color.white;
			nextPhaseNumber = 0;
			performancePercent = 0.0f;
		}

		public override void OnReclaim()
		{
			base.OnReclaim();

			// The scales are reset through their setters, so every part's alpha drops to 0 at
			// once.
			lineAlphaScale = 0.0f;
			nextPhaseAlphaScale = 0.0f;
			performanceAlphaScale = 0.0f;

			nextPhaseNumber = 0;
			performancePercent = 0.0f;
			repeatingPhase = false;
			endingLevel = false;
		}

		protected void Update()
		{
			// The position follows the conductor each frame.
			UpdatePosition();
		}

		protected override void ApplyConfig()
		{
			base.ApplyConfig();

			_hideLineDuration = Singleton<ConfigManager>.instance.Float("phaseCheckpoint.hideLineDuration", 0.15f);
			_hidePerformanceDuration = Singleton<ConfigManager>.instance.Float("phaseCheckpoint.hidePerformanceDuration", 0.5f);
			_hideNextPhaseDuration = Singleton<ConfigManager>.instance.Float("phaseCheckpoint.hideNextPhaseDuration", 0.5f);
			_labelTextMaxAlpha = Singleton<ConfigManager>.instance.Float("phaseCheckpoint.labelTextMaxAlpha", 0.5f);
			_lineMaxAlpha = Singleton<ConfigManager>.instance.Float("phaseCheckpoint.lineMaxAlpha", 0.4f);
			_nextPhaseIconMaxAlpha = Singleton<ConfigManager>.instance.Float("phaseCheckpoint.nextPhaseIconMaxAlpha", 0.6f);
			_performanceTextMaxAlpha = Singleton<ConfigManager>.instance.Float("phaseCheckpoint.performanceTextMaxAlpha", 0.6f);
			_radialMeterFillMaxAlpha = Singleton<ConfigManager>.instance.Float("phaseCheckpoint.radialMeterFillMaxAlpha", 0.6f);
			_radialMeterPlaceholderMaxAlpha = Singleton<ConfigManager>.instance.Float("phaseCheckpoint.radialMeterPlaceholderMaxAlpha", 0.2f);
			_showLineDuration = Singleton<ConfigManager>.instance.Float("phaseCheckpoint.showLineDuration", 0.5f);
			_showPerformanceDuration = Singleton<ConfigManager>.instance.Float("phaseCheckpoint.showPerformanceDuration", 1.0f);
			_showNextPhaseDuration = Singleton<ConfigManager>.instance.Float("phaseCheckpoint.showNextPhaseDuration", 1.0f);

			// The Z spacing multiplier is read from a note key.
			_spread = Singleton<ConfigManager>.instance.Float("note.spread.multiplier", 1.0f);
		}
	}
}
