// Stand-in for UnityEngine (the Unity engine): AudioSource, silent: it holds its settings, and its play position advances with the simulated time as Unity's audio clock would.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		static readonly HashSet<AudioSource> _active = new HashSet<AudioSource>();
		static AudioSource()
		{
			Simulation.onEarlyUpdate += AdvanceAll;
			Simulation.onReset += () => _active.Clear();
		}

		AudioClip _clip;
		[System.NonSerialized] float _time;
		[System.NonSerialized] double _lastDsp;
		[System.NonSerialized] bool _playing;

		public AudioClip clip { get => _clip; set { if (value != _clip) { Stop(); _clip = value; } } }
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public AudioMixerGroup outputAudioMixerGroup { get; set; }

		public bool isPlaying => _playing;
		public float time { get => _time; set => _time = _clip != null ? Mathf.Clamp(value, 0f, _clip.length) : 0f; }

		public void Play()
		{
			if (_clip == null) return;
			if (_playing) _time = 0f;
			_playing = true;
			_lastDsp = AudioSettings.dspTime;
			_active.Add(this);
		}
		public void Stop() { _playing = false; _time = 0f; _active.Remove(this); }

		static void AdvanceAll()
		{
			var now = AudioSettings.dspTime;
			foreach (var s in new List<AudioSource>(_active))
			{
				if (s == null) { _active.Remove(s); continue; }
				s.Advance(now);
			}
		}
		void Advance(double now)
		{
			var from = _lastDsp;
			_lastDsp = now;
			if (AudioListener.pause || now <= from) return;
			_time += (float)((now - from) * pitch);
			var length = _clip != null ? _clip.length : 0f;
			if (_time < length) return;
			if (loop && length > 0f) _time %= length;
			else Stop();
		}
	}

	public class AudioLowPassFilter : Behaviour
	{
		public float cutoffFrequency { get; set; } = 5000f;
	}

	public class AudioHighPassFilter : Behaviour
	{
		public float cutoffFrequency { get; set; } = 5000f;
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		/// <summary>
		/// In this stub it always returns true and stores nothing. Unity's returns false when no
		/// exposed parameter has that name, and otherwise sets it.
		/// </summary>
		public bool SetFloat(string name, float value) => true;
	}

	public class AudioMixerGroup : Object
	{
		public AudioMixer audioMixer { get; set; }
	}
}
