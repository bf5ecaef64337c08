// Stand-in for UnityEngine (the Unity engine): Time, advanced by Simulation.RunFrame (scaled and unscaled simulated time).
namespace UnityEngine
{
	public static class Time
	{
		internal static double _time, _unscaled;

		public static float time => (float)_time;
		public static float deltaTime { get; private set; }
		public static float unscaledTime => (float)_unscaled;
		public static float unscaledDeltaTime { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			// Here deltaTime is always dt times timeScale with no cap, whereas Unity clamps it to
			// Time.maximumDeltaTime.
			deltaTime = dt * timeScale;
			_unscaled += dt;
			_time += deltaTime;
		}

		internal static void Reset()
		{
			_time = _unscaled = 0;
			deltaTime = unscaledDeltaTime = 0f;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}
