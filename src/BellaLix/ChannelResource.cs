/*
 * Holds the saved data for one channel: a baked flag, the id of a loop sample and a list of
 * integers for the sequence. It moves that data to and from ChannelData. The sample id is stored
 * as a plain string when the data is read. The matching LoopResource is only looked up when
 * LoadDependencies runs, after the base class has loaded its own dependencies.
 */
using System.Collections.Generic;
using AssetSystem;
using LoopSystem;
using ResourceSystem;
using Interfaces;
using RSG;

namespace BellaLix
{
    public class ChannelResource : SerializableResource
    {
        /// <summary>
        /// Id read from ChannelData.sample; it is kept as a string until LoadDependencies looks it
        /// up in ResourceManager.
        /// </summary>
        protected string _sampleId;

        public ChannelResource(ChannelData data)
        {
            // Fills the fields straight from the data; sample stays null until LoadDependencies
            // resolves.
            Deserialize(data);
        }
        
        public ChannelResource() { }
        
        public bool baked { get; protected set; }
        public LoopResource sample { get; protected set; }
        public List<int> sequence { get; protected set; }

        protected override void DeserializeFromAsset(Asset asset)
        {
            base.DeserializeFromAsset<ChannelData>(asset);
        }

        public override IPromise LoadDependencies()
        {
            // Promise.Sequence starts the sample load only after the base dependencies resolve, so
            // a failure there stops the sample load.
            return Promise.Sequence(
                () => base.LoadDependencies(),
                () => {
                    return ResourceManager.instance.Load<LoopResource>(_sampleId).Then(sample => {
                        // Once this promise resolves, sample is the loaded LoopResource. Before
                        // that it is null, even though _sampleId is already set.
                        this.sample = sample;
                        return Promise.Resolved();
                    });
                }
            );
        }

        public override void Deserialize(SerializedData rawData)
        {
            var data = rawData.Cast<ChannelData>();

            baked = data.baked;
            _sampleId = data.sample;
            // Assigns the same list reference, so later changes to data.sequence show up here and
            // the other way round.
            sequence = data.sequence;
        }

        public override SerializedData Serialize()
        {
            // Writes back the id, not the loaded resource, so Serialize followed by Deserialize
            // needs LoadDependencies again before sample is usable.
            return new ChannelData {
                baked = this.baked,
                sample = _sampleId,
                sequence = this.sequence
            };
        }
    }

    public class ChannelData : SerializedData
    {
        public bool baked;
        public string sample;
        public List<int> sequence = new List<int>();
    }
}
