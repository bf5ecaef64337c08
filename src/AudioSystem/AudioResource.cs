/*
 * Holds deserialized audio data, which is a mixer group name, a sample rate, a length and raw
 * samples, and builds a mono AudioClip from it the first time clip is read. Deserialize clears the
 * cached clip, so the next read rebuilds it from the new data.
 */
using System.Collections.Generic;
using AdvancedInspector;
using Interfaces;
using ResourceSystem;
using UnityEngine;

namespace AudioSystem {
	public class AudioResource : SerializableResource {
		protected AudioClip _clip;
		protected int _frequency;

		[Inspect] public string audioGroup { get; protected set; }
		public AudioClip clip => _clip ?? (_clip = CreateClip());
		[Inspect] public float length { get; protected set; }
		[Inspect] public int numSamples => samples.Length;
		public float[] samples { get; protected set; }

		public AudioResource () {}

		public override void Deserialize (SerializedData rawData) {
			var data = rawData.Cast<AudioData>();
			audioGroup = data.audioGroup;
			_frequency = data.frequency;
			length = data.length;
			samples = data.samples.ToArray();
			_clip = null;
		}

		// The clip holds length seconds at the data's frequency, each sample of the data held over its share of the clip.
		protected AudioClip CreateClip () {
			var frequency = _frequency > 0 ? _frequency : AudioSettings.outputSampleRate;
			// For example, 2 seconds at 44100 Hz gives 88200 frames; a length of zero still gives
			// one frame.
			var numFrames = Mathf.Max(1, Mathf.RoundToInt(length * frequency));
			var clip = AudioClip.Create(id, numFrames, 1, frequency, false);
			// With no samples, nothing is written to the clip.
			if (numSamples > 0) {
				var buffer = new float[numFrames];
				for (var i = 0; i < numFrames; i++) {
					// For example, 4 samples over 8 frames map frames 0 to 7 onto indexes
					// 0,0,1,1,2,2,3,3, and the index stays below numSamples. The long product
					// keeps i * numSamples from overflowing int.
					buffer[i] = samples[(int) ((long) i * numSamples / numFrames)];
				}
				clip.SetData(buffer, 0);
			}
			return clip;
		}
	}

	public class AudioData : SerializedData {
		public string audioGroup;
		public int frequency;
		public float length;
		public List<float> samples = new List<float>();
	}
}
