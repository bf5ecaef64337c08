/*
 * Resource form of a single phase. It is built from PhaseData, either directly or from an asset,
 * and Serialize turns it back into PhaseData. The enter and exit transitions become
 * TransitionResource objects, and their dependencies load after the base resource's own. Scalar
 * fields are copied, while the loopGroups list is assigned by reference in both directions, so the
 * data and the resource share one list.
 */
using System.Collections.Generic;
using AssetSystem;
using Interfaces;
using ResourceSystem;
using RSG;

namespace BellaLix {
	public class PhaseResource : SerializableResource {
		#region API

		public bool blind { get; protected set; }
		public TransitionResource enterTransition { get; protected set; }
		public TransitionResource exitTransition { get; protected set; }
		public bool freeplay { get; protected set; }
		public int layer { get; protected set; }
		public int lengthInMeasures { get; protected set; }
		public List<int> loopGroups { get; protected set; }
		public string name { get; protected set; }
		public int section { get; protected set; }

		public PhaseResource (PhaseData data) {
			Deserialize(data);
		}

		/// <summary>
		/// Leaves every property at its default until a Deserialize call fills them.
		/// </summary>
		public PhaseResource () {}

		#endregion

		#region Internal

		// Serialized Resource lifecycle

		protected override void DeserializeFromAsset (Asset asset) {
			base.DeserializeFromAsset<PhaseData>(asset);
		}

		// Resource lifecycle

		public override IPromise LoadDependencies () {
			// Promise.Sequence waits for the base load to resolve before starting the transitions'
			// loads.
			return Promise.Sequence(
				() => base.LoadDependencies(),
				() => Singleton<ResourceManager>.instance.LoadDependenciesForResources(enterTransition, exitTransition)
			);
		}

		// Serialization

		public override void Deserialize (SerializedData rawData) {
			var data = (PhaseData) rawData;

			blind = data.blind;
			// Each call builds fresh transition resources, replacing any previous ones.
			enterTransition = new TransitionResource(data.enterTransition);
			exitTransition = new TransitionResource(data.exitTransition);
			freeplay = data.freeplay;
			layer = data.layer;
			lengthInMeasures = data.lengthInMeasures;
			loopGroups = data.loopGroups;
			name = data.name;
			section = data.section;
		}

		public override SerializedData Serialize () {
			return new PhaseData {
				blind = blind,
				enterTransition = (TransitionData) enterTransition.Serialize(),
				exitTransition = (TransitionData) exitTransition.Serialize(),
				freeplay = freeplay,
				layer = layer,
				lengthInMeasures = lengthInMeasures,
				loopGroups = loopGroups,
				name = name,
				section = section
			};
		}

		#endregion
	}
}
