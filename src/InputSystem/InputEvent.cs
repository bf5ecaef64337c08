// The maker's input event: what a listener raises on the input event stream.
namespace InputSystem
{
	public class InputEvent
	{
	}
}
