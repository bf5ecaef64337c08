/*
 * Drives a weather particle group each frame. Forward velocity follows the conductor tempo, and
 * particle size pulses with thrum intensity. UpdateThrum is virtual so a subclass can change how
 * size is applied.
 */
using UnityEngine;

namespace BellaLix
{
    public class PlanetAtmosphereWeather : PooledBehavior
    {
        [SerializeField, NotNull]
        protected Particulars.ParticleGroup _particleGroup;

        protected float _speedMultiplier;
        protected float _thrumSizeRange;

        protected override void ApplyConfig()
        {
            base.ApplyConfig();

            _speedMultiplier = Singleton<ConfigSystem.ConfigManager>.instance.Float("planet.weather.speedMultiplier", 1);
            _thrumSizeRange = Singleton<ConfigSystem.ConfigManager>.instance.Float("planet.weather.thrum.sizeThrumRange", 0.2f);
        }

        protected override void AwakeBehavior()
        {
            base.AwakeBehavior();
            ApplyConfig();
        }

        protected void Update()
        {
            UpdateSpeed();
            UpdateThrum();
        }

        protected void UpdateSpeed()
        {
            // A tempo of 120 with multiplier 1 gives a forward velocity of 120.
            _particleGroup.forwardVelocity = Singleton<ConductorSystem.Conductor>.instance.tempo * _speedMultiplier;
        }

        protected virtual void UpdateThrum()
        {
            // An intensity of 0 gives a size of 1, and an intensity of 1 with range 0.2 gives 1.2.
            _particleGroup.sizeScale = 1 + Singleton<ThrumSystem.ThrumManager>.instance.Intensity(0d) * _thrumSizeRange;
        }
    }
}
