/*
 * Finds a planet by resource id through a depth-first walk of the map tree from MapManager's root.
 * Each node is checked before its children, and the children are checked in order. The first match
 * is returned, or null when no planet has that id.
 */
using MapSystem;

namespace BellaLix
{
	/// <summary>
	/// Finds the odyssey's planets on the celestial map.
	/// </summary>
	public class OdysseyMapManager : Singleton<OdysseyMapManager>
	{
		public PlanetMapNode GetPlanetById(string id)
		{
			return FindPlanet(Singleton<MapManager>.instance.root, id);
		}

		protected PlanetMapNode FindPlanet(MapNode node, string id)
		{
			PlanetMapNode planet = node as PlanetMapNode;
			if (planet != null && planet.resource.id == id)
			{
				return planet;
			}

			foreach (MapNode child in node.children)
			{
				planet = FindPlanet(child, id);
				if (planet != null)
				{
					return planet;
				}
			}

			return null;
		}
	}
}
