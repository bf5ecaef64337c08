/*
 * Drives the per-frame gameplay layer of a song level. It listens to the song's phase events,
 * sorts each phase into visible, blind training or blind testing, and from that state drives the
 * global day, night and season scales, a blindness scale, and which prop (sun or message text) is
 * shown. Initialize must run before the first Update, because almost every member reads level or
 * song, and the handlers it subscribes are removed again in OnReclaim. Each Update recomputes the
 * temporal scales, then blindness, then checks whether to switch the upcoming phase. OnReclaim
 * kills both tweens and zeroes the state, so a pooled instance restarts in the visible state with
 * every scale at zero.
 */
using AdvancedInspector;
using AudioSystem;
using ConductorSystem;
using ConfigSystem;
using DG.Tweening;
using MaterialUI;
using TemporalSystem;
using System.Linq;
using UnityEngine;

namespace BellaLix
{
    /// <summary>
    /// Pooled behaviour generic over the song type, so subclasses can reach their own song members
    /// through song. All per-play state is reset in OnReclaim rather than in a constructor.
    /// </summary>
    public class Gameplay<SongType> : PooledBehavior where SongType : GameSong
    {
        /// <summary>
        /// Set only by OnSongPhaseChanged and reset to Visible on reclaim. It decides whether the
        /// day or the night scale can be nonzero and whether the sun or the message text is shown
        /// after a phase change.
        /// </summary>
        public enum PhaseState
        {
            Visible = 0,
            BlindTraining, // closed eyes and visible phase-n planet till day -> night
            BlindTesting // closed eyes and hidden phase-(n+1) planet till night -> day
        }

        //
        // Properties
        //

        public Level level { get; protected set; }

        /// <summary>
        /// Spawned in OnSpawn and returned to the pool and nulled in OnReclaim, so it is null
        /// outside a spawned lifetime.
        /// </summary>
        public GameplayMessageText messageText { get; protected set; }

        public SongType song { get; protected set; }

        //
        // Accessors
        //

        [Inspect]
        protected virtual float blindnessScale { get; set; }

        /// <summary>
        /// Progress through the current phase, used as the day scale only in Visible or
        /// BlindTraining phases that are not freeplay. For example, 40% through a visible phase
        /// gives 0.4, and any BlindTesting phase gives 0.
        /// </summary>
        [Inspect]
        protected float currentDayScale
        {
            get {
                // no night/day scaling in freeplay/success phases (and tutorial)
                if (currentPhaseState != PhaseState.Visible && currentPhaseState != PhaseState.BlindTraining) {
                    return 0f;
                }
                if (song.currentPhaseFreeplay) {
                    return 0f;
                }
                return song.currentPhasePercentComplete;
            }
        }

        /// <summary>
        /// Mirror of currentDayScale: it carries phase progress only while blind testing and
        /// outside freeplay, so at most one of the two scales is nonzero at a time.
        /// </summary>
        [Inspect]
        protected float currentNightScale
        {
            get {
                if (currentPhaseState != PhaseState.BlindTesting) {
                    return 0f;
                }
                if (song.currentPhaseFreeplay) {
                    return 0f;
                }
                return song.currentPhasePercentComplete;
            }
        }

        /// <summary>
        /// The two disable switches (config and song) override everything. Next the song's own
        /// per-phase flag is checked, and after that the config option that makes every phase blind
        /// except on tutorial planets.
        /// </summary>
        [Inspect]
        protected bool currentPhaseBlind
        {
            get
            {
                if (_blindnessEnabled == false) {
                    return false;
                }
                if (song.blindnessEnabled == false) {
                    return false;
                }
                if (song.currentPhaseBlind) {
                    return true;
                }
                if (_blindAllPhases && level.planetResource.tutorial == false) {
                    return true;
                }
                return false;
            }
        }

        [Inspect]
        protected PhaseState currentPhaseState { get; set; }

