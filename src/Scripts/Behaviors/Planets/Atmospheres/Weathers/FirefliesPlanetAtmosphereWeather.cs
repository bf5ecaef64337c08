/*
 * Fireflies weather layer. On each time change, emission follows whichever is stronger, the day
 * effect or the night effect, and noise strength follows night alone. A color change writes the
 * two primary colors into the color-by-speed gradient. Handlers are added on first spawn.
 * Reclaiming resets both scales.
 */
using System.Collections.Generic;
using ColorSystem;
using ConfigSystem;
using Gamelogic.Extensions;
using Particulars;
using PulseSystem;
using TemporalSystem;
using UnityEngine;

namespace BellaLix
{
	public class FirefliesPlanetAtmosphereWeather : PlanetAtmosphereWeather, IPulsableElement
	{
		
		/// <summary>
		/// The value is clamped to 0–1 and maps onto the min–max emission range, so a scale of 0
		/// still emits the minimum rate (25 by default).
		/// </summary>
		protected float emissionRateScale
		{
			get
			{
				return _emissionRateScale;
			}
			set
			{
				_emissionRateScale = Mathf.Clamp01(value);
				_particleGroup.emissionRateOverTime = Mathf.Lerp(_minEmissionRate, _maxEmissionRate, emissionRateScale);
			}
		}
		
		/// <summary>
		/// The value isn't clamped here, but Mathf.Lerp clamps its t, so noise stays between 0 and
		/// the maximum.
		/// </summary>
		public float noiseStrengthScale
		{
			get
			{
				return _noiseStrengthScale;
			}
			protected set
			{
				_noiseStrengthScale = value;
				_particleGroup.noiseStrength = Mathf.Lerp(0, _maxNoiseStrength, noiseStrengthScale);
			}
		}
		
		protected float _emissionRateScale;
		protected float _noiseStrengthScale;
		
		protected float _dayEffectsExponent;
		protected float _minEmissionRate;
		protected float _maxEmissionRate;
		protected float _maxNoiseStrength;
		protected float _nightEffectsExponent;
				
		#region Events

		protected void OnColorsChanged()
		{
			var colorBySpeedModule = _particleGroup.particleSystem.colorBySpeed;
			// The keys are copied, edited and assigned back, and the gradient is then re-set on
			// the module.
			Gradient gradient = colorBySpeedModule.color.gradient;
			if (gradient.colorKeys.Length < 2)
			{
				LogE.Log(this, "Warning: Fewer colors than expected when updating colors of fireflies.");
				return;
			}
			
			GradientColorKey[] colorKeys = gradient.colorKeys;
			colorKeys[0].color = ColorManager.instance.primaryColor1;
			colorKeys[1].color = ColorManager.instance.primaryColor2;
			gradient.colorKeys = colorKeys;
			colorBySpeedModule.color = gradient;
		}

		protected void OnTimeChanged()
		{
			// Example with both exponents at 2: dayScale 0.8 gives 0.64 and nightScale 0.2 gives
			// 0.04. The max, 0.64, gives 25 + 0.64 × 75 = 73 per second.
			float emissionRateScaleForDayTime = Mathf.Pow(TemporalManager.instance.dayScale, _dayEffectsExponent);
			float emissionRateScaleForNightTime = Mathf.Pow(TemporalManager.instance.nightScale, _nightEffectsExponent);
			emissionRateScale = Mathf.Max(emissionRateScaleForDayTime, emissionRateScaleForNightTime);

			// Noise uses only the night curve, so daytime fireflies drift less.
			noiseStrengthScale = Mathf.Pow(TemporalManager.instance.nightScale, _nightEffectsExponent);
		}

		#endregion
		
		#region IPulsableElement
		
		public void ApplyPulses(List<Pulse> pulses)
		{
		}
		
		#endregion
		
		#region MonoBehavior
		
		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();
			ApplyConfig();
		}
		
		#endregion
		#region PooledBehaviour
		
		public override void OnFirstSpawn()
		{
			base.OnFirstSpawn();
			ColorManager.instance.OnColorsChanged += OnColorsChanged;
			TemporalManager.instance.OnTimeChanged += OnTimeChanged;
		}
		
		public override void OnReclaim()
		{
			base.OnReclaim();
			// Zero emission scale means the minimum rate, not no emission.
			emissionRateScale = 0;
			noiseStrengthScale = 0;
		}
		
		public override void OnSpawn()
		{
			base.OnSpawn();
		}
		
		#endregion
		
		#region ObjectBehavior
		
		protected override void ApplyConfig()
		{
			base.ApplyConfig();
			// Both exponents default to 2. The emission range defaults to 25–100, and noise to at
			// most 0.1.
			_dayEffectsExponent = ConfigManager.instance.Float("temporal.day.global.effectsExponent", 2.0f);
			_minEmissionRate = ConfigManager.instance.Float("planet.weather.fireflies.minEmissionRate", 25);
			_maxEmissionRate = ConfigManager.instance.Float("planet.weather.fireflies.maxEmissionRate", 100);
			_maxNoiseStrength = ConfigManager.instance.Float("planet.weather.fireflies.maxNoiseStrength", 0.1f);
			_nightEffectsExponent = ConfigManager.instance.Float("temporal.night.global.effectsExponent", 2.0f);
		}
		
		#endregion
	}
}
