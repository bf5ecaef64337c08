/*
 * Shows the drum tutorial messages in three stages: both thumb messages, then both shoot messages,
 * then the hit-notes message. The returned promise resolves when the last message's promise does.
 */
using DG.Tweening;
using RSG;
using UnityEngine;
using UXGuidanceSystem;

namespace BellaLix
{
	public class DrumTutorial : Behavior
	{
		[NotNull][SerializeField] protected WorldContextualMessage _leftThumbMessage;
		[NotNull][SerializeField] protected WorldContextualMessage _rightThumbMessage;
		[NotNull][SerializeField] protected WorldContextualMessage _leftShootMessage;
		[NotNull][SerializeField] protected WorldContextualMessage _rightShootMessage;
		[NotNull][SerializeField] protected WorldContextualMessage _hitNotesMessage;

		public IPromise Present()
		{
			// Only the right-hand message's promise decides when the next stage starts. The
			// left-hand one is started without anything waiting on it.
			_leftThumbMessage.Present();
			return _rightThumbMessage.Present()
				.Then(() => {
					_leftShootMessage.Present();
					return _rightShootMessage.Present()
						.Then(() => {
							return _hitNotesMessage.Present();
						});
				});
		}
	}
}
