/*
 * One playable lane of a song: it owns the pooled notes and hit traces along its beat axis, plus a
 * ship that fires and bounces. Trigger picks the earliest unplayed note inside a reaction window
 * around the Conductor's beat. It then treats the press as a hit, a freeplay press or an extra hit
 * and raises the matching event. Note state changes come back through OnNoteStateChanged and turn
 * into miss or passed events. Those events and the hit paths move playState between Successful,
 * Unsuccessful and Freeplay, which sets the audio filters and, if enabled, tweens currentColor
 * onto every note and the ship. OnSpawn and OnReclaim reset the state and create or return the
 * ship; ApplyConfig fills the tuning fields from ConfigManager.
 */
using System.Collections.Generic;
using UnityEngine;
using AdvancedInspector;
using ConfigSystem;
using ConductorSystem;
using InBetween;
using RSG;
using DG.Tweening;
using AudioSystem;
using HapticSystem;

namespace BellaLix
{
    public class GameChannel : Channel
    {
        /// <summary>
        /// Receives ShootBeam-related impulses through OnHit and OnTriggerEmpty; must be assigned
        /// in the inspector.
        /// </summary>
        [SerializeField]
        [NotNull]
        protected GameChannelShipMovement _shipMovement;
        protected Color _baseColor;
        protected Color _currentColor;
        protected float _noteAlphaMin;
        protected int _noteSortingOrder;
        protected float _noteVisibility;
        protected float _xOffset;
        protected bool _extraHitsPunished;
        protected float _hapticLatency;
        protected float _hapticVolume;
        protected float _highpassFilterOffCutoff;
        protected float _highpassFilterOnCutoff;
        protected Color _hitTraceExtraHitColor;
        protected Color _hitTraceImperfectColor;
        protected float _lowpassFilterOffCutoff;
        protected float _lowpassFilterOnCutoff;
        protected bool _notesColorChange;
        protected float _reactionTime;
        protected float _shakeStrength;
        protected float _shakeDuration;
        protected int _shakeVibrato;
        protected float _spawnHeight;
        protected float _unsuccessfulColorAmount;
        protected float _unsuccessfulTransitionDuration;
        protected float _unsuccessfulTargetDuration;
        protected float _successfulDuration;
        protected Color _unsuccessfulTransitionColor;
        protected Color _unsuccessfulTargetColor;
        /// <summary>
        /// Single tween holder reused by all three ChangeTo methods, so a new state change works on
        /// the same object as the previous one.
        /// </summary>
        protected Between _colorTween = new Between();
        /// <summary>
        /// Notes this channel listens to through OnStateChanged; entries are added in AddGameNote
        /// and removed in RemoveGameNote.
        /// </summary>
        protected List<GameNote> _gameNotes = new List<GameNote>();
        /// <summary>
        /// Scratch list for the two-pass delete in DestroyNotesInRange; it is empty between calls.
        /// </summary>
        protected List<GameNote> _gameNotesToDestroy = new List<GameNote>();
        protected List<HitTrace> _hitTraces = new List<HitTrace>();
        /// <summary>
        /// Scratch list for DestroyHitTracesInRange, cleared after each use.
        /// </summary>
        protected List<HitTrace> _hitTracesToDestroy = new List<HitTrace>();

        public delegate void ExtraHit(GameChannel channel);
        public delegate void FreeplayHit(GameChannel channel);
        public delegate void FreeplayNotePassed(GameNote note, GameChannel channel);
        public delegate void HitNote(GameNote note, GameChannel channel);
        public delegate void HitNotePassed(GameNote note, GameChannel channel);
        public delegate void MissedNote(GameNote note, GameChannel channel);
    
        public enum PlayState
        {
            Successful,
            Unsuccessful,
            Freeplay
        };

        public delegate void Triggered(GameChannel channel);
        public event ExtraHit OnExtraHit;
        public event FreeplayHit OnFreeplayHit;
        public event FreeplayNotePassed OnFreeplayNotePassed;
        public event HitNote OnHitNote;
        public event HitNotePassed OnHitNotePassed;
        public event MissedNote OnMissedNote;
        public event Triggered OnTriggered;

