using System;
using UserInterface_Old;

namespace BellaLix
{
	/// <summary>
	/// The main menu: a window of the old UI leading to the map, the sandbox and the settings.
	/// </summary>
	public class MenuManager : Singleton<MenuManager>
	{
		protected UIWindow _mainMenuWindow;

		public void ShowMainMenu()
		{
			Singleton<UIManager>.instance.ShowWindow(_mainMenuWindow);
		}

		protected void AddEntry(string entryName, Action callback)
		{
			_mainMenuWindow.AddText(entryName, entryName).AddComponent<UIButton>().callback = callback;
		}

		protected void OnMapPressed()
		{
			Singleton<UIManager>.instance.CloseUI();
			Singleton<CelestialMapManager>.instance.Show();
		}

		protected void OnSandboxPressed()
		{
			Singleton<SandboxManager>.instance.ShowMenu();
		}

		protected void OnSettingsPressed()
		{
			Singleton<SettingsManager>.instance.ShowUI();
		}

		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();

			// the navigation follows level completions from the start; the settings hand the saved latency to the conductor
			Singleton<NavigationManager>.EnsureInitialized();
			Singleton<SettingsManager>.EnsureInitialized();

			_mainMenuWindow = Singleton<UIManager>.instance.CreateWindow("Menu/MainMenuUI");
			AddEntry("Map", OnMapPressed);
			AddEntry("Sandbox", OnSandboxPressed);
			AddEntry("Settings", OnSettingsPressed);
		}
	}
}
