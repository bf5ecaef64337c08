/*
 * Drives the game end to end through the Game host: tests press buttons by name, send keys, let
 * simulated time pass, then check the screen text and the managers' singletons. OnPath and
 * PlayAndComplete are the shared routes from home to the path and through one level, and most
 * tests start from a fresh save with 5 stamina, as the counts traced below show. A few tests use
 * reflection on private fields to stage a pending download or count input handlers. Click is
 * expected to throw InvalidOperationException for anything that is not a button that can be
 * pressed at that moment.
 */
using BellaLix.Host;
using ConductorSystem;
using IAPSystem;
using InputSystem;
using PathSystem;
using ResourceSystem;
using StaminaSystem;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UserInterface;
using ViewportSystem;
using Xunit;
using static BellaLix.Tests.Play;

namespace BellaLix.Tests
{
	public class AppFlowTests
	{
		/// <summary>
		/// Goes from home to the path and waits three seconds before the caller looks. The restart
		/// test calls it again with fresh: false on the same prefs file, and the stars, unlocks and
		/// stamina it then expects must come back from the save.
		/// </summary>
		static Game OnPath(bool fresh = true)
		{
			var game = new Game(prefsPath, fresh);
			game.Click("HomeManager.PlayClicked");
			game.Wait(3);
			return game;
		}

		/// <summary>
		/// Opens a planet, presses the given start button and expects the Level screen after ten
		/// seconds. The level is then completed directly rather than played, so nothing is hit (the
		/// Dawn test sees a score of 0). The end screen's text is read before Continue, because the
		/// caller expects to be back on the Path screen once Continue has been pressed.
		/// </summary>
		static string PlayAndComplete(Game game, string planet, string button)
		{
			game.Click(planet);
			game.Wait(1);
			game.Click(button);
			game.Wait(10);
			Assert.Equal(ScreenManager.Screen.Level, ScreenManager.instance.current);
			LevelManager.instance.CompleteCurrentLevel();
			game.Wait(4);
			string endScreen = game.Screen();
			game.Click("LevelEndUI.OnContinueClicked");
			game.Wait(6);
			return endScreen;
		}

		static void AssertFocusedOn(PathNode node)
		{
			// Assert.Equal uses Vector3's IEquatable Equals, which compares each component
			// exactly, not within the tolerance of ==, so the viewport must sit exactly on the
			// node plus (0, 1, -6).
			Assert.Equal(node.transform.position + new Vector3(0f, 1f, -6f), ViewportManager.instance.viewport.position);   // path.focusOffset
		}

		[Fact]
		public void StartShowsHomeWithTheLobbyLoopPlaying()
		{
			var game = new Game(prefsPath, true);
			game.Wait(1);

			Assert.StartsWith("screen: Home", game.Screen());
			Assert.Contains(Object.FindObjectsOfType<AudioSource>(), source => source.isPlaying && source.clip.name.Contains("Astral Phenomenon"));
		}

		[Fact]
		public void PathShowsPlanetsAndOnlyUnlockedOnesOpen()
		{
			var game = OnPath();

			string screen = game.Screen();
			Assert.Contains("[Dawn]", screen);
			Assert.Contains("LOCKED: 3 more stars", screen);
			Assert.Equal("level.dawn", OdysseyPathManager.instance.GetLastUnlockedPlanet().resource.id);
			AssertFocusedOn(OdysseyPathManager.instance.GetNode(0));
			Assert.Contains("Welcome aboard!", screen);

			// Tide is locked on a fresh save, so clicking it must not open a start panel with its
			// title.
			game.Click("Tide");
			Assert.DoesNotContain("_titleText: Tide", game.Screen());

			// A planet node goes back to the pool and is spawned and initialised again with the
			// same resource. One body under it, and three overlays in the whole scene, show that
			// reusing a node adds no second body or overlay.
			var dawn = (PathPlanetNode) OdysseyPathManager.instance.GetNode(0);
			PoolManager.instance.Reclaim(dawn);
			var again = PoolManager.instance.Spawn<PathPlanetNode>("Path/Nodes/Planet");
			again.Initialize(dawn.planetResource);
			Assert.Single(again.GetComponentsInChildren<PathPlanetNodeBody>());
			Assert.Equal(3, Object.FindObjectsOfType<PathPlanetNodeOverlay>().Length);
		}

