using BellaLix;
using ConfigSystem;
using Interfaces;

namespace MapSystem
{
    /// <summary>
    /// A planet of the map: a level, locked and scored from the same user data as the path's planet.
    /// </summary>
    public class MapPlanetResource : MapNodeResource
    {
        public MapPlanetResource(MapPlanetData data, MapPlanetResource previous)
        {
            Deserialize(data);
            this.previous = previous;
        }

        public MapPlanetResource previous { get; protected set; }
        public bool tutorial { get; protected set; }
        public int starsToUnlock { get; protected set; }

        /// <summary>
        /// Locked while the planet before it has no star, or while fewer stars than starsToUnlock were earned in all
        /// </summary>
        public override bool GetLocked()
        {
            if (!Singleton<ConfigManager>.instance.Bool("level.lockingEnabled", true))
            {
                return false;
            }

            if (previous != null && previous.GetStarsEarned() == 0)
            {
                return true;
            }

            return starsToUnlock > Singleton<InventoryManager>.instance.starsEarned;
        }

        public int GetStarsEarned()
        {
            return LevelUserData.Get(id).starsEarned;
        }

        public int GetPlays()
        {
            return LevelUserData.Get(id).plays;
        }

        public override void Deserialize(SerializedData rawData)
        {
            base.Deserialize(rawData);

            MapPlanetData data = rawData as MapPlanetData;
            tutorial = data.tutorial;
            starsToUnlock = data.starsToUnlock;
        }
    }

    public class MapPlanetData : MapNodeData
    {
        public bool tutorial;
        public int starsToUnlock;
    }
}
