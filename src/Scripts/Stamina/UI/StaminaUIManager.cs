/*
 * Manages the one stamina UI block. It spawns the block on awake and shows or hides it. It also
 * handles stamina, soundstone purchase and rewarded-video events. Each handler changes stamina or
 * inventory where needed, shows a notification, expands the block and logs an analytics event.
 * Show sets _block and _ui together and Hide clears them together. The event handlers test _ui for
 * null, so rewards and analytics still go through while the block is hidden. Config is loaded
 * before the handlers are subscribed, so the notification strings and the collapse delay are in
 * place before any event arrives.
 */
using System.Collections.Generic;
using AnalyticsSystem;
using DG.Tweening;
using IAPSystem;
using StaminaSystem;
using UserInterface;
using RSG;

namespace BellaLix {
	public class StaminaUIManager : Singleton<StaminaUIManager> {
		#region Editor

		/// <summary>
		/// Arms a one-shot automatic collapse that CheckCollapseAutomatically performs on the next
		/// stamina change with stamina above zero.
		/// </summary>
		public bool collapseAutomatically { get; set; }

		#endregion

		#region API

		/// <summary>
		/// Collapse and Expand call _block directly, so they expect Show to have run with no Hide
		/// since.
		/// </summary>
		public IPromise Collapse () {
			return _block.Collapse();
		}

		public IPromise Expand () {
			return _block.Expand();
		}

		/// <summary>
		/// Returns an already resolved promise when nothing is shown. Otherwise it clears both
		/// references at once, before the hide animation's promise settles.
		/// </summary>
		public IPromise Hide (bool animated = false) {
			if (_block == null) return Promise.Resolved();

			var promise = _block.HideAndRemove(animated);
			_block = null;
			_ui = null;
			return promise;
		}

		/// <summary>
		/// Hides any current block first, so at most one block exists. The new block starts with
		/// rewarded videos marked available until an availability event says otherwise.
		/// </summary>
		public void Show (UIBlock.State startState = UIBlock.State.Collapsed) {
			Hide();

			_block = UIBlock.SpawnAndShow<BasicUIBlock>("Stamina/UI/Stamina", startState, true, true);
			_ui = _block.GetComponent<StaminaUI>();

			_ui.rewardedVideosAvailable = true;
		}

		/// <summary>
		/// Spends one soundstone and fills stamina to its maximum. The amount IncrementToMax
		/// reports as added fills the {0} in the notification; for example, 3 added gives "You
		/// gained 3". This method reads _ui, so it expects the block to be shown.
		/// </summary>
		public void RefillStamina () {
			Singleton<InventoryManager>.instance.DecrementSoundstones(1);

			var incrementAmount = Singleton<StaminaManager>.instance.IncrementToMax();
			var notification = string.Format(_notificationStaminaRefilled, incrementAmount);
			_ui.ShowNotification(notification);

			// Adds the soundstone balance, read after spending, to the stamina manager's shared
			// analytics parameters.
			var analyticsParameters = Singleton<StaminaManager>.instance.analyticsSharedParameters;
			analyticsParameters.Add(new Parameter("soundstonesOwned", (long) Singleton<InventoryManager>.instance.soundstonesOwned));
			Singleton<AnalyticsManager>.instance.LogEvent("stamina_soundstoneUsed", analyticsParameters);
		}

		#endregion

		#region Internal

		// Config
		protected float _collapseAutomaticallyDelay;
		protected string _notificationAdRewarded;
		protected string _notificationPurchaseSucceeded;
		protected string _notificationPurchaseFailed;
		protected string _notificationStaminaRefilled;

		// State
		protected BasicUIBlock _block;
		protected StaminaUI _ui;

		/// <summary>
		/// Acts at most once per arming. It returns unless armed and stamina is nonzero, then
		/// disarms before checking the block state. If the block is not Expanded at that moment,
		/// the chance is used up without collapsing. Otherwise the block collapses after the
		/// configured delay (1.5 s by default), and DOTween's last argument makes that delay ignore
		/// the time scale.
		/// </summary>
		protected void CheckCollapseAutomatically () {
			if (!collapseAutomatically) return;
			if (Singleton<StaminaManager>.instance.staminaAvailable == 0) return;
			Singleton<StaminaUIManager>.instance.collapseAutomatically = false;

			if (_block.state != UIBlock.State.Expanded) return;
			DOVirtual.DelayedCall(_collapseAutomaticallyDelay, () => _block.Collapse(), true);
		}

		protected void OnStaminaChanged () {
			CheckCollapseAutomatically();
		}

