// The maker's asset source: where AssetManager looks for an asset by id, under the source's base path.
using RSG;

namespace AssetSystem
{
	public abstract class AssetSource
	{
		protected string _basePath;

		protected AssetSource(string basePath)
		{
			_basePath = basePath;
		}

		public abstract IPromise<Asset> Load(string id);
	}
}
