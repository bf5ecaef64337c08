/*
 * Tints the scene skybox from the primary color toward black by the current darkness scale. The
 * tint is reapplied whenever colors or time change, and the starting tint is restored when this
 * object is destroyed.
 */
using ColorSystem;
using BellaLix;
using TemporalSystem;
using UnityEngine;

namespace BellaLix
{
	public class ColorSkybox : Behavior
	{
		Material _originalSkybox;

		protected void OnColorsChanged()
		{
			UpdateColors();
		}

		protected void OnTimeChanged()
		{
			UpdateColors();
		}

		protected void UpdateColors()
		{
			// The blend goes by darknessScale. A scale of 0 gives primaryColor1, 1 gives black,
			// and 0.5 gives the color halfway between.
			var skyboxColor = Color.Lerp(ColorManager.instance.primaryColor1, Color.black, TemporalEffectsManager.instance.darknessScale);
			RenderSettings.skybox.SetColor("_Tint", skyboxColor);
		}

		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();

			// This copy is taken before any tinting, so it keeps the starting _Tint value for
			// OnDestroy to restore.
			_originalSkybox = new Material (RenderSettings.skybox);

			ColorManager.instance.OnColorsChanged += OnColorsChanged;
			TemporalManager.instance.OnTimeChanged += OnTimeChanged;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			RenderSettings.skybox.SetColor("_Tint", _originalSkybox.GetColor("_Tint"));
		}
	}
}
