/*
 * Draws one pooled grid line as a Ray3D. The line is placed along Z by how many beats its beat
 * lies from the conductor's beat, and faded by that distance and by night. Update recomputes
 * position and alpha every frame, and setting beat does the same at once. The highlight flag picks
 * the thickness and boosts alpha. Config values are read at awake.
 */
using AdvancedInspector;
using Lines3D;
using UnityEngine;

namespace BellaLix
{
    public class GridLine : PooledBehavior
    {
        [SerializeField, NotNull]
        protected Ray3D _ray;

        protected double _beat;
        protected float _distance;
        protected bool _highlighted;

        protected float _alphaRate;
        protected Color _color;
        protected float _highlightAlphaMultiplier;
        protected float _maxAlpha;
        protected float _nightFadeRate;
        protected float _spread;
        protected float _thicknessHighlighted;
        protected float _thicknessNormal;
        /// <summary>
        /// Starts at 1 until the first UpdateAlpha overwrites it.
        /// </summary>
        protected float _alpha = 1;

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
                // Position is updated before alpha because UpdateAlpha reads distance.
                UpdatePosition();
                UpdateAlpha();
            }
        }

        [Inspect]
        public bool highlighted
        {
            get
            {
                return _highlighted;
            }
            set
            {
                _highlighted = value;
                UpdateThickness();
            }
        }

        [Inspect]
        protected float alpha
        {
            get { return _alpha; }
            set
            {
                _alpha = value;
                // Only the alpha channel is replaced, so the configured RGB is kept.
                _ray.color = _ray.color.SetA(alpha);
            }
        }

        [Inspect]
        protected float distance
        {
            get { return _distance; }
            set
            {
                _distance = value;
                // Only Z changes: 4 beats ahead with spread 1 gives z 4, and lines behind the
                // current beat get negative Z.
                transform.position = transform.position.SetZ(distance * _spread);
            }
        }

        protected void UpdateAlpha()
        {
            // Distance fade: with maxAlpha 0.1 and rate 0.05, a distance of 10 gives t 0.5 and
            // alpha 0.05, and 20 or more gives 0. A negative distance clamps t to 0, so lines
            // behind stay at maxAlpha.
            alpha = Mathf.Lerp(_maxAlpha, 0, distance * _alphaRate);
            // Night fade: nightScale 0.25 times rate 2 gives t 0.5, halving alpha. A nightScale of
            // 0.5 or more yields 0.
            alpha = Mathf.Lerp(alpha, 0, Singleton<TemporalSystem.TemporalManager>.instance.nightScale * _nightFadeRate);

            if (highlighted)
            {
                // The multiplier is applied last, so a highlighted line can exceed maxAlpha. For
                // example, 0.1 times 2 gives 0.2.
                alpha *= _highlightAlphaMultiplier;
            }
        }

        protected void UpdateColor()
        {
            // Restores the full configured color. UpdateAlpha then replaces its alpha.
            _ray.color = _color;
            UpdateAlpha();
        }

        protected void UpdatePosition()
        {
            // Positive while the line is ahead of the current beat, negative once it has passed.
            double distanceInBeats = beat - Singleton<ConductorSystem.Conductor>.instance.beat;
            distance = (float)distanceInBeats;
        }

        protected void UpdateThickness()
        {
            _ray.thickness = highlighted ? _thicknessHighlighted : _thicknessNormal;
        }

        protected override void AwakeBehavior()
        {
            base.AwakeBehavior();
            ApplyConfig();
        }

        protected void Update()
        {
            UpdatePosition();
            UpdateAlpha();
        }

        public override void OnReclaim()
        {
            base.OnReclaim();
            // Clears the highlight so a reused line starts at normal thickness.
            highlighted = false;
        }

        protected override void ApplyConfig()
        {
            base.ApplyConfig();

            _alphaRate = Singleton<ConfigSystem.ConfigManager>.instance.Float("grid.alphaRate", 0.05f);
            _color = Singleton<ConfigSystem.ConfigManager>.instance.Color("grid.color", "#FFFFFF");
            _highlightAlphaMultiplier = Singleton<ConfigSystem.ConfigManager>.instance.Float("grid.highlightAlphaMultiplier", 2);
            _maxAlpha = Singleton<ConfigSystem.ConfigManager>.instance.Float("grid.maxAlpha", 0.1f);
            _nightFadeRate = Singleton<ConfigSystem.ConfigManager>.instance.Float("grid.nightFadeRate", 2);
            _spread = Singleton<ConfigSystem.ConfigManager>.instance.Float("grid.spread.multiplier", 1);
            _thicknessHighlighted = Singleton<ConfigSystem.ConfigManager>.instance.Float("grid.thicknessHighlighted", 0.02f);
            _thicknessNormal = Singleton<ConfigSystem.ConfigManager>.instance.Float("grid.thicknessNormal", 0.0075f);

            // Applies the configured color and computes alpha from the current distance.
            UpdateColor();
        }
    }
}