		/// <summary>
		/// Credits the purchased soundstones whether or not the UI is shown. With a UI, it clears
		/// the processing flag, shows the count and expands the block.
		/// </summary>
		protected void OnSoundstonePurchaseSucceeded (int count, string productId) {
			Singleton<InventoryManager>.instance.IncrementSoundstones(count);

			if (_ui != null) {
				_ui.iapProcessing = false;

				var notification = string.Format(_notificationPurchaseSucceeded, count);
				_ui.ShowNotification(notification);
				Expand();
			}

			Singleton<AnalyticsManager>.instance.LogEvent("stamina_soundstonesPurchased", new List<Parameter> {
				new Parameter("purchaseCount", (long) count),
				new Parameter("productId", productId),
				new Parameter("soundstonesOwned", (long) Singleton<InventoryManager>.instance.soundstonesOwned)
			});
		}

		/// <summary>
		/// A failed purchase changes no inventory. It only resets the UI's processing flag, shows
		/// the failure notice and logs the reason.
		/// </summary>
		protected void OnSoundstonePurchaseFailed (IAPManager.FailureReason failureReason, string productId) {
			if (_ui != null) {
				_ui.iapProcessing = false;

				_ui.ShowNotification(_notificationPurchaseFailed);
				Expand();
			}

			Singleton<AnalyticsManager>.instance.LogEvent("stamina_soundstonesPurchaseFailed", new List<Parameter> {
				new Parameter("productId", productId),
				new Parameter("failureReason", failureReason.ToString())
			});
		}

		/// <summary>
		/// Every closed rewarded video grants a fixed 2 stamina. The tutorial's ad apology message
		/// is shown on each close until it has been marked as seen.
		/// </summary>
		protected void OnRewardedVideoClosed () {
			var amount = 2;
			Singleton<StaminaManager>.instance.Increment(amount);

			if (_ui != null) {
				_ui.rewardedVideoProcessing = false;

				var notification = string.Format(_notificationAdRewarded, amount);
				_ui.ShowNotification(notification);
				Expand();
			}

			var analyticsParameters = Singleton<StaminaManager>.instance.analyticsSharedParameters;
			analyticsParameters.Add(new Parameter("rewardAmount", (long) amount));
			Singleton<AnalyticsManager>.instance.LogEvent("stamina_adRewarded", analyticsParameters);

			if (!Singleton<TutorialManager>.instance.adApologyMessageSeen) Singleton<TutorialManager>.instance.ShowAdApologyMessage();
		}

		/// <summary>
		/// Ignored while no block is shown. Show sets the flag back to true on the next spawn.
		/// </summary>
		protected void OnRewardedVideoAvailabilityChanged (bool isAvailable) {
			if (_ui == null) return;
			_ui.rewardedVideosAvailable = isAvailable;
		}

		// Behavior lifecycle

		protected override void AwakeBehavior () {
			base.AwakeBehavior();
			// Config must load before the subscriptions and Show, because the handlers and the
			// notifications read these fields.
			ApplyConfig();

			Singleton<StaminaManager>.instance.OnStaminaChanged +=
				OnStaminaChanged;
			Singleton<GameIAPManager>.instance.OnSoundstonePurchaseSucceeded +=
				OnSoundstonePurchaseSucceeded;
			Singleton<GameIAPManager>.instance.OnSoundstonePurchaseFailed +=
				OnSoundstonePurchaseFailed;
			Singleton<GameAdManager>.instance.OnRewardedVideoClosed +=
				OnRewardedVideoClosed;
			Singleton<GameAdManager>.instance.OnRewardedVideoAvailabilityChanged +=
				OnRewardedVideoAvailabilityChanged;

			// Starts in the default Collapsed state.
			Show();
		}

		protected override void ApplyConfig () {
			base.ApplyConfig();
			// Each value comes from a config key, with the inline fallback used when the key is
			// absent. The {0} placeholders are filled with amounts by string.Format.
			_collapseAutomaticallyDelay = Singleton<ConfigSystem.ConfigManager>.instance.Float("stamina.ui.collapseAutomaticallyDelay", 1.5f);
			_notificationAdRewarded = Singleton<ConfigSystem.ConfigManager>.instance.String("stamina.ui.adRewarded", "Thanks for your patience <sprite index=14> You gained {0}<sprite=\"Icons/atom\" index=0>!");
			_notificationPurchaseSucceeded = Singleton<ConfigSystem.ConfigManager>.instance.String("stamina.ui.notificationPurchaseSucceeded", "Purchase completed <sprite index=8> You gained {0}<sprite=\"Icons/icosahedron\" index=0>!");
			_notificationPurchaseFailed = Singleton<ConfigSystem.ConfigManager>.instance.String("stamina.ui.notificationPurchaseFailed", "Purchase failed <sprite index=15> Please try again later.");
			_notificationStaminaRefilled = Singleton<ConfigSystem.ConfigManager>.instance.String("stamina.ui.staminaRefilled", "Awesome! You gained {0}<sprite=\"Icons/Atom\" index=0>!");
		}

		#endregion
	}
}
