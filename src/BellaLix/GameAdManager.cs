/*
 * Polls the ad network every frame for rewarded-video availability and raises the availability
 * event only when the value changes. ShowRewardedVideo passes the closed trigger to the network as
 * its callback. When nothing can be shown, it logs the failure, records an analytics event and
 * marks the video unavailable at once.
 */
using AdNetwork;
using AdvancedInspector;
using AnalyticsSystem;

namespace BellaLix
{
	/// <summary>
	/// Rewarded video ads from the ad network: tells when one can be shown and when the player closed one.
	/// </summary>
	public class GameAdManager : Singleton<GameAdManager>
	{
		public delegate void RewardedVideoClosed();

		public delegate void RewardedVideoAvailabilityChanged(bool isAvailable);

		public event RewardedVideoClosed OnRewardedVideoClosed;

		public event RewardedVideoAvailabilityChanged OnRewardedVideoAvailabilityChanged;

		[Inspect]
		public bool rewardedVideoAvailable { get; protected set; }

		[Inspect]
		public void ShowRewardedVideo()
		{
			if(RewardedVideo.Show(TriggerRewardedVideoClosed))
			{
				return;
			}

			LogE.Log(this, "No rewarded video to show");
			AnalyticsManager.instance.LogEvent("ad_rewardedVideo_unavailable");

			// If IsAvailable still reports true, the next Update switches the flag back and raises
			// the event again.
			rewardedVideoAvailable = false;
			TriggerRewardedVideoAvailabilityChanged();
		}

		protected void TriggerRewardedVideoClosed()
		{
			// Copying the delegate first means a handler that unsubscribes between the check and
			// the call cannot leave it null.
			RewardedVideoClosed handler = OnRewardedVideoClosed;
			if(handler != null)
			{
				handler();
			}
		}

		protected void TriggerRewardedVideoAvailabilityChanged()
		{
			RewardedVideoAvailabilityChanged handler = OnRewardedVideoAvailabilityChanged;
			if(handler != null)
			{
				handler(rewardedVideoAvailable);
			}
		}

		protected void Update()
		{
			bool available = RewardedVideo.IsAvailable();
			// The flag starts false, so the first frame with an ad raises the event with true.
			if(available == rewardedVideoAvailable) return;

			rewardedVideoAvailable = available;
			TriggerRewardedVideoAvailabilityChanged();
		}
	}
}
