// The maker's asset source: where AssetManager looks for an asset by id.
using RSG;

namespace AssetSystem
{
	public abstract class AssetSource
	{
		public abstract IPromise<Asset> Load(string id);
	}
}