        /// <summary>
        /// Worked example: with 5 phases the length is 3. Phase 0 gives -1/3, clamped to 0; phase 2
        /// gives 1/3; phase 4 gives 3/3 = 1. The early return also keeps length from being zero at
        /// exactly 2 phases.
        /// </summary>
        [Inspect]
        protected float currentSeasonScale
        {
            get {
                // no season scaling before the last blind phase (daytime all the way)
                if (song.numPhases <= 2) {
                    return 0f;
                }

                // must subtract out the hidden training phase
                var length = song.numPhases - 2;
                var position = song.currentPhase - 1;
                var percent = (float)position / length;
                return Mathf.Clamp01(percent);
            }
        }

        [Inspect]
        protected float difficultyScale { get; set; }

        [Inspect]
        protected float fadeMinX { get { return _fadeMinPositionInPhase; } }

        /// <summary>
        /// Each curve point's Y is a power curve in difficultyScale: multiple * difficulty^exponent
        /// + intercept. With the config fallbacks and difficulty 1, min = 0*1 + 0.13 = 0.13, mid =
        /// 0.18 + 0.15 = 0.33 and max = 0.84 + 0.16 = 1.0.
        /// </summary>
        [Inspect]
        protected float fadeMinY { get { return _fadeMinPointMultiple * Mathf.Pow(difficultyScale, _fadeMinPointExponent) + _fadeMinPointYIntersect; } }

        [Inspect]
        protected float fadeMidX { get { return _fadeMidPositionInPhase; } }

        [Inspect]
        protected float fadeMidY { get { return _fadeMidPointMultiple * Mathf.Pow(difficultyScale, _fadeMidPointExponent) + _fadeMidPointYIntersect; } }

        [Inspect]
        protected float fadeMaxX { get { return _fadeMaxPositionInPhase; } }

        [Inspect]
        protected float fadeMaxY { get { return _fadeMaxPointMultiple * Mathf.Pow(difficultyScale, _fadeMaxPointExponent) + _fadeMaxPointYIntersect; } }

        /// <summary>
        /// Outside phase 0, this is true only in the last _phaseTransitionDurationInMeasures
        /// measures of a phase, which is the final measure with the fallback value of 1.
        /// </summary>
        [Inspect]
        protected bool inPhaseTransitionPeriod
        {
            get {
                // first phase begins in transition (planet at night)
                if (song.currentPhase == 0) {
                    return true;
                }
                return song.currentPhaseRemainingMeasures <= _phaseTransitionDurationInMeasures;
            }
        }

        [Inspect]
        protected bool phaseRepetitionRequired { get; set; }

        /// <summary>
        /// True only after ChangeUpcomingPhase has run in this phase and while still inside the
        /// transition window. OnSongPhaseChanged clears the flag, so it never carries over into the
        /// next phase.
        /// </summary>
        [Inspect]
        protected bool transitioningPhase { get { return (_triggeredPhaseChange && inPhaseTransitionPeriod); } }

        //
        // Variables
        //

        protected bool _friendNotificationSent;
        protected double _lastUpdatedBeat;

        /// <summary>
        /// Ratchet values: UpdateTemporalScales never lets the day and night scales fall below them
        /// within a phase. They are zeroed on each phase change and on reclaim.
        /// </summary>
        protected float _minDayScale;
        protected float _minNightScale;

        [Inspect]
        protected bool _triggeredPhaseChange;

        protected bool _blindAllPhases; // blindness for all phases (except tutorial) after first blind phase
        protected float _blindnessCancelAnimationDuration; // time in seconds the ballance shifter animation should take to fully cancel blindness
        protected bool _blindnessEnabled; // use blindnes transformer
        protected float _blindnessRate; // blindness ballance gets multiplied by this
        protected bool _blindTrainingEnabled; // allow user to train on premiere/unseen songs
        /// <summary>
        /// A single reused sequence. CancelBlindness kills and resets it before appending, so only
        /// one blindness animation runs at a time.
        /// </summary>
        protected InBetween.Between _blindnessTween = new InBetween.Between();
        protected int _phaseTransitionDurationInMeasures; // start to go from day to night this many bars before the next phase
        protected float _temporalScalesAnimationDuration; // length in seconds for temporal scales to animate
        protected InBetween.Between _temporalScalesTween = new InBetween.Between();

