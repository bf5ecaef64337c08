/*
 * Wraps the shared IAPManager for the one soundstone product this game sells. It registers that
 * product id, starts purchases of it, and passes IAPManager's success and failure callbacks on as
 * game events that carry the soundstone count. On Awake it initializes the store and subscribes to
 * both IAPManager callbacks, so listeners only need to attach to OnSoundstonePurchaseSucceeded or
 * OnSoundstonePurchaseFailed. Callbacks for any other product id are dropped without logging or
 * raising an event.
 */
using System.Collections.Generic;
using IAPSystem;

namespace BellaLix
{
    /// <summary>
    /// Manages in-app purchasing of soundstones.
    /// </summary>
    public class GameIAPManager : Singleton<GameIAPManager>
    {
        #region Types

        public delegate void SoundstonePurchaseSucceeded(int numSoundstones, string productId);
        public delegate void SoundstonePurchaseFailed(IAPManager.FailureReason error, string productId);
        #endregion

        #region Constructor
        #endregion

        #region Events
        public event SoundstonePurchaseSucceeded OnSoundstonePurchaseSucceeded;
        public event SoundstonePurchaseFailed OnSoundstonePurchaseFailed;
        #endregion

        #region Properties
        #endregion

        #region Public
        /// <summary>
        /// Returns early once IAPManager reports it is initialized. Otherwise it asks IAPManager to
        /// initialize with a list that holds only the three-pack product id.
        /// </summary>
        public void Initialize()
        {
            if (IAPManager.instance.initialized)
            {
                return;
            }

            List<string> targetProductIds;
            targetProductIds = new List<string>();
            targetProductIds.Add(soundstoneThreePackProductId);

            IAPManager.instance.Initialize(targetProductIds);
        }

        public void PurchaseThreeSoundstones()
        {
            // Calling Initialize first means a purchase started before Awake, or after an earlier
            // initialization that did not finish, still registers the product before buying.
            Initialize();
            IAPManager.instance.MakePurchase(soundstoneThreePackProductId);
        }
        #endregion

        #region Protected

        protected static string soundstoneThreePackProductId = "soundstones_003";
        protected static int soundstoneThreePackCount = 3;

        /// <summary>
        /// Maps a store product id to a soundstone count. Only the three-pack id matches, and it
        /// raises the event with 3; any other id returns silently.
        /// </summary>
        protected void TriggerOnSoundstonePurchaseSucceeded(string productId)
        {
            if (productId == soundstoneThreePackProductId)
            {
                LogE.MessageFormat(this, "[GameIAPManager] Purchase {0} succeeded", productId);

                SoundstonePurchaseSucceeded handler;
                // Copying the delegate to a local before the null check means an unsubscribe
                // between the check and the call cannot leave a null delegate to invoke.
                handler = OnSoundstonePurchaseSucceeded;
                if (handler != null)
                {
                    handler(soundstoneThreePackCount, productId);
                }
            }
        }

        protected void TriggerOnSoundstonePurchaseFailed(string productId, IAPManager.FailureReason failureReason)
        {
            if (productId == soundstoneThreePackProductId)
            {
                LogE.MessageFormat(this, "[GameIAPManager] Purchase {0} failed: {1}", productId, failureReason.ToString());

                SoundstonePurchaseFailed handler;
                handler = OnSoundstonePurchaseFailed;
                if (handler != null)
                {
                    handler(failureReason, productId);
                }
            }
        }

        /// <summary>
        /// Subscribed to IAPManager in AwakeBehavior; it only forwards to the filtering trigger.
        /// </summary>
        public void OnPurchaseSucceeded(string productId)
        {
            TriggerOnSoundstonePurchaseSucceeded(productId);
        }

        public void OnPurchaseFailure(string productId, IAPManager.FailureReason failureReason)
        {
            TriggerOnSoundstonePurchaseFailed(productId, failureReason);
        }
        #endregion

        #region Private
        #endregion

        #region Behaviors

        protected override void AwakeBehavior()
        {
            base.AwakeBehavior();

            Initialize();
            IAPManager.instance.OnPurchaseSucceeded += OnPurchaseSucceeded;
            IAPManager.instance.OnPurchaseFailure += OnPurchaseFailure;
        }

        #endregion
    }
}