        [Inspect]
        public Color baseColor
        {
            get
            {
                return _baseColor;
            }
            
            // Sets the field, pushes the color to every note, then goes through the currentColor
            // setter so the notes' current color and the ship snap to the new base at once.
            set
            {
                _baseColor = value;
                
                foreach(var note in _gameNotes)
                {
                    note.baseColor = value;
                }
                
                currentColor = value;
            }
        }
        
        [Inspect]
        public float noteAlphaMin
        {
            get
            {
                return _noteAlphaMin;
            }

            // The stored value is clamped to 0..1, for example 1.4 becomes 1.
            set
            {
                _noteAlphaMin = Mathf.Clamp01(value);

                foreach (var note in _gameNotes)
                {
                    note.alphaMin = value;
                }
            }
        }

        [Inspect]
        public int noteSortingOrder
        {
            get
            {
                return _noteSortingOrder;
            }

            set
            {
                // Only notes already in _gameNotes are changed here; notes created later copy the
                // field in CreateNote.
                _noteSortingOrder = value;

                foreach (var note in _gameNotes)
                {
                    note.sortingOrder = value;
                }
            }
        }

        [Inspect]
        public float noteVisibility
        {
            get
            {
                return _noteVisibility;
            }

            set
            {
                _noteVisibility = value;

                foreach (var note in _gameNotes)
                {
                    note.visibility = value;
                }
            }
        }

        [Inspect]
        public PlayState playState { get; set; }

        [Inspect]
        public Vector2 size { get; set; }

        [Inspect]
        public float xOffset
        {
            get
            {
                return _xOffset;
            }

            set
            {
                _xOffset = value;
                // Moves only the world X position; Y and Z are kept by SetX.
                transform.position = transform.position.SetX(value);
            }
        }

        [Inspect]
        public Color currentColor
        {
            get
            {
                return _currentColor;
            }

            // Every write, including each tween step, updates all current notes and the ship, so
            // ship must be spawned before this is set.
            protected set
            {
                _currentColor = value;

                foreach (var note in _gameNotes)
                {
                    note.currentColor = value;
                }
            
                ship.color = value;
            }
        }

        [Inspect]
        public Ship ship { get; protected set; }

        [Inspect]
        protected Color _unsuccessfulColor
        {
            get
            {
                // Moves _unsuccessfulColorAmount of the way from baseColor toward the target
                // color; with the default 0.7 the result is 70% target and 30% base.
                return Color.Lerp(baseColor, _unsuccessfulTargetColor, _unsuccessfulColorAmount);
            }
        }
        
        [Inspect]
        public IPromise ChangeToFreeplay()
        {
            // Calling again while already in Freeplay does nothing and returns an already resolved
            // promise.
            if(playState == PlayState.Freeplay)
            {
                return Promise.Resolved();
            }

            playState = PlayState.Freeplay;

            if(_notesColorChange)
            {
                // Tweens currentColor back to baseColor over _successfulDuration; the returned
                // promise follows the tween. With the color change off, only the state changes.
                return _colorTween
                    .KillAndReset()
                    .Append(DOTween.To(
                        () => currentColor,
                        x => currentColor = x,
                        baseColor,
                        _successfulDuration
                ))
                .Promise();
            }

            return Promise.Resolved();
        }

        [Inspect]
        public IPromise ChangeToSuccessfulPlay()
        {
            // Repeat calls in the same state return at once, so HandleHitNote can call this on
            // every hit without restarting the tween.
            if(playState == PlayState.Successful)
            {
                return Promise.Resolved();
            }

            playState = PlayState.Successful;

            if(_notesColorChange)
            {
                return _colorTween
                    .KillAndReset()
                    .Append(DOTween.To(
                        () => currentColor,
                        x => currentColor = x,
                        baseColor,
                        _successfulDuration
                ))
                .Promise();
            }

            return Promise.Resolved();
        }

        [Inspect]
        public IPromise ChangeToUnsuccessfulPlay()
        {
            if(playState == PlayState.Unsuccessful)
            {
                return Promise.Resolved();
            }

            playState = PlayState.Unsuccessful;
            // Shakes only when entering this state, because the early return above skips repeat
            // calls.
            Shake();

            if(_notesColorChange)
            {
                // Two-step tween: first to the transition color over
                // _unsuccessfulTransitionDuration, then to _unsuccessfulColor over
                // _unsuccessfulTargetDuration. The target is computed once, here, from the
                // baseColor of this moment.
                return _colorTween
                    .KillAndReset()
                    .Append(DOTween.To(
                        () => currentColor,
                        x => currentColor = x,
                        _unsuccessfulTransitionColor,
                        _unsuccessfulTransitionDuration
                    ))
                    .Append(DOTween.To(
                        () => currentColor,
                        x => currentColor = x,
                        _unsuccessfulColor,
                        _unsuccessfulTargetDuration
                    ))
                    .Promise();
            }

            return Promise.Resolved();
        }

