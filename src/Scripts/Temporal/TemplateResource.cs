/*
 * Resource form of a whole template. It converts each PhaseData into a PhaseResource, keeping
 * their order, and converts them back when serializing. Loading dependencies first runs the base
 * load, then the dependencies of every phase through ResourceManager.
 */
using System.Collections.Generic;
using System.Linq;
using AssetSystem;
using Interfaces;
using ResourceSystem;
using RSG;

namespace BellaLix {
	public class TemplateResource : SerializableResource {
		#region Editor

		public string name { get; protected set; }
		public int numLayers { get; protected set; }
		public int numSections { get; protected set; }
		public List<PhaseResource> phases { get; protected set; }

		public TemplateResource (TemplateData data) {
			Deserialize(data);
		}

		/// <summary>
		/// Leaves phases null until Deserialize runs, so Serialize or LoadDependencies before that
		/// would read a null list.
		/// </summary>
		public TemplateResource () {}

		#endregion

		#region Internal

		// Serialized Resource lifecycle

		protected override void DeserializeFromAsset (Asset asset) {
			base.DeserializeFromAsset<TemplateData>(asset);
		}

		// Resource lifecycle

		public override IPromise LoadDependencies () {
			return Promise.Sequence(
				() => base.LoadDependencies(),
				() => Singleton<ResourceManager>.instance.LoadDependenciesForResources(phases.Select(phase => (Resource) phase))
			);
		}

		// Serialization

		public override void Deserialize (SerializedData rawData) {
			var data = (TemplateData) rawData;

			name = data.name;
			numLayers = data.numLayers;
			numSections = data.numSections;
			// Builds a new list on each call, in the same order as the data. Each phase in turn
			// builds its own transition resources.
			phases = data.phases.Select(phaseData => new PhaseResource(phaseData)).ToList();
		}

		public override SerializedData Serialize () {
			return new TemplateData {
				name = name,
				numLayers = numLayers,
				numSections = numSections,
				phases = phases.Select(phase => (PhaseData) phase.Serialize()).ToList()
			};
		}

		#endregion
	}
}