		[Fact]
		public void PlanetOpensPaysStaminaAndCompletesWithStarsThatSurviveARestart()
		{
			var game = OnPath();
			game.Click("Dawn");
			Assert.Contains("_titleText: Dawn", game.Screen());
			Assert.Contains("_difficultyText: VERY EASY", game.Screen());

			// Dawn uses the tutorial start panel. Completing it with a score of 0 still gives it
			// five stars, and the one play takes stamina from 5 to 4.
			string endScreen = PlayAndComplete(game, "Dawn", "LevelTutorialStartUI.OnPlayButtonClicked");
			Assert.Contains("_titleText: Dawn", endScreen);
			Assert.Contains("_scoreText: 0", endScreen);
			Assert.Equal(5, LevelUserData.Get("level.dawn").starsEarned);
			Assert.Equal(4, StaminaManager.instance.staminaAvailable);
			Assert.Equal(ScreenManager.Screen.Path, ScreenManager.instance.current);
			Assert.Contains("★★★★★", game.Screen());
			Assert.False(((PathPlanetNode) OdysseyPathManager.instance.GetNode(1)).GetLocked());

			// A second game on the same prefs: the five stars, Tide as the last unlocked planet
			// and the focus on node 1 must be read back, stamina stays at 4, and the welcome
			// message does not show again.
			game = OnPath(fresh: false);
			Assert.Equal(5, InventoryManager.instance.starsEarned);
			Assert.Equal("level.tide", OdysseyPathManager.instance.GetLastUnlockedPlanet().resource.id);
			AssertFocusedOn(OdysseyPathManager.instance.GetNode(1));
			Assert.Equal(4, StaminaManager.instance.staminaAvailable);
			Assert.DoesNotContain("Welcome aboard!", game.Screen());
		}

		[Fact]
		public void StarsPerModeComeFromTheBestScoreAndUnlockTheNextPlanetWhenEnough()
		{
			var game = OnPath();
			PlayAndComplete(game, "Dawn", "LevelTutorialStartUI.OnPlayButtonClicked");

			var tide = LevelUserData.Get("level.tide");
			tide.bestScoreEasy = 0.95f;   // 3 stars in Easy
			tide.bestScoreHard = 0.3f;    // 1 star in Hard
			tide.Save();
			// Tide is played on Hard and completed with a score of 0, which beats neither stored
			// best. Tide must end with 3 stars, the better of its two modes, and the total becomes
			// 5 from Dawn plus 3 = 8, enough to open node 2.
			PlayAndComplete(game, "Tide", "LevelDefaultStartUI.OnHardButtonClicked");

			Assert.Equal(3, LevelUserData.Get("level.tide").starsEarned);
			Assert.Equal(8, InventoryManager.instance.starsEarned);
			Assert.False(((PathPlanetNode) OdysseyPathManager.instance.GetNode(2)).GetLocked());
		}

		[Fact]
		public void LockNeedsAStarOnThePreviousPlanetAndEnoughStars()
		{
			var game = OnPath();
			var ember = (PathPlanetNode) OdysseyPathManager.instance.GetNode(2);

			// The star total is set on the inventory without being saved, and GetLocked is called
			// again after each change, so the lock must be worked out at call time. Node 2 opens
			// only with a star on Tide and 7 stars in all.
			InventoryManager.instance.starsEarned = 7;
			Assert.True(ember.GetLocked());   // Tide has no star

			var tide = LevelUserData.Get("level.tide");
			tide.starsEarned = 1;
			tide.Save();
			InventoryManager.instance.starsEarned = 6;
			Assert.True(ember.GetLocked());   // one star short
			InventoryManager.instance.starsEarned = 7;
			Assert.False(ember.GetLocked());
		}

		[Fact]
		public void NoStaminaOpensThePanelAndStartsNoLevelUntilItRegenerates()
		{
			var game = OnPath();
			// Five decrements take the starting 5 stamina to 0.
			for(int i = 0; i < 5; i++) StaminaManager.instance.Decrement();

			game.Click("Dawn");
			game.Click("LevelTutorialStartUI.OnPlayButtonClicked");
			game.Wait(3);
			// With no stamina, Play leaves the game on the Path screen, marks the out-of-stamina
			// message as seen and shows the panel at 0.
			Assert.Equal(ScreenManager.Screen.Path, ScreenManager.instance.current);
			Assert.True(TutorialManager.instance.outOfStaminaMessageSeen);
			Assert.Contains("_staminaAvailableText: 0", game.Screen());

			// Waiting the reported time to the next regeneration, plus one second, must give back
			// exactly one point.
			game.Wait(StaminaManager.instance.timeUntilNextRegeneration + 1);
			Assert.Equal(1, StaminaManager.instance.staminaAvailable);
		}

