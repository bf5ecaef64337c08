/*
 * Describes one recommended play as a level id plus a game mode. From the star count of the
 * matching map planet it works out whether the suggestion is already completed or still locked.
 * The planet is looked up by level id on every read, so locked and completed always follow current
 * progress. Serialize and Deserialize convert to and from NavigationSuggestionData, and the
 * constructor deserializes that data directly.
 */
using System;
using AdvancedInspector;
using Gamelogic.Extensions;
using static BellaLix.SinglePlayerGameplay;
using Interfaces;
using AssetSystem;
using MapSystem;
using System.Linq;
using ResourceSystem;

namespace BellaLix
{
    /// <summary>
    /// Indicates what to play next, for a single suggestion.
    /// </summary>
    public class NavigationSuggestionResource : SerializableResource
    {
        public NavigationSuggestionResource(NavigationSuggestionData data)
        {
            Deserialize(data);
        }

        #region Fields

        [Inspect]
        public string levelId { get; protected set; }
        [Inspect]
        public GameMode gameMode { get; protected set; }

        /// <summary>
        /// Resolved through OdysseyMapManager on each access; null when no planet has this level
        /// id.
        /// </summary>
        [Inspect]
        public PlanetMapNode planet
        {
            get
            {
                return OdysseyMapManager.instance.GetPlanetById(levelId);
            }
        }

        /// <summary>
        /// A missing planet counts as unlocked, and a locked planet locks every suggestion for it.
        /// Mastery suggestions on non-tutorial planets also stay locked until the planet has 3
        /// stars.
        /// </summary>
        [Inspect]
        public bool locked
        {
            get
            {
                if (planet == null)
                {
                    return false;
                }

                if (planet.planetResource.GetLocked())
                {
                    return true;
                }

                var starsEarned = planet.planetResource.GetStarsEarned();

                if (gameMode == GameMode.Mastery && !planet.planetResource.tutorial && starsEarned < 3)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Casual counts as done at 3 stars and Mastery at 5; any other mode is never completed.
        /// Example: a planet with 4 stars has a completed Casual suggestion and an open Mastery
        /// one, since 4 is at least 3 but below 5.
        /// </summary>
        [Inspect]
        public bool completed 
        {
            get
            {
                if (planet == null)
                {
                    return false;
                }

                int starsEarned = planet.planetResource.GetStarsEarned();
                if (gameMode == GameMode.Casual && starsEarned >= 3)
                {
                    return true;
                }

                if (gameMode == GameMode.Mastery && starsEarned >= 5)
                {
                    return true;
                }

                return false;
            }
        }

        #endregion

        #region Methods
        #endregion

        #region Serializable Resource

        protected override void DeserializeFromAsset(Asset asset)
        {
            // Tells the base asset loader which data type the asset holds.
            base.DeserializeFromAsset<NavigationSuggestionData>(asset);
        }

        public override SerializedData Serialize()
        {
            return new NavigationSuggestionData()
            {
                levelId = levelId,
                gameMode = gameMode
            };
        }

        public override void Deserialize(SerializedData rawData)
        {
            NavigationSuggestionData data;
            data = rawData.Cast<NavigationSuggestionData>();

            levelId = data.levelId;
            gameMode = data.gameMode;
        }

        #endregion
    }

    /// <summary>
    /// Serialized Navigation Suggestion data
    /// </summary>
    public class NavigationSuggestionData : SerializedData
    {
        /// <summary>
        /// The level to play
        /// </summary>
        public string levelId;

        /// <summary>
        /// The game mode to play on
        /// </summary>
        public GameMode gameMode;
    }
}
