// The maker's pulse: one pulse handed to pulsable elements.
namespace PulseSystem
{
	public class Pulse
	{
	}
}
