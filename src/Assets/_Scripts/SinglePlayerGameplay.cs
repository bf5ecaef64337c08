/*
 * Runs one player's scored session of a song. Note events from the player's lead update streaks,
 * per-phase counters and a blindness flash on mistakes. At each phase change the phase counters
 * are added to the totals and then reset before the base class applies the new phase. Near the end
 * of a phase a pooled checkpoint shows the phase score and whether the phase will repeat, and
 * Update removes it once its beat has passed. The expected order is OnSpawn, which loads config,
 * then Initialize, which subscribes to the lead; OnReclaim unsubscribes and resets everything so
 * the pooled object can be reused.
 */
using AdvancedInspector;
using ColorSystem;
using ConfigSystem;
using ConductorSystem;
using DG.Tweening;
using InBetween;
using InputSystem;
using LoopSystem;
using ResourceSystem;
using RSG;
using TemporalSystem;
using UnityEngine;
using UnityEngine.UI;

namespace BellaLix
{
	public class SinglePlayerGameplay : Gameplay<SinglePlayerGameSong>
	{
		[Inspect]
		public DifficultyMode difficultyMode
		{
			get { return _difficultyMode; }
			protected set
			{
				_difficultyMode = value;

				// Reads the per-mode scales loaded by ApplyConfig, so config must already be
				// applied. With the defaults, Easy gives 0, Medium 0.6 and Hard 1.
				switch(_difficultyMode)
				{
					case DifficultyMode.Easy:
						difficultyScale = _difficultyScaleEasy;
						break;

					case DifficultyMode.Medium:
						difficultyScale = _difficultyScaleMedium;
						break;

					case DifficultyMode.Hard:
						difficultyScale = _difficultyScaleHard;
						break;
				}
			}
		}
        
		[Inspect]
		public GameMode gameMode { get; protected set; }
		
		[Inspect]
		public int numExtraHits { get; protected set; }
		
		[Inspect]
		public int numNotesEncountered { get; protected set; }
		
		[Inspect]
		public int numNotesHit { get; protected set; }
		
		[Inspect]
		public int numNotesHitImperfect { get; protected set; }
		
		[Inspect]
		public int numNotesHitPerfect { get; protected set; }
		
		[Inspect]
		public int numNotesMissed { get; protected set; }
		
		[Inspect]
		public float score { get { return ComputeScore(numNotesEncountered, numNotesHitPerfect, numNotesHitImperfect, numNotesMissed, numExtraHits); } }

		protected override float blindnessScale
		{
			set
			{
				base.blindnessScale = value;
				// Visibility is the complement of blindness: a blindness of 0.3 leaves notes at
				// 0.7 visibility.
				_playerLead.noteVisibility = (1f - blindnessScale);
			}
		}
		
		[Inspect]
		protected int numExtraHitsInPhase { get; set; }
		
		[Inspect]
		protected int numNotesEncounteredInPhase { get; set; }
		
		[Inspect]
		protected int numNotesHitInPhase { get; set; }
		
		[Inspect]
		protected int numNotesHitImperfectInPhase { get; set; }
		
		[Inspect]
		protected int numNotesHitPerfectInPhase { get; set; }
		
		[Inspect]
		protected int numNotesMissedInPhase { get; set; }

		[Inspect]
		protected int streak
		{
			get { return _streak; }
			set
			{
				_streak = value;
				// Every write, including a reset to 0, also updates the streak display.
				CheckStreakDisplay();
			}
		}
		
		[Inspect]
		protected float scoreInPhase { get { return ComputeScore(numNotesEncounteredInPhase, numNotesHitPerfectInPhase, numNotesHitImperfectInPhase, numNotesMissedInPhase, numExtraHitsInPhase); } }
        
		protected DifficultyMode _difficultyMode;
        
		protected PhaseCheckpoint _checkpoint;
		
		protected bool _checkpointShown;
		protected float _lastStreakShowTime;
		protected GameLead _playerLead;
		
		[Inspect]
		protected PlayState _playState;
		
		protected int _streak;
		
		protected StreakDisplay _streakDisplay;
        
		// Config ///////////////////////////////////////////
		
		protected float _blindnessMistakeHideDuration;
		protected float _blindnessMistakeShowDuration;
		protected float _drumTutorialDelay;
		protected bool _extraHitsPunished;
		protected float _nightTutorialDelay;
		protected bool _phaseRepetitionEnabled;
		protected float _scoreImperfectFactor;
		protected float _scoreMissedFactor;
		protected float _scoreExtraHitFactor;
		protected float _scoreThreshold;
		protected int _showStreakNumInterval;
		protected float _showStreakTimeInterval;
		
