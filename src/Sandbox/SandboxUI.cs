/*
 * Sandbox menu window whose public methods forward to the sandbox manager to open the beat editor
 * or the loop editor; the loop editor opens with the added-loop group hidden.
 */
using UnityEngine;
using UserInterface_Old;

namespace BellaLix
{
	public class SandboxUI : Behavior
	{
		//////////////////////////////
		// MEMBERS //
		//////////////////////////////
		
		[SerializeField, NotNull]
		protected UIButton _editBeatButton;
		
		[SerializeField, NotNull]
		protected UIButton _editLoopsButton;

		//////////////////////////////
		// PUBLIC //
		//////////////////////////////

		public void ShowEditLoopsUI()
		{
			Singleton<SandboxManager>.instance.ShowEditLoops();
		}

		public void ShowEditBeatUI()
		{
			Singleton<SandboxManager>.instance.ShowEditBeat();
		}
	}
}
