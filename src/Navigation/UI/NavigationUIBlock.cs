/*
 * Map-screen panel that presents the current navigation suggestion. When it expands, it asks
 * NavigationManager for the suggestion, looks up the planet, and fills in the planet name, the
 * hologram colors, a recommendation line and a hint. Its transition value fades an icon group out
 * while the planet container grows. The go button collapses the panel and moves the map to the
 * suggested planet.
 */
using System;
using DG.Tweening;
using MapSystem;
using static BellaLix.SinglePlayerGameplay;
using TMPro;
using UnityEngine;
using UserInterface;

namespace BellaLix

{
    /// <summary>
    /// The UI element that appears when we're at the main map screen,
    /// and gives the user a way to start the experience.
    /// </summary>
    public class NavigationUIBlock : BasicUIBlock
    {
        protected PlanetMapNode _planet;

        [SerializeField, NotNull] protected TextMeshProUGUI _hintText;
        [SerializeField, NotNull] protected CanvasGroup _iconGroup;
        [SerializeField, NotNull] protected GameObject _planetContainer;
        [SerializeField, NotNull] protected PlanetHologram _planetHologram;
        [SerializeField, NotNull] protected TextMeshProUGUI _planetNameText;
        [SerializeField, NotNull] protected TextMeshProUGUI _recommendationText;

        /// <summary>
        /// At transition 0 the icons are fully opaque and the planet container has zero scale. At 1
        /// the icons are transparent and the planet is full size, with linear blending in between.
        /// </summary>
        public override float transition
        {
            set
            {
                base.transition = value;

                _iconGroup.alpha = 1 - value;

                float scale = value;
                _planetContainer.transform.localScale = _planetContainer.transform.localScale
                    .SetX(scale)
                    .SetY(scale)
                    .SetZ(scale);
            }
        }

        /// <summary>
        /// Called when the go button is pressed
        /// </summary>
        public void OnGoPressed()
        {
            Action action = () =>
            {
                Collapse();
                MapManager.instance.SelectNodeThroughHierarchyAnimated(_planet);
            };

            // Runs the action through DOTween with zero delay and with time scale ignored. This
            // keeps it out of the button press itself, and it still fires while the game's time
            // scale is zero.
            DOVirtual.DelayedCall(0f, () => action(), ignoreTimeScale: true);
        }

        protected override void OnWillExpand()
        {
            NavigationSuggestionResource suggestion = NavigationManager.instance.GetCurrentSuggestion();
            if (suggestion == null)
            {
                LogE.Error(this, "No suggestion found.");
                return;
            }

            // Looked up again from the level id and kept, so the go button knows which planet to
            // select.
            _planet = OdysseyMapManager.instance.GetPlanetById(suggestion.levelId);
            if (_planet == null)
            {
                LogE.Error(this, "No planet found to play next.");
                return;
            }

            _planetNameText.text = _planet.planetResource.name;
            _planetHologram.color1 = _planet.planetResource.color1;
            _planetHologram.color2 = _planet.planetResource.color2;

            // A planet that has never been played gets the discovery text first, whatever mode is
            // suggested.
            if (_planet.planetResource.GetPlays() == 0)
            {
                _recommendationText.text = "Discover new planet!";
            }
            else if (suggestion.gameMode == GameMode.Casual)
            {
                _recommendationText.text = "Earn more stars";
            }
            else
            {
                _recommendationText.text = "Visit at Night!"; // user has earned 3 stars because they are playing mastery
            }

            UpdateHint();
        }

        protected void UpdateHint()
        {
            // The hint about tapping outside appears only when the block can be collapsed;
            // otherwise the hint text is cleared.
            if (!collapsible)
            {
                _hintText.text = string.Empty;
            }
            else
            {
                _hintText.text = "tap outside to explore";
            }
        }
    }
}
