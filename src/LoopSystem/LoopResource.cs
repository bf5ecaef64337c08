/*
 * An audio resource that also carries the loop's length in beats, read from LoopData on top of the
 * base audio fields.
 */
using AdvancedInspector;
using AssetSystem;
using AudioSystem;
using Interfaces;

namespace LoopSystem {
	public class LoopResource : AudioResource {
		// length in beats; one pass of the clip
		[Inspect] public double duration { get; protected set; }

		public LoopResource () {}

		protected override void DeserializeFromAsset (Asset asset) {
			// Reads the asset as LoopData so the duration field survives deserialization.
			base.DeserializeFromAsset<LoopData>(asset);
		}

		public override void Deserialize (SerializedData rawData) {
			base.Deserialize(rawData);
			// A missing duration comes back 0, which makes LoopPlayer stop rather than play.
			duration = rawData.Cast<LoopData>().duration;
		}
	}

	public class LoopData : AudioData {
		public double duration;
	}
}
