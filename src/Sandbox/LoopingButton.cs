/*
 * Base class for buttons that show how far the shared conductor is through a repeating span of
 * beats. Every frame, UpdateProgress maps the conductor beat into progressAmount, a 0 to 1 value
 * that subclasses override to resize their visuals. Clicking the button toggles isPlaying.
 */
using AdvancedInspector;
using ConductorSystem;
using Gamelogic.Extensions;
using UnityEngine;

namespace BellaLix
{
	public class LoopingButton : Behavior
	{
		//////////////////////////////////////
		// PROPERTIES //
		//////////////////////////////////////

		[Inspect]
		public bool isPlaying { get; set; }
		
		[Inspect]
		protected float durationInBeats { get; set; }
		
		[Inspect]
		protected float offsetBeats { get; set; }

		[Inspect]
		protected virtual float progressAmount
		{
			get { return _progressAmount; }
			set
			{
				_progressAmount = Mathf.Clamp01(value);
			}
		}

		public float initialDurationInBeats = 8;
		public bool initialIsPlaying;
		
		protected float _progressAmount;
		
		//////////////////////////////
		// MEMBERS //
		//////////////////////////////

		[SerializeField, NotNull]
		protected UserInterface_Old.UIButton _button;
		
		//////////////////////////////
		// UPDATE //
		//////////////////////////////

		protected void UpdateProgress()
		{
			if (!isPlaying)
			{
				// Resets progress to 0 once when playback stops, instead of assigning it every
				// frame.
				if (progressAmount > 0)
				{
					progressAmount = 0;
				}
				return;
			}
			
			// A zero duration is skipped and leaves progress as it was.
			if (durationInBeats == 0)
				return;

			var position = (float) MathE.Mod(offsetBeats + Singleton<Conductor>.instance.beat, durationInBeats);

			// Progress is the position divided by the duration, so a position of 3 in a loop of 8
			// beats gives 0.375.
			progressAmount = position / durationInBeats;
		}

		//////////////////////////////
		// UI //
		//////////////////////////////
		
		protected virtual void OnButtonClicked()
		{
			isPlaying = !isPlaying;
		}

		//////////////////////////////
		// BEHAVIORS //
		//////////////////////////////

		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();
			
			_button.callback = OnButtonClicked;

			durationInBeats = initialDurationInBeats;
			isPlaying = initialIsPlaying;
		}

		protected void Update()
		{
			UpdateProgress();
		}
	}
}
