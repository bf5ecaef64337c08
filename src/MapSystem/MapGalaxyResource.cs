/*
 * Holds a galaxy's solar systems, each built from its data when the galaxy is deserialized. The
 * galaxy counts as locked only while every one of its solar systems is locked.
 */
using System.Collections.Generic;
using System.Linq;
using Interfaces;

namespace MapSystem
{
    public class MapGalaxyResource : MapNodeResource
    {
        public MapGalaxyResource(MapGalaxyData data) { Deserialize(data); }

        public List<MapSolarSystemResource> solarSystems { get; protected set; }

        public override bool GetLocked()
        {
            // All is true for an empty list, so a galaxy with no solar systems is locked; one
            // unlocked system unlocks the galaxy.
            return solarSystems.All(solarSystem => solarSystem.GetLocked());
        }

        public override void Deserialize(SerializedData rawData)
        {
            base.Deserialize(rawData);
            // The data must be MapGalaxyData; any other type gives null from the cast and throws
            // here.
            solarSystems = (rawData as MapGalaxyData).solarSystems.Select(data => new MapSolarSystemResource(data)).ToList();
        }
    }

    public class MapGalaxyData : MapNodeData
    {
        public List<MapSolarSystemData> solarSystems;
    }
}
