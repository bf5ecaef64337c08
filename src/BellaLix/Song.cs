/*
 * Plays a song from a SongResource as a sequence of phases timed on Conductor beats, starting and
 * stopping LoopManager loops as phase boundaries pass. Each phase comes from the template's phase
 * list and names loop groups for its body and for its enter and exit transitions. It also names a
 * section and layer that are handed to every Lead. Each frame, Update runs UpdateTransitions and
 * then CheckPhaseChanged: the audio beat starts the next phase's loops at the boundary, and once
 * the Conductor's beat also passes it, SwapPhase makes upcomingPhase current and raises the phase
 * events. Initialize must run before Update, because nearly every property indexes resource and
 * filteredPhases.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using AdvancedInspector;
using ConductorSystem;
using LoopSystem;
using UnityEngine;

namespace BellaLix {
    public class Song : PooledBehavior {
        /// <summary>
        /// Raised after the swap with the phase that was just left; by then currentPhase already
        /// holds the new one.
        /// </summary>
        public delegate void PhaseChanged(int previousPhase);
        /// <summary>
        /// Raised before any swap state changes, with the phase about to become current.
        /// </summary>
        public delegate void PhaseWillChange(int toPhase);
        public event PhaseChanged OnPhaseChanged;
        public event PhaseWillChange OnPhaseWillChange;
        protected bool _blindnessEnabled;
        protected SongResource _resource;
        /// <summary>
        /// Holds one lead per entry in the current mix's lead list, in the same order; AddLead
        /// relies on this order to pick each lead's resource by position.
        /// </summary>
        protected List<Lead> _leads = new List<Lead>();
        [Inspect] public bool blindnessEnabled {
            get => _blindnessEnabled;
            set {
                _blindnessEnabled = value;
                UpdateFilteredPhases();
            }
        }
        /// <summary>
        /// Measure length comes from the current mix, so every beat-based phase value below changes
        /// when currentMixIndex does.
        /// </summary>
        public int beatsPerMeasure => resource.mixes[currentMixIndex].beatsPerMeasure;
        [Inspect] public int currentMixIndex { get; protected set; }
        public ReadOnlyCollection<Lead> leads => _leads.AsReadOnly();
        [Inspect] public int currentPhase { get; protected set; }
        [Inspect] public double currentPhaseEndBeat => currentPhaseStartBeat + currentPhaseLengthInBeats;
        [Inspect] public double currentPhaseEnterTransitionLengthInBeats => currentPhaseEnterTransitionLengthInMeasures * beatsPerMeasure;
        [Inspect] public int currentPhaseEnterTransitionLengthInMeasures => filteredPhases[currentPhase].enterTransition.lengthInMeasures;
        [Inspect] public double currentPhaseExitTransitionLengthInBeats => currentPhaseExitTransitionLengthInMeasures * beatsPerMeasure;
        [Inspect] public int currentPhaseExitTransitionLengthInMeasures => filteredPhases[currentPhase].exitTransition.lengthInMeasures;
        [Inspect] public double currentPhaseNumBeats => currentPhaseEndBeat - currentPhaseStartBeat;
        [Inspect] public float currentPhaseElapsedBeats => (float) (currentPhaseNumBeats - currentPhaseRemainingBeats);
        /// <summary>
        /// Gives the fraction of the current phase already played at Conductor.instance.beat. For
        /// example, a phase starting at beat 32 with 4 measures of 4 beats ends at 48; at beat 40,
        /// 8 of 16 beats remain, giving 0.5. The value is not clamped, so it exceeds 1 once the
        /// beat passes the end before SwapPhase runs.
        /// </summary>
        [Inspect] public float currentPhasePercentComplete => 1 - (float) (currentPhaseRemainingBeats / currentPhaseNumBeats);
        [Inspect] public double currentPhaseStartBeat { get; protected set; }
        [Inspect] public double currentPhaseRemainingBeats => currentPhaseEndBeat - Conductor.instance.beat;
        [Inspect] public double currentPhaseRemainingMeasures => currentPhaseRemainingBeats / beatsPerMeasure;
        [Inspect] public double currentPhaseTransitionStartBeat => currentPhaseEndBeat - (currentPhaseExitTransitionLengthInMeasures * beatsPerMeasure);
        [Inspect] public bool enterTransitionPlaying { get; protected set; }
        [Inspect] public bool exitTransitionPlaying { get; protected set; }
        [Inspect] public List<PhaseResource> filteredPhases { get; protected set; }
        [Inspect] public int numPhases => filteredPhases.Count;
        [Inspect] public float progressPercent {
            get {
                // Adds the whole phases done to the current fraction and divides by the index of
                // the last phase. With 5 phases, halfway through phase 2 gives 2.5 / 4 = 0.625. In
                // the last phase the result is 1 or more, so it reads 1 throughout.
                var percent = (currentPhase + currentPhasePercentComplete) / (numPhases - 1);
                return Mathf.Clamp01(percent);
            }
        }
        [Inspect] public int repeatCount { get; protected set; }
        [Inspect] public SongResource resource {
            get => _resource;
            set {
                _resource = value;
                UpdateFilteredPhases();
            }
        }
        [Inspect] public float tempo => resource.mixes[currentMixIndex].tempo;
        /// <summary>
        /// Names the phase to enter at the current phase's end; when it equals currentPhase the
        /// phase repeats and no transitions play.
        /// </summary>
        [Inspect] public int upcomingPhase { get; protected set; }

        [Inspect] protected int currentLayer => filteredPhases[currentPhase].layer;
        [Inspect] protected int currentPhaseLengthInMeasures => filteredPhases[currentPhase].lengthInMeasures;
        [Inspect] protected int currentPhaseLengthInBeats => currentPhaseLengthInMeasures * beatsPerMeasure;
        [Inspect] protected int currentSectionIndex => filteredPhases[currentPhase].section;
        [Inspect] protected int upcomingLayer => filteredPhases[upcomingPhase].layer;
        [Inspect] protected int upcomingSectionIndex => filteredPhases[upcomingPhase].section;
        /// <summary>
        /// Leads are told right away but receive currentPhaseEndBeat, the boundary where the new
        /// section and layer apply; the loops themselves switch later, in CheckPhaseChanged.
        /// </summary>
        public void ChangeUpcomingPhase(int newPhase) {
            upcomingPhase = newPhase;
            foreach (var lead in leads) {
                lead.ChangePhase(upcomingSectionIndex, upcomingLayer, currentPhaseEndBeat);
            }
        }
        /// <summary>
        /// Order matters here. Setting resource refreshes filteredPhases, and currentMixIndex must
        /// be set before RefreshLeads, because AddLead reads the mix's lead list and the current
        /// phase's section and layer.
        /// </summary>
        public virtual void Initialize(SongResource resource, int currentMixIndex, int phase) {
            this.resource = resource;
            this.currentMixIndex = currentMixIndex;
            currentPhase = phase;
            upcomingPhase = currentPhase;
            RefreshLeads();
            Conductor.instance.tempo = tempo;
            PlayLoopGroupsForPhase(currentPhase, currentPhaseStartBeat);
        }
        /// <summary>
        /// UpdateTransitions passes the boundary beat as startBeat, so enter loops begin together
        /// with the new phase's body loops.
        /// </summary>
        [Inspect] public void PlayEnterTransitionLoopGroupsForPhase(int phase, double startBeat) {
            foreach (var loopGroupIndex in GetEnterTransitionLoopGroupsForPhase(phase)) {
                var loopGroup = resource.loopGroups[loopGroupIndex];
                foreach (var loop in loopGroup.loops) {
                    LoopManager.instance.PlayNow(loop, startBeat);
                }
            }
            enterTransitionPlaying = true;
        }
        [Inspect] public void PlayExitTransitionLoopGroupsForPhase(int phase, double endBeat) {
            foreach (var loopGroupIndex in GetExitTransitionLoopGroupsForPhase(phase)) {
                var loopGroup = resource.loopGroups[loopGroupIndex];
                foreach (var loop in loopGroup.loops) {
                    // Each exit loop is placed so it ends exactly at endBeat: an 8-beat loop for a
                    // phase ending at 64 starts at 56, so loops of different lengths finish
                    // together.
                    var startBeat = endBeat - loop.duration;
                    LoopManager.instance.PlayNow(loop, startBeat);
                }
            }
            exitTransitionPlaying = true;
        }
        /// <summary>
        /// Stops loops by id. The flag is cleared even when the phase has no enter loop groups,
        /// which keeps it in step with the checks in UpdateTransitions.
        /// </summary>
        [Inspect] public void StopEnterTransitionLoopGroupsForPhase(int phase) {
            foreach (var loopGroupIndex in GetEnterTransitionLoopGroupsForPhase(phase)) {
                var loopGroup = resource.loopGroups[loopGroupIndex];
                foreach (var loop in loopGroup.loops) {
                    LoopManager.instance.StopNow(loop.id);
                }
            }
            enterTransitionPlaying = false;
        }
        [Inspect] public void StopExitTransitionLoopGroupsForPhase(int phase) {
            foreach (var loopGroupIndex in GetExitTransitionLoopGroupsForPhase(phase)) {
                var loopGroup = resource.loopGroups[loopGroupIndex];
                foreach (var loop in loopGroup.loops) {
                    LoopManager.instance.StopNow(loop.id);
                }
            }
            exitTransitionPlaying = false;
        }
        protected void AddLead(Lead lead) {
            // The new lead's index is the count before adding, so the third lead created gets
            // leads[2] of the current mix; the lookup must therefore come before the Add.
            var leadIndex = _leads.Count;
            var leadResource = resource.mixes[currentMixIndex].leads[leadIndex];
            lead.Initialize(leadResource, currentSectionIndex, currentLayer);
            _leads.Add(lead);
        }
        protected void CheckPhaseChanged() {
            // Fires only on the frame the audio beat crosses the phase end (previous beat below
            // it, current at or above), so loops swap once per boundary, scheduled at the exact
            // end beat.
            if (Conductor.instance.audioPreviousBeat < currentPhaseEndBeat && Conductor.instance.audioBeat >= currentPhaseEndBeat) {
                StopLoopGroupsForPhase(currentPhase);
                PlayLoopGroupsForPhase(upcomingPhase, currentPhaseEndBeat);
            }
            // The phase state swaps on Conductor.instance.beat, a different clock from audioBeat.
            // Until it catches up, the upcoming phase's loops already play while currentPhase
            // still names the old phase.
            if (Conductor.instance.beat >= currentPhaseEndBeat) {
                SwapPhase();
            }
        }
        protected void CreateLead() {
            var lead = PoolManager.instance.SpawnAndAttach<Lead>("Song/Lead/Lead", gameObject);
            AddLead(lead);
        }
        protected void DestroyAllLeads() {
            _leads.Clear(lead => {
                DestroyLead(lead);
            });
        }
        protected void DestroyLead(Lead lead) {
            RemoveLead(lead);
            PoolManager.instance.Reclaim(lead);
            // Each removed lead also zeroes currentPhaseStartBeat, so when RefreshLeads or
            // OnReclaim clears existing leads, phase timing restarts at beat 0.
            currentPhaseStartBeat = 0;
        }
        protected List<int> GetEnterTransitionLoopGroupsForPhase(int phase) => filteredPhases[phase].enterTransition.loopGroups;
        protected List<int> GetExitTransitionLoopGroupsForPhase(int phase) => filteredPhases[phase].exitTransition.loopGroups;
        protected List<int> GetLoopGroupsForPhase(int phase) => filteredPhases[phase].loopGroups;
        protected void PlayLoopGroupsForPhase(int phase, double phaseStartBeat) {
            foreach (var loopGroupIndex in GetLoopGroupsForPhase(phase)) {
                var loopGroup = resource.loopGroups[loopGroupIndex];
                foreach (var loop in loopGroup.loops) {
                    LoopManager.instance.PlayNow(loop, phaseStartBeat);
                }
            }
        }
        /// <summary>
        /// Creates exactly as many leads as the mix lists, which keeps AddLead's positional lookup
        /// in range.
        /// </summary>
        protected virtual void RefreshLeads() {
            DestroyAllLeads();
            for (var i = 0; i < resource.mixes[currentMixIndex].leads.Count; i++) {
                CreateLead();
            }
        }
        protected void RemoveLead(Lead lead) {
            _leads.Remove(lead);
        }
        protected void StopLoopGroupsForPhase(int phase) {
            foreach (var loopGroupIndex in GetLoopGroupsForPhase(phase)) {
                var loopGroup = resource.loopGroups[loopGroupIndex];
                foreach (var loop in loopGroup.loops) {
                    LoopManager.instance.StopNow(loop.id);
                }
            }
        }
        protected void SwapPhase() {
            OnPhaseWillChange?.Invoke(upcomingPhase);
            var oldPhase = currentPhase;
            // The new phase starts where the old one ended. currentPhaseEndBeat is read before
            // currentPhase changes, so it still uses the old phase's length.
            currentPhaseStartBeat = currentPhaseEndBeat;
            currentPhase = upcomingPhase;
            // Counts consecutive swaps into the same phase: staying on phase 3 for three swaps
            // gives 3, and entering a different phase resets the count to 0.
            if (oldPhase == currentPhase) {
                repeatCount++;
            } else {
                repeatCount = 0;
            }
            OnPhaseChanged?.Invoke(oldPhase);
        }
        protected void UpdateFilteredPhases() {
            // Every phase index in this class indexes this list. It reads resource.template, so
            // the template must already be loaded, as SongResource.LoadDependencies does.
            filteredPhases = resource.template.phases;
        }
        protected void UpdateTransitions() {
            // inEnterTransition means the audio is still within the enter-transition length from
            // the phase start; inExitTransition means it is within the exit-transition length
            // before the phase end.
            var inEnterTransition = Conductor.instance.audioBeat < currentPhaseStartBeat + currentPhaseEnterTransitionLengthInBeats;
            var inExitTransition = Conductor.instance.audioBeat >= currentPhaseEndBeat - currentPhaseExitTransitionLengthInBeats;
            var phasesDiffer = currentPhase != upcomingPhase;
            // Between the audio boundary and SwapPhase, the ending phase's exit loops stop, and if
            // the phase really changes, the upcoming phase's enter loops start at the boundary.
            // The playing flags limit each Play or Stop to one call per boundary.
            if (Conductor.instance.audioBeat >= currentPhaseEndBeat) {
                if (exitTransitionPlaying) {
                    StopExitTransitionLoopGroupsForPhase(currentPhase);
                }
                if (phasesDiffer) {
                    if (!enterTransitionPlaying) {
                        PlayEnterTransitionLoopGroupsForPhase(upcomingPhase, currentPhaseEndBeat);
                    }
                }
            } else {
                // After SwapPhase, the enter loops started for the former upcoming phase belong to
                // currentPhase, so they are stopped through it once the audio leaves the enter
                // window.
                if (!inEnterTransition) {
                    if (enterTransitionPlaying) {
                        StopEnterTransitionLoopGroupsForPhase(currentPhase);
                    }
                }
                // Exit loops play only when the next phase differs, so a repeating phase skips
                // both transitions.
                if (inExitTransition && phasesDiffer) {
                    if (!exitTransitionPlaying) {
                        PlayExitTransitionLoopGroupsForPhase(currentPhase, currentPhaseEndBeat);
                    }
                }
            }
        }
        public override void OnReclaim() {
            base.OnReclaim();
            // Between the audio boundary and SwapPhase, the upcoming phase's loops are the ones
            // sounding, so that phase is stopped instead of the current one.
            var activePhase = Conductor.instance.audioBeat >= currentPhaseEndBeat ? upcomingPhase : currentPhase;
            StopLoopGroupsForPhase(activePhase);
            StopEnterTransitionLoopGroupsForPhase(activePhase);
            StopExitTransitionLoopGroupsForPhase(activePhase);
            repeatCount = 0;
            // Setting this property runs UpdateFilteredPhases, which reads resource.template, so
            // it must come before _resource is nulled. The backing field is then nulled directly,
            // which skips the setter's refresh.
            blindnessEnabled = false;
            _resource = null;
            DestroyAllLeads();
        }
        protected virtual void Update() {
            UpdateTransitions();
            CheckPhaseChanged();
        }
    }
}
