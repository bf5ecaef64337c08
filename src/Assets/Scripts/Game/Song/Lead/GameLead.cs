/*
 * Extends the base lead so its channels are pooled GameChannels laid out side by side across the
 * lead's size, share note alpha and visibility settings, and accept player input. RefreshChannels,
 * reached from the base Initialize, rebuilds them from the resource. Each channel's note events
 * are re-raised with this lead attached, and they are unsubscribed when the channel is removed or
 * the lead is reclaimed. Welcome and Goodbye switch input on and off for the lead and its
 * channels.
 */
using System.Collections.Generic;
using AdvancedInspector;
using ConfigSystem;
using UnityEngine;
using UnityEngine.Events;

namespace BellaLix {
	public class GameLead : Lead {
		[SerializeField, NotNull] protected GameLeadCollider _collider;

		protected float _noteAlphaMin;
		protected Vector2 _size;
		protected bool _controlsActive = true;
		protected List<GameChannel> _gameChannels = new List<GameChannel>();
		protected float _noteVisibility = 1;

		public event ExtraHit OnExtraHit;
		public event FreeplayNotePassed OnFreeplayNotePassed;
		public event HitNote OnHitNote;
		public event HitNotePassed OnHitNotePassed;
		public event MissedNote OnMissedNote;

		[Inspect]
		public Vector2 size {
			get {
				return _size;
			}
			set {
				_size = value;
				UpdateLayout();
				_collider.size = value;
			}
		}

		[Inspect]
		public float noteAlphaMin {
			get {
				return _noteAlphaMin;
			}
			set {
				_noteAlphaMin = Mathf.Clamp01(value);
				// Only channels already added are updated here. Channels created later copy the
				// current value in CreateGameChannel.
				foreach (GameChannel channel in channels) {
					channel.noteAlphaMin = value;
				}
			}
		}

		[Inspect]
		public float noteVisibility {
			get {
				return _noteVisibility;
			}
			set {
				_noteVisibility = Mathf.Clamp01(value);
				foreach (GameChannel channel in channels) {
					channel.noteVisibility = value;
				}
			}
		}

		[Inspect] public List<GameChannel> gameChannels {
			get {
				return _gameChannels;
			}
		}

		/// <summary>
		/// Blocks TriggerChannel until Welcome or a reclaim turns controls back on, and passes the
		/// goodbye to every channel.
		/// </summary>
		public void Goodbye () {
			_controlsActive = false;

			foreach (GameChannel gameChannel in _gameChannels) {
				gameChannel.Goodbye();
			}
		}

		public void TriggerChannel (int index, float force) {
			if (!_controlsActive) {
				return;
			}

			if (LevelManager.instance.isFrozen) {
				return;
			}

			// An index at or past the channel count is logged and ignored, e.g. index 4 on a
			// four-channel lead.
			if (_gameChannels.Count <= index) {
				LogE.ErrorFormat(this, "Channel {0} can't be triggered because it doesn't exist.", index);
				return;
			}
			_gameChannels[index].Trigger(force);
		}

		public void Welcome () {
			_controlsActive = true;

			foreach (GameChannel gameChannel in _gameChannels) {
				gameChannel.Welcome();
			}
		}

		protected void AddGameChannel (GameChannel channel) {
			// AddChannel initializes the channel from the resource entry at the current channel
			// count, so channels have to be added in resource order.
			AddChannel(channel);
			// Sorting order is read before the add, so the first channel gets 100, the second 101,
			// and so on, drawing later channels' notes above earlier ones.
			channel.noteSortingOrder = 100 + _gameChannels.Count;
			_gameChannels.Add(channel);

			channel.OnFreeplayNotePassed += OnChannelFreeplayNotePassed;
			channel.OnHitNote += OnChannelHitNote;
			channel.OnHitNotePassed += OnChannelHitNotePassed;
			channel.OnMissedNote += OnChannelMissedNote;
			channel.OnExtraHit += OnChannelExtraHit;
		}

