/*
 * When the start block begins collapsing, hides the level start screen and clears the selected
 * path node.
 */
using PathSystem;
using UnityEngine;
using UserInterface;

namespace BellaLix
{
	public class LevelStartUIBlock : BasicUIBlock
	{
		#region Events

		protected override void OnWillCollapse()
		{
			base.OnWillCollapse();
			
			Singleton<LevelManager>.instance.HideCurrentLevelStartUI();
			
			Singleton<PathManager>.instance.UnselectNode();
		}
		
		#endregion
	}
}
