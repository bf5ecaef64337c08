/*
 * Base lead that owns a list of pooled channels built from a LeadResource and switches them
 * between sections and layers. Initialize has to run first: it stores the resource and indices,
 * rebuilds the channels through the virtual RefreshChannels, then applies the starting section
 * with ChangePhase. Channel i is paired with entry i of the current section's channel list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using AdvancedInspector;
using UnityEngine;

namespace BellaLix {
	public class Lead : PooledBehavior {
		protected List<Channel> _channels = new List<Channel>();

		[Inspect] public ReadOnlyCollection<Channel> channels {
			get {
				return _channels.AsReadOnly();
			}
		}

		[Inspect] public int layer { get; protected set; }
		[Inspect] public LeadResource resource { get; protected set; }
		[Inspect] public int sectionIndex { get; protected set; }

		public virtual void ChangePhase (int sectionIndex, int layer, double startBeat = 0) {
			this.sectionIndex = sectionIndex;
			this.layer = layer;
			// The section needs at least as many channel entries as this lead has channels, and
			// each channel receives the same layer and startBeat.
			SectionResource sectionResource = resource.sections[sectionIndex];

			for (int i = 0; i < channels.Count; i++) {
				Channel channel = channels[i];
				channel.ChangeSection(sectionResource.channels[i], layer, startBeat);
			}
		}

		public int CountNotesInRange (double startBeat, double endBeat) {
			// Sums each channel's count over the same beat range, giving zero when there are no
			// channels.
			return _channels.Select(channel => channel.CountNotesInRange(startBeat, endBeat)).Sum();
		}

		public void Initialize (LeadResource resource, int sectionIndex, int layer) {
			this.resource = resource;
			this.sectionIndex = sectionIndex;
			this.layer = layer;
			RefreshChannels();
			ChangePhase(sectionIndex, layer);
		}

		protected void AddChannel (Channel channel) {
			// The new channel's index is the current count, so it reads the resource entry for its
			// position. resource and sectionIndex must already be set.
			int index = _channels.Count;
			ChannelResource channelResource = resource.sections[sectionIndex].channels[index];
			channel.Initialize(channelResource, layer, resource.notesPerBeat);
			_channels.Add(channel);
		}

		protected void CreateChannel () {
			Channel channel = PoolManager.instance.SpawnAndAttach<Channel>("Song/Channel/Channel", gameObject);
			AddChannel(channel);
		}

		protected void DestroyAllChannels () {
			_channels.Clear(channel => {
				DestroyChannel(channel);
			});
		}

		protected void DestroyChannel (Channel channel) {
			RemoveChannel(channel);
			PoolManager.instance.Reclaim(channel);
		}

		protected virtual void RefreshChannels () {
			DestroyAllChannels();

			for (int i=0; i < resource.numChannels; i++) {
				CreateChannel();
			}
		}

		protected void RemoveChannel (Channel channel) {
			_channels.Remove(channel);
		}

		#region PooledBehavior [SLOW]

		public override void OnReclaim () {
			base.OnReclaim();
			// Channels go back to the pool and the resource is dropped, so a respawned lead starts
			// empty until Initialize runs.
			DestroyAllChannels();
			resource = null;
		}

		#endregion
	}
}
