// The maker's input listener: a behaviour turning device input into input events.
namespace InputSystem
{
	public class InputListener : Behavior
	{
	}
}
