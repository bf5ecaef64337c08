// The maker's input event stream: listeners raise input events, handlers subscribe to OnRaised.
using System;

namespace InputSystem
{
	public class InputEventStream : Singleton<InputEventStream>
	{
		public event Action<InputEvent, object> OnRaised;

		public void Raise(InputEvent inputEvent, object sender)
		{
			if (OnRaised != null)
			{
				OnRaised(inputEvent, sender);
			}
		}
	}
}
