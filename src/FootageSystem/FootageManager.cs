// Stand-in: fronts the footage capture (video/screenshot recording); nothing is captured, so the mode stays None unless set.
using AdvancedInspector;

namespace FootageSystem {
	public class FootageManager : Singleton<FootageManager> {
		public enum CaptureMode {
			None,
			Image,
			Video
		}

		[Inspect] public CaptureMode captureMode { get; set; }
	}
}
