/*
 * Base class for atmosphere particle layers. Each frame it scales the particle group's size by the
 * global thrum intensity, times a configured range read on awake.
 */
using Particulars;
using ConfigSystem;
using ThrumSystem;
using UnityEngine;

namespace BellaLix
{
	public class PlanetAtmosphereStratosphere : PooledBehavior
	{
		#region Fields
		
		[NotNull] [SerializeField]
		protected ParticleGroup _particleGroup;
		
		protected float _sizeThrumRange;

		#endregion

		#region MonoBehavior

		protected override void ApplyConfig()
		{
			base.ApplyConfig();

			_sizeThrumRange = ConfigManager.instance.Float("planet.atmosphere.thrum.sizeThrumRange", 0.2f);
		}
		
		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();
			ApplyConfig();
		}
		
		protected void Update()
		{
			UpdateThrum();
		}
		
		#endregion
		
		#region Utility
		
		protected void UpdateThrum()
		{			
			// Example: intensity 0.5 with range 0.2 gives 1.1, and intensity 0 gives the unscaled
			// size 1.
			_particleGroup.sizeScale = 1.0f + ThrumManager.instance.Intensity() * _sizeThrumRange;
		}
		
		#endregion
	}
}
