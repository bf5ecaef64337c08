// Stand-in: fronts the device's haptic engine; Trigger keeps the pulse it would play.
using AdvancedInspector;

namespace HapticSystem {
	public class HapticManager : Singleton<HapticManager> {
		[Inspect] public float lastVolume { get; protected set; }

		public void Trigger (float volume) {
			lastVolume = volume;
		}
	}
}
