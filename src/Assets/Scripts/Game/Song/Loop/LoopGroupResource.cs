/*
 * Resource holding a group of loops by id. Deserializing keeps only the ids, and LoadDependencies
 * loads the matching LoopResource objects after the base dependencies. loops stays unset until
 * that promise resolves.
 */
using System.Collections.Generic;
using System.Linq;
using AssetSystem;
using Interfaces;
using LoopSystem;
using ResourceSystem;
using RSG;

namespace BellaLix {
	public class LoopGroupResource : SerializableResource {
		protected List<string> _loopIds = new List<string>();

		public List<LoopResource> loops { get; protected set; }

		public LoopGroupResource (LoopGroupData data) {
			Deserialize(data);
		}

		public LoopGroupResource () {}

		protected override void DeserializeFromAsset (Asset asset) {
			base.DeserializeFromAsset<LoopGroupData>(asset);
		}

		public override IPromise LoadDependencies () {
			return Promise.Sequence(
				() => base.LoadDependencies(),
				() => ResourceManager.instance.LoadAll<LoopResource>(_loopIds)
				.Then(loops => {
					// Copies the loaded results into a new list that replaces any earlier one.
					this.loops = new List<LoopResource>(loops);
					return Promise.Resolved();
				})
			);
		}

		public override void Deserialize(SerializedData rawData) {
			LoopGroupData data = rawData.Cast<LoopGroupData>();
			// Keeps the data object's list itself, and Serialize hands that same list back.
			_loopIds = data.loops;
		}

		public override SerializedData Serialize () {
			return new LoopGroupData {
				loops = _loopIds
			};
		}
	}
}
