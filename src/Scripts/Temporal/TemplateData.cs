/*
 * Serialized form of a template; phases starts as an empty list rather than null.
 */
using System.Collections.Generic;
using Interfaces;

namespace BellaLix {
	public class TemplateData : SerializedData {
		public string name;
		public int numLayers;
		public int numSections;
		public List<PhaseData> phases = new List<PhaseData>();
	}
}
