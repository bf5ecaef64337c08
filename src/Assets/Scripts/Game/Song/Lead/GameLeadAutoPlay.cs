/*
 * When the config flag read on awake is set, triggers at full force, every frame, each of the
 * lead's channels whose NextPlayableNote(0) check passes. It calls the channel's Trigger directly,
 * so GameLead.TriggerChannel's controls and freeze checks do not apply.
 */
using ConfigSystem;
using UnityEngine;

namespace BellaLix {
	public class GameLeadAutoPlay : Behavior {
		[SerializeField, NotNull] protected GameLead _lead;

		protected bool _isEnabled;

		protected void CheckChannelsToTrigger () {
			foreach (GameChannel channel in _lead.gameChannels) {
				if (channel.NextPlayableNote(0)) {
					channel.Trigger(1f);
				}
			}
		}

		#region Behavior

		protected override void AwakeBehavior () {
			base.AwakeBehavior();
			ApplyConfig();
		}

		protected void Update () {
			if (!_isEnabled) {
				return;
			}

			CheckChannelsToTrigger();
		}

		protected override void ApplyConfig () {
			base.ApplyConfig();
			_isEnabled = ConfigManager.instance.Bool("lead.autoPlay.isEnabled", false);
		}

		#endregion
	}
}
