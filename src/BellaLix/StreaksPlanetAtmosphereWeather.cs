/*
 * A streak weather variant that adds two behaviors to the tempo-driven speed. Its emission rate
 * follows day or night strength, and its color-by-speed gradient takes the two primary colors. The
 * handlers are hooked on first spawn. Thrum scales only the X and Z of the 3D size, and reclaiming
 * drops emission to the minimum rate.
 */
using UnityEngine;

namespace BellaLix
{
    public class StreaksPlanetAtmosphereWeather : PlanetAtmosphereWeather
    {
        /// <summary>
        /// Position between the minimum and maximum emission rates, kept in 0..1.
        /// </summary>
        protected float _emissionRateScale;
        protected float _dayEffectsExponent;
        protected float _minEmissionRate;
        protected float _maxEmissionRate;
        protected float _nightEffectsExponent;

        protected float emissionRateScale
        {
            get { return _emissionRateScale; }
            set
            {
                // The value is clamped, then mapped: 0.5 with the defaults 25 and 100 gives 62.5.
                _emissionRateScale = Mathf.Clamp01(value);
                _particleGroup.emissionRateOverTime = Mathf.Lerp(_minEmissionRate, _maxEmissionRate, emissionRateScale);
            }
        }

        protected void OnColorsChanged()
        {
            ParticleSystem.ColorBySpeedModule colorBySpeedModule = _particleGroup.particleSystem.colorBySpeed;
            Gradient gradient = colorBySpeedModule.color.gradient;
            // The first two keys are needed, so with fewer the colors are left unchanged and a
            // warning is logged.
            if (gradient.colorKeys.Length < 2)
            {
                LogE.Log(this, "Warning: Fewer colors than expected when updating colors of clouds.");
                return;
            }
            // The colorKeys getter returns a copy, so the keys are edited in the array and written
            // back. The gradient is then assigned to the module again.
            GradientColorKey[] colorKeys = gradient.colorKeys;
            colorKeys[0].color = Singleton<ColorSystem.ColorManager>.instance.primaryColor1;
            colorKeys[1].color = Singleton<ColorSystem.ColorManager>.instance.primaryColor2;
            gradient.colorKeys = colorKeys;
            colorBySpeedModule.color = gradient;
        }

        protected void OnTimeChanged()
        {
            // Each scale is raised to its exponent before the stronger one wins. dayScale 0.5
            // gives 0.25 and nightScale 0.8 gives 0.64, so 0.64 is used: 25 + 75 × 0.64 = 73.
            float dayEmissionRateScale = Mathf.Pow(Singleton<TemporalSystem.TemporalManager>.instance.dayScale, _dayEffectsExponent);
            float nightEmissionRateScale = Mathf.Pow(Singleton<TemporalSystem.TemporalManager>.instance.nightScale, _nightEffectsExponent);
            emissionRateScale = Mathf.Max(dayEmissionRateScale, nightEmissionRateScale);
        }

        protected override void UpdateThrum()
        {
            float sizeScale = 1 + Singleton<ThrumSystem.ThrumManager>.instance.Intensity(0d) * _thrumSizeRange;
            // Y is left unchanged. An intensity of 1 with range 0.5 sets X and Z to 1.5.
            _particleGroup.sizeScale3D = _particleGroup.sizeScale3D.SetX(sizeScale).SetZ(sizeScale);
        }

        protected override void AwakeBehavior()
        {
            base.AwakeBehavior();
            ApplyConfig();
        }

        public override void OnFirstSpawn()
        {
            base.OnFirstSpawn();
            Singleton<ColorSystem.ColorManager>.instance.OnColorsChanged += OnColorsChanged;
            Singleton<TemporalSystem.TemporalManager>.instance.OnTimeChanged += OnTimeChanged;
        }

        public override void OnReclaim()
        {
            base.OnReclaim();
            // Resets the emission rate to the minimum, 25 by default.
            emissionRateScale = 0;
        }

        protected override void ApplyConfig()
        {
            base.ApplyConfig();

            _dayEffectsExponent = Singleton<ConfigSystem.ConfigManager>.instance.Float("temporal.day.global.effectsExponent", 2);
            _minEmissionRate = Singleton<ConfigSystem.ConfigManager>.instance.Float("planet.weather.streaks.minEmissionRate", 25);
            _maxEmissionRate = Singleton<ConfigSystem.ConfigManager>.instance.Float("planet.weather.streaks.maxEmissionRate", 100);
            _nightEffectsExponent = Singleton<ConfigSystem.ConfigManager>.instance.Float("temporal.night.global.effectsExponent", 2);
            // This runs after base.ApplyConfig, so the streak range replaces the base weather
            // range.
            _thrumSizeRange = Singleton<ConfigSystem.ConfigManager>.instance.Float("planet.weather.streaks.thrum.sizeThrumRange", 0.5f);
        }
    }
}
