/*
 * Atmosphere description: two lists of layer type names that PlanetAtmosphere turns into pooled
 * stratosphere and weather prefabs.
 */
using System.Collections.Generic;
using AssetSystem;
using Interfaces;
using ResourceSystem;

namespace BellaLix
{
	public class PlanetAtmosphereResource : SerializableResource
	{
		public PlanetAtmosphereResource(PlanetAtmosphereData data) => Deserialize(data);

		public List<string> stratospheres { get; protected set; }
		public List<string> weathers { get; protected set; }
		
		protected override void DeserializeFromAsset(Asset asset) { DeserializeFromAsset<PlanetAtmosphereData>(asset); }
		
		public override SerializedData Serialize()
		{
			// The same list objects are handed out, so a change to either list shows up in both
			// the resource and the data.
			return new PlanetAtmosphereData
			{
				stratospheres = stratospheres,
				weathers = weathers
			};
		}

		public override void Deserialize(SerializedData rawData)
		{
			PlanetAtmosphereData data = rawData.Cast<PlanetAtmosphereData>();
			// Lists are taken as they are, so a missing list stays null.
			stratospheres = data.stratospheres;
			weathers = data.weathers;
		}
	}
	
	public class PlanetAtmosphereData : SerializedData
	{
		public List<string> stratospheres;
		public List<string> weathers;
	}
}