		protected float _difficultyScaleEasy;
		protected float _difficultyScaleMedium;
		protected float _difficultyScaleHard;
		
		/// <summary>
		/// Holds the note-alpha tween used by both blindness methods, so a new flash replaces the
		/// one still running.
		/// </summary>
		protected Between _alphaMinTween = new Between();

        /// <summary>
        /// Snapshot of the totals, applied by Debug_SetPerformance. The per-phase counters are not
        /// part of it.
        /// </summary>
        public struct Debug_LevelPerformanceStats
        {
            public int numNotesEncountered;
            public int numNotesHitPerfect;
            public int numNotesHitImperfect;
            public int numNotesMissed;
            public int numExtraHits;
        }        
        
		public SinglePlayerGameplay()
		{}
        
		public void Initialize(Level level, SinglePlayerGameSong song, DifficultyMode difficultyMode)
		{
			Initialize(level, song);
			
			gameMode = GameMode.Mastery;

			this.difficultyMode = difficultyMode;
			
			// Game lead events.
			_playerLead = this.song.PlayerLead();
			_playerLead.OnFreeplayNotePassed += OnFreeplayNotePassed;
			_playerLead.OnHitNotePassed += OnHitNotePassed;
			_playerLead.OnMissedNote += OnMissedNote;
			_playerLead.OnExtraHit += OnExtraHit;
		}
		
		public override void Goodbye()
		{
			base.Goodbye();
			_playerLead.Goodbye();
		}
		
		public override void Welcome()
		{
			base.Welcome();
			_playerLead.Welcome();
			
			// Show drum tutorial after lead welcome so that note visibility and alpha scale are overridden.
			if(level.planetResource.tutorial)
			{	
				DOVirtual.DelayedCall(_drumTutorialDelay, () =>
					Singleton<TutorialManager>.instance.ShowDrumTutorial());
			}
		}
		
		protected void Debug_SetPerformance(Debug_LevelPerformanceStats stats)
		{
			numNotesEncountered = stats.numNotesEncountered;
			numNotesHitPerfect = stats.numNotesHitPerfect;
			numNotesHitImperfect = stats.numNotesHitImperfect;
			numNotesMissed = stats.numNotesMissed;
			numExtraHits = stats.numExtraHits;
		}
		
		protected IPromise BlindnessHideNotes()
		{
			// Outside blind phases the promise resolves at once and the alpha is left alone.
			if(!currentPhaseBlind) return Promise.Resolved();
			
			return _alphaMinTween
				.KillAndReset(false)
				.Append(DOTween.To(() => _playerLead.noteAlphaMin, x => _playerLead.noteAlphaMin = x, 0f, _blindnessMistakeHideDuration))
				.Promise();
		}

		protected IPromise BlindnessShowNotes()
		{
			if(!currentPhaseBlind) return Promise.Resolved();
			
			return _alphaMinTween
				.KillAndReset(true)
				.Append(DOTween.To(() => _playerLead.noteAlphaMin, x => _playerLead.noteAlphaMin = x, 1f, _blindnessMistakeShowDuration))
				.Promise();
		}
		
		protected override void CheckChangeUpcomingPhase()
		{
			base.CheckChangeUpcomingPhase();
			
			// Runs at most once per phase: the flag is cleared in OnSongPhaseChanged.
			if(_checkpointShown) return;
			
			if(!inPhaseTransitionPeriod) return;
			
			ShowCheckpoint();
			_checkpointShown = true;
		}
		
		protected void CheckCheckpointPassed()
		{
			if(_checkpoint == null) return;
			
			if(_checkpoint.beatsRemaining > 0) return;
			
			// The field is cleared before the hide animation starts. Later frames then skip this
			// check, and ShowCheckpoint can spawn a new checkpoint without reclaiming the one
			// still fading out.
			var checkpoint = _checkpoint;
			_checkpoint = null;
			checkpoint.Hide().Then(() =>
			{
				Singleton<PoolManager>.instance.Reclaim(checkpoint);
			});
		}
		
		protected void CheckStreakDisplay()
		{
			_streakDisplay.streak = streak;
			
			// Only multiples of the interval pass, and only after at least the time interval since
			// the last one. With an interval of 10, streaks 10, 20 and 30 qualify, and 0 is
			// excluded separately.
			if((streak % _showStreakNumInterval) != 0) return;
			
			if(streak == 0) return;
			
			if((Time.time - _lastStreakShowTime) < _showStreakTimeInterval) return;
			
			_lastStreakShowTime = Time.time;
		}
        
