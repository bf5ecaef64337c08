/*
 * A selectable mode button that shows a clamped score as text and as a radial meter, with a lock
 * state that swaps the label and score for a lock icon. Setting highlighted animates text color
 * and background opacity together. Durations, peak opacity and the score format are read from
 * config on Awake.
 */
using AdvancedInspector;
using ConfigSystem;
using InBetween;
using Meters;
using UnityEngine;
using UnityEngine.UI;

namespace BellaLix
{
	public class LevelGameModeButton : Behavior
	{
		#region Inspector Variables

		[SerializeField] [NotNull] protected Image _backgroundImage;
		
		[SerializeField] [NotNull] protected Text _labelText;
		
		[SerializeField] [NotNull] protected Image _lockImage;
		
		[SerializeField] [NotNull] protected UIRadialMeter _radialMeter;
		
		[SerializeField] [NotNull] protected Text _scoreText;

		#endregion

		protected float _backgroundAlpha;
		protected Color _foregroundColor;
		
		protected bool _highlighted;
		protected bool _locked;

		protected float _score;

		protected float _highlightAnimationDuration;
		protected float _maxBackgroundAlpha;
		protected string _scoreTextFormat;

		protected Between _tween = new Between( true );

		#region Properties

		[Inspect]
		public bool highlighted
		{
			get => _highlighted;
			set
			{
				_highlighted = value;

				AnimateHighlighted();
			}
		}
		
		[Inspect]
		public bool locked
		{
			get => _locked;
			set
			{
				_locked = value;

				UpdateLockedState();
			}
		}

		[Inspect]
		public float score
		{
			get => _score;
			set
			{
				_score = Mathf.Clamp01( value );

				// E.g. 0.456 becomes 45.6 and, with the default format, "46".
				_scoreText.text = string.Format( _scoreTextFormat, score * 100f );

				_radialMeter.percentage = score;
			}
		}

		public float backgroundAlpha
		{
			get => _backgroundAlpha;
			protected set
			{
				_backgroundAlpha = value;
				
				// Replaces only the alpha; the image keeps its other color channels.
				_backgroundImage.color = _backgroundImage.color.SetA( backgroundAlpha );
			}
		}

		public Color foregroundColor
		{
			get => _foregroundColor;
			protected set
			{
				_foregroundColor = value;
				
				// Only RGB comes from the new color; each text keeps its own alpha.
				_labelText.color = foregroundColor.SetA( _labelText.color.a );
				_scoreText.color = foregroundColor.SetA( _scoreText.color.a );
			}
		}

		#endregion

		#region Updates

		protected void AnimateHighlighted()
		{
			// Highlighted means black text on a background at _maxBackgroundAlpha (default 0.7);
			// otherwise white text on a transparent background.
			Color foregroundColor = highlighted ? Color.black : Color.white;
			float backgroundAlpha = highlighted ? _maxBackgroundAlpha : 0f;
			
			// Join runs the alpha tween alongside the color tween; KillAndReset drops any
			// unfinished animation so rapid toggles restart from the current values.
			_tween.KillAndReset().Append( _highlightAnimationDuration.Tween( () => this.foregroundColor, x => this.foregroundColor = x, foregroundColor ) ).Join( _highlightAnimationDuration.Tween( () => this.backgroundAlpha, x => this.backgroundAlpha = x, backgroundAlpha ) );
		}

		protected void UpdateLockedState()
		{
			// Locked hides the label and score and shows only the lock icon.
			_labelText.gameObject.SetActive( !locked );
			_scoreText.gameObject.SetActive( !locked );
			_lockImage.gameObject.SetActive( locked );
		}
		
		#endregion

		#region Events
		
		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();

			ApplyConfig();
		}

		protected override void ApplyConfig()
		{
			base.ApplyConfig();

			_highlightAnimationDuration = Singleton<ConfigManager>.instance.Float( "levelGameModeButton.highlightAnimationDuration", 0.2f );

			_maxBackgroundAlpha = Singleton<ConfigManager>.instance.Float( "levelGameModeButton.maxBackgroundAlpha", 0.7f );

			_scoreTextFormat = Singleton<ConfigManager>.instance.String( "levelGameModeButton.scoreTextFormat", "{0:0.}" );
		}

		#endregion
	}
}
