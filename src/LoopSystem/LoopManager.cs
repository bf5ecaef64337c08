/*
 * Keeps at most one LoopPlayer per loop id and drives them against the Conductor. PlayNow creates
 * a player, or re-times the one already playing that id, and updates it at once. Update advances
 * every player each frame with the resync threshold read from config. OnPlayingLoop fires only for
 * newly created players, and OnStoppingLoop only when StopNow removes one.
 */
using System.Collections.Generic;
using AdvancedInspector;
using ConfigSystem;

namespace LoopSystem {
	public class LoopManager : Singleton<LoopManager> {
		public delegate void PlayingLoop(LoopPlayer player);
		public delegate void StoppingLoop(LoopPlayer player);

		public event PlayingLoop OnPlayingLoop;
		public event StoppingLoop OnStoppingLoop;

		protected Dictionary<string, LoopPlayer> _players = new Dictionary<string, LoopPlayer>();
		protected float _resyncThreshold;

		// Plays the loop with its first beat on startBeat (so on every duration-th beat from it); a loop already playing moves to startBeat.
		[Inspect] public LoopPlayer PlayNow (LoopResource loop, double startBeat = 0.0) {
			if (loop == null) {
				LogE.Error(this, "no loop to play");
				return null;
			}

			LoopPlayer player;
			// A loop already playing keeps its player and gets only a new start beat, so
			// OnPlayingLoop is not raised again.
			if (_players.TryGetValue(loop.id, out player)) {
				player.startBeat = startBeat;
			} else {
				player = new LoopPlayer(loop, startBeat);
				_players[loop.id] = player;
				OnPlayingLoop?.Invoke(player);
			}
			// Updated now so the audio starts or jumps in this call rather than at the next
			// frame's Update.
			player.Update(_resyncThreshold);
			return player;
		}

		[Inspect] public void StopNow (string id) {
			LoopPlayer player;
			if (id == null || !_players.TryGetValue(id, out player)) {
				return;
			}

			// Removed before the event, so handlers see the manager without this player.
			_players.Remove(id);
			player.Stop();
			OnStoppingLoop?.Invoke(player);
		}

		protected override void AwakeBehavior () {
			base.AwakeBehavior();
			ApplyConfig();
		}

		protected void Update () {
			foreach (var player in _players.Values) {
				player.Update(_resyncThreshold);
			}
		}

		protected override void ApplyConfig () {
			base.ApplyConfig();
			// Allowed drift in seconds between a source's time and the beat-derived time before it
			// is reseeked; 0.05 by default.
			_resyncThreshold = ConfigManager.instance.Float("loop.resyncThreshold", 0.05f);
		}
	}
}