        // transformer scalers
        protected float _easeInBlindnessDurationInBeats; // length of time to fade into blindness at start
        /// <summary>
        /// The X positions are compared with currentPhasePercentComplete, so they share its scale.
        /// The three points must be in ascending order for every branch of the piecewise curve in
        /// UpdateBlindnessScale to be reachable.
        /// </summary>
        protected float _fadeMinPositionInPhase;
        protected float _fadeMinPointMultiple;
        protected float _fadeMinPointExponent;
        protected float _fadeMinPointYIntersect;
        protected float _fadeMidPositionInPhase;
        protected float _fadeMidPointMultiple;
        protected float _fadeMidPointExponent;
        protected float _fadeMidPointYIntersect;
        protected float _fadeMaxPositionInPhase;
        protected float _fadeMaxPointMultiple;
        protected float _fadeMaxPointExponent;
        protected float _fadeMaxPointYIntersect;

        //
        // Init
        //

        public virtual void Initialize(Level level, SongType song)
        {
            // Every call adds another pair of subscriptions, and OnReclaim removes one pair
            // through song. This assumes one Initialize per spawn, made before reclaim.
            this.level = level;
            this.song = song;

            this.song.OnPhaseWillChange += OnSongPhaseWillChange;
            this.song.OnPhaseChanged += OnSongPhaseChanged;
        }

        //
        // Pool & goodbyes
        //

        public virtual void Goodbye()
        {
        }

        public virtual void Welcome()
        {
        }

        //
        // Actions
        //

        protected void CancelBlindness()
        {
            // Non-blind phases have no blindness to undo. Otherwise the tween takes blindnessScale
            // down to 0 over the configured seconds (fallback 3). UpdateBlindnessScale stops
            // writing while transitioningPhase is true, so the tween is not overwritten.
            if (currentPhaseBlind == false) {
                return;
            }

            _blindnessTween.KillAndReset()
                .Append(DOTween.To(() => blindnessScale, x => blindnessScale = x, 0f, _blindnessCancelAnimationDuration));
        }

        /// <summary>
        /// Runs at most once per phase, gated by CheckChangeUpcomingPhase. During BlindTraining the
        /// song's upcoming phase is left as it is, but the channels are still switched to freeplay.
        /// </summary>
        protected virtual void ChangeUpcomingPhase()
        {
            // no upcoming phase (we're at the end of the song)
            if (song.currentPhase == song.numPhases - 1) {
                return;
            }

            // change the upcoming difficulty phase
            if (currentPhaseState != PhaseState.BlindTraining) {
                song.ChangeUpcomingPhase(song.currentPhase + 1);
            }

            // mark the rest of the upcoming notes as optional
            foreach (var lead in song.gameLeads) {
                foreach (var channel in lead.gameChannels) {
                    // The optional marking waits for the freeplay switch to finish, then covers
                    // the range from the transition start beat to the end of the current phase.
                    channel.ChangeToFreeplay()
                        .Then(() => {
                            channel.MarkGameNotesAsOptionalInRange(song.currentPhaseTransitionStartBeat, song.currentPhaseEndBeat);
                        });
                }
            }

            // cancel remaining blindness animation
            if (song.currentPhase != song.numPhases - 2) {
                CancelBlindness();
            }

            // mark that this event happened
            _triggeredPhaseChange = true;
        }

        /// <summary>
        /// Called last in each Update. The gates allow one change per phase, only inside the
        /// transition window, and never while a repeat of the current difficulty is required.
        /// </summary>
        protected virtual void CheckChangeUpcomingPhase()
        {
            // already changed
            if (_triggeredPhaseChange) {
                return;
            }

            // too soon to change
            if (inPhaseTransitionPeriod == false) {
                return;
            }

            // user wants to repeat difficulty
            if (phaseRepetitionRequired) {
                return;
            }

            ChangeUpcomingPhase();
        }