		protected float ComputeScore(int encountered, int perfect, int imperfect, int missed, int extra)
		{
			// Perfect hits count 1, imperfect ones add their factor, misses and extra hits
			// subtract, all divided by notes encountered, and the result is clamped at 0. With
			// defaults and 10 notes, 6 perfect, 2 imperfect, 2 missed and 1 extra: (6 + 1.5 - 2 -
			// 0.5) / 10 = 0.5. Extra hits are not counted in encountered.
			var score = (perfect + (imperfect * _scoreImperfectFactor) - (missed * _scoreMissedFactor) - (extra * _scoreExtraHitFactor)) / encountered;
			score = Mathf.Max(score, 0f);
			
			return score;
		}
		
		protected void Punish()
		{
			// Don't punish if we are in the process of changing phase.
			if(_triggeredPhaseChange) return;
			
			_playState = PlayState.Unsuccessful;
			
			streak = 0;
			
			// In blind phases, a mistake brings the notes' minimum alpha up to 1 and then fades it
			// back to 0, with the durations taken from config.
			BlindnessShowNotes().Then(() =>
			{
				BlindnessHideNotes();
			});
		}
		
		protected void ReclaimCheckpoint()
		{
			if(_checkpoint == null) return;
			
			Singleton<PoolManager>.instance.Reclaim(_checkpoint);
			_checkpoint = null;
		}
		
		protected void Reward(GameNote hitNote)
		{
			if(_playState == PlayState.Unsuccessful)
			{
				_playState = PlayState.Successful;
			}
			
			streak++;
		}
		
		protected void ShowCheckpoint()
		{
			ReclaimCheckpoint();
			
			_checkpoint = Singleton<PoolManager>.instance.SpawnAndAttach<PhaseCheckpoint>("Gameplay/PhaseCheckpoint", gameObject);
			_checkpoint.color = Singleton<ColorManager>.instance.primaryColor2;
			
			_checkpoint.beat = song.currentPhaseEndBeat;
			
			_checkpoint.nextPhaseNumber = song.upcomingPhase;	
			_checkpoint.performancePercent = scoreInPhase;
			// The score is hidden at the end of the first phase.
			_checkpoint.performanceHidden = (song.currentPhase == 0);
			_checkpoint.repeatingPhase = phaseRepetitionRequired;
			// True when the upcoming phase is the last one: with 5 phases, upcoming phase 4.
			_checkpoint.endingLevel = (song.upcomingPhase == (song.numPhases - 1));

			_checkpoint.Show();
		}
		
		protected void UpdatePhaseRepetitionState()
		{
			if(!_phaseRepetitionEnabled) return;
			
			// During the transition period the decision is frozen, so the checkpoint and the phase
			// change both see the same value.
			if(inPhaseTransitionPeriod) return;
			
			if(gameMode != GameMode.Mastery) return;
			
			if(level.planetResource.tutorial) return;
			
			// With the default threshold of 0.5, a phase score of 0.4 requires the phase to be
			// repeated.
			phaseRepetitionRequired = (scoreInPhase < _scoreThreshold);
		}
		
		protected override void OnSongPhaseChanged(int previousPhase)
		{
			// Persist performance stats and reset counters for new phase.
			if(song.currentPhase != previousPhase)
			{
				numNotesHit += numNotesHitInPhase;
				numNotesHitPerfect += numNotesHitPerfectInPhase;
				numNotesHitImperfect += numNotesHitImperfectInPhase;
				numNotesMissed += numNotesMissedInPhase;
				numExtraHits += numExtraHitsInPhase;
				numNotesEncountered += numNotesEncounteredInPhase;
			}
			
			numNotesHitInPhase = 0;
			numNotesHitPerfectInPhase = 0;
			numNotesHitImperfectInPhase = 0;
			numNotesMissedInPhase = 0;
			numExtraHitsInPhase = 0;
			numNotesEncounteredInPhase = 0;
			
			// Note that applying new phase settings after resetting phase state is important.
			base.OnSongPhaseChanged(previousPhase);
		
			UpdatePhaseRepetitionState();

			_checkpointShown = false;
			
			// Show night tutorial.
			if(level.planetResource.tutorial && (song.currentPhase == (song.numPhases - 3)))
			{
				DOVirtual.DelayedCall(_nightTutorialDelay, () =>
					Singleton<TutorialManager>.instance.ShowNightTutorial());
			}
		}
		
		protected void OnFreeplayNotePassed(GameNote note, GameChannel channel, GameLead lead)
		{
			// Freeplay notes only raise the streak; they add nothing to any score counter.
			streak++;
		}
		
		protected void OnHitNotePassed(GameNote note, GameChannel channel, GameLead lead)
		{
			Reward(note);
			
			numNotesHitInPhase++;
			numNotesHitPerfectInPhase++;
			numNotesEncounteredInPhase++;
			// Re-evaluated after every note, so the repetition flag follows the running phase
			// score.
			UpdatePhaseRepetitionState();
		}
		