		[Fact]
		public void UnpaidPurchaseGrantsNothingAndTheAdNetworkHasNoAd()
		{
			var game = OnPath();
			StaminaUIManager.instance.Show();
			StaminaManager.instance.Decrement();

			// IAPManager.paid is false on this fresh game, so the purchase fails and grants no
			// soundstones, while the panel, at 4 stamina, shows a running regeneration time.
			game.Click("_buyButton");
			Assert.Equal(0, InventoryManager.instance.soundstonesOwned);
			Assert.Contains("Purchase failed", game.Screen());
			Assert.Contains("_regenerationTimeText: 00:", game.Screen());

			// The add button asks the ad network for a rewarded video. With no ad to show, stamina
			// stays at 4.
			game.Click("_addButton");
			game.Wait(1);
			Assert.Equal(4, StaminaManager.instance.staminaAvailable);

			IAPManager.instance.paid = true;
			game.Click("_buyButton");
			Assert.Equal(3, InventoryManager.instance.soundstonesOwned);

			game.Click("Dawn");
			game.Click("LevelTutorialStartUI.OnPlayButtonClicked");
			game.Wait(1);   // the preflight hides the panel; the store and the ad network answer late
			// The store and the ad network answering after the panel has gone are simulated by
			// calling their handlers directly. The late purchase still grants three, 3 + 3 = 6.
			GameAdManager.instance.ShowRewardedVideo();
			GameIAPManager.instance.PurchaseThreeSoundstones();
			Assert.Equal(6, InventoryManager.instance.soundstonesOwned);
		}

		[Fact]
		public void RefillButtonRefillsOnlyWithASoundstoneAndStaminaBelowMaxAndTakesIt()
		{
			var game = OnPath();
			StaminaManager.instance.Decrement();

			// With no soundstone, the refill does nothing and stamina stays at 4.
			game.Click("_refillButton");
			Assert.Equal(4, StaminaManager.instance.staminaAvailable);

			InventoryManager.instance.IncrementSoundstones();
			game.Frame();
			// With one soundstone and 4 stamina, the press fills stamina to 5 and spends the
			// stone, 1 - 1 = 0.
			game.Click("_refillButton");
			Assert.Equal(5, StaminaManager.instance.staminaAvailable);
			Assert.Equal(0, InventoryManager.instance.soundstonesOwned);
			Assert.Contains("You gained 1", game.Screen());

			InventoryManager.instance.IncrementSoundstones();
			game.Frame();
			// At full stamina the press must leave the new soundstone unspent, so the count stays
			// 1.
			game.Click("_refillButton");
			Assert.Equal(1, InventoryManager.instance.soundstonesOwned);
		}

		[Fact]
		public void ClickPressesOnlyButtonsAndRefusesAnyOtherMethod()
		{
			var game = OnPath();
			StaminaManager.instance.Decrement();
			game.Frame();

			// Click must name a button, not a handler method. Naming a manager method, or even the
			// refill button's own handler, throws, and neither the soundstones (0) nor the stamina
			// (4) change.
			Assert.Throws<System.InvalidOperationException>(() => game.Click("InventoryManager.IncrementSoundstones"));
			Assert.Throws<System.InvalidOperationException>(() => game.Click("StaminaManager.IncrementToMax"));
			Assert.Throws<System.InvalidOperationException>(() => game.Click("StaminaUI.OnRefillButtonClicked"));   // its button's
			Assert.Equal(0, InventoryManager.instance.soundstonesOwned);
			Assert.Equal(4, StaminaManager.instance.staminaAvailable);
		}

		[Fact]
		public void TwoQuickPlaysPayStaminaOnce()
		{
			var game = OnPath();
			game.Click("Dawn");
			game.Click("LevelTutorialStartUI.OnPlayButtonClicked");
			// A second press of Play before the level starts is refused, and stamina shows a
			// single payment, 5 - 1 = 4.
			Assert.Throws<System.InvalidOperationException>(() => game.Click("LevelTutorialStartUI.OnPlayButtonClicked"));
			WaitForGameplay(game);
			Assert.Equal(4, StaminaManager.instance.staminaAvailable);
		}

