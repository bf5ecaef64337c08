// The maker's tween holder over a DOTween sequence: KillAndReset starts a fresh sequence, the rest builds it,
// Promise() resolves when it completes. Between(true) runs on unscaled time (UI animating while the game is frozen).
using DG.Tweening;
using RSG;

namespace InBetween
{
	public class Between
	{
		protected bool _independentUpdate;
		protected Sequence _sequence;
		protected Promise _promise;
		protected bool _complete;

		public Between(bool independentUpdate = false)
		{
			_independentUpdate = independentUpdate;
		}

		public bool playing
		{
			get { return _sequence != null && _sequence.IsPlaying(); }
		}

		// Stops the current sequence (killing it, or only pausing it when it should stay in DOTween's manager) and starts a new one.
		public Between KillAndReset(bool removeFromManager = true)
		{
			if (_sequence != null)
			{
				if (removeFromManager)
				{
					_sequence.Kill();
				}
				else
				{
					_sequence.Pause();
				}
			}

			_promise = null;
			_complete = false;

			Sequence sequence = DOTween.Sequence().SetUpdate(_independentUpdate);
			sequence.OnComplete(() => OnSequenceComplete(sequence));
			_sequence = sequence;

			return this;
		}

		public Between Append(Tween tween)
		{
			current.Append(tween);
			return this;
		}

		public Between Join(Tween tween)
		{
			current.Join(tween);
			return this;
		}

		public Between Insert(float atPosition, Tween tween)
		{
			current.Insert(atPosition, tween);
			return this;
		}

		public Between AppendInterval(float interval)
		{
			current.AppendInterval(interval);
			return this;
		}

		public Between SetLoops(int loops, LoopType loopType)
		{
			current.SetLoops(loops, loopType);
			return this;
		}

		public IPromise Promise()
		{
			if (_promise == null)
			{
				_promise = new Promise();

				if (_complete)
				{
					_promise.Resolve();
				}
			}

			return _promise;
		}

		protected Sequence current
		{
			get
			{
				if (_sequence == null || !_sequence.IsActive())
				{
					KillAndReset();
				}

				return _sequence;
			}
		}

		protected void OnSequenceComplete(Sequence sequence)
		{
			if (sequence != _sequence)
			{
				return;
			}

			_complete = true;

			if (_promise != null)
			{
				_promise.Resolve();
			}
		}
	}
}
