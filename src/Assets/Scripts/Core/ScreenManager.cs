/*
 * Tracks which top-level screen is showing and switches between them. ChangeScreen hides or closes
 * the screen being left, records the new one, shows Home when entering it, rebinds and shows or
 * hides the shared menu button, then raises OnScreenChanged with the new and previous screens.
 */
using AdvancedInspector;
using AnalyticsSystem;
using UserInterface_Old;

namespace BellaLix { public class ScreenManager : Singleton<ScreenManager>
{
	public enum Screen { Home, Preflight, Level, Map, Path }

	public delegate void ScreenChanged (Screen current, Screen previous);
	public event ScreenChanged OnScreenChanged;
	
	protected Screen _current;
	[Inspect]
	public Screen current {
		get { return _current; }
		// Every assignment is logged to analytics, including the initial Home set in
		// AwakeBehavior.
		set {
			_current = value;
			AnalyticsManager.instance.LogScreen(current.ToString());
		}
	}
	
	public void ChangeScreen (Screen screen)
	{
		// The outgoing screen is torn down before current changes, because these checks read
		// current.
		if (current == Screen.Home) HomeManager.instance.Hide();
		if (current == Screen.Preflight) PreflightManager.instance.Hide();
		if (current == Screen.Level) LevelManager.instance.CloseCurrentLevel();
		if (current == Screen.Map) CelestialMapManager.instance.Hide();
		if (current == Screen.Path) OdysseyPathManager.instance.Hide();
		
		Screen previous = current;
		current = screen;
		
		if (current == Screen.Home)
			HomeManager.instance.Show();

		// On Level the shared button pauses the level; on every other screen it opens the main
		// menu.
		if (current == Screen.Level)
		{
			UIMenuButtonManager.instance.SetButtonIcon("pause");
			UIMenuButtonManager.instance.button.callback = delegate {
				LevelManager.instance.PauseLevel();
			};
		}
		else {
			UIMenuButtonManager.instance.ResetButtonIcon();
			UIMenuButtonManager.instance.button.callback = delegate {
				MenuManager.instance.ShowMainMenu();
			};
		}
		
		UpdateMainMenuButton();
		
		if (OnScreenChanged != null)
			OnScreenChanged(current, previous);
	}

	protected void UpdateMainMenuButton ()
	{
		if (current == Screen.Home)
		{
			UIMenuButtonManager.instance.HideButton();
		}
		else
		{
			UIMenuButtonManager.instance.ShowButton();
		}
	}
	
	override protected void AwakeBehavior ()
	{
		base.AwakeBehavior();
		
		// Going through the setter logs Home; HomeManager.Show is not called here and no
		// OnScreenChanged is raised.
		current = Screen.Home;
		UpdateMainMenuButton();
	}
} }
