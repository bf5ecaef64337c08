using AdvancedInspector;
using UnityEngine;

namespace BellaLix
{
	/// <summary>
	/// Counts frames to give the average frame rate since the counters were last reset.
	/// </summary>
	public class FPSMonitor : Behavior
	{
		protected int _frames;
		protected float _time;

		[Inspect]
		public float avgFPS
		{
			get { return _time > 0.0f ? _frames / _time : 0.0f; }
		}

		public void ResetCounters()
		{
			_frames = 0;
			_time = 0.0f;
		}

		protected void Update()
		{
			_frames++;
			_time += Time.unscaledDeltaTime;
		}
	}
}
