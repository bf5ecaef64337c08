/*
 * The surface part of a planet template. It holds just the layer prefab name, copied to and from
 * PlanetSurfaceData.
 */
using Interfaces;

namespace BellaLix
{
    public class PlanetSurfaceResource : ResourceSystem.SerializableResource
    {
        /// <summary>
        /// PlanetTemplateResource.Deserialize uses this constructor to build the surface straight
        /// from nested data.
        /// </summary>
        public PlanetSurfaceResource(PlanetSurfaceData data)
        {
            Deserialize(data);
        }

        public string layer { get; protected set; }

        protected override void DeserializeFromAsset(AssetSystem.Asset asset)
        {
            DeserializeFromAsset<PlanetSurfaceData>(asset);
        }

        public override SerializedData Serialize()
        {
            return new PlanetSurfaceData
            {
                layer = layer
            };
        }

        public override void Deserialize(SerializedData rawData)
        {
            PlanetSurfaceData data = rawData.Cast<PlanetSurfaceData>();
            // PlanetSurface uses this string to form its pool path.
            layer = data.layer;
        }
    }

    public class PlanetSurfaceData : SerializedData
    {
        public string layer;
    }
}
