/*
 * Holds the ordered planets of the odyssey path. When loaded it rebuilds PathPlanetResource
 * objects from OdysseyPathData, and when saved it turns them back into data.
 */
using System.Collections.Generic;
using AssetSystem;
using System.Linq;
using UnityEngine;
using ResourceSystem;

namespace BellaLix
{
    /// <summary>
    /// The ordered list of planets on the odyssey path.
    /// </summary>
    public class OdysseyPathResource : SerializableResource
    {
        #region Properties

        public List<PathPlanetResource> planets { get; protected set; }

        #endregion

        #region Serializable Resource


        protected override void DeserializeFromAsset(Asset asset)
        {
            base.DeserializeFromAsset<OdysseyPathData>(asset);
        }

        public override void Deserialize(Interfaces.SerializedData rawData)
        {
            OdysseyPathData pathData = rawData as OdysseyPathData;
            // Planets keep the order of the data list, which is the order OdysseyPathManager adds
            // their nodes to the path.
            planets = pathData.planets.Select(planetData => new PathPlanetResource(planetData)).ToList();
        }

        public override Interfaces.SerializedData Serialize()
        {
            OdysseyPathData pathData = new OdysseyPathData();
            // Each planet serializes itself, and the result is converted back to PathPlanetData.
            pathData.planets = planets.Select(planet => planet.Serialize() as PathPlanetData).ToList();
            return pathData;
        }
        #endregion
    }

    public class OdysseyPathData : Interfaces.SerializedData
    {
        public List<PathPlanetData> planets;
    }
}
