/*
 * Turns keyboard presses into input events on the shared event stream. Escape raises a back-button
 * event. The keys z, x, c, v, b and k raise channel triggers 0 to 5 on lead 0, always at force 1.
 * Every key is checked on each frame, so several keys pressed in the same frame raise one event
 * each.
 */
using InputSystem;
using UnityEngine;

namespace BellaLix
{
	public class KeyboardInputListener : InputListener
	{
		protected void Update()
		{
			HandleKeyboardInput();
		}

		protected void HandleKeyboardInput()
		{
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				TriggerBackButton();
			}

			if(Input.GetKeyDown("z"))
			{
				TriggerChannel(0, 0);
			}
			
			if(Input.GetKeyDown("x"))
			{
				TriggerChannel(0, 1);
			}
			
			if(Input.GetKeyDown("c"))
			{
				TriggerChannel(0, 2);
			}
			
			if(Input.GetKeyDown("v"))
			{
				TriggerChannel(0, 3);
			}
			
			if(Input.GetKeyDown("b"))
			{
				TriggerChannel(0, 4);
			}
			
			if(Input.GetKeyDown("k"))
			{
				TriggerChannel(0, 5);
			}
		}

		protected void TriggerChannel(int gameLeadIndex, int channelIndex)
		{
			var triggerEvent = new ChannelTriggerInputEvent()
			{
				gameLeadIndex = gameLeadIndex,
				channelIndex = channelIndex,
				force = 1f
			};

			Singleton<InputEventStream>.instance.Raise(triggerEvent, this);
		}
		
		protected void TriggerBackButton()
		{
			var backButtonEvent = new BackButtonInputEvent();

			Singleton<InputEventStream>.instance.Raise(backButtonEvent, this);
		}
	}
}
