// The maker's asset manager: loads an asset by id from its sources, in the order they were added. A local source answers
// at once, as Unity's Resources.Load does.
using System;
using System.Collections.Generic;
using RSG;

namespace AssetSystem
{
	public class AssetManager : Singleton<AssetManager>
	{
		protected List<AssetSource> _sources = new List<AssetSource>();

		public void AddSource(AssetSource source)
		{
			_sources.Add(source);
		}

		public IPromise<Asset> Load(string id)
		{
			Promise<Asset> promise = new Promise<Asset>();
			LoadFromSource(id, 0, promise, null);
			return promise;
		}

		protected void LoadFromSource(string id, int index, Promise<Asset> promise, Exception lastError)
		{
			if (index >= _sources.Count)
			{
				promise.Reject(new Exception("No asset source has " + id, lastError));
				return;
			}

			_sources[index].Load(id).Then(
				asset => promise.Resolve(asset),
				error => LoadFromSource(id, index + 1, promise, error));
		}
	}
}