        /// <summary>
        /// Shows a one-time snackbar once the conductor reaches beat 64 on a level whose planet
        /// resource name contains the marker text. _friendNotificationSent is cleared only on
        /// reclaim.
        /// </summary>
        protected void CheckSendFriendNotification()
        {
            if (Singleton<LevelManager>.instance.current.planetResource.name.Contains("Trailer") == false) {
                return;
            }
            if (_friendNotificationSent) {
                return;
            }
            if (Singleton<Conductor>.instance.beat < 64d) {
                return;
            }
            LogE.Log(this, "show friend notification");
            SnackbarManager.Show("<b>Amy</b> sent you her new song!", 1000f, "Play", () => { });
            _friendNotificationSent = true;
        }

        /// <summary>
        /// Only blind testing phases drive blindness here. Once the phase change has fired, the
        /// value freezes so the CancelBlindness tween can own it.
        /// </summary>
        protected void UpdateBlindnessScale()
        {
            if (currentPhaseState != PhaseState.BlindTesting) {
                return;
            }

            // stop changing

            if (transitioningPhase) {
                return;
            }

            // for everything except the tutorial

            if (level.planetResource.tutorial == false) {
                // the line shifts with difficulty

                var fadeMinX = this.fadeMinX;
                var fadeMinY = this.fadeMinY;
                var fadeMidX = this.fadeMidX;
                var fadeMidY = this.fadeMidY;
                var fadeMaxX = this.fadeMaxX;
                var fadeMaxY = this.fadeMaxY;

                // walk through the curve

                var position = song.currentPhasePercentComplete;
                if (position < fadeMinX) {
                    blindnessScale = fadeMinY;
                } else if (position < fadeMidX) {
                    blindnessScale = MathE.EvaluateLineThroughPoints(position, fadeMinX, fadeMinY, fadeMidX, fadeMidY);
                } else if (position < fadeMaxX) {
                    blindnessScale = MathE.EvaluateLineThroughPoints(position, fadeMidX, fadeMidY, fadeMaxX, fadeMaxY);
                } else {
                    blindnessScale = fadeMaxY;
                }

                // make it so blindness slowly increases over time, just so it doesn't feel overwhelming at the start

                var easeInPercentComplete = Mathf.Clamp01(song.currentPhaseElapsedBeats / _easeInBlindnessDurationInBeats);
                var minScale = Mathf.Lerp(0f, 1f, easeInPercentComplete);
                blindnessScale = Mathf.Min(blindnessScale, minScale);
            }
            // but for the tutorial

            else {
                // no curve, just shade directly

                blindnessScale = currentNightScale * _blindnessRate;
            }
        }

        /// <summary>
        /// Skipped while the phase-change tween is animating the manager's scales back to zero, so
        /// the two writers do not fight. The scales are also held during a transition window that
        /// requires a repeat.
        /// </summary>
        protected void UpdateTemporalScales()
        {
            // not while scaling
            if (_temporalScalesTween.playing) {
                return;
            }

            // not during phase transition
            if (inPhaseTransitionPeriod && phaseRepetitionRequired) {
                return;
            }

            // take the max sound/temporal scaling
            var dayScale = Mathf.Max(currentDayScale, _minDayScale);
            var nightScale = Mathf.Max(currentNightScale, _minNightScale);

            // set global scales
            Singleton<TemporalManager>.instance.UpdateScales(dayScale, nightScale, currentSeasonScale);

            // update min scales for next frame
            _minDayScale = dayScale;
            _minNightScale = nightScale;
        }

        //
        // Events
        //

