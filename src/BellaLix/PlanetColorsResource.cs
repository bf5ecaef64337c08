/*
 * Holds a planet's two primary colors. They are stored in PlanetColorsData as HTML color strings,
 * parsed into Color on deserialize and converted back on serialize.
 */
using Interfaces;
using UnityEngine;

namespace BellaLix
{
    public class PlanetColorsResource : ResourceSystem.SerializableResource
    {
        /// <summary>
        /// Builds the resource directly from data rather than from an asset.
        /// </summary>
        public PlanetColorsResource(PlanetColorsData data)
        {
            Deserialize(data);
        }

        public PlanetColorsResource() { }

        public Color primary1 { get; protected set; }
        public Color primary2 { get; protected set; }

        protected override void DeserializeFromAsset(AssetSystem.Asset asset)
        {
            DeserializeFromAsset<PlanetColorsData>(asset);
        }

        public override SerializedData Serialize()
        {
            return new PlanetColorsData
            {
                primary1 = primary1.ToHTML(),
                primary2 = primary2.ToHTML()
            };
        }

        public override void Deserialize(SerializedData rawData)
        {
            // Cast checks the data type, and each string is then parsed by ColorE.FromHTML.
            PlanetColorsData data = rawData.Cast<PlanetColorsData>();
            primary1 = ColorE.FromHTML(data.primary1);
            primary2 = ColorE.FromHTML(data.primary2);
        }
    }

    /// <summary>
    /// Serialized form, with the colors kept as strings.
    /// </summary>
    public class PlanetColorsData : SerializedData
    {
        public string primary1;
        public string primary2;
    }
}
