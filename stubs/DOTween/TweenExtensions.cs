// Stand-in for DOTween (Demigiant tweening engine): the chained settings (SetEase, SetLoops, OnComplete...) and controls (Kill, Complete, Play...) of a tween.
namespace DG.Tweening {
	public static class TweenSettingsExtensions {
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.easeType = ease; return t; }

		public static T SetLoops<T>(this T t, int loops) where T : Tween { return t.SetLoops(loops, t.loopType); }

		// loops -1: forever. Ignored once the tween is inside a sequence, as in DOTween.
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween {
			if (t.sequenceParent != null) return t;
			t.loops = loops == 0 ? 1 : loops;
			t.loopType = loopType;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween {
			if (t.sequenceParent != null) return t;
			t.delay = delay;
			t.delayComplete = delay <= 0f;
			return t;
		}

		// isIndependentUpdate: moved by unscaled time, ignoring Time.timeScale.
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.isIndependentUpdate = isIndependentUpdate; return t; }

		public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }

		public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }

		public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }

		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }

		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

		public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
	}

	public static class TweenExtensions {
		public static void Kill(this Tween t, bool complete = false) { if (t != null) t.DoKill(complete); }

		public static void Complete(this Tween t) { if (t != null) t.DoComplete(); }

		public static T Play<T>(this T t) where T : Tween { if (t != null && t.active) t.isPlaying = true; return t; }

		public static T Pause<T>(this T t) where T : Tween { if (t != null && t.active) t.isPlaying = false; return t; }

		public static void Restart(this Tween t, bool includeDelay = true) {
			if (t == null || !t.active) return;
			t.DoRewind(includeDelay);
			t.isPlaying = true;
		}

		public static void Rewind(this Tween t, bool includeDelay = true) {
			if (t == null || !t.active) return;
			t.DoRewind(includeDelay);
			t.isPlaying = false;
		}

		public static bool IsActive(this Tween t) { return t != null && t.active; }

		public static bool IsPlaying(this Tween t) { return t != null && t.active && t.isPlaying; }

		// includeLoops: the length of all loops (infinite: -1), else of one loop.
		public static float Duration(this Tween t, bool includeLoops = true) {
			if (t == null) return 0f;
			if (!includeLoops) return t.duration;
			return t.loops < 0 ? -1f : t.duration * t.loops;
		}
	}
}
