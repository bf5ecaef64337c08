/*
 * Base for playable songs: it keeps a list of pooled GameLeads next to the base song's leads and
 * applies the song size and channel base colors to them. While spawned it listens to the input
 * event stream and sends each channel trigger to the matching lead and channel. Those indices are
 * checked against the current lists before use. Phase flags are read from the base class's
 * filtered phase list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ConductorSystem;
using UnityEngine;
using RSG;
using Interfaces;
using LoopSystem;
using ConfigSystem;
using InputSystem;

namespace BellaLix
{
    public abstract class GameSong : Song
    {
        [SerializeField]
        [NotNull]
        protected Grid _grid;

        protected Vector2 _size;
        protected Vector2 _defaultSize;
        protected List<GameLead> _gameLeads = new List<GameLead>();

        protected GameSong() {}

        public ReadOnlyCollection<GameLead> gameLeads
        {
            get
            {
                // A read-only wrapper over the live list, so callers see later changes but cannot
                // add or remove leads.
                return _gameLeads.AsReadOnly();
            }
        }

        [AdvancedInspector.Inspect]
        public Vector2 size
        {
            get
            {
                return _size;
            }

            set
            {
                _size = value;

                // Each lead gets the new size right away; leads added later do not get it until
                // size is set again.
                _gameLeads.ForEach(UpdateGameLeadSize);
            }
        }

        [AdvancedInspector.Inspect]
        public bool currentPhaseBlind
        {
            get
            {
                // Indexes filteredPhases with currentPhase, so currentPhase must be a valid index
                // into that list.
                return filteredPhases[currentPhase].blind;
            }
        }

        [AdvancedInspector.Inspect]
        public bool currentPhaseFreeplay
        {
            get
            {
                return filteredPhases[currentPhase].freeplay;
            }
        }

        public override void Initialize(SongResource resource, int currentMixIndex, int phase)
        {
            base.Initialize(resource, currentMixIndex, phase);

            // Set after base initialization, which is where beatsPerMeasure gets its value.
            _grid.beatsPerMeasure = beatsPerMeasure;
        }

        protected void AddGameLead(GameLead lead)
        {
            // Registered with the base song and with the local list, which RemoveGameLead must
            // undo in the same two places.
            AddLead(lead);
            _gameLeads.Add(lead);
            
            // Send base colors to newly spawned game channel.
            for(var i = 0; i < lead.gameChannels.Count; ++i)
            {
                // Channel i gets color i, so the resource needs at least as many channel colors as
                // the lead has game channels.
                lead.gameChannels[i].baseColor = resource.colors.channels[i];
            }
        }

        protected void CreateGameLead()
        {
            var lead = PoolManager.instance.SpawnAndAttach<GameLead>(
                "Song/Lead/GameLead",
                gameObject
            );

            AddGameLead(lead);
        }

        protected void DestroyAllGameLeads()
        {
            // Each lead is passed to DestroyGameLead, which unregisters it and returns it to the
            // pool.
            _gameLeads.Clear((lead) => {
                DestroyGameLead(lead);
            });
        }

        protected void DestroyGameLead(GameLead lead)
        {
            RemoveGameLead(lead);
            PoolManager.instance.Reclaim(lead);
        }

        protected void RemoveGameLead(GameLead lead)
        {
            RemoveLead(lead);
            _gameLeads.Remove(lead);
        }

        protected void UpdateGameLeadSize(GameLead lead)
        {
            lead.size = size;
        }

        protected override void AwakeBehavior()
        {
            base.AwakeBehavior();

            ApplyConfig();
        }

        public override void OnReclaim()
        {
            base.OnReclaim();

            // Leads are only unregistered here, not reclaimed one by one as in
            // DestroyAllGameLeads.
            _gameLeads.Clear((gameLead) => {
                RemoveGameLead(gameLead);
            });

            _grid.OnOwnerReclaim();

            // Matches the subscription in OnSpawn, so a reused song never holds two handlers or
            // reacts while it is in the pool.
            InputEventStream.instance.OnRaised -= OnInputEventRaised;
        }

        public override void OnSpawn()
        {
            base.OnSpawn();

            // Goes through the size setter so any existing leads get the default size.
            size = _defaultSize;

            InputEventStream.instance.OnRaised += OnInputEventRaised;
        }

        protected void OnInputEventRaised(InputEvent inputEvent, object sender)
        {
            // Other input event types are ignored.
            if(inputEvent is ChannelTriggerInputEvent)
            {
                var triggerEvent = inputEvent as ChannelTriggerInputEvent;

                // Get correct game lead.
                if(gameLeads.Count > triggerEvent.gameLeadIndex)
                {
                    var lead = gameLeads[triggerEvent.gameLeadIndex];

                    // Get correct game channel.    
                    if(lead.channels.Count > triggerEvent.channelIndex)
                    {
                        lead.TriggerChannel(triggerEvent.channelIndex, triggerEvent.force);
                    }
                }
            }
        }

        protected override void ApplyConfig()
        {
            base.ApplyConfig();

            // Default song size is 8 by 3 when the key is missing.
            _defaultSize = ConfigManager.instance.Vector2(
                "song.size.default",
                new Vector2(8, 3)
            );
        }
    }
}
