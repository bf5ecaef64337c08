/*
 * Drives the end-of-level screen. Initialize stores the finished gameplay and zeroes the score;
 * AnimateStats then fills in the note counts and meters for each category and animates the score
 * and stars. ApplyConfig reads thresholds and animation timings from config during Awake. The
 * continue handler first offers a one-time rating prompt, then a notification prompt, and finishes
 * the level only when neither is shown. Replay hides the screen and restarts the level.
 */
using System;
using AdvancedInspector;
using InBetween;
using Meters;
using ResourceSystem;
using UnityEngine;
using ConfigSystem;

namespace BellaLix
{
	public class LevelEndUI : LevelUI
	{
		#region Inspector Variables
		
		[SerializeField] [NotNull] protected UIRadialMeter _extraMeter;
		
		[SerializeField] [NotNull] protected UnityEngine.UI.Text _extraText;
		
		[SerializeField] [NotNull] protected UIRadialMeter _imperfectMeter;
		
		[SerializeField] [NotNull] protected UnityEngine.UI.Text _imperfectText;
		
		[SerializeField] [NotNull] protected UIRadialMeter _missedMeter;
		
		[SerializeField] [NotNull] protected UnityEngine.UI.Text _missedText;
		
		[SerializeField] [NotNull] protected UnityEngine.UI.Text _numNotesText;
		
		[SerializeField] [NotNull] protected UIRadialMeter _perfectMeter;
		
		[SerializeField] [NotNull] protected UnityEngine.UI.Text _perfectText;
		
		[SerializeField] [NotNull] protected UIRadialMeter _scoreMeter;
		
		[SerializeField] [NotNull] protected UnityEngine.UI.Text _scoreText;

		#endregion

		/// <summary>
		/// Set by Initialize and read by AnimateStats, so Initialize must run first.
		/// </summary>
		protected SinglePlayerGameplay _gameplay;
		
		protected float _score;
		protected float _animationDelay;
		protected string _numNotesTextFormat;
		protected float _scoreAnimationDuration;
		
		protected float _ratingRequestConditionHoursSinceInstall;
		protected float _ratingRequestConditionMinScore;
		protected float _notificationRequestConditionHoursSinceInstall;
		protected float _notificationRequestConditionMinScore;

		protected Between _tween = new Between( true );
		protected float _starsAnimationDuration = 1f;
		
		#region Properties

		[Inspect]
		protected float score
		{
			get => _score;
			set
			{
				// Clamped to 0..1 so the meter stays in range for tweened or out-of-range gameplay
				// scores; the text shows a rounded percent, e.g. 0.874 becomes "87".
				_score = Mathf.Clamp01( value );

				_scoreText.text = String.Format( "{0:0.}", score * 100f );

				_scoreMeter.percentage = score;
			}
		}
		
		#endregion

		[Inspect]
		public void AnimateStats()
		{
			// The star target comes from starsEarned, while Initialize left starProgress at
			// previousStarsEarned, so the star tween runs from the old total to the new one.
			LevelUserData levelUserData = LevelUserData.Get( planetResource.id );

			_numNotesText.text = String.Format( _numNotesTextFormat, _gameplay.numNotesEncountered );
			
			_perfectText.text = _gameplay.numNotesHitPerfect.ToString();
			// Each meter is that category's share of all notes encountered, e.g. 30 perfect of 40
			// gives 0.75.
			_perfectMeter.percentage = (float) _gameplay.numNotesHitPerfect / (float) _gameplay.numNotesEncountered;
			
			_imperfectText.text = _gameplay.numNotesHitImperfect.ToString();
			_imperfectMeter.percentage = (float) _gameplay.numNotesHitImperfect / (float) _gameplay.numNotesEncountered;
			
			_missedText.text = _gameplay.numNotesMissed.ToString();
			_missedMeter.percentage = (float) _gameplay.numNotesMissed / (float) _gameplay.numNotesEncountered;
			
			_extraText.text = _gameplay.numExtraHits.ToString();
			_extraMeter.percentage = (float) _gameplay.numExtraHits / (float) _gameplay.numNotesEncountered;
			
			// KillAndReset stops any running chain so a repeat call restarts it; the chain waits
			// the delay, tweens score from its current value to the gameplay score, then tweens
			// stars to starsEarned.
			_tween.KillAndReset().AppendInterval( _animationDelay ).Append( _scoreAnimationDuration.Tween( () => score, x => score = x, _gameplay.score ) ).Append( _starsAnimationDuration.Tween( () => starProgress, x => starProgress = x, levelUserData.starsEarned ) );
		}

