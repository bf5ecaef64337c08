// The maker's serializable resource: read from an asset's JSON into its data class, and written back to data.
using AssetSystem;
using Interfaces;
using Newtonsoft.Json;

namespace ResourceSystem
{
	public class SerializableResource : Resource
	{
		public virtual void Deserialize(SerializedData rawData)
		{
		}

		public virtual SerializedData Serialize()
		{
			return new SerializedData();
		}

		internal void LoadFromAsset(Asset asset)
		{
			DeserializeFromAsset(asset);
		}

		protected virtual void DeserializeFromAsset(Asset asset)
		{
			DeserializeFromAsset<SerializedData>(asset);
		}

		protected void DeserializeFromAsset<T>(Asset asset) where T : SerializedData
		{
			Deserialize(JsonConvert.DeserializeObject<T>(asset.text));
		}
	}
}
