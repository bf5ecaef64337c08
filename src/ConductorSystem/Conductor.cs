/*
 * Keeps a beat clock that advances by tempo beats per second while playing. Update first copies
 * the beat into previousBeat, so [previousBeat, beat) is the span crossed this frame. The audio
 * variants shift both values by the output latency expressed in beats.
 */
using AdvancedInspector;
using ConfigSystem;
using UnityEngine;

namespace ConductorSystem {
	public class Conductor : Singleton<Conductor> {
		[Inspect] public double beat { get; set; }
		[Inspect] public double previousBeat { get; set; }
		[Inspect] public double audioBeat => beat + audioLatencyInBeats;
		[Inspect] public double audioPreviousBeat => previousBeat + audioLatencyInBeats;
		[Inspect] public float audioLatency { get; set; }
		[Inspect] public bool playing { get; set; }
		[Inspect] public float tempo { get; set; }

		/// <summary>
		/// Latency in seconds times beats per second, e.g. 0.1 s at tempo 2 gives 0.2 beats.
		/// </summary>
		protected double audioLatencyInBeats => audioLatency * tempo;

		[Inspect] public void Restart () {
			beat = 0;
			previousBeat = 0;
			playing = true;
		}

		[Inspect] public void Stop () {
			playing = false;
			// Matching previousBeat to beat leaves an empty span, so no beat counts as crossed
			// after stopping.
			previousBeat = beat;
		}

		protected override void AwakeBehavior () {
			base.AwakeBehavior();
			tempo = ConfigManager.instance.Float("conductor.defaultTempo", 2f);
			playing = true;
		}

		protected void Update () {
			previousBeat = beat;
			if (playing) {
				beat += Time.deltaTime * tempo;
			}
		}
	}
}
