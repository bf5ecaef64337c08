/*
 * Generates and plays the notes of one rhythmic channel against the Conductor's beat clock.
 * ChangeSection queues a resource and layer to start at a beat, and each frame Update swaps them
 * in once that beat is reached. CreateNotesInRange steps through a beat range at 1/notesPerBeat
 * and reads a note layer from the resource's sequence, indexed relative to the section start. It
 * creates a pooled Note when that entry is nonzero and no higher than the active layer. As the
 * beat advances, the EndlessWatcher's window follows it. CheckToPlaySound plays the current sample
 * when a note falls in the beat span crossed this frame, shifted by the audio latency.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AdvancedInspector;
using AudioSystem;
using ConductorSystem;
using ConfigSystem;
using EndlessSystem;
using UnityEngine;

namespace BellaLix
{
    public class Channel : PooledBehavior, IEndlessGenerator
    {
        /// <summary>
        /// None means no section has been set (before Initialize or after reclaim), Transitioning
        /// means a section is queued but its start beat has not arrived, and Static means it is
        /// active.
        /// </summary>
        protected enum SectionState
        {
            None,
            Static,
            Transitioning
        }

        [SerializeField, NotNull]
        protected EndlessWatcher _endlessWatcher;

        [Inspect]
        protected SectionState _sectionState = SectionState.None;

        [Inspect]
        public double beatOffset
        {
            get;
            protected set;
        }
        
        [Inspect]
        public int currentLayer
        {
            get;
            protected set;
        }

        [Inspect]
        public ChannelResource currentResource
        {
            get;
            protected set;
        }

        [Inspect]
        public int notesPerBeat
        {
            get;
            protected set;
        }

        [Inspect]
        public int upcomingLayer
        {
            get;
            protected set;
        }

        [Inspect]
        public ChannelResource upcomingResource
        {
            get;
            protected set;
        }

        [Inspect]
        public double upcomingSectionStartBeat
        {
            get;
            protected set;
        }

        /// <summary>
        /// Read from config; when set, CheckToPlaySound never plays anything.
        /// </summary>
        protected bool _autoPlayDisabled;

        protected float _windowRadiusBehind;
        protected float _windowRadiusAhead;

        protected List<Note> _notes = new List<Note>();
        protected List<Note> _notesToDestroy = new List<Note>();

        public int CountNotesInRange(double startBeat, double endBeat)
        {
            return 0;
        }

        public void Initialize(ChannelResource resource, int layer, int notesPerBeat)
        {
            // Must be set before ChangeSection, because note generation divides by it.
            this.notesPerBeat = notesPerBeat;
            ChangeSection(resource, layer);
        }

        public Note NextPlayableNote(double latency = 0.0)
        {
            // Covers the beats that passed since the previous frame, moved later by latency.
            // Passing latency 0.2 checks previousBeat + 0.2 up to beat + 0.2.
            double startBeat = Conductor.instance.previousBeat + latency;
            double endBeat = Conductor.instance.beat + latency;
            return NextPlayableNoteInRange(startBeat, endBeat);
        }

        /// <summary>
        /// Searches a half-open range that includes startBeat and excludes endBeat, returning the
        /// earliest note in it, or null if none fall inside.
        /// </summary>
        public Note NextPlayableNoteInRange(double startBeat, double endBeat)
        {
            Note closestNote = null;
            double closestBeat = double.PositiveInfinity;

            foreach (var note in _notes)
            {
                if (note.beat < startBeat || note.beat >= endBeat)
                {
                    continue;
                }

                if (note.beat < closestBeat)
                {
                    closestNote = note;
                    closestBeat = note.beat;
                }
            }

            return closestNote;
        }

        [Inspect]
        public virtual void PlaySound()
        {
            AudioManager.instance.Play(currentResource.sample);
        }

        public virtual void ChangeSection(ChannelResource resource, int layer, double startBeat = 0.0)
        {
            // This may commit the section immediately when its start beat has already passed.
            StartSectionTransition(resource, layer, startBeat);

            // A start beyond the loaded window needs no rebuild; notes past it will be created
            // through CreateElementsInRange, which chooses the upcoming resource for beats at or
            // after the start.
            if (startBeat > _endlessWatcher.currentWindow[1])
            {
                return;
            }

            // Move two ranges:
            // Destroy currentResource range to currentWindow end
            double currentWindowEnd = _endlessWatcher.currentWindow[1];
            // Notes already generated from the start beat to the window end used the old section's
            // pattern, so they are removed and regenerated with the new one.
            DestroyNotesInRange(startBeat, currentWindowEnd);

            // Create upcomingResource range from startBeat to currentWindow's End
            CreateNotesInRange(startBeat, currentWindowEnd);
        }

        protected void AddNote(Note note, double beat, int layer)
        {
            note.beat = beat;
            note.layer = layer;
            _notes.Add(note);
        }

        protected void CheckToPlaySound()
        {
            if (!Conductor.instance.playing)
            {
                return;
            }

            // A baked resource returns here, so this method never plays a sound for it.
            if (currentResource.baked)
            {
                return;
            }

            if (_sectionState == SectionState.None)
            {
                return;
            }

            if (_autoPlayDisabled)
            {
                return;
            }

            // The audio latency is multiplied by tempo before being added to both ends of the
            // window; with latency 0.1 and tempo 2 the window moves 0.2 later. At most one sound
            // plays per frame, however many notes fall inside.
            double latency = Conductor.instance.audioLatency * Conductor.instance.tempo;
            Note note = NextPlayableNote(latency);

            if (note != null)
            {
                PlaySound();
            }
        }

        protected void CheckSectionChanged()
        {
            if (_sectionState != SectionState.Transitioning)
            {
                return;
            }

            // Once the start beat is reached, the upcoming values become current, and later note
            // generation reads the same section whichever side of the boundary a beat falls on.
            if (Conductor.instance.beat >= upcomingSectionStartBeat)
            {
                currentLayer = upcomingLayer;
                currentResource = upcomingResource;
                _sectionState = SectionState.Static;
            }
        }

        protected virtual void CreateNote(double beat, int layer)
        {
            Note note = PoolManager.instance.SpawnAndAttach<Note>("Song/Note/Note", this.gameObject);
            AddNote(note, beat, layer);
        }

        protected void CreateNotesInRange(double startBeat, double endBeat)
        {
            // notesPerBeat 4 gives a period of 0.25 beats.
            float notePeriod = 1.0f / notesPerBeat;
            int count = MathE.FixedIntervalRangeLength(startBeat, endBeat, notePeriod);

            if (count == 0)
            {
                return;
            }

            foreach (double beat in MathE.FixedIntervalRange(startBeat, endBeat, notePeriod))
            {
                // Beats before the queued start keep the outgoing section's resource and layer,
                // and beats from the start onward use the incoming ones.
                ChannelResource resource = beat >= upcomingSectionStartBeat ? upcomingResource : currentResource;
                int layer = beat >= upcomingSectionStartBeat ? upcomingLayer : currentLayer;
                double relativeBeat = beat - beatOffset;
                // Example: with period 0.25 and beatOffset 2, beat 3.5 gives relative beat 1.5 and
                // index 6; a four-entry sequence wraps that to 2 through AbsMod.
                int sequenceIndex = (int)(relativeBeat / notePeriod);
                sequenceIndex = (int)MathE.AbsMod(sequenceIndex, resource.sequence.Count);
                int noteLayer = resource.sequence[sequenceIndex];

                // A sequence value of 0 means no note. Otherwise the entry is a layer, and it only
                // sounds once the channel's active layer reaches it, so raising the layer adds
                // notes.
                if (noteLayer > 0 && layer >= noteLayer)
                {
                    CreateNote(beat, noteLayer);
                }
            }
        }

        protected void DestroyNote(Note note)
        {
            RemoveNote(note);
            PoolManager.instance.Reclaim(note);
        }

        protected virtual void DestroyNotesInRange(double startBeat, double endBeat)
        {
            // Gathers first and destroys afterwards, because DestroyNote removes from _notes,
            // which the first loop is still enumerating. The range includes startBeat and excludes
            // endBeat.
            foreach (var note in _notes)
            {
                if (note.beat < startBeat || note.beat >= endBeat)
                {
                    continue;
                }

                _notesToDestroy.Add(note);
            }

            foreach (var note in _notesToDestroy)
            {
                DestroyNote(note);
            }

            _notesToDestroy.Clear();
        }

        protected void RemoveNote(Note note)
        {
            _notes.Remove(note);
        }

        protected void StartSectionTransition(ChannelResource resource, int layer, double startBeat = 0.0)
        {
            beatOffset = startBeat;
            upcomingSectionStartBeat = startBeat;
            upcomingResource = resource;
            upcomingLayer = layer;
            _sectionState = SectionState.Transitioning;
        
            // Commits the section straight away when the Conductor is already at or past
            // startBeat.
            CheckSectionChanged();
        }

        #region IEndlessGenerator implementation

        public virtual void CreateElementsInRange(float startBeat, float endBeat)
        {
            // No resource has been assigned before Initialize or after reclaim, so there is no
            // sequence to read from.
            if (_sectionState == SectionState.None)
            {
                return;
            }
        
            CreateNotesInRange(startBeat, endBeat);
        }

        public virtual void DestroyElementsInRange(float startBeat, float endBeat)
        {
            DestroyNotesInRange(startBeat, endBeat);
        }

        #endregion

        public override void OnReclaim()
        {
            base.OnReclaim();

            // Resets the watcher, drops the section state and clears the offset, so the next
            // Initialize starts from scratch.
            _endlessWatcher.OnOwnerReclaim();
            _sectionState = SectionState.None;
            beatOffset = 0.0;
        }

        public override void OnSpawn()
        {
            base.OnSpawn();
        
            ApplyConfig();
        }

        protected virtual void Update()
        {
            // Moves the watcher window to the current beat before anything else. The section
            // switch then runs before the sound check, so a section starting on this beat already
            // supplies its sample and baked flag.
            _endlessWatcher.position = (float)Conductor.instance.beat;
            CheckSectionChanged();
            CheckToPlaySound();
        }

        protected override void ApplyConfig()
        {
            base.ApplyConfig();

            _autoPlayDisabled = ConfigManager.instance.Bool("channel.autoPlayDisabled");
            _windowRadiusBehind = ConfigManager.instance.Float("channel.visibleWindow.radiusBehind", 2f);
            _windowRadiusAhead = ConfigManager.instance.Float("channel.visibleWindow.radiusAhead", 16f);

            // The radii set how many beats behind and ahead of the current beat the watcher keeps
            // loaded; the defaults are 2 behind and 16 ahead.
            _endlessWatcher.windowRadiusBehind = _windowRadiusBehind;
            _endlessWatcher.windowRadiusAhead = _windowRadiusAhead;
        }
    }
}
