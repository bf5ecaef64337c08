// Stand-in for UnityEngine (the Unity engine): Random, Unity's random numbers drawn for real from a seedable generator.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random _random = new System.Random();

		/// <summary>
		/// The same seed gives other numbers than Unity's generator.
		/// </summary>
		public static void InitState(int seed) { _random = new System.Random(seed); }

		// float range: both ends included; int range: max excluded (Unity's rule)
		public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive == maxExclusive) return minInclusive;
			return minInclusive < maxExclusive ? _random.Next(minInclusive, maxExclusive) : maxExclusive + 1 + _random.Next(0, minInclusive - maxExclusive);
		}
		public static float value => (float)(_random.Next(0, 16777217) / 16777216.0);
	}
}