        protected virtual void OnSongPhaseChanged(int previousPhase)
        {
            // no previous phase
            if (song.currentPhase == previousPhase) {
                if (currentPhaseBlind == false) {
                    return;
                }
                if (currentPhaseState == PhaseState.BlindTraining) {
                    currentPhaseState = PhaseState.BlindTesting;
                }
            }

            // visible phase
            else if (currentPhaseBlind == false) {
                currentPhaseState = PhaseState.Visible;
            }

            // testing phase
            else if (level.planetResource.tutorial || _blindTrainingEnabled == false) {
                currentPhaseState = PhaseState.BlindTesting;
            }

            // training phase
            else {
                currentPhaseState = PhaseState.BlindTraining;
            }

            // The per-phase flags and the ratchets restart here, which lets UpdateTemporalScales
            // begin again from zero once the tween finishes.
            _triggeredPhaseChange = false;
            _minDayScale = _minNightScale = 0f;

            // hide the props while the temporal scales animate back
            level.sun.isVisible = false;
            messageText.isVisible = false;

            // Animates the manager's day and night scales to 0 over the configured seconds
            // (fallback 1.5). Once that finishes, the message text is shown for testing phases and
            // the sun for the others, except in the final phase, where neither comes back.
            _temporalScalesTween.KillAndReset()
                .Append(DOTween.To(() => Singleton<TemporalManager>.instance.dayScale, x => Singleton<TemporalManager>.instance.dayScale = x, 0f, _temporalScalesAnimationDuration))
                .Join(DOTween.To(() => Singleton<TemporalManager>.instance.nightScale, x => Singleton<TemporalManager>.instance.nightScale = x, 0f, _temporalScalesAnimationDuration))

                // change the props after scaling

                .Promise().Then(() => {
                    if (song.currentPhase != song.numPhases - 1) {
                        if (currentPhaseState == PhaseState.BlindTesting) {
                            messageText.isVisible = true;
                        } else {
                            level.sun.isVisible = true;
                        }
                    }
                });

            // sound channels are texture only (no opacity)

            foreach (var lead in song.gameLeads) {
                foreach (var channel in lead.gameChannels) {
                    // The channels follow the new phase: freeplay phases switch them to freeplay,
                    // and the others switch them to successful play.
                    if (song.currentPhaseFreeplay) {
                        channel.ChangeToFreeplay();
                    } else {
                        channel.ChangeToSuccessfulPlay();
                    }
                }
            }

            // achieved last phase

            if (song.currentPhase == song.numPhases - 1) {
                // The level completes only on an actual move into the final phase, so a repeated
                // event for that phase does not complete it twice.
                if (song.currentPhase != previousPhase) {
                    Singleton<LevelManager>.instance.CompleteCurrentLevel();
                }
            }
        }

        /// <summary>
        /// Plays the explode animation on whichever prop the current state shows before the phase
        /// switches. A same-phase event or a freeplay phase skips it.
        /// </summary>
        protected void OnSongPhaseWillChange(int toPhase)
        {
            // nothing to do

            if (song.currentPhase == toPhase) {
                return;
            }

            // out of range (notes explode in the next frame, before this visual update)

            if (song.currentPhaseFreeplay) {
                return;
            }

            // explode the props (there's an animation period)

            if (currentPhaseState == PhaseState.BlindTesting) {
                messageText.Explode();
            } else if (currentPhaseState == PhaseState.Visible || currentPhaseState == PhaseState.BlindTraining) {
                level.sun.Explode();
            }
        }

        //
        // MonoBehaviour
        //

        public override void OnSpawn()
        {
            // The message text is attached under this object before the config is read, so it
            // exists before Initialize or Update can touch it.
            base.OnSpawn();

            messageText = Singleton<PoolManager>.instance
                .SpawnAndAttach<GameplayMessageText>("Gameplay/MessageText", gameObject, true);

            ApplyConfig();
        }

        public override void OnReclaim()
        {
            // The tweens are killed first so neither can write to blindnessScale or the manager
            // scales after the reset below.
            base.OnReclaim();

            // reset

            _blindnessTween.KillAndReset();
            _temporalScalesTween.KillAndReset();

            blindnessScale = 0f;

            _lastUpdatedBeat = 0d;

            _triggeredPhaseChange = false;
            _friendNotificationSent = false;
            phaseRepetitionRequired = false;
            _minDayScale = _minNightScale = 0f;

            currentPhaseState = PhaseState.Visible;

            Singleton<TemporalManager>.instance.dayScale = 0f;
            Singleton<TemporalManager>.instance.nightScale = 0f;
            Singleton<TemporalManager>.instance.seasonScale = 0f;

            // reset reverb

            Singleton<AudioManager>.instance.SetParameter("LoopsReverbWet", -80f);

            // unregister events

            song.OnPhaseWillChange -= OnSongPhaseWillChange;
            song.OnPhaseChanged -= OnSongPhaseChanged;

            // pool

            Singleton<PoolManager>.instance.Reclaim(messageText);
            messageText = null;
        }

