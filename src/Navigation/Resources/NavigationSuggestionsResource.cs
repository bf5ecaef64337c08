using AdvancedInspector;
using Interfaces;
using AssetSystem;
using ResourceSystem;
using System.Collections.Generic;
using System.Linq;

namespace BellaLix
{
    /// <summary>
    /// A list of suggestions for what to play next.
    /// </summary>
    public class NavigationSuggestionsResource : SerializableResource
    {
        #region Fields

        /// <summary>
        /// Starts empty so suggestions is never null before deserialization.
        /// </summary>
        protected List<NavigationSuggestionResource> _suggestions = new List<NavigationSuggestionResource>();

        #endregion

        #region Properties
        [Inspect]
        public List<NavigationSuggestionResource> suggestions
        {
            get
            {
                return _suggestions;
            }
        }
        #endregion

        #region Serializable Resource


        protected override void DeserializeFromAsset(Asset asset)
        {
            base.DeserializeFromAsset<NavigationSuggestionsData>(asset);
        }

        public override SerializedData Serialize()
        {
            return new NavigationSuggestionsData()
            {
                suggestions = _suggestions.Select(suggestion => suggestion.Serialize() as NavigationSuggestionData).ToList()
            };
        }
        
        public override void Deserialize(SerializedData rawData)
        {
            NavigationSuggestionsData data = rawData.Cast<NavigationSuggestionsData>();

            // Replaces the list and keeps the data order. Stored suggestion indexes refer to this
            // order, so reordering the data shifts what a saved index points to. data.suggestions
            // must not be null.
            _suggestions = data.suggestions.Select(suggestionData =>
                new NavigationSuggestionResource(suggestionData)
            ).ToList();
        }

        #endregion
    }

    /// <summary>
    /// Serialized Navigation Suggestions data
    /// </summary>
    public class NavigationSuggestionsData : SerializedData
    {
        /// <summary>
        /// A list of suggestions, in the order that they should be played by a new player
        /// </summary>
        public List<NavigationSuggestionData> suggestions;
    }
}
