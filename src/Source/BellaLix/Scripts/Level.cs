/*
 * Pooled level object that spawns a planet and a sun as children when it is spawned and returns
 * them to the pool when it is reclaimed. It also holds the level resource, planet resource and
 * song passed to Initialize. Setting resource forwards its planet data to the child planet, so
 * Initialize only works between OnSpawn and OnReclaim.
 */
using ConductorSystem;
using UnityEngine;

namespace BellaLix
{
    public class Level : PooledBehavior
    {
        public Planet planet
        {
            get;
            protected set;
        }

        public PathPlanetResource planetResource
        {
            get;
            set;
        }

        public LevelResource resource
        {
            get
            {
                return _resource;
            }

            set
            {
                _resource = value;
                // planet is null before OnSpawn and after OnReclaim, so assigning resource at
                // those times throws a NullReferenceException.
                planet.resource = resource.planet;
            }
        }
        protected LevelResource _resource;

        public Song song
        {
            get;
            protected set;
        }

        public Sun sun
        {
            get;
            protected set;
        }

        public void Initialize(LevelResource resource, PathPlanetResource planetResource, Song song)
        {
            this.resource = resource;
            this.planetResource = planetResource;
            this.song = song;
        }

        public override void OnSpawn()
        {
            base.OnSpawn();

            planet = PoolManager.instance.SpawnAndAttach<Planet>("Planet/Planet", gameObject, true);

            sun = PoolManager.instance.SpawnAndAttach<Sun>("Sun/Sun", gameObject, true);
        }

        public override void OnReclaim()
        {
            base.OnReclaim();

            PoolManager.instance.Reclaim(planet);

            // Clears the references so that a reused Level never points at children that are back
            // in the pool.
            planet = null;

            PoolManager.instance.Reclaim(sun);

            sun = null;

            // Clears the backing field directly, because the setter would dereference the planet
            // that has just become null.
            _resource = null;
        }
    }
}
