/*
 * Keeps an atmosphere's pooled stratosphere and weather layers in step with its resource. Each
 * assignment of resource reclaims every current layer to the pool. It then spawns one prefab,
 * parented to this object, for each type name the resource lists.
 */
using System.Collections.Generic;
using System.Linq;
using AdvancedInspector;
using DG.Tweening;
using Gamelogic.Extensions;
using ResourceSystem;

namespace BellaLix
{
	public class PlanetAtmosphere : Behavior 
	{
		protected PlanetAtmosphereResource _resource;
		
		[Inspect]
		protected List<PlanetAtmosphereStratosphere> _stratospheres = new List<PlanetAtmosphereStratosphere>();
		[Inspect]
		protected List<PlanetAtmosphereWeather> _weathers = new List<PlanetAtmosphereWeather>();

		public PlanetAtmosphereResource resource
		{
			get
			{
				return _resource;
			}
			// Refresh runs on every assignment, even of the same resource, and it dereferences the
			// resource, so the value must not be null.
			set
			{
				_resource = value;
				Refresh();
			}
		}
		
		#region Utility
		
		protected void Refresh()
        {
            // Each existing layer is handed to the pool before the list is rebuilt, so no spawned
            // layer is left orphaned.
            _stratospheres.Clear(stratosphere => PoolManager.instance.Reclaim(stratosphere));
            // Each listed name spawns its own layer, so a repeated name gives duplicate layers.
            _stratospheres = resource.stratospheres.Select(stratosphereType => CreateStratosphere(stratosphereType)).ToList();
			
            _weathers.Clear(weather => PoolManager.instance.Reclaim(weather));
            _weathers = resource.weathers.Select(weatherType => CreateWeather(weatherType)).ToList();
        }

		protected PlanetAtmosphereStratosphere CreateStratosphere(string stratosphereType)
		{
			// A type name T resolves to the prefab path Planet/Atmosphere/Stratosphere/T.
			string prefabPath = string.Format("Planet/Atmosphere/Stratosphere/{0}", stratosphereType);
			return PoolManager.instance.SpawnAndAttach<PlanetAtmosphereStratosphere>(prefabPath, gameObject, true);
		}

		protected PlanetAtmosphereWeather CreateWeather(string weatherType)
		{
			// Weather prefabs resolve the same way under Planet/Atmosphere/Weather/.
			string prefabPath = string.Format("Planet/Atmosphere/Weather/{0}", weatherType);
			return PoolManager.instance.SpawnAndAttach<PlanetAtmosphereWeather>(prefabPath, gameObject, true);
		}
		
		#endregion
	}
}
