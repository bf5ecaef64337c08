/*
 * Animates the ship body's noise-driven shake by writing position and rotation frequency and
 * amplitude into a PerlinNoiseTemporalSpatial1D component. ApplyConfig loads a resting "baseline"
 * profile and a "self damage" profile from config, then pushes the baseline onto the noise.
 * TakeDamage plays a two-phase tween: it eases out to a target profile, then runs back to the
 * baseline, and each phase takes half of the given duration. AwakeBehavior has to wake the noise
 * component before the config is applied, because ApplyConfig writes into it.
 */
using AdvancedInspector;
using ConfigSystem;
using DG.Tweening;
using InBetween;
using NoiseSystem;
using UnityEngine;

namespace BellaLix
{
    public class ShipBodyTurbulence : Behavior
    {
        [SerializeField, NotNull]
        protected PerlinNoiseTemporalSpatial1D _turbulence;

        /// <summary>
        /// Total length of one self-damage animation, split evenly between the rise to the damage
        /// profile and the return to the baseline.
        /// </summary>
        protected float _selfDamageDuration;

        /// <summary>
        /// Noise settings the body rests at; UpdateBaselineTurbulence writes them directly, and
        /// TakeDamage uses them as the target of its second phase.
        /// </summary>
        protected Vector3 _baselinePositionFrequency;
        protected Vector3 _baselinePositionAmplitude;
        protected Vector3 _baselineRotationFrequency;
        protected Vector3 _baselineRotationAmplitude;

        /// <summary>
        /// Peak noise settings that SelfDamage drives toward during the first half of its
        /// animation.
        /// </summary>
        protected Vector3 _selfDamagePositionFrequency;
        protected Vector3 _selfDamagePositionAmplitude;
        protected Vector3 _selfDamageRotationFrequency;
        protected Vector3 _selfDamageRotationAmplitude;
        
        /// <summary>
        /// A single tween holder reused for every hit, so a new hit clears the running animation
        /// instead of layering a second one over it.
        /// </summary>
        protected Between _turbulenceTween = new Between();
        
        [Inspect]
        public void SelfDamage()
        {
            TakeDamage(_selfDamageDuration, _selfDamagePositionFrequency, _selfDamagePositionAmplitude, _selfDamageRotationFrequency, _selfDamageRotationAmplitude);
        }
        
        protected override void ApplyConfig()
        {
            base.ApplyConfig();

            // Falls back to 1 when the key is absent, which gives two phases of 0.5 each.
            _selfDamageDuration = ConfigManager.instance.Float("ship.turbulence.selfDamage.animation.duration", 1f);
            
            _baselinePositionFrequency = ConfigManager.instance.Vector3("ship.turbulence.baseline.position.frequency");
            _baselinePositionAmplitude = ConfigManager.instance.Vector3("ship.turbulence.baseline.position.amplitude");
            _baselineRotationFrequency = ConfigManager.instance.Vector3("ship.turbulence.baseline.rotation.frequency");
            _baselineRotationAmplitude = ConfigManager.instance.Vector3("ship.turbulence.baseline.rotation.amplitude");

            _selfDamagePositionFrequency = ConfigManager.instance.Vector3("ship.turbulence.selfDamage.position.frequency");
            _selfDamagePositionAmplitude = ConfigManager.instance.Vector3("ship.turbulence.selfDamage.position.amplitude");
            _selfDamageRotationFrequency = ConfigManager.instance.Vector3("ship.turbulence.selfDamage.rotation.frequency");
            _selfDamageRotationAmplitude = ConfigManager.instance.Vector3("ship.turbulence.selfDamage.rotation.amplitude");

            // Runs last so the baseline fields already hold the newly loaded values when they are
            // written to the noise.
            UpdateBaselineTurbulence();
        }

        protected override void AwakeBehavior()
        {
            base.AwakeBehavior();
            
            // The noise component may not have run its own Awake yet, and ApplyConfig is about to
            // write its parameters.
            _turbulence.EnsureAwoken();
            
            ApplyConfig();
        }

        protected void TakeDamage(float duration, 
            Vector3 targetPositionFrequency, Vector3 targetPositionAmplitude,
            Vector3 targetRotationFrequency, Vector3 targetRotationAmplitude)
        {
            // For example, a duration of 1 gives 0.5 to reach the target and another 0.5 to settle
            // back to the baseline.
            float halfDuration = duration / 2f;
            
            // KillAndReset discards any animation still running. The first four tweens share an
            // OutExpo ease toward the targets, and the last four have no ease set and return to
            // the baseline, each group spanning halfDuration.
            _turbulenceTween
                .KillAndReset()
                .Append(DOTween.To(() => _turbulence.positionFrequency, x => _turbulence.positionFrequency = x, targetPositionFrequency, halfDuration).SetEase(Ease.OutExpo))
                .Join(DOTween.To(() => _turbulence.positionAmplitude, x => _turbulence.positionAmplitude = x, targetPositionAmplitude, halfDuration).SetEase(Ease.OutExpo))
                .Join(DOTween.To(() => _turbulence.rotationFrequency, x => _turbulence.rotationFrequency = x, targetRotationFrequency, halfDuration).SetEase(Ease.OutExpo))
                .Join(DOTween.To(() => _turbulence.rotationAmplitude, x => _turbulence.rotationAmplitude = x, targetRotationAmplitude, halfDuration).SetEase(Ease.OutExpo))
                .Append(DOTween.To(() => _turbulence.positionFrequency, x => _turbulence.positionFrequency = x, _baselinePositionFrequency, halfDuration))
                .Join(DOTween.To(() => _turbulence.positionAmplitude, x => _turbulence.positionAmplitude = x, _baselinePositionAmplitude, halfDuration))
                .Join(DOTween.To(() => _turbulence.rotationFrequency, x => _turbulence.rotationFrequency = x, _baselineRotationFrequency, halfDuration))
                .Join(DOTween.To(() => _turbulence.rotationAmplitude, x => _turbulence.rotationAmplitude = x, _baselineRotationAmplitude, halfDuration));
        }

        protected void UpdateBaselineTurbulence()
        {
            // While a damage tween is playing, its second phase already leads back to the
            // baseline, so writing the baseline here would cut the animation short.
            if (_turbulenceTween.playing)
            {
                return;
            }
            
            _turbulence.positionFrequency = _baselinePositionFrequency;
            _turbulence.positionAmplitude = _baselinePositionAmplitude;
            _turbulence.rotationFrequency = _baselineRotationFrequency;
            _turbulence.rotationAmplitude = _baselineRotationAmplitude;
        }

    }
}
