// The maker's endless watcher: keeps the window [position - behind, position + ahead) filled by its owner's generator,
// creating each range entering the window and destroying each range leaving it, once.

namespace EndlessSystem
{
	public class EndlessWatcher : Behavior
	{
		protected float _position;
		protected float _windowRadiusBehind;
		protected float _windowRadiusAhead;

		protected bool _hasWindow;
		protected float _windowStart;
		protected float _windowEnd;

		protected IEndlessGenerator _generator;

		public float position
		{
			get { return _position; }
			set
			{
				_position = value;
				UpdateWindow();
			}
		}

		public float windowRadiusBehind
		{
			get { return _windowRadiusBehind; }
			set { _windowRadiusBehind = value; }
		}

		public float windowRadiusAhead
		{
			get { return _windowRadiusAhead; }
			set { _windowRadiusAhead = value; }
		}

		// [start, end) of the positions whose elements exist; empty, at minus infinity, before the first position.
		public float[] currentWindow
		{
			get
			{
				if (!_hasWindow)
				{
					return new float[] { float.NegativeInfinity, float.NegativeInfinity };
				}

				return new float[] { _windowStart, _windowEnd };
			}
		}

		protected IEndlessGenerator generator
		{
			get
			{
				if (_generator == null)
				{
					_generator = GetComponentInParent<IEndlessGenerator>();
				}

				return _generator;
			}
		}

		// The owner was reclaimed: everything in the window goes, and the next position starts afresh.
		public void OnOwnerReclaim()
		{
			if (_hasWindow && generator != null)
			{
				generator.DestroyElementsInRange(_windowStart, _windowEnd);
			}

			_hasWindow = false;
		}

		protected void UpdateWindow()
		{
			if (generator == null)
			{
				return;
			}

			float start = _position - _windowRadiusBehind;
			float end = _position + _windowRadiusAhead;

			if (!_hasWindow || end <= _windowStart || start >= _windowEnd)
			{
				if (_hasWindow)
				{
					generator.DestroyElementsInRange(_windowStart, _windowEnd);
				}

				SetWindow(start, end);
				generator.CreateElementsInRange(start, end);
				return;
			}

			float oldStart = _windowStart;
			float oldEnd = _windowEnd;
			SetWindow(start, end);

			if (start > oldStart)
			{
				generator.DestroyElementsInRange(oldStart, start);
			}

			if (end < oldEnd)
			{
				generator.DestroyElementsInRange(end, oldEnd);
			}

			if (start < oldStart)
			{
				generator.CreateElementsInRange(start, oldStart);
			}

			if (end > oldEnd)
			{
				generator.CreateElementsInRange(oldEnd, end);
			}
		}

		protected void SetWindow(float start, float end)
		{
			_hasWindow = true;
			_windowStart = start;
			_windowEnd = end;
		}
	}
}
