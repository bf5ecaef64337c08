/*
 * Builds the universe's map data from an asset: the JSON is read as MapUniverseData, the base node
 * fields are filled, and each galaxy entry becomes a MapGalaxyResource in the same order.
 */
using System.Collections.Generic;
using System.Linq;
using AssetSystem;
using Interfaces;

namespace MapSystem
{
    public class MapUniverseResource : MapNodeResource
    {
        public List<MapGalaxyResource> galaxies { get; protected set; }

        /// <summary>
        /// Chooses MapUniverseData as the JSON target, the type Deserialize casts to for its
        /// galaxies.
        /// </summary>
        protected override void DeserializeFromAsset(Asset asset)
        {
            DeserializeFromAsset<MapUniverseData>(asset);
        }

        public override void Deserialize(SerializedData rawData)
        {
            base.Deserialize(rawData);
            galaxies = (rawData as MapUniverseData).galaxies.Select(data => new MapGalaxyResource(data)).ToList();
        }
    }

    public class MapUniverseData : MapNodeData
    {
        public List<MapGalaxyData> galaxies;
    }
}
