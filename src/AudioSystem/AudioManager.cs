/*
 * Plays audio resources on a pool of AudioSource child objects, reusing any source that is not
 * playing and adding one when all are busy. Each sound is routed to a mixer group found by path,
 * which is created on first use and cached. The groups and SetParameter use the mixer made in
 * AwakeBehavior, so both need that step to have run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace AudioSystem {
	public class AudioManager : Singleton<AudioManager> {
		protected Dictionary<string, AudioMixerGroup> _groups = new Dictionary<string, AudioMixerGroup>();
		protected AudioMixer _mixer;
		protected List<AudioSource> _sources = new List<AudioSource>();

		// Plays the resource's clip once on a free source routed to the mixer group formatId (the resource's own group by default).
		public AudioSource Play (
			AudioResource resource,
			string formatId = null,
			float speed = 1f,
			bool enablingLowPassFilter = false,
			float cuttoffFrequencyLowPassFilter = 22000f,
			bool enablingHighPassFilter = false,
			float cuttoffFrequencyHighPassFilter = 10f
		) {
			// A null resource is logged and yields null, so callers must check the returned source
			// before using it.
			if (resource == null) {
				LogE.Error(this, "no audio resource to play");
				return null;
			}

			var source = FreeSource();
			source.clip = resource.clip;
			source.loop = false;
			source.time = 0f;
			source.pitch = speed;
			// An explicit formatId wins over the resource's own group; when both are null or
			// empty, Group yields null and the source plays through no mixer group.
			source.outputAudioMixerGroup = Group(formatId ?? resource.audioGroup);

			// FreeSource gives every source both filters, and both are set on each play so a
			// reused source keeps nothing from its previous sound.
			var lowPassFilter = source.GetComponent<AudioLowPassFilter>();
			lowPassFilter.enabled = enablingLowPassFilter;
			lowPassFilter.cutoffFrequency = cuttoffFrequencyLowPassFilter;

			var highPassFilter = source.GetComponent<AudioHighPassFilter>();
			highPassFilter.enabled = enablingHighPassFilter;
			highPassFilter.cutoffFrequency = cuttoffFrequencyHighPassFilter;

			source.Play();
			return source;
		}

		public void SetParameter (string name, float value) {
			_mixer.SetFloat(name, value);
		}

		/// <summary>
		/// Sources are never removed, so the list grows to the largest number of sounds that have
		/// played at the same time.
		/// </summary>
		protected AudioSource FreeSource () {
			foreach (var source in _sources) {
				if (!source.isPlaying) {
					return source;
				}
			}

			var sourceObject = new GameObject("AudioSource");
			sourceObject.transform.SetParent(transform);
			var newSource = sourceObject.AddComponent<AudioSource>();
			newSource.playOnAwake = false;
			sourceObject.AddComponent<AudioLowPassFilter>();
			sourceObject.AddComponent<AudioHighPassFilter>();
			_sources.Add(newSource);
			return newSource;
		}

		protected AudioMixerGroup Group (string path) {
			if (string.IsNullOrEmpty(path)) {
				return null;
			}

			AudioMixerGroup group;
			if (!_groups.TryGetValue(path, out group)) {
				group = new AudioMixerGroup { name = path, audioMixer = _mixer };
				_groups[path] = group;
			}
			return group;
		}

		protected override void AwakeBehavior () {
			base.AwakeBehavior();
			_mixer = new AudioMixer { name = "Master" };
		}
	}
}