        public void Goodbye()
        {
            ship.FlyOut();
        }

        public void MarkGameNotesAsOptionalInRange(double startBeat, double endBeat)
        {
            foreach(var note in _gameNotes)
            {
                // Half-open range: a note exactly on endBeat is not marked.
                if((note.beat >= startBeat) && (note.beat < endBeat))
                {
                    note.optional = true;
                }
            }
        }

        public GameNote NextPlayableGameNoteInReactionWindow()
        {
            // _reactionTime times the Conductor tempo gives the half-width of the window in beats.
            // For example, a reaction time of 0.5 and a tempo of 2 give 1 beat, so at beat 10 the
            // window is [9, 11).
            var reactionBeats = _reactionTime * Conductor.instance.tempo;
            var startBeat = Conductor.instance.beat - reactionBeats;
            var endBeat = Conductor.instance.beat + reactionBeats;

            return NextPlayableGameNoteInRange(startBeat, endBeat);
        }

        /// <summary>
        /// Returns the note with the lowest beat in [startBeat, endBeat) that is still
        /// UnplayedArriving, or null if there is none. Notes already played, passed or outside the
        /// range are skipped.
        /// </summary>
        public GameNote NextPlayableGameNoteInRange(double startBeat, double endBeat)
        {
            GameNote nextNote = null;
            var nextNoteBeat = double.PositiveInfinity;

            foreach(var note in _gameNotes)
            {
                if((note.beat < startBeat) || (note.beat >= endBeat))
                {
                    continue;
                }

                if(note.state != GameNote.State.UnplayedArriving)
                {
                    continue;
                }

                // Strict less-than: when two notes share a beat, the one earlier in _gameNotes
                // wins.
                if(note.beat < nextNoteBeat)
                {
                    nextNote = note;
                    nextNoteBeat = note.beat;
                }
            }

            return nextNote;
        }

        [Inspect]
        public void PlayHaptic()
        {
            HapticManager.instance.Trigger(_hapticVolume);
        }

        [Inspect]
        public void PlayMistakeSound()
        {
            var audioManager = AudioManager.instance;
            // Uses the sample of the base class's current resource and routes it through the
            // mistakes mixer path at normal speed.
            var resource = currentResource.sample;

            audioManager.Play(resource, formatId: "Master/Samples/Mistakes", speed: 1.0f);
        }

        [Inspect]
        public override void PlaySound()
        {
            // Both filters switch on together only in the Unsuccessful state. With the defaults
            // the cutoffs go from 22000 to 5000 for low-pass and from 10 to 150 for high-pass.
            var lowpassEnabled = playState == PlayState.Unsuccessful;
            var lowpassCutoff = lowpassEnabled ? _lowpassFilterOnCutoff : _lowpassFilterOffCutoff;
            var highpassEnabled = playState == PlayState.Unsuccessful;
            var highpassCutoff = highpassEnabled ? _highpassFilterOnCutoff : _highpassFilterOffCutoff;

            var audioManager = AudioManager.instance;
            var resource = currentResource.sample;

            audioManager.Play(
                resource,
                enablingLowPassFilter: lowpassEnabled,
                cuttoffFrequencyLowPassFilter: lowpassCutoff,
                enablingHighPassFilter: highpassEnabled,
                cuttoffFrequencyHighPassFilter: highpassCutoff
            );
        }

        [Inspect]
        public void Trigger(float force = 1.0f)
        {
            // A note in the reaction window always counts as a hit, even in Freeplay. Only when no
            // note is found does the state pick a freeplay press or an extra hit.
            var note = NextPlayableGameNoteInReactionWindow();

            if(note != null)
            {
                HandleHitNote(note);
            }
            else if(playState == PlayState.Freeplay)
            {
                HandleFreeplayHit();
            }
            else
            {
                HandleExtraHit();
            }

            // The event is copied to a local before the null check so that an unsubscribe between
            // the check and the call cannot leave a null delegate being invoked. The same pattern
            // is used for every event below.
            var TriggeredHandler = OnTriggered;

            if(TriggeredHandler != null)
            {
                // Raised after the branch above, for every press whatever its result.
                TriggeredHandler(this);
            }
        }

