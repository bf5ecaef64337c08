/*
 * Every frame, turns this object to face the same way as the main camera and match the camera's
 * roll.
 */
using UnityEngine;

namespace BellaLix
{
	public class FaceCamera : Behavior
	{
		protected void Update()
		{
			transform.LookAt(transform.position + (Camera.main.transform.rotation * Vector3.forward),
				Camera.main.transform.rotation * Vector3.up);
		}
	}
}
