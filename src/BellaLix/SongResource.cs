/*
 * Represents a song as resources. Deserialize builds loop groups and mixes inline from SongData,
 * but keeps the template and colors only as ids. LoadDependencies resolves those ids through
 * ResourceManager and loads the nested resources' own dependencies; Song then reads phases, loop
 * groups and mixes from the result. Serialize writes the same ids back, so saving does not need
 * the loaded objects.
 */
using System.Collections.Generic;
using System.Linq;
using AssetSystem;
using ResourceSystem;
using RSG;
using Interfaces;

namespace BellaLix {
    public class SongResource : SerializableResource {
        protected string _colorsId;
        protected string _templateId;
        public SongColorsResource colors { get; protected set; }
        public List<LoopGroupResource> loopGroups { get; protected set; }
        public List<MixResource> mixes { get; protected set; }
        public TemplateResource template { get; protected set; }
        public SongResource(SongData data) {
            Deserialize(data);
        }
        public SongResource() {
        }
        protected override void DeserializeFromAsset(Asset asset) {
            base.DeserializeFromAsset<SongData>(asset);
        }
        /// <summary>
        /// Promise.Sequence runs each step after the previous one resolves, so template and colors
        /// are assigned before the loop groups and mixes load their dependencies.
        /// </summary>
        public override IPromise LoadDependencies() {
            return Promise.Sequence(
                () => base.LoadDependencies(),
                () => Singleton<ResourceManager>.instance.Load<TemplateResource>(_templateId).Then(template => {
                    this.template = template;
                    return Promise.Resolved();
                }),
                () => Singleton<ResourceManager>.instance.Load<SongColorsResource>(_colorsId).Then(colors =>  {
                    this.colors = colors;
                    return Promise.Resolved();
                }),
                () => Singleton<ResourceManager>.instance.LoadDependenciesForResources(loopGroups.Select(loopGroup => (Resource)loopGroup)),
                () => Singleton<ResourceManager>.instance.LoadDependenciesForResources(mixes.Select(mix => (Resource)mix))
            );
        }
        public override void Deserialize(SerializedData rawData) {
            var data = rawData.Cast<SongData>();
            loopGroups = data.loopGroups.Select(loopGroupData => new LoopGroupResource(loopGroupData)).ToList();
            mixes = data.mixes.Select(mixData => new MixResource(mixData)).ToList();
            // Only ids are kept; template and colors stay null until LoadDependencies sets them.
            _templateId = data.template;
            _colorsId = data.colors;
        }
        public override SerializedData Serialize() => new SongData {
            loopGroups = loopGroups.Select(loopGroup => loopGroup.Serialize().Cast<LoopGroupData>()).ToList(), 
            mixes = mixes.Select(mix => mix.Serialize().Cast<MixData>()).ToList(),
            template = _templateId,
            colors = _colorsId,
        };
    }
}
