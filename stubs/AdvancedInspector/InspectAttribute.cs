// Stand-in for AdvancedInspector (Unity editor inspector extension): [Inspect] marks members shown in the inspector; no effect at run time.
using System;

namespace AdvancedInspector {
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
	public class InspectAttribute : Attribute {
		public InspectAttribute() { }
	}
}
