/*
 * Chooses which level and game mode to recommend next on the map, and shows that choice through a
 * single NavigationUIBlock. Suggestions come from an ordered resource that loads asynchronously,
 * and the chosen position is stored in NavigationUserData so it survives restarts. Whenever the
 * block is shown or the suggestion is read, the stored index moves forward to the first suggestion
 * that is neither completed nor locked. Finishing the suggested level in the suggested mode
 * advances the index by one. The public calls tolerate both the resource not having loaded yet and
 * the block not existing.
 */
using System;
using AdvancedInspector;
using Gamelogic.Extensions;
using static BellaLix.SinglePlayerGameplay;
using MapSystem;
using UserInterface;
using ResourceSystem;
using UnityEngine;

namespace BellaLix
{
    public class NavigationManager : Singleton<NavigationManager>
    {
        #region Fields

        protected int _currentSuggestionIndex;
        protected NavigationUIBlock _block;

        [Inspect]
        protected NavigationSuggestionsResource _resource;
        protected NavigationUserData _userData;

        #endregion

        #region Properties

        [Inspect]
        protected int currentSuggestionIndex
        {
            get
            {
                return _currentSuggestionIndex;
            }

            // Every assignment writes the index to user data and saves it at once, so it persists
            // if the app closes. AwakeBehavior sets the field directly so it does not re-save the
            // value it just loaded.
            set
            {
                _currentSuggestionIndex = value;

                _userData.currentSuggestionIndex = currentSuggestionIndex;
                _userData.Save();
            }
        }

        /// <summary>
        /// Null while the suggestions are still loading, and also when the index is -1 or past the
        /// end of the list. The index goes past the end after the last suggestion's level is
        /// completed.
        /// </summary>
        protected NavigationSuggestionResource currentSuggestion
        {
            get
            {
                if (_resource == null)
                {
                    return null;
                }

                if (currentSuggestionIndex < 0 || currentSuggestionIndex >= _resource.suggestions.Count)
                {
                    return null;
                }

                return _resource.suggestions[currentSuggestionIndex];
            }
        }

        /// <summary>
        /// Returns true if the current suggestion is part of the tutorial.
        /// </summary>
        protected bool currentSuggestionIsTutorial
        {
            get
            {
                if (currentSuggestion == null || currentSuggestion.planet == null)
                {
                    return false;
                }

                return currentSuggestion.planet.planetResource.tutorial;
            }
        }

        #endregion

        #region Public

        public RSG.IPromise Collapse()
        {
            if (_block == null)
            {
                return RSG.Promise.Resolved();
            }

            return _block.Collapse();
        }

        public RSG.IPromise Expand()
        {
            if (_block == null)
            {
                return RSG.Promise.Resolved();
            }

            return _block.Expand();
        }

        /// <summary>
        /// The block reference is cleared before the promise resolves. Afterwards Collapse and
        /// Expand resolve at once, and the next Show spawns a fresh block.
        /// </summary>
        public RSG.IPromise Hide(bool animated = true)
        {
            if (_block == null)
            {
                return RSG.Promise.Resolved();
            }

            RSG.IPromise hidePromise = _block.HideAndRemove(animated);
            _block = null;

            return hidePromise;
        }

        /// <summary>
        /// Removes any existing block first, so at most one is on screen. If no suggestion is
        /// eligible, nothing is shown.
        /// </summary>
        public void Show(UIBlock.State startState = UIBlock.State.Expanded)
        {
            Hide();
            UpdateCurrentSuggestion();

            if (currentSuggestion == null)
            {
                return;
            }

            _block = UIBlock.SpawnAndShow<NavigationUIBlock>("Navigation/UI/Navigation", startState, false, !currentSuggestionIsTutorial);
        }

        public NavigationSuggestionResource GetCurrentSuggestion()
        {
            UpdateCurrentSuggestion();
            return currentSuggestion;
        }

        #endregion

        #region Protected

        private static string _resourceId = "navigation.suggestions";

        protected void LoadSuggestions()
        {
            ResourceManager.instance.Load<NavigationSuggestionsResource>(_resourceId).Then((NavigationSuggestionsResource resource) =>
            {
                _resource = resource;
            }).Catch((Exception error) =>
            {
                LogE.Error(this, "Could not load Navigation suggestions data from " + _resourceId + ". Resource system returned error: " + error);
            });
        }

        /// <summary>
        /// Keeps the current position when it, or a later entry, is still playable; otherwise it
        /// restarts the scan from the top. Example: with suggestions [A completed, B locked, C
        /// open] and index 0, the scan from 0 skips A and B and the index becomes 2. If the index
        /// is past the end, currentSuggestion is null and only the scan from 0 runs.
        /// </summary>
        protected void UpdateCurrentSuggestion()
        {
            if (_resource == null)
            {
                return;
            }

            if (currentSuggestion != null)
            {
                int newSuggestionIndexOfCurrentSuggestion = LookForSuggestion(currentSuggestionIndex);
                if (newSuggestionIndexOfCurrentSuggestion >= 0)
                {
                    currentSuggestionIndex = newSuggestionIndexOfCurrentSuggestion;
                    return;
                }
            }

            int newSuggestionIndex = LookForSuggestion(0);
            if (newSuggestionIndex < 0)
            {
                LogE.Error(this, "No suggestion was found when trying to update the current suggestion.");
                // An index of -1 makes currentSuggestion null, so Show spawns nothing until some
                // suggestion becomes eligible.
                currentSuggestionIndex = -1;
            }
            else
            {
                currentSuggestionIndex = newSuggestionIndex;
            }
        }

        /// <summary>
        /// Returns the first index at or after startIndex whose suggestion is neither completed nor
        /// locked. Returns -1 when there is none or when the resource has not loaded.
        /// </summary>
        protected int LookForSuggestion(int startIndex)
        {
            if (_resource == null)
            {
                return -1;
            }

            for (int i = startIndex; i < _resource.suggestions.Count; i++)
            {
                NavigationSuggestionResource suggestion = _resource.suggestions[i];
                if (suggestion.completed)
                {
                    continue;
                }

                if (suggestion.locked)
                {
                    continue;
                }

                return i;
            }

            return -1;
        }

        /// <summary>
        /// The index moves only when the completion matches both the suggested level id and the
        /// suggested game mode. The next UpdateCurrentSuggestion then skips any entries that are
        /// already completed or locked.
        /// </summary>
        protected void OnLevelCompleted(string levelId, GameMode gameMode)
        {
            if (currentSuggestion == null)
            {
                return;
            }

            if (levelId != currentSuggestion.levelId)
            {
                return;
            }

            if (gameMode != currentSuggestion.gameMode)
            {
                return;
            }

            currentSuggestionIndex++;
        }

        #endregion

        #region Behaviors

        protected override void AwakeBehavior()
        {
            base.AwakeBehavior();

            _userData = NavigationUserData.Get();

            LoadSuggestions();
            // The index is read before the asynchronous load finishes, and currentSuggestion stays
            // null until the resource arrives.
            _currentSuggestionIndex = _userData.currentSuggestionIndex;

            LevelManager.instance.OnLevelCompleted += OnLevelCompleted;
        }

        #endregion
    }
}
