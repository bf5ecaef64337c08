/*
 * Plain serialized fields for one phase of a template, copied into and out of PhaseResource.
 */
using System.Collections.Generic;
using Interfaces;

namespace BellaLix {
	public class PhaseData : SerializedData {
		public bool blind;
		public TransitionData enterTransition;
		public TransitionData exitTransition;
		public bool freeplay;
		public int layer;
		public int lengthInMeasures;
		public List<int> loopGroups;
		public string name;
		public int section;
	}
}
