/*
 * Turns off one chosen component during Awake if the app is running on Android or iOS and the flag
 * for that platform is set. Every other platform leaves the component as it is.
 */
using UnityEngine;

public class DisableComponentForPlatform : Behavior
{
	[SerializeField][NotNull]
	protected Behavior _componentToDisable;
	[SerializeField][NotNull]
	protected bool _disableOnAndroid;
	[SerializeField][NotNull]
	protected bool _disableOnIOS;

	protected override void AwakeBehavior()
	{
		base.AwakeBehavior();

		if ((_disableOnAndroid && Application.platform == RuntimePlatform.Android) || (_disableOnIOS && Application.platform == RuntimePlatform.IPhonePlayer)) {
			_componentToDisable.enabled = false;
		}
	}
}
