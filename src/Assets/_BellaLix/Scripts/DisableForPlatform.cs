/*
 * Each time it is enabled, this deactivates its own GameObject if the app is running on Android or
 * iOS and the flag for that platform is set.
 */
using UnityEngine;

public class DisableForPlatform : Behavior
{
	public bool _disableOnAndroid;
	public bool _disableOnIOS;

	protected override void OnEnable()
	{
		base.OnEnable();

		if ((_disableOnAndroid && Application.platform == RuntimePlatform.Android) || (_disableOnIOS && Application.platform == RuntimePlatform.IPhonePlayer)) {
			gameObject.SetActive(false);
		}
	}
}
