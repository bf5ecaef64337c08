/*
 * Holds a transition's length in measures and its list of loop group numbers. It converts between
 * these properties and the plain TransitionData record in both directions.
 */
using System.Collections.Generic;
using Interfaces;
using ResourceSystem;
using UnityEngine;

namespace BellaLix
{
	public class TransitionResource : SerializableResource
	{
		public int lengthInMeasures { get; protected set; }
		public List<int> loopGroups { get; protected set; }

		/// <summary>
		/// Runs the parameterless constructor first, then fills the properties from the given data.
		/// </summary>
		public TransitionResource(TransitionData data) : this()
		{
			Deserialize(data);
		}

		public TransitionResource()
		{

		}

		protected override void DeserializeFromAsset(AssetSystem.Asset asset)
		{
			base.DeserializeFromAsset<TransitionData>(asset);
		}

		public override void Deserialize(SerializedData rawData)
		{
			var data = rawData.Cast<TransitionData>();
			lengthInMeasures = data.lengthInMeasures;
			// The list reference is assigned rather than copied, so the resource and the data
			// object share one list.
			loopGroups = data.loopGroups;
		}

		public override SerializedData Serialize() {
			// Builds a new record from the current property values, again passing the same list
			// reference.
			return new TransitionData {
				lengthInMeasures = lengthInMeasures,
				loopGroups = loopGroups,
			};
		}
	}

	public class TransitionData : SerializedData
	{
		public int lengthInMeasures;
		public List<int> loopGroups;
	}
}
