/*
 * A pooled surface that spawns the layer prefab named by its resource. Assigning the resource
 * reclaims any current layer and spawns a new one as a child. Reclaiming the surface also reclaims
 * its layer.
 */
using AdvancedInspector;
using UnityEngine;

namespace BellaLix
{
    public class PlanetSurface : PooledBehavior
    {
        protected PlanetSurfaceResource _resource;

        public PlanetSurfaceLayer layer { get; protected set; }

        public PlanetSurfaceResource resource
        {
            get { return _resource; }
            set
            {
                _resource = value;
                UpdateLayer();
            }
        }

        protected void UpdateLayer()
        {
            if (layer != null)
            {
                Singleton<PoolManager>.instance.Reclaim(layer);
            }

            // A layer value of "Glass" would give the pool path "Planet/Surface/Layer/Glass".
            string path = string.Format("Planet/Surface/Layer/{0}", resource.layer);
            layer = Singleton<PoolManager>.instance.SpawnAndAttach<PlanetSurfaceLayer>(path, gameObject, true);
        }

        public override void OnReclaim()
        {
            base.OnReclaim();
            if (layer != null)
            {
                Singleton<PoolManager>.instance.Reclaim(layer);
                // Cleared so a later resource assignment does not reclaim the same layer again.
                layer = null;
            }
        }
    }
}
