/*
 * A pooled marker tied to a beat. Each frame it places itself on the Z axis by how many beats
 * remain until that beat, times a spread from config, so it moves toward Z 0 as the song plays and
 * past it afterwards. Setting color also tints its sprite.
 */
using UnityEngine;
using AdvancedInspector;
using ConductorSystem;
using ConfigSystem;

namespace BellaLix
{
    public class HitTrace : PooledBehavior
    {
        [SerializeField]
        [NotNull]
        protected SpriteRenderer _spriteRenderer;
        protected Color _color;
        protected float _distance;
        protected float _spread;

        [Inspect]
        public double beat { get; set; }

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

                // Pushes the new color to the sprite at once.
                _spriteRenderer.color = color;
            }
        }

        [Inspect]
        protected double beatsRemaining
        {
            get
            {
                // Positive before the trace's beat, zero on it, negative after.
                return this.beat - Conductor.instance.beat;
            }
        }

        [Inspect]
        protected float distance
        {
            get
            {
                return _distance;
            }

            set
            {
                _distance = value;

                // Only Z changes. For example, with beat 12, the Conductor at beat 10 and spread
                // 1, Z is 2.
                transform.position = transform.position.SetZ(value * _spread);
            }
        }

        protected void UpdatePosition()
        {
            // Runs every frame from Update, so the position always follows the Conductor beat.
            distance = (float)beatsRemaining;
        }

        protected override void AwakeBehavior()
        {
            base.AwakeBehavior();

            ApplyConfig();
        }

        public override void OnReclaim()
        {
            base.OnReclaim();
            
            // Clears the beat so a reused trace does not keep the old one; the spawner must set it
            // again.
            beat = 0;
        }

        protected void Update()
        {
            UpdatePosition();
        }

        protected override void ApplyConfig()
        {
            base.ApplyConfig();

            _spread = ConfigManager.instance.Float(
                "hitTrace.spread.multiplier",
                defaultValue: 1.0f
            );
        }
    }
}
