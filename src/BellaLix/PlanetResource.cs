/*
 * A planet resource that stores only the ids of a template and a color set. LoadDependencies
 * resolves these through ResourceManager in order: base dependencies, then the template, then the
 * colors, assigning each property as its load resolves. Until that finishes, template and colors
 * remain null. Serialize writes the ids back, not the loaded objects.
 */
using Interfaces;
using RSG;

namespace BellaLix
{
    public class PlanetResource : ResourceSystem.SerializableResource
    {
        /// <summary>
        /// Filled only by Deserialize and used as lookup keys in LoadDependencies.
        /// </summary>
        protected string _colorsId;
        protected string _templateId;

        public PlanetResource(PlanetData data)
        {
            Deserialize(data);
        }

        public PlanetResource() { }

        public PlanetColorsResource colors { get; protected set; }
        public PlanetTemplateResource template { get; protected set; }

        protected override void DeserializeFromAsset(AssetSystem.Asset asset)
        {
            DeserializeFromAsset<PlanetData>(asset);
        }

        public override IPromise LoadDependencies()
        {
            // Promise.Sequence starts each step only after the previous step's promise resolves.
            return Promise.Sequence(
                () => base.LoadDependencies(),
                () => Singleton<ResourceSystem.ResourceManager>.instance.Load<PlanetTemplateResource>(_templateId).Then((PlanetTemplateResource template) =>
                {
                    this.template = template;
                    return Promise.Resolved();
                }),
                () => Singleton<ResourceSystem.ResourceManager>.instance.Load<PlanetColorsResource>(_colorsId).Then((PlanetColorsResource colors) =>
                {
                    this.colors = colors;
                    return Promise.Resolved();
                })
            );
        }

        public override SerializedData Serialize()
        {
            return new PlanetData
            {
                colors = _colorsId,
                template = _templateId
            };
        }

        public override void Deserialize(SerializedData rawData)
        {
            PlanetData data = rawData.Cast<PlanetData>();
            _colorsId = data.colors;
            _templateId = data.template;
        }
    }

    public class PlanetData : SerializedData
    {
        public string colors;
        public string template;
    }
}