		[Fact]
		public void OpeningALevelResolvesOnThePreflightAndBackThereCancelsItsStart()
		{
			var game = OnPath();
			// The ResourceManager's private promise cache is read by reflection so that the cached
			// Dawn entry can be swapped for a pending promise. Dawn then looks as if it were still
			// downloading while the local copy is loaded.
			var promises = (Dictionary<string, object>) typeof(ResourceManager).GetField("_promises", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ResourceManager.instance);
			var local = ResourceManager.instance.Load<LevelResource>("level.dawn");
			var download = new RSG.Promise<LevelResource>();   // the level still on its way from the web source
			promises["level.dawn"] = download;
			game.Click("Dawn");
			game.Click("LevelTutorialStartUI.OnPlayButtonClicked");
			game.Wait(1.3f);
			game.Key("escape");
			game.Wait(0.5f);
			// Back is pressed 1.3 s after Play, and the pending download is resolved only
			// afterwards, with the local level. Six seconds later the game must still be on the
			// Path screen, so the cancelled open does not carry on.
			local.Then(download.Resolve);
			game.Wait(6);
			Assert.Equal(ScreenManager.Screen.Path, ScreenManager.instance.current);

			ScreenManager.Screen? openedOn = null;
			var dawn = ((PathPlanetNode) OdysseyPathManager.instance.GetNode(0)).planetResource;
			// openedOn records the screen when the promise from OpenLevel resolves, and it must be
			// Preflight.
			LevelManager.instance.OpenLevel(dawn, SinglePlayerGameplay.DifficultyMode.Easy).Then(() => openedOn = ScreenManager.instance.current);
			game.Wait(1.3f);
			Assert.Equal(ScreenManager.Screen.Preflight, openedOn);

			game.Key("escape");
			game.Wait(0.5f);
			// A new open after the cancel must reach the preflight hover position and then
			// gameplay, with no interference from the earlier open's delayed start.
			game.Click("Dawn");
			game.Click("LevelTutorialStartUI.OnPlayButtonClicked");
			while (ScreenManager.instance.current != ScreenManager.Screen.Preflight) game.Frame();
			game.Wait(2.5f);   // the approach is over, and the first preflight's start, 3.1 s after it showed, is not run
			Assert.Equal(Vector3.zero, ViewportManager.instance.viewport.localPosition);   // preflight.viewportHoverPosition
			WaitForGameplay(game);
		}

		[Fact]
		public void EachModeOpensTheLevelAndAbortInPreflightReturnsToThePath()
		{
			var game = OnPath();
			// Dawn gets five stars, saved and in the inventory, which is enough to unlock Tide.
			var dawn = LevelUserData.Get("level.dawn");
			dawn.starsEarned = 5;
			dawn.Save();
			InventoryManager.instance.starsEarned = 5;

			game.Click("Tide");
			game.Click("LevelDefaultStartUI.OnMediumButtonClicked");
			game.Wait(1);
			Assert.Equal(ScreenManager.Screen.Preflight, ScreenManager.instance.current);
			Assert.Equal(SinglePlayerGameplay.DifficultyMode.Medium, PreflightManager.instance.difficultyMode);
			// Aborting in preflight goes back to the path with Tide's start panel still open, so
			// Easy can be pressed next without clicking the planet again.
			game.Click("PreflightManager.OnAbortClicked");
			game.Wait(3);
			Assert.Equal(ScreenManager.Screen.Path, ScreenManager.instance.current);
			Assert.Contains("_titleText: Tide", game.Screen());

			game.Click("LevelDefaultStartUI.OnEasyButtonClicked");
			game.Wait(10);
			Assert.Equal(ScreenManager.Screen.Level, ScreenManager.instance.current);
			Assert.Equal(SinglePlayerGameplay.DifficultyMode.Easy, LevelManager.instance.gameplay.difficultyMode);
			Assert.True(Conductor.instance.playing);
			// The aborted Medium open and the Easy one each took a point, 5 - 2 = 3, so an abort
			// gives no refund.
			Assert.Equal(3, StaminaManager.instance.staminaAvailable);
		}

