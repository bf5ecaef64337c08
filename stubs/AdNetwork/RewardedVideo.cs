// Stand-in for the ad network SDK (rewarded video ads): it never has an ad to show.
using System;

namespace AdNetwork
{
	public static class RewardedVideo
	{
		public static bool IsAvailable()
		{
			return false;
		}

		/// <summary>
		/// Shows an ad and calls onClosed when the player closes it; returns false when there is no ad to show.
		/// </summary>
		public static bool Show(Action onClosed)
		{
			if(!IsAvailable()) return false;
			onClosed();
			return true;
		}
	}
}
