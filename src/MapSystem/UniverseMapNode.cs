/*
 * Initialize returns before the universe resource has loaded. The galaxy children and body colors
 * appear only when the load promise resolves, and a failed load is only logged, so the node keeps
 * no galaxies.
 */
using BellaLix;
using ResourceSystem;

namespace MapSystem
{
    /// <summary>
    /// The root of the celestial map: loads the universe resource and adds its galaxies.
    /// </summary>
    public class UniverseMapNode : CelestialMapNode
    {
        protected UniverseMapNodeBody _body;

        public override void Initialize(string id)
        {
            base.Initialize(id);

            // ResourceManager caches promises by id, so initializing again with the same id reuses
            // that load rather than reading the asset again.
            Singleton<ResourceManager>.instance.Load<MapUniverseResource>(id)
                .Then(resource =>
                {
                    // For this load, the universe resource is stored only here, after loading
                    // succeeds.
                    _resource = resource;

                    foreach (MapGalaxyResource galaxyResource in resource.galaxies)
                    {
                        GalaxyMapNode galaxy = Singleton<PoolManager>.instance.Spawn<GalaxyMapNode>("Map/Nodes/Galaxy");
                        galaxy.Initialize(galaxyResource);
                        AddChild(galaxy);
                    }

                    _body.color1 = resource.color1;
                    _body.color2 = resource.color2;
                })
                .Catch(error => LogE.Error(this, "Could not load the universe " + id + ": " + error));
        }

        protected override void SpawnBody()
        {
            _body = Singleton<PoolManager>.instance.SpawnAndAttach<UniverseMapNodeBody>("Map/Bodies/Universe", _bodyContainer);
        }

        protected override void ReclaimBody()
        {
            Singleton<PoolManager>.instance.Reclaim(_body);
            _body = null;
        }
    }
}
