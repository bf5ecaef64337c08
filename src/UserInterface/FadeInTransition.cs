/*
 * Fades a value from 0 to 1 after a configured delay and exposes it as alpha. ResetUI resets the
 * tween and puts the value back at 0.
 */
using AdvancedInspector;
using ConfigSystem;
using InBetween;
using RSG;

namespace UserInterface
{
	/// <summary>
	/// Fades a piece of UI in after a short delay.
	/// </summary>
	public class FadeInTransition : Behavior
	{
		protected Fade _fade = new Fade();
		protected float _delay;
		protected float _duration;

		[Inspect]
		public float alpha => _fade.value;

		public IPromise Animate()
		{
			// Starting from 0 on every call means a repeat call fades in again from fully
			// transparent.
			_fade.value = 0.0f;

			return _fade.To(1.0f, _duration, _delay);
		}

		public void ResetUI()
		{
			_fade.tween.KillAndReset();
			_fade.value = 0.0f;
		}

		protected override void ApplyConfig()
		{
			base.ApplyConfig();

			_delay = Singleton<ConfigManager>.instance.Float("ui.fadeIn.delay", 0.25f);
			_duration = Singleton<ConfigManager>.instance.Float("ui.fadeIn.duration", 0.5f);
		}
	}
}