		protected void OnMissedNote(GameNote note, GameChannel channel, GameLead lead)
		{
			Punish();
			
			numNotesMissedInPhase++;
			numNotesEncounteredInPhase++;
			UpdatePhaseRepetitionState();
		}
		
		protected void OnExtraHit(GameChannel channel, GameLead lead)
		{
			// When this config flag is false, extra hits are neither punished nor counted, so they
			// do not lower the score.
			if(_extraHitsPunished)
			{
				Punish();
				numExtraHitsInPhase++;
			}
		}
		
		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();
			
			_streakDisplay = Singleton<PoolManager>.instance.SpawnAndAttach<StreakDisplay>("Gameplay/StreakDisplay", gameObject);
		}
		
		public override void OnSpawn()
		{
			base.OnSpawn();
			
			ApplyConfig();
		}

		public override void OnReclaim()
		{
			base.OnReclaim();
			
			_alphaMinTween.KillAndReset(true);
			_playState = PlayState.Successful;
			
			streak = 0;
			_lastStreakShowTime = 0f;
			
			numNotesEncountered = 0;
			numNotesEncounteredInPhase = 0;
			
			numNotesHit = 0;
			numNotesHitInPhase = 0;
			
			numNotesHitPerfect = 0;
			numNotesHitPerfectInPhase = 0;
			
			numNotesHitImperfect = 0;
			numNotesHitImperfectInPhase = 0;
			
			numNotesMissed = 0;
			numNotesMissedInPhase = 0;

			numExtraHits = 0;
			numExtraHitsInPhase = 0;

			// Assumes Initialize has run; _playerLead is only assigned there.
			_playerLead.noteAlphaMin = 0f;
			_playerLead.OnFreeplayNotePassed -= OnFreeplayNotePassed;
			_playerLead.OnHitNotePassed -= OnHitNotePassed;
			_playerLead.OnMissedNote -= OnMissedNote;
			_playerLead.OnExtraHit -= OnExtraHit;
			_playerLead = null;
			
			ReclaimCheckpoint();
			_checkpointShown = false;
		}
		
		protected override void Update()
		{
			base.Update();
			CheckCheckpointPassed();
		}
		
		protected override void ApplyConfig()
		{
			base.ApplyConfig();
			
			_blindnessMistakeHideDuration = Singleton<ConfigManager>.instance.Float("gameplay.blindnessMistakeHideDuration", 3f);
			_blindnessMistakeShowDuration = Singleton<ConfigManager>.instance.Float("gameplay.blindnessMistakeShowDuration", 0.15f);
			_drumTutorialDelay = Singleton<ConfigManager>.instance.Float("gameplay.drumTutorialDelay", 2.0f);
			_extraHitsPunished = Singleton<ConfigManager>.instance.Bool("channel.extraHitsPunished", true);
			_nightTutorialDelay = Singleton<ConfigManager>.instance.Float("gameplay.nightTutorialDelay", 4.5f);
			// Phase repetition is off unless it is enabled in config.
			_phaseRepetitionEnabled = Singleton<ConfigManager>.instance.Bool("gameplay.phaseRepetitionEnabled", false);
			_scoreImperfectFactor = Singleton<ConfigManager>.instance.Float("gameplay.scoreImperfectFactor", 0.75f);
			_scoreMissedFactor = Singleton<ConfigManager>.instance.Float("gameplay.scoreMissedFactor", 1f);
			_scoreExtraHitFactor = Singleton<ConfigManager>.instance.Float("gameplay.scoreExtraHitFactor", 0.5f);
			_scoreThreshold = Singleton<ConfigManager>.instance.Float("gameplay.scoreThreshold", 0.5f);
			// The streak time interval is not loaded here, so it keeps its field default.
			_showStreakNumInterval = Singleton<ConfigManager>.instance.Int("gameplay.showStreakNumInterval", 10);
			
			_difficultyScaleEasy = Singleton<ConfigManager>.instance.Float("gameplay.difficultyScaleEasy", 0f);
			_difficultyScaleMedium = Singleton<ConfigManager>.instance.Float("gameplay.difficultyScaleMedium", 0.6f);
			_difficultyScaleHard = Singleton<ConfigManager>.instance.Float("gameplay.difficultyScaleHard", 1f);
		}

		public enum DifficultyMode
		{
			Easy,
			Medium,
			Hard
		}

        public enum GameMode
        {
            Casual,
            Mastery
        }

		protected enum PlayState
		{
			Successful,
			Unsuccessful
		}
	}
}
