/*
 * When accept is clicked, this ends the ad apology step and expands the stamina UI. Half a second
 * after the expansion finishes, it grants one soundstone.
 */
using DG.Tweening;
using UnityEngine;

namespace BellaLix
{
	public class AdApologyMessage : Behavior
	{
		public void OnAcceptButtonClicked()
		{
			TutorialManager.instance.FinishAdApologyMessage();
			StaminaUIManager.instance.Expand().Then(() => {
				DOVirtual.DelayedCall(0.5f, () => {
					InventoryManager.instance.IncrementSoundstones(1);
				});
			});
		}
	}
}
