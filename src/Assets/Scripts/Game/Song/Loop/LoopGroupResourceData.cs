/*
 * Serialized form of a loop group: the ids of its loops, empty by default.
 */
using System.Collections.Generic;
using Interfaces;

namespace BellaLix {
	public class LoopGroupData : SerializedData{
		public List<string> loops = new List<string>();
	}
}