        public void Welcome()
        {
            ship.FlyIn();
        }

        protected void AddGameNote(GameNote note, double beat, int layer)
        {
            // The base class places the note at its beat and layer first; then the channel's
            // colors are copied, because a pooled note may still carry a previous channel's
            // colors.
            AddNote(note, beat, layer);

            note.baseColor = baseColor;
            note.currentColor = currentColor;
            
            _gameNotes.Add(note);
            // Subscribing here and unsubscribing in RemoveGameNote keeps a reused pooled note from
            // calling back into a channel it no longer belongs to.
            note.OnStateChanged += OnNoteStateChanged;
        }

        /// <summary>
        /// Called from Update every frame; it plays a haptic when the base class reports a playable
        /// note _hapticLatency seconds ahead, converted to beats with the tempo.
        /// </summary>
        protected void CheckToPlayHaptic()
        {
            // Has to be playing.
            if(!Conductor.instance.playing)
            {
                return;
            }

            // Can't be in the start or end part.
            if(_sectionState == SectionState.None)
            {
                return;
            }

            // Can't be in fail state.
            if(playState == PlayState.Unsuccessful)
            {
                return;
            }

            // By now we can play a haptic.
            var latencyBeats = _hapticLatency * Conductor.instance.tempo;
            var note = NextPlayableNote(latencyBeats);

            // Play haptic if we have a note to play in that beat.
            if(note != null)
            {
                PlayHaptic();
            }
        }

        protected override void CreateNote(double beat, int layer)
        {
            var note = PoolManager.instance.SpawnAndAttach<GameNote>(
                "Song/Note/GameNote",
                gameObject
            );

            // The display settings are applied before AddGameNote, which only copies colors.
            note.sortingOrder = noteSortingOrder;
            note.alphaMin = noteAlphaMin;
            note.visibility = noteVisibility;
            
            AddGameNote(note, beat, layer);

            // Hidden first and then shown with the other flag value, starting each reused note
            // from a hidden state.
            note.Hide(true);
            note.Show(false);
        }

        protected void DestroyGameNote(GameNote note)
        {
            // Removed right away, so the note can no longer be hit or raise events. It goes back
            // to the pool only after its Hide promise resolves.
            RemoveGameNote(note);

            note.Hide().Then(() => {
                PoolManager.instance.Reclaim(note);
            });
        }

        protected void DestroyHitTrace(HitTrace hitTrace)
        {
            _hitTraces.Remove(hitTrace);
            // Hit traces go back to the pool at once, with no hide step.
            PoolManager.instance.Reclaim(hitTrace);
        }

        protected void DestroyHitTracesInRange(double startBeat, double endBeat)
        {
            // Two passes: matches are collected first because DestroyHitTrace removes from
            // _hitTraces, and a List cannot be changed while a foreach runs over it. The range is
            // half-open.
            foreach(var hitTrace in _hitTraces)
            {
                if((hitTrace.beat >= startBeat) && (hitTrace.beat < endBeat))
                {
                    _hitTracesToDestroy.Add(hitTrace);
                }
            }

            foreach(var hitTrace in _hitTracesToDestroy)
            {
                DestroyHitTrace(hitTrace);
            }

            _hitTracesToDestroy.Clear();
        }

        protected override void DestroyNotesInRange(double startBeat, double endBeat)
        {
            // Same two-pass pattern over _gameNotes, since DestroyGameNote removes each note from
            // that list.
            foreach(var note in _gameNotes)
            {
                if((note.beat >= startBeat) && (note.beat < endBeat))
                {
                    _gameNotesToDestroy.Add(note);
                }
            }

            foreach(var note in _gameNotesToDestroy)
            {
                DestroyGameNote(note);
            }

            _gameNotesToDestroy.Clear();
        }

