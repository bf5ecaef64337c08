// Stand-in for DOTween (Demigiant tweening engine): the chained settings (SetEase, SetLoops, OnComplete...) and controls (Kill, Complete, Play...) of a tween.
namespace DG.Tweening {
	public static class TweenSettingsExtensions {
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.easeType = ease; return t; }

		// loops -1: forever. Ignored once the tween is inside a sequence, as in DOTween.
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween {
			if (t.sequenceParent != null) return t;
			t.loops = loops == 0 ? 1 : loops;
			t.loopType = loopType;
			return t;
		}

		// isIndependentUpdate: moved by unscaled time, ignoring Time.timeScale.
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.isIndependentUpdate = isIndependentUpdate; return t; }

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
	}

	public static class TweenExtensions {
		public static void Kill(this Tween t, bool complete = false) { if (t != null) t.DoKill(complete); }

		public static T Pause<T>(this T t) where T : Tween { if (t != null && t.active) t.isPlaying = false; return t; }

		public static bool IsActive(this Tween t) { return t != null && t.active; }

		public static bool IsPlaying(this Tween t) { return t != null && t.active && t.isPlaying; }
	}
}
