/*
 * Shooting stars that appear with night. On every time change, the night scale, raised to a
 * configured exponent, becomes a fraction of the maximum emission rate. Reclaiming resets emission
 * to zero.
 */
using ConfigSystem;
using Interfaces;
using Particulars;
using TemporalSystem;
using UnityEngine;

namespace BellaLix
{
	public class ShootingStarsPlanetAtmosphereStratosphere : PlanetAtmosphereStratosphere
	{
		/// <summary>
		/// The setter clamps the value to 0–1 and writes the emission rate at once. For example,
		/// 0.5 with the default maximum of 30 gives 15 per second.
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
				_particleGroup.emissionRateOverTime = Mathf.Lerp(0, _maxEmissionRate, emissionRateScale);
			}
		}
		protected float _emissionRateScale;
		
		protected float _maxEmissionRate;
		
		protected float _nightEffectsExponent;
	
		#region Events

		protected void OnTimeChanged()
		{
			// Example: nightScale 0.5 with exponent 2 gives 0.25, so 7.5 per second at the default
			// maximum.
			emissionRateScale = Mathf.Pow(TemporalManager.instance.nightScale, _nightEffectsExponent);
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
			TemporalManager.instance.OnTimeChanged += OnTimeChanged;
		}
		
		public override void OnReclaim()
		{
			base.OnReclaim();
			// A reclaimed instance emits nothing until the next time change.
			emissionRateScale = 0;
		}
		
		#endregion
		
		#region ObjectBehavior
		
		protected override void ApplyConfig()
		{
			base.ApplyConfig();
			_maxEmissionRate = ConfigManager.instance.Float("planet.atmosphere.stratosphere.shootingStars.maxEmissionRate", 30);
			_nightEffectsExponent = ConfigManager.instance.Float("temporal.night.global.effectsExponent", 2.0f);
		}
		
		#endregion
	}
}