        protected void HandleExtraHit()
        {
            // With punishment on, an empty press turns the channel Unsuccessful and plays the
            // mistake sound; otherwise it plays the normal sample.
            if(_extraHitsPunished)
            {
                ChangeToUnsuccessfulPlay();
                PlayMistakeSound();
            }
            else
            {
                PlaySound();
            }
            
            ship.ShootBeam();
            // An empty press, like a freeplay press, gives the ship the small trigger impulse, not
            // the note-hit impulse.
            _shipMovement.OnTriggerEmpty();

            var ExtraHitHandler = OnExtraHit;

            if(ExtraHitHandler != null)
            {
                ExtraHitHandler(this);
            }
        }

        protected void HandleFreeplayHit()
        {
            PlaySound();
            
            ship.ShootBeam();
            _shipMovement.OnTriggerEmpty();

            var FreeplayHitHandler = OnFreeplayHit;

            if(FreeplayHitHandler != null)
            {
                FreeplayHitHandler(this);
            }
        }

        protected void HandleFreeplayNotePassed(GameNote note)
        {
            var FreeplayNotePassedHandler = OnFreeplayNotePassed;

            if(FreeplayNotePassedHandler != null)
            {
                FreeplayNotePassedHandler(note, this);
            }
        }

        protected void HandleHitNote(GameNote note)
        {
            note.Play();
            // In Freeplay a hit leaves the state alone; otherwise any hit clears an Unsuccessful
            // state.
            if(playState != PlayState.Freeplay)
            {
                ChangeToSuccessfulPlay();
            }
            
            ship.ShootBeam();
            // Called after note.Play(). The movement then looks up the next playable note to scale
            // the impulse.
            _shipMovement.OnHit(note);

            HitNote NoteHitHandler = OnHitNote;

            if(NoteHitHandler != null)
            {
                NoteHitHandler(note, this);
            }
        }

        protected void HandleHitNotePassed(GameNote note)
        {
            var HitNotePassedHandler = OnHitNotePassed;

            if(HitNotePassedHandler != null)
            {
                HitNotePassedHandler(note, this);
            }
        }

        /// <summary>
        /// Virtual so subclasses can change what a miss does; the base version always enters
        /// Unsuccessful before raising OnMissedNote.
        /// </summary>
        protected virtual void HandleMissedNote(GameNote note)
        {
            ChangeToUnsuccessfulPlay();

            var MissedNoteHandler = OnMissedNote;

            if(MissedNoteHandler != null)
            {
                MissedNoteHandler(note, this);
            }
        }

        protected void RemoveGameNote(GameNote note)
        {
            RemoveNote(note);
            
            _gameNotes.Remove(note);
            note.OnStateChanged -= OnNoteStateChanged;
        }

        [Inspect]
        protected void Shake()
        {
            // Punches along X only, with strength, duration and vibrato from config.
            transform.DOPunchPosition(new Vector3(_shakeStrength, 0, 0), _shakeDuration, _shakeVibrato);
        }

        protected HitTrace SpawnHitTrace()
        {
            var hitTrace = PoolManager.instance.SpawnAndAttach<HitTrace>(
                "Song/Channel/HitTrace",
                gameObject
            );

            // Tracked so DestroyHitTracesInRange can find it; the caller sets beat and color.
            _hitTraces.Add(hitTrace);

            return hitTrace;
        }

        protected void SpawnShip()
        {
            // A new pooled ship per spawn. It takes the current color and config spawn height;
            // OnReclaim returns it.
            ship = PoolManager.instance.SpawnAndAttach<Ship>("Ship/Ship", gameObject);
            ship.color = currentColor;
            ship.height = _spawnHeight;
        }

        public void OnNoteStateChanged(GameNote note, GameNote.State previousState)
        {
            // In Freeplay, both passed states raise only the freeplay event, so missing a note
            // there never causes Unsuccessful.
            if(playState == PlayState.Freeplay)
            {
                if((note.state == GameNote.State.UnplayedPassed) || (note.state == GameNote.State.PlayedPassed))
                {
                    HandleFreeplayNotePassed(note);
                }
            }
            else
            {
                if(note.state == GameNote.State.UnplayedPassed)
                {
                    HandleMissedNote(note);
                }

                if(note.state == GameNote.State.PlayedPassed)
                {
                    HandleHitNotePassed(note);
                }
            }
        }

