using ResourceSystem;

namespace PathSystem
{
	/// <summary>
	/// The data of a path node; subclasses add what their kind of node shows.
	/// </summary>
	public abstract class PathNodeResource : SerializableResource
	{
		public override void Deserialize(Interfaces.SerializedData rawData)
		{
			PathNodeData data = rawData as PathNodeData;
			id = data.id;
		}

		public override Interfaces.SerializedData Serialize()
		{
			PathNodeData data = new PathNodeData();
			data.id = id;
			return data;
		}
	}

	public class PathNodeData : Interfaces.SerializedData
	{
		public string id;
	}
}
