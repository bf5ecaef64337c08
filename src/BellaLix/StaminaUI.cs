/*
 * Drives a stamina panel. Every frame, UpdateUI copies stamina, regeneration time and soundstone
 * count from StaminaManager and InventoryManager into texts, a radial meter and button states. The
 * add button logs an analytics event and requests a rewarded video from GameAdManager; the buy
 * button starts a purchase through GameIAPManager; the refill button hands off to
 * StaminaUIManager. The two processing flags are public, and their setters show or hide the
 * loading spinners.
 */
using System;
using AdvancedInspector;
using AnalyticsSystem;
using ResourceSystem;
using UnityEngine;
using StaminaSystem;
using TMPro;
using UnityEngine.Events;
using UserInterface;

namespace BellaLix {
    public class StaminaUI : Behavior {
        protected bool _rewardedVideoProcessing;
        protected bool _iapProcessing;
        [SerializeField, NotNull] protected UIButton _addButton;
        [SerializeField, NotNull] protected UISpinner _addLoadingSpinner;
        [SerializeField, NotNull] protected UIButton _buyButton;
        [SerializeField, NotNull] protected UISpinner _buyLoadingSpinner;
        [SerializeField, NotNull] protected FadeInTransition _notificationTransition;
        [SerializeField, NotNull] protected TextMeshProUGUI _notificationText;
        [SerializeField, NotNull] protected UIButton _refillButton;
        [SerializeField, NotNull] protected TextMeshProUGUI _soundstonesOwnedText;
        [SerializeField, NotNull] protected TextMeshProUGUI _staminaAvailableText;
        [SerializeField, NotNull] protected TextMeshProUGUI _staminaMaxText;
        [SerializeField, NotNull] protected Meters.RadialMeter _staminaMeter;
        [SerializeField, NotNull] protected TextMeshProUGUI _regenerationTimeText;
        /// <summary>
        /// Read only by UpdateUI to gate the add button; nothing in this class sets it.
        /// </summary>
        [Inspect] public bool rewardedVideosAvailable { get; set; }
        [Inspect] public bool rewardedVideoProcessing {
            get => _rewardedVideoProcessing;
            set {
                _rewardedVideoProcessing = value;
                // Only the spinner changes here; the add button picks up the new value on the next
                // UpdateUI.
                if (rewardedVideoProcessing) {
                    _addLoadingSpinner.ShowFade();
                } else {
                    _addLoadingSpinner.HideFade();
                }
            }
        }
        [Inspect] public bool iapProcessing {
            get => _iapProcessing;
            set {
                _iapProcessing = value;
                if (iapProcessing) {
                    _buyLoadingSpinner.ShowFade();
                } else {
                    _buyLoadingSpinner.HideFade();
                }
                // Unlike the add button, the buy button is disabled right here and UpdateUI never
                // touches it, so it stays off until iapProcessing is set back to false.
                _buyButton.interactable = !iapProcessing;
            }
        }
        public void ShowNotification(string text) {
            _notificationText.text = text;
            _notificationTransition.Animate();
        }
        public void ResetNotification() {
            _notificationTransition.ResetUI();
        }
        public void OnAddButtonClicked() {
            Singleton<AnalyticsManager>.instance.LogEvent("stamina_showAd", Singleton<StaminaManager>.instance.analyticsSharedParameters);
            // Set before the video request so the next UpdateUI disables the add button while the
            // request runs.
            rewardedVideoProcessing = true;
            Singleton<GameAdManager>.instance.ShowRewardedVideo();
        }
        public void OnBuyButtonClicked() {
            iapProcessing = true;
            Singleton<GameIAPManager>.instance.PurchaseThreeSoundstones();
            Singleton<AnalyticsManager>.instance.LogEvent("stamina_showIAP", Singleton<StaminaManager>.instance.analyticsSharedParameters);
        }
        public void OnRefillButtonClicked() {
            Singleton<StaminaUIManager>.instance.RefillStamina();
        }
        protected void UpdateUI() {
            var staminaAvailable = Singleton<StaminaManager>.instance.staminaAvailable;
            var staminaMax = Singleton<StaminaManager>.instance.staminaMax;
            var timeUntilNextRegeneration = Singleton<StaminaManager>.instance.timeUntilNextRegeneration;
            var soundstonesOwned = Singleton<InventoryManager>.instance.soundstonesOwned;
            _staminaAvailableText.text = staminaAvailable.ToString();
            _staminaMaxText.text = staminaMax.ToString();
            // The float cast makes the division fractional, so 3 of 5 gives 0.6.
            _staminaMeter.percentage = (float)staminaAvailable / staminaMax;
            var time = TimeSpan.FromSeconds(timeUntilNextRegeneration);
            // Formats seconds as HH:MM:SS, so 3725 gives 01:02:05. TimeSpan.Hours holds only the
            // hours within a day, so whole days do not appear.
            _regenerationTimeText.text = time.Hours.ToString("D2") + ":" + time.Minutes.ToString("D2") + ":" + time.Seconds.ToString("D2");
            // The countdown shows only while stamina is below its maximum.
            var hideRegenerationTimeText = staminaAvailable >= staminaMax;
            _regenerationTimeText.gameObject.SetActive(!hideRegenerationTimeText);
            _soundstonesOwnedText.text = soundstonesOwned.ToString();
            // Both buttons need stamina below its maximum. Adding also needs rewarded videos to be
            // available and none already processing; refilling needs at least one soundstone.
            _addButton.interactable = staminaAvailable < staminaMax && rewardedVideosAvailable && !rewardedVideoProcessing;
            _refillButton.interactable = staminaAvailable < staminaMax && soundstonesOwned > 0;
        }
        protected void Update() {
            UpdateUI();
        }
    }
}
