// Stand-in: fronts the device's haptic engine; there is none here, so Trigger plays nothing.
namespace HapticSystem {
	public class HapticManager : Singleton<HapticManager> {
		public void Trigger (float volume) {
		}
	}
}
