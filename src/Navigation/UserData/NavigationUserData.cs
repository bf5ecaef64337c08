/*
 * Persists the navigation suggestion index under the "Navigation" user data key, converting it to
 * and from NavigationUserDataData for storage.
 */
using Interfaces;
using UserDataSystem;

namespace BellaLix {
    // makes sure that we play the same suggestions in the same order each time we start up the app
    public class NavigationUserData : UserData {

        public int currentSuggestionIndex { get; set; }

        public NavigationUserData() {
            key = "Navigation";
        }

        /// <summary>
        /// Builds an instance and loads the saved value into it. Each call returns a new object.
        /// </summary>
        public static NavigationUserData Get() {
            NavigationUserData data = new NavigationUserData();
            data.Load();
            return data;
        }

        #region Serializable Resource
        
        public override SerializedData Serialize() 
        {
            return new NavigationUserDataData() 
            { 
                currentSuggestionIndex = currentSuggestionIndex 
            };
        }
        
        public override void Deserialize(SerializedData rawData)
        {
            NavigationUserDataData data = rawData.Cast<NavigationUserDataData>();

            currentSuggestionIndex = data.currentSuggestionIndex;
        }
        
        #endregion
    }

    /// <summary>
    /// Storage form, holding only the index.
    /// </summary>
    public class NavigationUserDataData : UserDataData {
        public int currentSuggestionIndex;
    }
}
