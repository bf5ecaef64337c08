// The maker's asset: the text content found for an id by an asset source.
namespace AssetSystem
{
	public class Asset
	{
		public string id { get; protected set; }
		public string text { get; protected set; }

		public Asset(string id, string text)
		{
			this.id = id;
			this.text = text;
		}
	}
}
