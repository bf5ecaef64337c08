/*
 * Singleton that owns the sandbox windows. The three editor windows are created once at awake and
 * reused by the Show methods, while ShowMenu creates a new menu window on every call.
 * ShowEditLoops also sets whether the added-loop group is visible, and it is hidden by default.
 */
using UnityEngine;
using UserInterface_Old;

namespace BellaLix
{
	public class SandboxManager : Singleton<SandboxManager>
	{
		//////////////////////////////////////
		// MEMBERS //
		//////////////////////////////////////

		protected UIWindow _addLoopsWindow, _editBeatWindow, _editLoopsWindow;

		//////////////////////////////////////
		// PUBLIC //
		//////////////////////////////////////

		public void ShowAddLoops()
		{
			UIManager.instance.ShowWindow(_addLoopsWindow);
		}
		
		public void ShowEditBeat()
		{
			UIManager.instance.ShowWindow(_editBeatWindow);
		}
		
		public void ShowEditLoops(bool showAddedLoopGroup = false)
		{
			UIManager.instance.ShowWindow(_editLoopsWindow);
			
			// Visibility is set on every call, so opening without the flag hides a group that was
			// shown earlier.
			var editLoops = _editLoopsWindow.GetComponent<EditLoopsUI>();
			
			editLoops.addedLoopGroupVisible = showAddedLoopGroup;
		}

		public void ShowMenu()
		{
			UIManager.instance.CreateAndShowWindow("Sandbox/SandboxUI");
		}

		//////////////////////////////
		// BEHAVIORS //
		//////////////////////////////

		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();

			_addLoopsWindow = UIManager.instance.CreateWindow("Sandbox/AddLoopsUI");
			_editBeatWindow = UIManager.instance.CreateWindow("Sandbox/EditBeatUI");
			_editLoopsWindow = UIManager.instance.CreateWindow("Sandbox/EditLoopsUI");
		}
	}
}
