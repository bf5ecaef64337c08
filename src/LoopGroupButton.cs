/*
 * Button that opens the add-loops window when clicked and, when bounceAfterEnabled is set, plays a
 * scale bounce each time its object is enabled.
 */
using AdvancedInspector;
using DG.Tweening;
using InBetween;
using UnityEngine;
using UnityEngine.UI;
using UserInterface_Old;

namespace BellaLix
{
	public class LoopGroupButton : Behavior
	{
		//////////////////////////////////////
		// PROPERTIES //
		//////////////////////////////////////

		protected float sizeScale
		{
			get { return transform.localScale.x; }
			// Scales X and Y together and leaves Z as it is.
			set { transform.localScale = transform.localScale.SetX(value).SetY(value); }
		}
		
		//////////////////////////////
		// MEMBERS //
		//////////////////////////////

		[SerializeField, NotNull]
		protected UIButton _button;

		protected Between _sizeScaleTween = new Between();

		public bool bounceAfterEnabled;
		
		//////////////////////////////////////
		// PROTECTED //
		//////////////////////////////////////

		protected void Bounce()
		{
			// Snaps to 75% size first, so the elastic ease starts from the same point each time.
			sizeScale = 0.75f;

			// KillAndReset stops any bounce still running, so a repeated enable does not leave two
			// tweens driving the scale; the new tween eases back to 1 over 1.5 seconds.
			_sizeScaleTween.KillAndReset(removeFromManager: true)
				.Append(
					DOTween.To(() => sizeScale, (x) => sizeScale = x, 1, 1.5f)
						.SetEase(Ease.OutElastic));
		}
		
		protected void OnButtonClicked()
		{
			Singleton<SandboxManager>.instance.ShowAddLoops();
		}

		//////////////////////////////////////
		// BEHAVIORS //
		//////////////////////////////////////

		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();
			
			_button.callback = OnButtonClicked;
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			if (bounceAfterEnabled)
				Bounce();
		}
	}
}
