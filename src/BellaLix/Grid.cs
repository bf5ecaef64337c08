/*
 * Keeps a pooled set of beat lines around the conductor's current beat. Update pushes the beat
 * into the endless watcher each frame. The generator methods spawn lines at fixed beat intervals
 * within a range and reclaim the lines inside a range. Lines that fall on a measure boundary are
 * highlighted, and config supplies the spacing, visibility and the watcher's window radii.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BellaLix
{
    public class Grid : Behavior, EndlessSystem.IEndlessGenerator
    {
        [SerializeField, NotNull]
        protected GameObject _container;
        [SerializeField, NotNull]
        protected EndlessSystem.EndlessWatcher _endlessWatcher;

        /// <summary>
        /// Spacing between lines in beats, from config with a default of 0.5.
        /// </summary>
        protected float _lineIntervalBeats;
        protected bool _visible;
        protected float _windowRadiusBehind;
        protected float _windowRadiusAhead;

        /// <summary>
        /// With the default of 1, every line whose beat is a whole number passes the highlight
        /// test.
        /// </summary>
        protected int _beatsPerMeasure = 1;
        protected List<GridLine> _lines = new List<GridLine>();
        /// <summary>
        /// Scratch buffer for lines to remove. DestroyLine removes from _lines, and changing a
        /// List&lt;T&gt; while a foreach walks it throws InvalidOperationException, so the lines
        /// are collected here first.
        /// </summary>
        protected List<GridLine> _linesToDestroy = new List<GridLine>();

        public int beatsPerMeasure
        {
            get { return _beatsPerMeasure; }
            // Changing the measure length re-evaluates the highlight on every live line.
            set
            {
                _beatsPerMeasure = value;
                UpdateAllLinesHighlight();
            }
        }

        protected GridLine CreateLine(double beat)
        {
            GridLine line = Singleton<PoolManager>.instance.SpawnAndAttach<GridLine>("Song/Grid/GridLine", _container, true);
            // The beat is set before the highlight because the highlight test reads line.beat.
            line.beat = beat;
            UpdateLineHighlight(line);
            _lines.Add(line);
            return line;
        }

        protected void DestroyLine(GridLine line)
        {
            _lines.Remove(line);
            Singleton<PoolManager>.instance.Reclaim(line);
        }

        protected void DestroyAllLines()
        {
            _linesToDestroy.AddRange(_lines);
            foreach (GridLine line in _linesToDestroy)
            {
                DestroyLine(line);
            }
            _linesToDestroy.Clear();
        }

        protected void UpdateAllLinesHighlight()
        {
            foreach (GridLine line in _lines)
            {
                UpdateLineHighlight(line);
            }
        }

        protected void UpdateLineHighlight(GridLine line)
        {
            // The test is exact equality with 0 on the double beat. With beatsPerMeasure 4, beat 8
            // gives 0 and is highlighted, while 8.5 is not.
            line.highlighted = MathE.Mod(line.beat, beatsPerMeasure) == 0;
        }

        protected void UpdateVisibility()
        {
            _container.SetActive(_visible);
        }

        public void CreateElementsInRange(float startBeat, float endBeat)
        {
            int lineCount = MathE.FixedIntervalRangeLength(startBeat, endBeat, _lineIntervalBeats);
            // An empty interval count skips the enumeration entirely.
            if (lineCount == 0)
            {
                return;
            }
            foreach (double beat in MathE.FixedIntervalRange(startBeat, endBeat, _lineIntervalBeats))
            {
                CreateLine(beat);
            }
        }

        public void DestroyElementsInRange(float startBeat, float endBeat)
        {
            foreach (GridLine line in _lines)
            {
                // The range is half-open: a line at exactly endBeat is kept, and one at startBeat
                // is removed.
                if (line.beat < startBeat || line.beat >= endBeat)
                {
                    continue;
                }
                _linesToDestroy.Add(line);
            }
            foreach (GridLine line in _linesToDestroy)
            {
                DestroyLine(line);
            }
            _linesToDestroy.Clear();
        }

        protected override void AwakeBehavior()
        {
            base.AwakeBehavior();
            ApplyConfig();
        }

        protected void Update()
        {
            // The conductor beat is a double and is narrowed to float for the watcher.
            _endlessWatcher.position = (float)Singleton<ConductorSystem.Conductor>.instance.beat;
        }

        /// <summary>
        /// Returns every line to the pool, then lets the watcher reset its own state.
        /// </summary>
        public void OnOwnerReclaim()
        {
            DestroyAllLines();
            _endlessWatcher.OnOwnerReclaim();
        }

        protected override void ApplyConfig()
        {
            base.ApplyConfig();

            _lineIntervalBeats = Singleton<ConfigSystem.ConfigManager>.instance.Float("grid.lineIntervalBeats", 0.5f);
            _visible = Singleton<ConfigSystem.ConfigManager>.instance.Bool("grid.visible", true);
            _windowRadiusBehind = Singleton<ConfigSystem.ConfigManager>.instance.Float("grid.radiusBehind", 1);
            _windowRadiusAhead = Singleton<ConfigSystem.ConfigManager>.instance.Float("grid.radiusAhead", 16);

            // The window defaults are 1 beat behind and 16 ahead of the watcher position.
            _endlessWatcher.windowRadiusBehind = _windowRadiusBehind;
            _endlessWatcher.windowRadiusAhead = _windowRadiusAhead;

            // Only the container is hidden; lines are still created and updated while it is
            // inactive.
            UpdateVisibility();
        }
    }
}
