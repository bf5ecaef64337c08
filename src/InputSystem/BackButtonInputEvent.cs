// The maker's input event for the back button (escape on a keyboard).
namespace InputSystem
{
	public class BackButtonInputEvent : InputEvent
	{
	}
}