        /// <summary>
        /// Order matters: the scales update before the phase-change check. A change triggered this
        /// frame starts the CancelBlindness tween now, and UpdateBlindnessScale stands aside from
        /// the next frame on.
        /// </summary>
        protected virtual void Update()
        {
            UpdateTemporalScales();

            UpdateBlindnessScale();

            _lastUpdatedBeat = Singleton<Conductor>.instance.beat;

            CheckChangeUpcomingPhase();
        }

        //
        // Config
        //

        protected override void ApplyConfig()
        {
            // Each value is read from config, with the fallback shown as the second argument.
            base.ApplyConfig();

            _blindAllPhases = Singleton<ConfigManager>.instance.Bool("gameplay.blindAllPhases", true);
            _blindnessCancelAnimationDuration = Singleton<ConfigManager>.instance.Float("gameplay.blindnessCancelAnimationDuration", 3f);
            _blindnessEnabled = Singleton<ConfigManager>.instance.Bool("gameplay.blindnessEnabled", true);
            _blindnessRate = Singleton<ConfigManager>.instance.Float("gameplay.blindnessRate", 2f);
            _blindTrainingEnabled = Singleton<ConfigManager>.instance.Bool("gameplay.blindTrainingEnabled", true);
            _phaseTransitionDurationInMeasures = Singleton<ConfigManager>.instance.Int("gameplay.phaseTransitionDurationInMeasures", 1);
            _temporalScalesAnimationDuration = Singleton<ConfigManager>.instance.Float("gameplay.temporalScalesAnimationDuration", 1.5f);

            _easeInBlindnessDurationInBeats = Singleton<ConfigManager>.instance.Float("gameplay.easeInBlindnessDurationInBeats", 2f);
            // With the fallbacks, the three blindness points sit at phase positions 0, 0.5 and
            // 0.625. Their heights come from the multiple, exponent and intercept triples through
            // the fade*Y accessors.
            _fadeMinPositionInPhase = Singleton<ConfigManager>.instance.Float("gameplay.fadeMinPositionInPhase", 0f);
            _fadeMinPointMultiple = Singleton<ConfigManager>.instance.Float("gameplay.fadeMinPointMultiple", 0f);
            _fadeMinPointExponent = Singleton<ConfigManager>.instance.Float("gameplay.fadeMinPointExponent", 0f);
            _fadeMinPointYIntersect = Singleton<ConfigManager>.instance.Float("gameplay.fadeMinPointYIntersect", 0.13f);
            _fadeMidPositionInPhase = Singleton<ConfigManager>.instance.Float("gameplay.fadeMidPositionInPhase", 0.5f);
            _fadeMidPointMultiple = Singleton<ConfigManager>.instance.Float("gameplay.fadeMidPointMultiple", 0.18f);
            _fadeMidPointExponent = Singleton<ConfigManager>.instance.Float("gameplay.fadeMidPointExponent", 2.1f);
            _fadeMidPointYIntersect = Singleton<ConfigManager>.instance.Float("gameplay.fadeMidPointYIntersect", 0.15f);
            _fadeMaxPositionInPhase = Singleton<ConfigManager>.instance.Float("gameplay.fadeMaxPositionInPhase", 0.625f);
            _fadeMaxPointMultiple = Singleton<ConfigManager>.instance.Float("gameplay.fadeMaxPointMultiple", 0.84f);
            _fadeMaxPointExponent = Singleton<ConfigManager>.instance.Float("gameplay.fadeMaxPointExponent", 3.2f);
            _fadeMaxPointYIntersect = Singleton<ConfigManager>.instance.Float("gameplay.fadeMaxPointYIntersect", 0.16f);
        }
    }
}
