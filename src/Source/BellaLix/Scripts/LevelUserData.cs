/*
 * Saved per-level record holding best scores for each difficulty, play counts, a seen flag and
 * star ratings. Each record is stored under its level id. LevelManager loads it with Get, updates
 * it and saves it when a level starts and when it is completed. Deserialize folds two legacy score
 * fields into their current equivalents by keeping the larger value, while Serialize writes only
 * the current fields.
 */
using UnityEngine;
using UserDataSystem;

namespace BellaLix
{
    public class LevelUserData : UserData
    {
        public string levelId
        {
            get;
            protected set;
        }

        public float bestScoreEasy
        {
            get;
            set;
        }

        public float bestScoreMedium
        {
            get;
            set;
        }

        public float bestScoreHard
        {
            get;
            set;
        }

        public bool isSeen
        {
            get;
            set;
        }

        public int plays
        {
            get;
            set;
        }

        public int playsInEasy
        {
            get;
            set;
        }

        public int playsInMedium
        {
            get;
            set;
        }

        public int playsInHard
        {
            get;
            set;
        }

        public int previousStarsEarned
        {
            get;
            set;
        }

        public int starsEarned
        {
            get;
            set;
        }

        public LevelUserData(string levelId) : base()
        {
            this.levelId = levelId;

            // The storage key is the level id, so each level has its own saved entry.
            key = levelId;
        }

        public static LevelUserData Get(string levelId)
        {
            // Each call returns a new instance loaded from storage, not a cached one.
            LevelUserData userData = new LevelUserData(levelId);

            userData.Load();

            return userData;
        }

        public override Interfaces.SerializedData Serialize()
        {
            // The legacy fields are not written here and stay at their defaults in the saved data.
            LevelUserDataData data = new LevelUserDataData();

            data.bestScoreEasy = bestScoreEasy;
            data.bestScoreMedium = bestScoreMedium;
            data.bestScoreHard = bestScoreHard;
            data.isSeen = isSeen;
            data.plays = plays;
            data.playsInEasy = playsInEasy;
            data.playsInMedium = playsInMedium;
            data.playsInHard = playsInHard;
            data.previousStarsEarned = previousStarsEarned;
            data.starsEarned = starsEarned;

            return data;
        }

        public override void Deserialize(Interfaces.SerializedData rawData)
        {
            LevelUserDataData data = rawData.Cast<LevelUserDataData>();

            // legacy data obsoletion
            bestScoreEasy = Mathf.Max(data.bestScoreCasual, data.bestScoreEasy);
            // Medium has no legacy counterpart and is copied as is.
            bestScoreMedium = data.bestScoreMedium;
            // An older mastery score of 0.8 with a hard score of 0.6 becomes a hard best of 0.8.
            bestScoreHard = Mathf.Max(data.bestScoreMastery, data.bestScoreHard);
            isSeen = data.isSeen;
            plays = data.plays;
            playsInEasy = data.playsInEasy;
            playsInMedium = data.playsInMedium;
            playsInHard = data.playsInHard;
            previousStarsEarned = data.previousStarsEarned;
            // previousStarsEarned holds the rating from before the last completed run and is
            // reloaded along with the new rating.
            starsEarned = data.starsEarned;
        }
    }

    /// <summary>
    /// Stored form of LevelUserData. bestScoreCasual and bestScoreMastery are only read by
    /// Deserialize.
    /// </summary>
    public class LevelUserDataData : UserDataData
    {
        public bool isSeen;
        public int plays;
        public int previousStarsEarned;
        public int starsEarned;
        public int playsInEasy;
        public int playsInMedium;
        public int playsInHard;
        public float bestScoreEasy;
        public float bestScoreMedium;
        public float bestScoreHard;
        public float bestScoreCasual;
        public float bestScoreMastery;
        public int playsInDay;
        public int playsInNight;
    }
}