		protected void CreateGameChannel (int index) {
			GameChannel channel = PoolManager.instance.SpawnAndAttach<GameChannel>("Song/Channel/GameChannel", gameObject);
			// Shared note settings are copied before the channel joins the lists, because the
			// property setters reach only channels already added.
			channel.noteAlphaMin = noteAlphaMin;
			channel.noteVisibility = noteVisibility;
			AddGameChannel(channel);
			UpdateLayout();
		}

		protected void DestroyAllGameChannels () {
			_gameChannels.Clear(channel => {
				DestroyGameChannel(channel);
			});
		}

		protected void DestroyGameChannel (GameChannel channel) {
			RemoveGameChannel(channel);
			PoolManager.instance.Reclaim(channel);
			UpdateLayout();
		}

		/// <summary>
		/// Replaces the base version so the lead holds GameChannels spawned from the GameChannel
		/// pool path rather than plain channels.
		/// </summary>
		protected override void RefreshChannels () {
			DestroyAllGameChannels();

			for (int i = 0; i < resource.numChannels; i++) {
				CreateGameChannel(i);
			}
		}

		protected void RemoveGameChannel (GameChannel channel) {
			RemoveChannel(channel);
			_gameChannels.Remove(channel);

			channel.OnFreeplayNotePassed -= OnChannelFreeplayNotePassed;
			channel.OnHitNote -= OnChannelHitNote;
			channel.OnHitNotePassed -= OnChannelHitNotePassed;
			channel.OnMissedNote -= OnChannelMissedNote;
			channel.OnExtraHit -= OnChannelExtraHit;
		}

		protected void UpdateLayout () {
			// Width is split evenly and each channel is centred in its slot. For example, size.x 4
			// with four channels gives a width of 1 and offsets -1.5, -0.5, 0.5 and 1.5.
			float channelWidth = size.x / _channels.Count;

			for (int i = 0; i < _gameChannels.Count; i++) {
				GameChannel channel = _gameChannels[i];
				channel.xOffset = -(size.x / 2) + (channelWidth * i) + (channelWidth / 2);
				channel.size = new Vector2(channelWidth, size.y);
			}
		}

		protected void OnChannelFreeplayNotePassed (GameNote note, GameChannel channel) {
			// Each relay adds this lead as the last argument and does nothing when no handler is
			// attached.
			if (OnFreeplayNotePassed != null) {
				OnFreeplayNotePassed(note, channel, this);
			}
		}

		protected void OnChannelHitNote (GameNote note, GameChannel channel) {
			if (OnHitNote != null) {
				OnHitNote(note, channel, this);
			}
		}

		protected void OnChannelHitNotePassed (GameNote note, GameChannel channel) {
			if (OnHitNotePassed != null) {
				OnHitNotePassed(note, channel, this);
			}
		}

		protected void OnChannelMissedNote (GameNote note, GameChannel channel) {
			if (OnMissedNote != null) {
				OnMissedNote(note, channel, this);
			}
		}

		protected void OnChannelExtraHit (GameChannel channel) {
			if (OnExtraHit != null) {
				OnExtraHit(channel, this);
			}
		}

		#region PooledBehavior [SLOW]

		public override void OnReclaim () {
			// The base reclaim has already removed and pooled the channels, so RemoveGameChannel
			// here drops the event subscriptions and empties _gameChannels. Controls are
			// re-enabled for the next spawn.
			base.OnReclaim();
			_gameChannels.Clear(gameChannel => {
				RemoveGameChannel(gameChannel);
			});
			_controlsActive = true;
		}

		#endregion

		public delegate void ExtraHit (GameChannel channel, GameLead lead);
		public delegate void FreeplayNotePassed (GameNote note, GameChannel channel, GameLead lead);
		public delegate void HitNote (GameNote note, GameChannel channel, GameLead lead);
		public delegate void HitNotePassed (GameNote note, GameChannel channel, GameLead lead);
		public delegate void MissedNote (GameNote note, GameChannel channel, GameLead lead);
	}
}
