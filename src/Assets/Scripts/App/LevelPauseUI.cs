/*
 * Pause-menu handlers: exit and restart close the current UI before asking LevelManager to leave
 * or replay the level, while menu, settings and resume only call their managers.
 */
using UnityEngine;

namespace BellaLix
{
	public class LevelPauseUI : Behavior
	{
		#region Events

		public void OnMenuPressed()
		{
			Singleton<MenuManager>.instance.ShowMainMenu();
		}
		
		public void OnSettingsPressed()
		{
			Singleton<SettingsManager>.instance.ShowUI();
		}
		
		public void OnExitPressed()
		{
			Singleton<UserInterface_Old.UIManager>.instance.CloseUI();

			Singleton<LevelManager>.instance.ExitLevel();
		}
		
		public void OnRestartPressed()
		{
			Singleton<UserInterface_Old.UIManager>.instance.CloseUI();
			
			Singleton<LevelManager>.instance.ReplayCurrentLevel();
		}
		
		public void OnResumePressed()
		{
			// Does not close the UI itself.
			Singleton<LevelManager>.instance.ResumeLevel();
		}

		#endregion
	}
}
