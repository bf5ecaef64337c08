/*
 * A template resource whose surface and atmosphere data are embedded inline rather than referenced
 * by id. Deserialize builds both sub-resources from the nested data, and Serialize writes them
 * back. LoadDependencies runs the base dependencies, then loads the dependencies of both
 * sub-resources through ResourceManager.
 */
using Interfaces;
using RSG;

namespace BellaLix
{
    public class PlanetTemplateResource : ResourceSystem.SerializableResource
    {
        public PlanetTemplateResource(PlanetTemplateData data)
        {
            Deserialize(data);
        }

        public PlanetTemplateResource() { }

        public PlanetAtmosphereResource atmosphere { get; protected set; }
        public PlanetSurfaceResource surface { get; protected set; }

        protected override void DeserializeFromAsset(AssetSystem.Asset asset)
        {
            DeserializeFromAsset<PlanetTemplateData>(asset);
        }

        public override IPromise LoadDependencies()
        {
            // Both sub-resources must already exist, so Deserialize has to run before this.
            return Promise.Sequence(
                () => base.LoadDependencies(),
                () => Singleton<ResourceSystem.ResourceManager>.instance.LoadDependenciesForResources(new ResourceSystem.Resource[]
                {
                    surface,
                    atmosphere
                })
            );
        }

        public override SerializedData Serialize()
        {
            return new PlanetTemplateData
            {
                surface = surface.Serialize().Cast<PlanetSurfaceData>(),
                atmosphere = atmosphere.Serialize().Cast<PlanetAtmosphereData>()
            };
        }

        public override void Deserialize(SerializedData rawData)
        {
            PlanetTemplateData data = rawData.Cast<PlanetTemplateData>();
            // Each call replaces both sub-resources with new instances.
            surface = new PlanetSurfaceResource(data.surface);
            atmosphere = new PlanetAtmosphereResource(data.atmosphere);
        }
    }

    public class PlanetTemplateData : SerializedData
    {
        public PlanetSurfaceData surface;
        public PlanetAtmosphereData atmosphere;
    }
}
