/*
 * Drives whole game sessions through the host's clicks, key presses, drags and waits, and checks
 * the text that Screen returns along with manager state. NewGame starts fresh on the shared prefs
 * file, and MainMenu goes from home onto the path and opens the menu, from which the map, sandbox
 * and settings are reached, with escape going back one step. SetStars and CompleteLevel change
 * progress directly, the second by invoking the level manager's private completion delegate.
 * Building a Game on Play.prefsPath without fresh checks what a restart keeps.
 */
using System;
using System.Reflection;
using BellaLix;
using BellaLix.Host;
using BellaLix.Tests;
using ConductorSystem;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// The wait lets the home screen settle before any click.
	/// </summary>
	static Game NewGame() { var game = Play.NewGame(); game.Wait(2); return game; }

	// The main menu, opened with the menu button on the path.
	static Game MainMenu()
	{
		var game = NewGame();
		game.Click("HomeManager.PlayClicked");
		game.Wait(3);
		game.Click("MenuButton");
		return game;
	}

	/// <summary>
	/// Only the level's own saved record changes; the inventory's star total is separate and is set
	/// by hand where a test needs it.
	/// </summary>
	static void SetStars(string levelId, int stars)
	{
		var userData = LevelUserData.Get(levelId);
		userData.starsEarned = stars;
		userData.Save();
	}

	/// <summary>
	/// Reads the private field behind OnLevelCompleted and invokes the handlers it holds with the
	/// level id and mode, so completion logic runs without the level being played.
	/// </summary>
	static void CompleteLevel(string levelId, SinglePlayerGameplay.GameMode gameMode)
	{
		var handler = (Delegate)typeof(LevelManager).GetField("OnLevelCompleted", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(LevelManager.instance);
		handler.DynamicInvoke(levelId, gameMode);
	}

	[Fact]
	public void MenuButtonOpensMainMenuWhoseEntriesOpenSandboxSettingsAndMap()
	{
		var game = MainMenu();
		Assert.Contains("[Map]", game.Screen());
		Assert.Contains("[Settings]", game.Screen());

		// Each entry opens over the menu and escape closes it again, which is why the next entry
		// can be clicked straight after.
		game.Click("Sandbox");
		Assert.Contains("[_editLoopsButton]", game.Screen());
		game.Key("escape");
		game.Click("Settings");
		Assert.Contains("Graphics quality: Good", game.Screen());
		game.Key("escape");
		game.Click("Map");
		// The map needs time to come in, and once it shows, the menu's Sandbox entry is gone.
		game.Wait(4);
		Assert.Contains("[Odyssey]", game.Screen());
		Assert.DoesNotContain("[Sandbox]", game.Screen());
	}

	[Fact]
	public void MapGoesDownOnSelectionAndUpOnBackShowingLockedPlanets()
	{
		var game = MainMenu();
		game.Click("Map");
		game.Wait(4);
		// Clicking a map node goes down a level: Odyssey shows Helios, and Helios lists its
		// planets, with Tide locked on a fresh game.
		game.Click("Odyssey");
		game.Wait(2);
		game.Click("Helios");
		game.Wait(2);
		string screen = game.Screen();
		Assert.Contains("Dawn: Dawn\n", screen);
		Assert.Contains("Tide: Tide (locked)", screen);
		Assert.DoesNotContain("[Helios]", screen);

		// Each escape climbs one level, first to Helios and then to Odyssey. Only an escape at the
		// top asks to leave the game.
		game.Key("escape");
		game.Wait(2);
		Assert.Contains("[Helios]", game.Screen());
		game.Key("escape");
		game.Wait(2);
		Assert.Contains("[Odyssey]", game.Screen());
		Assert.DoesNotContain("Leave BellaLix?", game.Screen());
		game.Key("escape");
		Assert.Contains("Leave BellaLix?", game.Screen());
	}

	[Fact]
	public void NavigationShowsTheSuggestionAndGoSelectsItsPlanet()
	{
		var game = MainMenu();
		game.Click("Map");
		game.Wait(4);
		game.Click("Navigation");
		game.Wait(1);
		// Removing the "[Dawn]" planet entry makes the check find Dawn in the suggestion's own
		// text rather than on the map.
		Assert.Contains("Dawn", game.Screen().Replace("[Dawn]", ""));
		game.Click("NavigationUIBlock.OnGoPressed");
		game.Wait(5);
		// Go both selects the Dawn node and opens its tutorial start screen, whose play button
		// leads into gameplay.
		Assert.Equal("Dawn", MapSystem.MapManager.instance.selectedNode.name);
		Assert.Contains("_titleText: Dawn", game.Screen());
		game.Click("LevelTutorialStartUI.OnPlayButtonClicked");
		Play.WaitForGameplay(game);
	}

	[Fact]
	public void NavigationShowsASuggestionWhoseLevelHasNoPlanetOnTheMap()
	{
		var game = MainMenu();
		// Putting a suggestion for a level with no planet first in the loaded list checks that the
		// map still opens and still shows the Navigation entry.
		ResourceSystem.ResourceManager.instance.Load<NavigationSuggestionsResource>("navigation.suggestions").Then(resource =>
			resource.suggestions.Insert(0, new NavigationSuggestionResource(new NavigationSuggestionData { levelId = "level.unknown" })));
		game.Click("Map");
		game.Wait(4);
		Assert.Contains("(Navigation)", game.Screen());
	}

	[Fact]
	public void SandboxOpensItsEditorsWhoseButtonsToggleAndFollowTheBeat()
	{
		var game = MainMenu();
		game.Click("Sandbox");
		game.Click("_editLoopsButton");
		game.Click("_button");
		var loops = UnityEngine.Object.FindObjectsOfType<LoopButton>();
		// The loop editor builds six loop buttons.
		Assert.Equal(6, loops.Length);

		game.Click("_button", 2);
		Assert.True(UnityEngine.Object.FindObjectOfType<EditLoopsUI>().addedLoopGroupVisible);
		game.Key("escape");
		// After the menu closes, exactly one loop plays, and its overlay's x scale changes within
		// half a unit of time, following the beat.
		var playing = Assert.Single(loops, loop => loop.isPlaying);
		float overlay = playing.transform.Find("_overlayTransform").localScale.x;
		game.Wait(0.5f);
		Assert.NotEqual(overlay, playing.transform.Find("_overlayTransform").localScale.x);

		game.Key("escape");
		game.Click("_editBeatButton");
		game.Click("_button", 3);
		var notes = UnityEngine.Object.FindObjectsOfType<NoteButton>();
		// The beat editor shows 24 note buttons, only one of them on layer 1.
		Assert.Equal(24, notes.Length);
		Assert.Single(notes, note => note.layer == 1);
	}

	[Fact]
	public void SettingsCalibrateByDraggingTheBatteryAndSwitchGraphicsQuality()
	{
		var game = NewGame();
		var fast = new UnityEngine.GameObject("Fast version");
		var good = new UnityEngine.GameObject("Good version");
		var switcher = new UnityEngine.GameObject("Switcher");
		// The switcher is built inactive so its options are in place before it activates. At the
		// default quality only the good target, which needs 3, shows.
		switcher.SetActive(false);
		switcher.AddComponent<GraphicsQualitySwitcher>().options = new[] {
			new GraphicsQualityOption { target = fast, minGraphicsQuality = 0 }, new GraphicsQualityOption { target = good, minGraphicsQuality = 3 } };
		switcher.SetActive(true);
		Assert.True(good.activeSelf && !fast.activeSelf);
		game.Click("HomeManager.PlayClicked");
		game.Wait(3);
		game.Click("MenuButton");
		game.Click("Settings");
		// Choosing Fast turns the targets around, since only the fast option's minimum of 0 is
		// met.
		game.Click("Fast");
		Assert.Contains("Graphics quality: Fast", game.Screen());
		Assert.True(fast.activeSelf && !good.activeSelf);

		game.Wait(2);
		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<CalibrationWave>());
		// Dragging the battery sets the calibration, which escape then keeps as an audio latency
		// of 0.25.
		game.Drag(100, 100, 0, 300);
		game.Drag(960, 540, 0, 300);
		game.Wait(1);
		game.Key("escape");
		Assert.Equal(0.25f, SettingsManager.instance.audioLatency, 2);

		// A Game on the same prefs path without fresh acts as a restart. Fast comes back stored as
		// quality 1, and the conductor takes the saved latency.
		new Game(Play.prefsPath).Wait(1);
		Assert.Equal(1, SettingsManager.instance.graphicsQuality);
		Assert.Equal(0.25f, Conductor.instance.audioLatency, 2);
	}

	[Fact]
	public void SuggestionSkipsCompletedAndLockedAndAdvancesOnCompletionInItsMode()
	{
		NewGame();
		// On a fresh game the first suggestion is Dawn.
		Assert.Equal("level.dawn", NavigationManager.instance.GetCurrentSuggestion().levelId);

		SetStars("level.dawn", 3);
		// SetStars leaves the inventory total alone, so it is raised here to 3 so that the
		// suggestion can move on to Tide.
		InventoryManager.instance.starsEarned = 3;
		Assert.Equal("level.tide", NavigationManager.instance.GetCurrentSuggestion().levelId);

		// ember needs 7 stars in all: locked, so dawn in Mastery comes after tide
		SetStars("level.tide", 3);
		var suggestion = NavigationManager.instance.GetCurrentSuggestion();
		Assert.Equal("level.dawn", suggestion.levelId);
		Assert.Equal(SinglePlayerGameplay.GameMode.Mastery, suggestion.gameMode);

		// A Casual completion of Dawn leaves the Mastery suggestion in place. Only a Mastery
		// completion moves on, and the restart shows that this move was saved.
		CompleteLevel("level.dawn", SinglePlayerGameplay.GameMode.Casual);
		Assert.Equal(SinglePlayerGameplay.GameMode.Mastery, NavigationManager.instance.GetCurrentSuggestion().gameMode);
		CompleteLevel("level.dawn", SinglePlayerGameplay.GameMode.Mastery);
		new Game(Play.prefsPath).Wait(1);
		Assert.Equal("level.tide", NavigationManager.instance.GetCurrentSuggestion().levelId);
	}
}
