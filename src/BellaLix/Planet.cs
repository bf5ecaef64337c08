/*
 * A pooled planet holding a PlanetResource. Assigning the resource hands its template's surface
 * and atmosphere resources to the child components.
 */
using AdvancedInspector;
using UnityEngine;

namespace BellaLix
{
    public class Planet : PooledBehavior
    {
        [SerializeField, NotNull]
        protected PlanetAtmosphere _atmosphere;
        [SerializeField, NotNull]
        protected PlanetSurface _surface;

        protected PlanetResource _resource;

        public PlanetResource resource
        {
            get { return _resource; }
            set
            {
                _resource = value;
                // Both resource and resource.template must be non-null here. template is filled by
                // PlanetResource.LoadDependencies.
                _surface.resource = resource.template.surface;
                _atmosphere.resource = resource.template.atmosphere;
            }
        }
    }
}
