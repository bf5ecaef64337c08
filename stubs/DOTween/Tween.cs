// Stand-in for DOTween (Demigiant tweening engine): Tween/Tweener/Sequence that move values frame by frame with delay, ease, loops, callbacks, nesting.
using System;
using System.Collections.Generic;

namespace DG.Tweening {
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
	public delegate void TweenCallback();

	public enum LoopType { Restart, Yoyo }

	public abstract class Tween {
		public bool isIndependentUpdate;
		public TweenCallback onComplete;

		internal Ease easeType = Ease.OutQuad;
		internal float duration, delay;
		internal double elapsedDelay; // double, so 60 frames of 1/60 s make a full second
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal bool active = true, isPlaying = true, autoKill = true, delayComplete = true, started, isComplete;
		internal double position; // time across all loops, delay excluded
		internal Sequence sequenceParent;
		internal float sequencedPosition;

		protected Tween(bool managed) {
			if (managed) DOTween.Add(this);
		}

		internal float fullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

		// Captures start values, once, when the tween first plays.
		internal virtual void Startup() { }

		// Renders the tween at fraction t01 (0..1) of one loop; backward: moving towards the start.
		internal abstract void Apply(double t01, bool backward);

		// Called by DOTween each frame for a playing top-level tween.
		internal void Update(double deltaTime) {
			if (!delayComplete) {
				elapsedDelay += deltaTime;
				if (elapsedDelay < delay) return;
				deltaTime = elapsedDelay - delay;
				delayComplete = true;
			}
			Goto(position + deltaTime, false);
		}

		int LoopOf(double p) {
			if (duration <= 0f) return 0;
			if (p >= fullDuration) return loops - 1;
			return (int) (p / duration);
		}

		void Render(int loop, double inLoop, bool backward) {
			if (loopType == LoopType.Yoyo && loop % 2 == 1) inLoop = duration - inLoop;
			Apply(duration > 0f ? inLoop / duration : (backward ? 0 : 1), backward);
		}

		// Moves to time 'to' (across loops, delay excluded), rendering values and firing callbacks.
		internal void Goto(double to, bool backward) {
			if (!active) return;
			float full = fullDuration;
			double clamped = to < 0 ? 0 : (to > full ? full : to);
			bool complete = full <= 0f ? (backward ? to > 0f : to >= 0f) : clamped >= full;
			if (started && clamped == position && complete == isComplete) return;
			if (!started) {
				started = true;
				Startup();
			}
			int loop = LoopOf(position), toLoop = LoopOf(clamped);
			for (; loop < toLoop; loop++) {
				Render(loop, duration, false);
				Render(loop + 1, 0f, loopType == LoopType.Restart);
			}
			for (; loop > toLoop; loop--) {
				Render(loop, 0f, true);
				Render(loop - 1, duration, loopType == LoopType.Restart);
			}
			Render(toLoop, clamped - toLoop * duration, backward);
			if (!active) return; // killed by a callback of a child
			position = clamped;
			bool wasComplete = isComplete;
			isComplete = complete;
			if (complete && !wasComplete) {
				if (sequenceParent == null) isPlaying = false;
				if (onComplete != null) onComplete();
				if (sequenceParent == null && autoKill) DoKill(false);
			}
		}

		internal void DoKill(bool complete) {
			if (!active || sequenceParent != null) return;
			if (complete) {
				DoComplete();
				if (!active) return;
			}
			Deactivate();
			DOTween.Remove(this);
		}

		internal virtual void Deactivate() {
			active = false;
			isPlaying = false;
		}

		internal void DoComplete() {
			if (!active || sequenceParent != null || loops < 0) return;
			delayComplete = true;
			Goto(fullDuration, false);
		}
	}

	public abstract class Tweener : Tween {
		protected Tweener() : base(true) { }
	}

	// Tween of a value of type T from its value at startup (or a given start) to an end value.
	internal sealed class ValueTweener<T> : Tweener {
		readonly DOGetter<T> _getter;
		readonly DOSetter<T> _setter;
		readonly T _endValue;
		readonly Func<T, T, float, T> _lerp;
		T _startValue;
		bool _hasStart;

		public ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp) {
			_getter = getter; _setter = setter; _endValue = endValue; _lerp = lerp;
			this.duration = duration < 0f ? 0f : duration;
		}

		public ValueTweener(DOSetter<T> setter, T startValue, T endValue, float duration, Func<T, T, float, T> lerp)
			: this(null, setter, endValue, duration, lerp) {
			_startValue = startValue;
			_hasStart = true;
		}

		internal override void Startup() {
			if (!_hasStart) _startValue = _getter();
			_hasStart = true;
		}

		internal override void Apply(double t01, bool backward) {
			_setter(_lerp(_startValue, _endValue, EaseManager.Evaluate(easeType, (float) t01)));
		}
	}

	public sealed class Sequence : Tween {
		readonly List<Tween> _children = new List<Tween>();
		float _lastInsertTime;
		double _at;

		internal Sequence() : base(true) {
			easeType = Ease.Linear;
		}

		public Sequence Append(Tween t) { return Insert(duration, t); }

		public Sequence Join(Tween t) { return Insert(_lastInsertTime, t); }

		public Sequence Insert(float atPosition, Tween t) {
			DOTween.Remove(t);
			atPosition += t.delay;
			_lastInsertTime = atPosition;
			t.sequenceParent = this;
			if (t.loops < 0) t.loops = 1;
			t.autoKill = false;
			t.delay = 0f;
			t.elapsedDelay = 0;
			t.delayComplete = true;
			t.sequencedPosition = atPosition;
			duration = Math.Max(duration, atPosition + t.fullDuration);
			_children.Add(t);
			return this;
		}

		public Sequence AppendInterval(float interval) {
			_lastInsertTime = duration;
			duration += interval;
			return this;
		}

		// The sequence's position drives its children: forward in order, backward in reverse order.
		internal override void Apply(double t01, bool backward) {
			double to = duration * (easeType == Ease.Linear ? t01 : EaseManager.Evaluate(easeType, (float) t01));
			if (!backward && to >= _at) {
				foreach (var t in _children.ToArray()) {
					if (to >= t.sequencedPosition) t.Goto(to - t.sequencedPosition, false);
				}
			} else {
				for (int i = _children.Count - 1; i >= 0; i--) {
					if (_children[i].started) _children[i].Goto(to - _children[i].sequencedPosition, true);
				}
			}
			_at = to;
		}

		internal override void Deactivate() {
			base.Deactivate();
			foreach (var t in _children) t.Deactivate();
		}
	}
}
