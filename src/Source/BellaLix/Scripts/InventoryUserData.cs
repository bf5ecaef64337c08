/*
 * Saved record of the inventory totals, stored under the fixed key "Inventory". Get builds an
 * instance and loads it. Serialize and Deserialize copy the two counts to and from
 * InventoryUserDataData, which is the form that gets stored.
 */
using UnityEngine;
using UserDataSystem;

namespace BellaLix
{
    public class InventoryUserData : UserData
    {
        public int soundstonesOwned
        {
            get;
            set;
        }

        public int starsEarned
        {
            get;
            set;
        }

        public InventoryUserData() : base()
        {
            // Every instance uses the same key, so all of them read and write one shared saved
            // entry.
            key = "Inventory";
        }

        public static InventoryUserData Get()
        {
            // Each call makes a fresh instance loaded from storage rather than returning a shared
            // one.
            InventoryUserData userData = new InventoryUserData();

            userData.Load();

            return userData;
        }

        public override Interfaces.SerializedData Serialize()
        {
            InventoryUserDataData data = new InventoryUserDataData();

            data.starsEarned = starsEarned;
            data.soundstonesOwned = soundstonesOwned;

            return data;
        }

        public override void Deserialize(Interfaces.SerializedData rawData)
        {
            InventoryUserDataData data = rawData.Cast<InventoryUserDataData>();

            starsEarned = data.starsEarned;
            soundstonesOwned = data.soundstonesOwned;
        }
    }

    /// <summary>
    /// Plain field container that Serialize fills and Deserialize reads.
    /// </summary>
    public class InventoryUserDataData : UserDataData
    {
        public int soundstonesOwned;
        public int starsEarned;
    }
}
