// The maker's pulsable element: something that reacts to the pulses applied to it.
using System.Collections.Generic;

namespace PulseSystem
{
	public interface IPulsableElement
	{
		void ApplyPulses(List<Pulse> pulses);
	}
}
