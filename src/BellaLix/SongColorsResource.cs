/*
 * Converts a song's color channels between the string list in SongColorsData and Unity Colors,
 * using ColorE.ToHTML and ColorE.FromHTML. The data constructor or DeserializeFromAsset fills
 * channels.
 */
using System.Collections.Generic;
using System.Linq;
using AssetSystem;
using ResourceSystem;
using Interfaces;
using UnityEngine;

namespace BellaLix {
    public class SongColorsResource : SerializableResource {
        public List<Color> channels { get; protected set; }
        public SongColorsResource(SongColorsData data) {
            Deserialize(data);
        }
        public SongColorsResource() {
        }
        protected override void DeserializeFromAsset(Asset asset) {
            base.DeserializeFromAsset<SongColorsData>(asset);
        }
        public override SerializedData Serialize() => new SongColorsData {
            channels = channels.Select(ColorE.ToHTML).ToList()
        };

        public override void Deserialize(SerializedData rawData) {
            var data = rawData.Cast<SongColorsData>();
            // Order is preserved, so channel i in the data becomes channel i here.
            channels = data.channels.Select(ColorE.FromHTML).ToList();
        }
    }
}
