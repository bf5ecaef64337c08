using System;
using UnityEngine;

namespace BellaLix
{
	[Serializable] public class GraphicsQualityOption
	{
		public GameObject target;

		// The minimum graphics quality this version of the object requires
		public int minGraphicsQuality = 999999;
	}
	
	// Activates at most 1 of the given graphics options for this object.
	public class GraphicsQualitySwitcher : Behavior
	{
		public GraphicsQualityOption[] options;
		
		protected void OnGraphicsQualityChanged ()
		{
			UpdateTargets();
		}
		
		protected void UpdateTargets ()
		{
			int quality = SettingsManager.instance.graphicsQuality;
			
			// The best option we can achieve.
			GraphicsQualityOption bestOption = new GraphicsQualityOption () 
			{ target = null, minGraphicsQuality = -1 };
			
			// Our worst option, to use as a fallback.
			GraphicsQualityOption worstOption = new GraphicsQualityOption ()
			{ target = null, minGraphicsQuality = int.MaxValue };
			
			foreach (GraphicsQualityOption option in options)
			{
				// Every option is deactivated first, so at most one is active afterwards.
				option.target.SetActive(false);
				
				// If the user can use this option, and it's the best one we can use...
				if(quality >= option.minGraphicsQuality
				   && option.minGraphicsQuality > bestOption.minGraphicsQuality)
				{
					bestOption = option;
				}
				
				if (option.minGraphicsQuality < worstOption.minGraphicsQuality)
				{
					worstOption = option;
				}
			}
			
			if (bestOption.target != null) {
				
				bestOption.target.SetActive(true);
				
			} else {
				
				LogE.ErrorFormat (this,
							"Graphics quality switcher: no viable options found for object {0} at current graphics quality ({1}). Picking the lowest-quality option.",
				                  gameObject.name, quality);
				
				// Reached only when every option needs more than the current quality. The one with
				// the lowest minimum is shown.
				worstOption.target.SetActive(true);
			}
		}
		
		protected override void OnEnable ()
		{
			base.OnEnable();
			UpdateTargets();
			SettingsManager.instance.OnGraphicsQualityChanged += OnGraphicsQualityChanged;
		}
		
		protected override void OnDisable ()
		{
			base.OnDisable();
			
			// SettingsManager may already be gone when this disables during teardown.
			if(SettingsManager.exists)
			{
				SettingsManager.instance.OnGraphicsQualityChanged -= OnGraphicsQualityChanged;
			}
		}
	}
}
