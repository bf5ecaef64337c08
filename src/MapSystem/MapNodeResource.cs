using Interfaces;
using ResourceSystem;
using UnityEngine;

namespace MapSystem
{
    /// <summary>
    /// A node of the map: its name and colours; locked is worked out by each kind of node.
    /// </summary>
    public abstract class MapNodeResource : SerializableResource
    {
        public string name { get; protected set; }
        public Color color1 { get; protected set; }
        public Color color2 { get; protected set; }

        public virtual bool GetLocked()
        {
            return false;
        }

        public override void Deserialize(SerializedData rawData)
        {
            MapNodeData data = rawData as MapNodeData;
            if (data.id != null)
            {
                id = data.id;
            }

            name = data.name;
            color1 = ColorE.FromHTML(data.color1);
            color2 = ColorE.FromHTML(data.color2);
        }
    }

    public class MapNodeData : SerializedData
    {
        public string id;
        public string name;
        public string color1;
        public string color2;
    }
}
