/*
 * Shows three night tutorial messages in turn, each starting only after the previous message's
 * promise resolves. The returned promise resolves after the last message.
 */
using DG.Tweening;
using RSG;
using UnityEngine;
using UXGuidanceSystem;

namespace BellaLix
{
	public class NightTutorial : Behavior
	{
		[NotNull][SerializeField] protected WorldContextualMessage _nightApproachingMessage;
		[NotNull][SerializeField] protected WorldContextualMessage _useYourEarsMessage;
		[NotNull][SerializeField] protected WorldContextualMessage _dontStopDrummingMessage;

		public IPromise Present()
		{
			return _nightApproachingMessage.Present()
				.Then(() => {
					return _useYourEarsMessage.Present()
						.Then(() => {
							return _dontStopDrummingMessage.Present();
						});
				});
		}
	}
}