		[Fact]
		public void TutorialsShowOnTheFirstLevelOnlyOnce()
		{
			var game = OnPath();
			game.Click("Dawn");
			game.Click("LevelTutorialStartUI.OnPlayButtonClicked");
			// The waits are timed against the Dawn song: the drum tutorial is up at 12 s and the
			// night tutorial follows the first blind phase.
			game.Wait(12);
			Assert.NotNull(Object.FindObjectOfType<DrumTutorial>());
			Assert.True(TutorialManager.instance.drumTutorialSeen);

			game.Wait(8);   // the first blind phase
			Assert.NotNull(Object.FindObjectOfType<NightTutorial>());
			Assert.True(TutorialManager.instance.nightTutorialSeen);

			game.Wait(20);  // the song ends and the level completes
			game.Click("LevelEndUI.OnContinueClicked");
			game.Wait(6);
			// Replaying Dawn must show neither tutorial at the same points in the song.
			game.Click("Dawn");
			game.Click("LevelTutorialStartUI.OnPlayButtonClicked");
			game.Wait(12);
			Assert.Null(Object.FindObjectOfType<DrumTutorial>());
			game.Wait(8);
			Assert.Null(Object.FindObjectOfType<NightTutorial>());
		}

		[Fact]
		public void BackOrTheMenuButtonPausesInALevelAndBackOnThePathOpensTheExitMessage()
		{
			var game = OnPath();
			game.Click("Dawn");
			game.Click("LevelTutorialStartUI.OnPlayButtonClicked");
			game.Wait(10);

			// In a level, Escape pauses with timeScale 0 and does not open the exit message that
			// Escape opens on the path.
			game.Key("escape");
			Assert.Equal(0f, Time.timeScale);
			Assert.DoesNotContain("Leave BellaLix?", game.Screen());
			game.Click("LevelPauseUI.OnResumePressed");
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(ScreenManager.Screen.Level, ScreenManager.instance.current);

			game.Click("MenuButton");
			Assert.Equal(0f, Time.timeScale);
			// Restart returns to Dawn's start panel with time running again.
			game.Click("LevelPauseUI.OnRestartPressed");
			game.Wait(3);
			Assert.Equal(1f, Time.timeScale);
			Assert.Contains("_titleText: Dawn", game.Screen());

			game.Click("LevelTutorialStartUI.OnPlayButtonClicked");
			game.Wait(10);
			game.Key("escape");
			game.Click("LevelPauseUI.OnExitPressed");
			game.Wait(3);
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(ScreenManager.Screen.Path, ScreenManager.instance.current);
			// The private OnRaised delegate of InputEventStream is read by reflection. After the
			// path has been reshown, it must hold just one handler belonging to
			// OdysseyPathManager, so reshowing the path does not subscribe again.
			var handlers = (System.Delegate) typeof(InputEventStream).GetField("OnRaised", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(InputEventStream.instance);
			Assert.Single(handlers.GetInvocationList(), handler => handler.Target is OdysseyPathManager);   // shown three times

			game.Key("escape");
			Assert.Contains("Leave BellaLix?", game.Screen());
			game.Click("ExitButton");
			Assert.True(Application.quitRequested);
		}

		[Fact]
		public void SettingsOpenedFromPauseGiveTheLevelBackWhereItPausedWithTheSettingsLatency()
		{
			var game = NewGame();
			SettingsManager.instance.audioLatency = 0.1f;
			StartLevel(game);
			string completed = null;
			LevelManager.instance.OnLevelCompleted += (levelId, mode) => completed = levelId;
			game.Wait(4);
			game.Key("escape");
			// The beat at the pause is kept so the test can check that resuming after the settings
			// screen moves the beat forward by no more than 0.1 and never back.
			double pausedAt = Conductor.instance.beat;

			game.Click("LevelPauseUI.OnSettingsPressed");
			Assert.Equal(0f, Conductor.instance.audioLatency);   // calibration hears the beat with none
			game.Key("escape");
			game.Click("LevelPauseUI.OnResumePressed");
			Assert.InRange(Conductor.instance.beat, pausedAt, pausedAt + 0.1);
			Assert.Equal(2f, Conductor.instance.tempo);
			// Once settings close, the tempo is still 2 and the conductor is back to the 0.1
			// latency set before the level.
			Assert.Equal(0.1f, Conductor.instance.audioLatency);

			// Runs at most 60 × 90 = 5400 frames and stops as soon as OnLevelCompleted has
			// reported a level id.
			for (int i = 0; i < 60 * 90 && completed == null; i++) game.Frame();
			Assert.Equal("level.dawn", completed);
		}
	}
}
