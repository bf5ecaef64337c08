/*
 * Resource form of LeadData. It holds notes per beat, channel and note counts, and the sections as
 * SectionResource objects, converting both ways with Deserialize and Serialize. It can be built
 * directly from data or filled from an asset. Its dependency load runs the base step and then
 * loads every section's dependencies.
 */
using System.Collections.Generic;
using System.Linq;
using AssetSystem;
using Interfaces;
using ResourceSystem;
using RSG;

namespace BellaLix {
	public class LeadResource : SerializableResource {
		public int notesPerBeat { get; protected set; }
		public int numChannels { get; protected set; }
		public int numNotes { get; protected set; }
		public List<SectionResource> sections { get; protected set; }

		public LeadResource (LeadData data) {
			Deserialize(data);
		}

		public LeadResource () {}

		protected override void DeserializeFromAsset (Asset asset) {
			base.DeserializeFromAsset<LeadData>(asset);
		}

		public override IPromise LoadDependencies () {
			// Sequence waits for the base load to resolve before starting the section loads.
			return Promise.Sequence(
				() => base.LoadDependencies(),
				() => ResourceManager.instance.LoadDependenciesForResources(sections.Select(section => (Resource)section))
			);
		}

		public override void Deserialize (SerializedData rawData) {
			LeadData data = rawData.Cast<LeadData>();
			notesPerBeat = data.notesPerBeat;
			numChannels = data.numChannels;
			numNotes = data.numNotes;
			// Each section is wrapped in a new SectionResource; Serialize turns them back into
			// SectionData.
			sections = data.sections.Select(sectionData => new SectionResource(sectionData)).ToList();
		}

		public override SerializedData Serialize () {
			return new LeadData {
				notesPerBeat = notesPerBeat,
				numChannels = numChannels,
				numNotes = numNotes,
				sections = sections.Select(section => section.Serialize().Cast<SectionData>()).ToList()
			};
		}
	}
}
