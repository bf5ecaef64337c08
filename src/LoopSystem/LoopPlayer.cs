/*
 * Plays one loop in step with the Conductor's latency-adjusted beat. Each Update derives the
 * loop's length in seconds and the position within it from beat, start beat and tempo. It then
 * starts or restarts an AudioSource at a pitch that stretches the clip to that length, and seeks
 * it when it drifts. It stops the source before the start beat, when the conductor stops, or when
 * tempo or duration is not positive.
 */
using AdvancedInspector;
using AudioSystem;
using ConductorSystem;
using UnityEngine;

namespace LoopSystem {
	// Plays a loop in time with the Conductor's heard beat, from startBeat on, until stopped.
	public class LoopPlayer {
		protected AudioSource _source;

		[Inspect] public float currentTime { get; protected set; }
		[Inspect] public float durationInSeconds { get; protected set; }
		[Inspect] public LoopResource loop { get; protected set; }
		[Inspect] public double startBeat { get; set; }

		public LoopPlayer (LoopResource loop, double startBeat) {
			this.loop = loop;
			this.startBeat = startBeat;
		}

		public void Stop () {
			if (_source == null) {
				return;
			}
			_source.Stop();
			_source = null;
		}

		public void Update (float resyncThreshold) {
			var conductor = Conductor.instance;
			var beat = conductor.audioBeat;

			// Guards the divisions below; a zero tempo or loop duration stops playback instead.
			if (conductor.tempo <= 0f || loop.duration <= 0) {
				Stop();
				return;
			}

			// Beats divided by beats per second, e.g. an 8-beat loop at tempo 2 lasts 4 s.
			durationInSeconds = (float) (loop.duration / conductor.tempo);

			if (beat < startBeat) {
				currentTime = 0f;
				Stop();
				return;
			}

			// Beats since the start, wrapped to one pass, in seconds, e.g. beat 21, start 4,
			// duration 8: 17 % 8 = 1 beat, 0.5 s at tempo 2.
			currentTime = (float) (((beat - startBeat) % loop.duration) / conductor.tempo);

			if (!conductor.playing) {
				Stop();
				return;
			}

			// Pitch that fits the clip to the loop length, e.g. a 4.4 s clip over a 4 s loop plays
			// at 1.1.
			var speed = loop.clip.length / durationInSeconds;
			// A new source is needed when there is none, it stopped, or it now holds another clip.
			if (_source == null || !_source.isPlaying || _source.clip != loop.clip) {
				_source = AudioManager.instance.Play(loop, speed: speed);
				_source.loop = true;
			}
			_source.pitch = speed;

			var clipTime = currentTime * speed;
			// Small drift is left alone, so the source is seeked only when it strays more than the
			// threshold from the beat position.
			if (Mathf.Abs(_source.time - clipTime) > resyncThreshold) {
				_source.time = clipTime;
			}
		}
	}
}
