// Stand-in for UnityEngine (the Unity engine): AudioClip, a holder of sample data, and AudioSettings whose dspTime follows the simulated unscaled time.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		float[] _data;

		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length => frequency > 0 ? (float)samples / frequency : 0f;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, _data = new float[lengthSamples * channels] };

		// offsetSamples counts sample frames; data holds interleaved channels
		public bool GetData(float[] data, int offsetSamples)
		{
			int start = offsetSamples * channels, count = Math.Max(0, Math.Min(data.Length, _data.Length - start));
			Array.Copy(_data, start, data, 0, count);
			return true;
		}
		public bool SetData(float[] data, int offsetSamples)
		{
			int start = offsetSamples * channels, count = Math.Max(0, Math.Min(data.Length, _data.Length - start));
			Array.Copy(data, 0, _data, start, count);
			return true;
		}
	}

	public static class AudioSettings
	{
		public static double dspTime => Time.unscaledTime;
		public static int outputSampleRate => 48000;
	}

	public static class AudioListener
	{
		static AudioListener() { Simulation.onReset += () => pause = false; }
		public static bool pause { get; set; }
	}
}
