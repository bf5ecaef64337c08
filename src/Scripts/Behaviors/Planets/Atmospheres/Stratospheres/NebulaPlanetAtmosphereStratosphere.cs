/*
 * Extends the pulsing base stratosphere with cloud and point-star particle groups. On first spawn
 * it subscribes to color and time changes. A color change writes the two primary colors, darkened
 * by the current darkness scale, into the cloud color-over-lifetime gradient. A time change
 * darkens the cloud material tint.
 */
using ColorSystem;
using ConfigSystem;
using Particulars;
using TemporalSystem;
using ThrumSystem;
using UnityEngine;

namespace BellaLix
{
	public class NebulaPlanetAtmosphereStratosphere : PlanetAtmosphereStratosphere
	{
		[NotNull] [SerializeField]
		protected ParticleGroup _cloudsParticleGroup;
		
		[NotNull] [SerializeField]
		protected ParticleGroup _pointStarsParticleGroup;
		
		#region Events

		protected void OnColorsChanged()
		{
			UpdateCloudsColors();
		}

		protected void OnTimeChanged()
		{
			UpdateCloudsTintColor();
		}
		
		#endregion
		
		#region Clouds
		
		/// <summary>
		/// Gradient.colorKeys returns a copy, so the edited array is assigned back to the gradient,
		/// and the gradient is then set on the module.
		/// </summary>
		protected void UpdateCloudsColors()
		{
			var colorOverLifetimeModule = _cloudsParticleGroup.particleSystem.colorOverLifetime;
			Gradient gradient = colorOverLifetimeModule.color.gradient;
			// With fewer than two keys, the gradient is left unchanged and only a warning is
			// logged.
			if(gradient.colorKeys.Length < 2)
			{
				LogE.Log(this, "Warning: Fewer colors than expected when updating colors of clouds.");
				return;
			}
	
			// darknessScale 0 keeps the color, 1 turns it black, and 0.5 halves each channel.
			Color primaryColor1Faded = Color.Lerp(ColorManager.instance.primaryColor1, Color.black, TemporalEffectsManager.instance.darknessScale);
			Color primaryColor2Faded = Color.Lerp(ColorManager.instance.primaryColor2, Color.black, TemporalEffectsManager.instance.darknessScale);
			
			GradientColorKey[] colorKeys = gradient.colorKeys;
			colorKeys[0].color = primaryColor1Faded;
			colorKeys[1].color = primaryColor2Faded;
			gradient.colorKeys = colorKeys;
			colorOverLifetimeModule.color = gradient;
		}
		
		protected void UpdateCloudsTintColor()
		{
			var particleRenderer = _cloudsParticleGroup.particleRenderer;
			// The tint goes from white at no darkness to black at full darkness.
			Color tintColor = Color.Lerp(Color.white, Color.black, TemporalEffectsManager.instance.darknessScale);
			particleRenderer.material.SetColor("_TintColor", tintColor);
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
			// The handlers are added once on first spawn and aren't removed here, so they stay
			// attached across pool reuse.
			ColorManager.instance.OnColorsChanged += OnColorsChanged;
			TemporalManager.instance.OnTimeChanged += OnTimeChanged;
		}
		
		#endregion
	}
}