		public void Initialize( PathPlanetResource planetResource, SinglePlayerGameplay gameplay )
		{
			base.Initialize( planetResource );

			_gameplay = gameplay;
			
			// Resets the display so the later tween in AnimateStats starts from zero.
			score = 0f;
		}

		public void OnContinueClicked()
		{
			// If a prompt is shown the handler returns early, and the level is not finished on
			// this click.
			bool checkRatingRequestSucceeded = CheckShowRatingRequest();

			if( checkRatingRequestSucceeded == true )
				return;

			bool checkShowNotificationRequestSucceeded = CheckShowNotificationRequest();

			if( checkShowNotificationRequestSucceeded == true )
				return;
			
			// FinishLevel waits until the hide has completed.
			Singleton<LevelManager>.instance.HideCurrentLevelEndUI().Then( () => { Singleton<LevelManager>.instance.FinishLevel(); } );
		}
		
		public void OnReplayClicked()
		{
			Singleton<LevelManager>.instance.HideCurrentLevelEndUI().Then( () => { Singleton<LevelManager>.instance.ReplayCurrentLevel(); } );
		}

		/// <summary>
		/// Returns true only when the rating prompt is shown: not seen before, at least the
		/// configured hours since install (default 24) and a score at or above the minimum (default
		/// 0.9); e.g. a score of 0.85 returns false.
		/// </summary>
		protected bool CheckShowRatingRequest()
		{
			if( Singleton<TutorialManager>.instance.ratingRequestSeen == true )
				return false;
			
			if( Singleton<AnalyticsSystem.AnalyticsManager>.instance.hoursSinceInstall < _ratingRequestConditionHoursSinceInstall )
				return false;

			// Reads the score from LevelManager's gameplay, not from the _gameplay field.
			if( Singleton<LevelManager>.instance.gameplay.score < _ratingRequestConditionMinScore )
				return false;
			
			Singleton<TutorialManager>.instance.ShowRatingRequest();

			return true;
		}
		
		protected bool CheckShowNotificationRequest()
		{
			if( Singleton<TutorialManager>.instance.notificationRequestSeen == true )
				return false;
			
			if( Singleton<AnalyticsSystem.AnalyticsManager>.instance.hoursSinceInstall < _notificationRequestConditionHoursSinceInstall )
				return false;

			if( Singleton<LevelManager>.instance.gameplay.score < _notificationRequestConditionMinScore )
				return false;

			// Unlike the rating check, the result of the show call decides whether the level end
			// is held back.
			return Singleton<TutorialManager>.instance.ShowNotificationRequest();
		}

		#region Events

		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();
			
			ApplyConfig();
		}

		protected override void ApplyConfig()
		{
			base.ApplyConfig();
			
			_animationDelay = Singleton<ConfigManager>.instance.Float( "levelEndUI.animationDelay", 0.5f );
			
			// The default format wraps the label in rich-text markup; {0:0.} prints the count as a
			// whole number.
			_numNotesTextFormat = Singleton<ConfigManager>.instance.String( "levelEndUI.numNotesTextFormat", "<color=#FFFFFF55>NOTES:</color> {0:0.}" );

			_scoreAnimationDuration = Singleton<ConfigManager>.instance.Float( "levelEndUI.scoreAnimationDuration", 1.5f );

			_starsAnimationDuration = Singleton<ConfigManager>.instance.Float( "levelEndUI.starsAnimationDuration", 1f );
			
			_ratingRequestConditionHoursSinceInstall = Singleton<ConfigManager>.instance.Float( "ratingRequest.condition.hoursSinceInstall", 24f );
			_ratingRequestConditionMinScore = Singleton<ConfigManager>.instance.Float( "ratingRequest.condition.minScore", 0.9f );

			_notificationRequestConditionHoursSinceInstall = Singleton<ConfigManager>.instance.Float( "notificationRequest.condition.hoursSinceInstall", 48f );
			_notificationRequestConditionMinScore = Singleton<ConfigManager>.instance.Float( "notificationRequest.condition.minScore", 0.9f );
		}
		
		#endregion
	}
}
