/*
 * Planet node data for the path. It converts from the plain PathPlanetData form, where colors are
 * HTML strings, and back again. Each direction calls the base first for the shared node fields.
 */
using AssetSystem;
using PathSystem;

namespace BellaLix
{
	public class PathPlanetResource : PathNodeResource
	{
		public PathPlanetResource(PathPlanetData data) { Deserialize(data); }
		
		public string name { get; protected set; }
		public UnityEngine.Color color1 { get; protected set; }
		public UnityEngine.Color color2 { get; protected set; }
		public int difficulty { get; protected set; }
		public int starsToUnlock { get; protected set; }
		public bool tutorial { get; protected set; }
		public bool giant { get; protected set; }
		
		protected override void DeserializeFromAsset(Asset asset) { DeserializeFromAsset<PathPlanetData>(asset); }
		
		public override void Deserialize(Interfaces.SerializedData rawData)
		{
			base.Deserialize(rawData);
			
			// The as-cast gives null for any other data type, and the next line would then throw,
			// so the input must be a PathPlanetData.
			PathPlanetData data = rawData as PathPlanetData;
			name = data.name;
			// Both colors are parsed from HTML strings with ColorE.
			color1 = ColorE.FromHTML(data.color1);
			color2 = ColorE.FromHTML(data.color2);
			difficulty = data.difficulty;
			starsToUnlock = data.starsToUnlock;
			tutorial = data.tutorial;
			giant = data.giant;
		}
		
		public override Interfaces.SerializedData Serialize()
		{
			// The base result is cast and filled in, so this works only when base.Serialize
			// returns a PathPlanetData.
			PathPlanetData data = base.Serialize() as PathPlanetData;
			data.name = name;
			data.color1 = ColorE.ToHTML(color1);
			data.color2 = ColorE.ToHTML(color2);
			data.difficulty = difficulty;
			data.starsToUnlock = starsToUnlock;
			data.tutorial = tutorial;
			data.giant = giant;
			return data;
		}
	}
	
	/// <summary>
	/// Serialized form with public fields. Colors are stored as HTML strings.
	/// </summary>
	public class PathPlanetData : PathNodeData
	{
		public string name;
		public string color1;
		public string color2;
		public int difficulty;
		public int starsToUnlock;
		public bool tutorial;
		public bool giant;
	}
}
