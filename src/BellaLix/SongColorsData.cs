/*
 * Holds a song's color channels as strings for serialization.
 */
using System.Collections.Generic;
using Interfaces;

namespace BellaLix {
    public class SongColorsData : SerializedData {
        public List<string> channels;
    }
}
