/*
 * Plain serialized fields for a lead; sections starts as an empty list.
 */
using System.Collections.Generic;
using Interfaces;

namespace BellaLix {
	public class LeadData : SerializedData{
		public int notesPerBeat;
		public int numChannels;
		public int numNotes;
		public List<SectionData> sections = new List<SectionData>();
	}
}
