/*
 * Looping button that shows a one-based phase number and fills its overlay and solid background
 * from left to right as progress grows.
 */
using ConductorSystem;
using Gamelogic.Extensions;
using LoopSystem;
using UnityEngine;
using UnityEngine.UI;
using AdvancedInspector;
using AudioSystem;

namespace BellaLix
{
	public class PhaseButton : LoopingButton
	{
		//////////////////////////////////////
		// PROPERTIES //
		//////////////////////////////////////

		public int index
		{
			get { return _index; }
			set
			{
				_index = value;

				// Indices start at 0, so index 0 is labelled 1.
				_text.text = (index + 1).ToString();
			}
		}
		
		[Inspect]
		protected override float progressAmount {
			set
			{
				base.progressAmount = value;

				// Both widths equal the progress fraction, whereas LoopButton shrinks its overlay
				// as progress grows.
				_overlayTransform.localScale = _overlayTransform.localScale.SetX(progressAmount);
				_solidBackgroundTransform.localScale = _solidBackgroundTransform.localScale.SetX(progressAmount);
			}
		}
		
		[SerializeField, NotNull]
		protected RectTransform _overlayTransform;
		
		[SerializeField, NotNull]
		protected RectTransform _solidBackgroundTransform;
		
		[SerializeField, NotNull]
		protected Text _text;
		
		protected int _index;
	}
}
