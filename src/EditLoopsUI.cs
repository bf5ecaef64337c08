/*
 * Loop editing window behaviour that lets other code show or hide its added-loop group object.
 */
using AdvancedInspector;
using UnityEngine;

namespace BellaLix
{
	public class EditLoopsUI : Behavior
	{
		//////////////////////////////
		// PROPERTIES //
		//////////////////////////////

		public bool addedLoopGroupVisible
		{
			get { return _addedLoopGroup.activeSelf; }
			// Writes the object's active flag, so hiding the group also deactivates its children.
			set { _addedLoopGroup.SetActive(value); }
		}

		//////////////////////////////
		// MEMBERS //
		//////////////////////////////

		[SerializeField, NotNull]
		protected GameObject _addedLoopGroup;
		
	}
}
