/*
 * Serialized song: template and colors as ids, with loop groups and mixes stored inline.
 */
using System.Collections.Generic;
using Interfaces;

namespace BellaLix {
    public class SongData : SerializedData {
        public string template;
        public string colors;
        public List<LoopGroupData> loopGroups = new List<LoopGroupData>();
        public List<MixData> mixes = new List<MixData>();
    }
}
