/*
 * A singleton that combines the temporal system's day and night scales into one darkness value.
 * Its tuning numbers are read from config during Awake and again whenever ApplyConfig runs.
 */
using UnityEngine;
using AdvancedInspector;
using BellaLix;
using ConfigSystem;
using TemporalSystem;

namespace BellaLix
{
	public class TemporalEffectsManager : Singleton<TemporalEffectsManager>
	{
		protected float _darknessBaselineAmount;
		protected float _darknessDayFinalAmount;
		protected float _darknessNightFinalAmount;
		protected float _dayExponent;
		protected float _nightExponent;

		[Inspect]
		public float darknessScale
		{
			get {
				// The exponents shape each curve. With the default day exponent of 2, a day scale
				// of 0.5 becomes a weight of 0.25.
				var dayScale = Mathf.Pow(TemporalManager.instance.dayScale, _dayExponent);
				var dayScaledDarknessAmount = Mathf.Lerp(_darknessBaselineAmount, _darknessDayFinalAmount, dayScale);
				var nightScale = Mathf.Pow(TemporalManager.instance.nightScale, _nightExponent);
				var nightScaledDarknessAmount = Mathf.Lerp(_darknessBaselineAmount, _darknessNightFinalAmount, nightScale);

				// When both weights are zero, the weighted average would divide by zero, so the
				// baseline is returned instead.
				if (dayScale == 0 && nightScale == 0) {
					return _darknessBaselineAmount;
				}

				// This is the weighted average of the day and night darkness amounts. With the
				// defaults, a night scale of 1 and a day scale of 0 give 0.85. Day and night
				// scales of 0.5 each give weights of 0.25 and about 0.66, and the result comes out
				// at about 0.72.
				return (dayScaledDarknessAmount * dayScale + nightScaledDarknessAmount * nightScale) / (dayScale + nightScale);
			}
		}

		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();
			ApplyConfig();
		}

		protected override void ApplyConfig()
		{
			base.ApplyConfig();

			_darknessBaselineAmount = ConfigManager.instance.Float("temporal.darkness.baselineAmount", 0.35f);
			_darknessDayFinalAmount = ConfigManager.instance.Float("temporal.darkness.day.finalAmount", 0f);
			_darknessNightFinalAmount = ConfigManager.instance.Float("temporal.darkness.night.finalAmount", 0.85f);
			_dayExponent = ConfigManager.instance.Float("temporal.darkness.day.exponent", 2f);
			_nightExponent = ConfigManager.instance.Float("temporal.darkness.night.exponent", 0.6f);
		}
	}
}
