/*
 * Turns touches into lead hits. Each frame, every touch in its Began phase that is not over a UI
 * element is raycast against the leads. A config flag can turn off all touch handling.
 */
using ConfigSystem;
using InputSystem;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BellaLix
{
	public class TouchInputListener : ScreenPointerInputListener
	{
		protected bool _disableTouch;

		protected void Update()
		{
			HandleTouchInput();
		}

		protected void HandleTouchInput()
		{
			if(_disableTouch) return;

			for(int i = 0; i < Input.touchCount; i++)
			{
				var touch = Input.GetTouch(i);

				if(touch.phase != TouchPhase.Began) continue;

				// Skipping touches over UI keeps a button press from also hitting a lead behind
				// it.
				if(EventSystem.current.IsPointerOverGameObject(touch.fingerId)) continue;
				
				RaycastToLead(touch.position);
			}
		}

		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();

			ApplyConfig();
		}

		protected override void ApplyConfig()
		{
			base.ApplyConfig();

			_disableTouch = Singleton<ConfigManager>.instance.Bool("touchInput.disableTouch");
		}

	}
}