        public override void DestroyElementsInRange(float startBeat, float endBeat)
        {
            // Destroys notes through the base class, then this channel's hit traces, using the
            // same beat range.
            base.DestroyElementsInRange(startBeat, endBeat);
            DestroyHitTracesInRange(startBeat, endBeat);
        }

        public override void OnReclaim()
        {
            base.OnReclaim();

            // Resets to Successful so a reused channel does not start in the previous song's
            // state.
            playState = PlayState.Successful;

            // Gives back the ship made in SpawnShip; the next OnSpawn creates a new one.
            PoolManager.instance.Reclaim(ship);
        }

        public override void OnSpawn()
        {
            base.OnSpawn();

            playState = PlayState.Successful;

            SpawnShip();
        }

        protected override void Update()
        {
            base.Update();

            // Runs after the base update, once per frame.
            CheckToPlayHaptic();
        }

        protected override void ApplyConfig()
        {
            base.ApplyConfig();

            // Each value comes from ConfigManager under the given key, with the default used when
            // the key is absent.
            _extraHitsPunished = ConfigManager.instance.Bool(
                "channel.extraHitsPunished",
                defaultValue: true
            );

            _hapticLatency = ConfigManager.instance.Float(
                "latency.haptic.ios",
                defaultValue: 0.15f
            );

            _hapticVolume = ConfigManager.instance.Float(
                "haptic.volumePerChannel",
                defaultValue: 1f
            );

            _highpassFilterOffCutoff = ConfigManager.instance.Float(
                "channel.filter.highpass.cutoff.off",
                defaultValue: 10f
            );

            _highpassFilterOnCutoff = ConfigManager.instance.Float(
                "channel.filter.highpass.cutoff.on",
                defaultValue: 150
            );

            _hitTraceExtraHitColor = ConfigManager.instance.Color(
                "hitTrace.extraHitColor",
                defaultValue: "#CA1B1BFF"
            );

            _hitTraceImperfectColor = ConfigManager.instance.Color(
                "hitTrace.imperfectColor",
                defaultValue: "#FFFFFF77"
            );

            _lowpassFilterOffCutoff = ConfigManager.instance.Float(
                "channel.filter.lowpass.cutoff.off",
                defaultValue: 22000f
            );

            _lowpassFilterOnCutoff = ConfigManager.instance.Float(
                "channel.filter.lowpass.cutoff.on",
                defaultValue: 5000f
            );

            _notesColorChange = ConfigManager.instance.Bool(
                "channel.notesColorChange",
                defaultValue: false
            );

            _reactionTime = ConfigManager.instance.Float(
                "note.reactionTime",
                defaultValue: 0.5f
            );

            _shakeStrength = ConfigManager.instance.Float(
                "channel.shakeStrength",
                defaultValue: 0.1f
            );

            _shakeDuration = ConfigManager.instance.Float(
                "channel.shakeDuration",
                defaultValue: 0.5f
            );

            _shakeVibrato = ConfigManager.instance.Int(
                "channel.shakeVibrato",
                defaultValue: 8
            );

            _spawnHeight = ConfigManager.instance.Float(
                "ship.spawn.height",
                defaultValue: 8f
            );

            _unsuccessfulColorAmount = ConfigManager.instance.Float(
                "channel.playState.unsuccessful.colorAmount",
                defaultValue: 0.7f
            );

            _unsuccessfulTransitionDuration = ConfigManager.instance.Float(
                "channel.playState.unsuccessful.transitionAnimation.duration",
                defaultValue: 0.15f
            );

            _unsuccessfulTargetDuration = ConfigManager.instance.Float(
                "channel.playState.unsuccessful.targetAnimation.duration",
                defaultValue: 0.25f
            );

            _successfulDuration = ConfigManager.instance.Float(
                "channel.playState.successful.animation.duration",
                defaultValue: 0.5f
            );

            // The two state colors are read as strings and parsed with ColorE.FromHTML, while the
            // hit trace colors use ConfigManager.Color.
            _unsuccessfulTransitionColor = ColorE.FromHTML(ConfigManager.instance.String(
                "channel.playState.unsuccessful.transitionColor",
                defaultValue: "#B71C1C"
            ));

            _unsuccessfulTargetColor = ColorE.FromHTML(ConfigManager.instance.String(
                "channel.playState.unsuccessful.targetColor",
                defaultValue: "#000000"
            ));
        }
    }
}
