/*
 * Fades a spinner's alpha between 0 and 1 over a configured duration. ShowFade and HideFade each
 * restart the Fade's tween from the current value, so a later call takes over an earlier one, and
 * each returns a promise for the end of its fade.
 */
using AdvancedInspector;
using ConfigSystem;
using InBetween;
using RSG;

namespace BellaLix
{
	/// <summary>
	/// A loading spinner that fades in and out.
	/// </summary>
	public class UISpinner : Behavior
	{
		protected Fade _fade = new Fade();
		protected float _fadeDuration;

		[Inspect]
		public float alpha => _fade.value;

		public IPromise ShowFade()
		{
			return _fade.To(1.0f, _fadeDuration);
		}

		public IPromise HideFade()
		{
			return _fade.To(0.0f, _fadeDuration);
		}

		protected override void ApplyConfig()
		{
			base.ApplyConfig();

			// Seconds per fade, 0.25 when the config lacks the key.
			_fadeDuration = Singleton<ConfigManager>.instance.Float("ui.spinner.fadeDuration", 0.25f);
		}
	}
}
