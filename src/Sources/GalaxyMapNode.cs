/*
 * Galaxy map node. Initialize spawns one pooled solar system node per entry in the galaxy resource
 * and adds each as an orbiting child, which assigns its size and random orbit. It then colors the
 * galaxy body that base Initialize spawned through SpawnBody. ReclaimBody returns that body to the
 * pool.
 */
using UnityEngine;
using Gamelogic.Extensions;
using MapSystem;
using RSG;
using ConductorSystem;
using AudioSystem;
using RendererSystem;
using AdvancedInspector;
using LoopSystem;
using ParallaxSystem;
using ResourceSystem;

namespace BellaLix
{
    public class GalaxyMapNode : CelestialMapNode
    {
        protected GalaxyMapNodeBody _body;

        /// <summary>
        /// The resource must be a MapGalaxyResource; otherwise the cast is null and the loop
        /// throws. _body exists only after base.Initialize has called SpawnBody.
        /// </summary>
        public override void Initialize(MapNodeResource resource)
        {
            base.Initialize(resource);

            MapGalaxyResource galaxyResource = resource as MapGalaxyResource;

            foreach (MapSolarSystemResource solarSystemResource in galaxyResource.solarSystems)
            {
                SolarSystemMapNode solarSystemMapNode = CreateSolarSystem(solarSystemResource);

                AddChild(solarSystemMapNode);
            }

            _body.color1 = resource.color1;
            _body.color2 = resource.color2;
        }

        protected SolarSystemMapNode CreateSolarSystem(MapSolarSystemResource resource)
        {
            // Each solar system is fully initialized before AddChild gives it a size and orbit.
            SolarSystemMapNode solarSystem = Singleton<PoolManager>.instance.Spawn<SolarSystemMapNode>("Map/Nodes/SolarSystem");
            solarSystem.Initialize(resource);
            return solarSystem;
        }

        protected override void SpawnBody()
        {
            _body = Singleton<PoolManager>.instance.SpawnAndAttach<GalaxyMapNodeBody>("Map/Bodies/Galaxy", _bodyContainer);
        }

        protected override void ReclaimBody()
        {
            Singleton<PoolManager>.instance.Reclaim(_body);
            // Clearing the reference prevents reuse of a body now owned by the pool.
            _body = null;
        }
    }
}
