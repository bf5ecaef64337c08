/*
 * Holds the inspector-assigned channels container object for the beat editing window.
 */
using UnityEngine;
using UserInterface_Old;
using Random = UnityEngine.Random;

namespace BellaLix
{
	public class EditBeatUI : Behavior
	{
		//////////////////////////////
		// MEMBERS //
		//////////////////////////////

		[SerializeField, NotNull]
		protected GameObject _channelsContainer;
	}
}
