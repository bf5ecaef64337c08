using System.Collections.Generic;
using System.Linq;
using Interfaces;

namespace MapSystem
{
    public class MapSolarSystemResource : MapNodeResource
    {
        public MapSolarSystemResource(MapSolarSystemData data) { Deserialize(data); }

        /// <summary>
        /// The planets in the order they are played: each one after the first is unlocked by the one before it
        /// </summary>
        public List<MapPlanetResource> planets { get; protected set; }

        public override bool GetLocked()
        {
            return planets.All(planet => planet.GetLocked());
        }

        public override void Deserialize(SerializedData rawData)
        {
            base.Deserialize(rawData);

            planets = new List<MapPlanetResource>();
            foreach (MapPlanetData data in (rawData as MapSolarSystemData).planets)
            {
                planets.Add(new MapPlanetResource(data, planets.LastOrDefault()));
            }
        }
    }

    public class MapSolarSystemData : MapNodeData
    {
        public List<MapPlanetData> planets;
    }
}
