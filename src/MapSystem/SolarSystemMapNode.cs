/*
 * Shows a solar system on the celestial map. Initializing it spawns one pooled planet node for
 * each planet resource, in list order, adds each node as a child, and tints the body with the
 * resource's two colors.
 */
using BellaLix;

namespace MapSystem
{
    public class SolarSystemMapNode : CelestialMapNode
    {
        protected SolarSystemMapNodeBody _body;

        public override void Initialize(MapNodeResource resource)
        {
            base.Initialize(resource);

            // Any resource other than a MapSolarSystemResource makes this cast null, and the loop
            // then throws.
            foreach (MapPlanetResource planetResource in (resource as MapSolarSystemResource).planets)
            {
                PlanetMapNode planet = Singleton<PoolManager>.instance.Spawn<PlanetMapNode>("Map/Nodes/Planet");
                planet.Initialize(planetResource);
                AddChild(planet);
            }

            _body.color1 = resource.color1;
            _body.color2 = resource.color2;
        }

        protected override void SpawnBody()
        {
            _body = Singleton<PoolManager>.instance.SpawnAndAttach<SolarSystemMapNodeBody>("Map/Bodies/SolarSystem", _bodyContainer);
        }

        protected override void ReclaimBody()
        {
            // Clearing the field after reclaiming leaves the node with no reference to a pooled
            // body that may be reused elsewhere.
            Singleton<PoolManager>.instance.Reclaim(_body);
            _body = null;
        }
    }
}
