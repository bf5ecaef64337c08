// The maker's resource: something the game loads by id, which may depend on other resources.
using RSG;

namespace ResourceSystem
{
	public class Resource
	{
		public string id { get; set; }

		public virtual IPromise LoadDependencies()
		{
			return Promise.Resolved();
		}
	}
}
