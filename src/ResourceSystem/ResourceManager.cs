// The maker's resource manager: loads resources by id from the assets, with their dependencies, once per id.
using System;
using System.Collections.Generic;
using System.Linq;
using AssetSystem;
using RSG;

namespace ResourceSystem
{
	public class ResourceManager : Singleton<ResourceManager>
	{
		// Loaded or loading resources by id.
		protected Dictionary<string, object> _promises = new Dictionary<string, object>();

		/// <summary>
		/// Returns the same promise for repeated loads of an id, whether pending or resolved, so
		/// each id's asset is read once. A failed load removes its entry, so a later call tries
		/// again.
		/// </summary>
		public IPromise<T> Load<T>(string id) where T : SerializableResource, new()
		{
			object cached;

			// A cached promise for a different resource type is not returned. A new load replaces
			// it under the same id.
			if (id != null && _promises.TryGetValue(id, out cached) && cached is IPromise<T>)
			{
				return (IPromise<T>)cached;
			}

			if (string.IsNullOrEmpty(id))
			{
				return Promise<T>.Rejected(new ArgumentException("No resource id to load " + typeof(T).Name));
			}

			IPromise<T> promise = Singleton<AssetManager>.instance.Load(id)
				.Then(asset =>
				{
					T resource = new T();
					resource.id = id;
					resource.LoadFromAsset(asset);
					// Resolves with the resource only after its dependencies have loaded.
					return resource.LoadDependencies().Then(() => Promise<T>.Resolved(resource));
				});

			_promises[id] = promise;
			promise.Catch(error => _promises.Remove(id));

			return promise;
		}

		public IPromise<IEnumerable<T>> LoadAll<T>(IEnumerable<string> ids) where T : SerializableResource, new()
		{
			// Resolves once every id has loaded. A null or empty id rejects its own load, and with
			// it the combined promise.
			return Promise<T>.All(ids.Select(id => Load<T>(id)));
		}

		public IPromise LoadDependenciesForResources(params Resource[] resources)
		{
			return LoadDependenciesForResources((IEnumerable<Resource>)resources);
		}

		public IPromise LoadDependenciesForResources(IEnumerable<Resource> resources)
		{
			// Null entries are skipped; if none are left, the combined promise resolves at once.
			return Promise.All(resources.Where(resource => resource != null).Select(resource => resource.LoadDependencies()));
		}
	}
}
