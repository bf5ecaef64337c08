// The maker's asset: the text content found for an id by an asset source.
namespace AssetSystem
{
	public class Asset
	{
		public string text { get; protected set; }

		public Asset(string text)
		{
			this.text = text;
		}
	}
}
