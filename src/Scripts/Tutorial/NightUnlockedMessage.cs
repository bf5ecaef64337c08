/*
 * Continue button handler that tells the tutorial manager the night unlocked message is finished.
 */
using DG.Tweening;
using UnityEngine;

namespace BellaLix
{
	public class NightUnlockedMessage : Behavior
	{
		public void OnContinueButtonClicked()
		{
			TutorialManager.instance.FinishNightUnlockedMessage();
		}
	}
}
