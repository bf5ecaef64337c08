/*
 * Runs the single-player level lifecycle. OpenLevel spends one stamina and hands off to the
 * preflight screen through a chain of promises. StartLevel spawns the song, level and gameplay
 * from the pool, sets colours and the camera view, and counts the play. CompleteCurrentLevel
 * stores best scores, turns them into a star rating, credits any gain to the inventory and shows
 * the end screen after a delay. CloseCurrentLevel returns everything to the pool. Pausing stops
 * Time.timeScale and audio until the old UI reports that its window closed. The shared analytics
 * parameters read the open level, gameplay and song, so the logging methods need a level to be
 * open.
 */
using System;
using System.Collections.Generic;
using AdvancedInspector;
using AnalyticsSystem;
using ColorSystem;
using ConductorSystem;
using ConfigSystem;
using DebugSystem;
using DG.Tweening;
using InputSystem;
using MaterialUI;
using RSG;
using StaminaSystem;
using TemporalSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using UserDataSystem;
using UserInterface;
using UserInterface_Old;
using ViewportSystem;

namespace BellaLix
{
    public class LevelManager : Singleton<LevelManager>
    {
        public delegate void CurrentLevelChanged();

        public delegate void LevelCompleted(string levelId, SinglePlayerGameplay.GameMode gameMode);

        public Level current
        {
            get
            {
                return _current;
            }

            protected set
            {
                // Only assignments through this setter raise OnCurrentLevelChanged. StartLevel
                // writes _current directly, so the event fires when CloseCurrentLevel clears the
                // level but not when a level starts.
                _current = value;

                CurrentLevelChanged handler = OnCurrentLevelChanged;

                if (handler != null)
                {
                    handler();
                }
            }
        }
        protected Level _current;

        public SinglePlayerGameplay gameplay
        {
            get
            {
                return _gameplay;
            }
        }

        public bool isFrozen
        {
            get;
            protected set;
        }

        /// <summary>
        /// Built fresh on every read, and it loads the level's saved record from storage each time.
        /// It dereferences current, _gameplay and _gameSong, so it must not be read when no level
        /// is open.
        /// </summary>
        protected List<Parameter> analyticsSharedParameters
        {
            get
            {
                LevelUserData levelUserData = LevelUserData.Get(current.resource.id);
                List<Parameter> parameters = new List<Parameter>();

                parameters.Add(new Parameter("level_id", current.resource.id));
                parameters.Add(new Parameter("level_odyssey_index", OdysseyPathManager.instance.GetIndexOfNode(current.planetResource.id)));
                parameters.Add(new Parameter("level_name", current.planetResource.name));
                parameters.Add(new Parameter("gameplay_mode", _gameplay.difficultyMode.ToString()));
                parameters.Add(new Parameter("song_progressPercent", _gameSong.progressPercent));
                parameters.Add(new Parameter("gameplay_score", _gameplay.score));
                // Rounded to three decimals, so a latency of 0.12345 is reported as 0.123.
                parameters.Add(new Parameter("audio_latency_setting", Math.Round(Conductor.instance.audioLatency, 3)));
                parameters.Add(new Parameter("level_plays", levelUserData.plays));
                parameters.Add(new Parameter("level_plays_in_easy", levelUserData.playsInEasy));
                parameters.Add(new Parameter("level_plays_in_medium", levelUserData.playsInMedium));
                parameters.Add(new Parameter("level_plays_in_hard", levelUserData.playsInHard));
                parameters.Add(new Parameter("total_stars_earned", InventoryManager.instance.starsEarned));
                parameters.Add(new Parameter("framerate", _fpsMonitor.avgFPS));

                return parameters;
            }
        }

        /// <summary>
        /// Inspector-only shortcut that reads and writes the inventory's star total.
        /// </summary>
        [Inspect()]
        private int debugStarsEarned
        {
            get
            {
                return InventoryManager.instance.starsEarned;
            }

            set
            {
                InventoryManager.instance.starsEarned = value;
            }
        }

        public event CurrentLevelChanged OnCurrentLevelChanged;

        public event LevelCompleted OnLevelCompleted;

        [SerializeField()] [NotNull()]
        protected FPSMonitor _fpsMonitor;

        protected string _levelsListId = "levels";
        protected float _completeLevelDelay;
        protected UIBlock _currentLevelEndUIBlock;
        protected UIBlock _currentLevelStartUIBlock;
        protected SinglePlayerGameplay _gameplay;
        protected SinglePlayerGameSong _gameSong;
        protected float _startDelay;
        protected bool _swapColorsInBlind;
        protected Vector3 _viewportPosition;
        protected Vector3 _viewportRotation;

        /// <summary>
        /// Does nothing while stamina is above zero. At zero or below, it shows the tutorial
        /// message only if the tutorial has not recorded it as seen.
        /// </summary>
        protected void CheckShowOutOfStaminaMessage()
        {
            if (StaminaManager.instance.staminaAvailable > 0)
            {
                return;
            }

            if (!TutorialManager.instance.outOfStaminaMessageSeen)
            {
                TutorialManager.instance.ShowOutOfStaminaMessage();
            }
        }

        [Inspect()]
        public void CloseCurrentLevel()
        {
            // Each pooled object is null-checked before it is reclaimed, so this can run when no
            // level is open or when only some of the parts exist.
            HideCurrentLevelEndUI();

            if (_gameplay != null)
            {
                PoolManager.instance.Reclaim(_gameplay);

                _gameplay = null;
            }

            if (current != null)
            {
                PoolManager.instance.Reclaim(current);

                // Goes through the property, so OnCurrentLevelChanged fires with current already
                // null.
                current = null;
            }

            if (_gameSong != null)
            {
                PoolManager.instance.Reclaim(_gameSong);

                _gameSong = null;
            }

            // Balances the subscription made in StartLevel. Removing a handler that is not
            // subscribed has no effect in C#.
            InputEventStream.instance.OnRaised -= OnInputEventRaised;

            ViewportManager.instance.ResetView();
        }

        [Inspect()]
        public void CompleteCurrentLevel()
        {
            if (current == null)
            {
                LogE.Error(this, "no level open");

                return;
            }

            _gameplay.Goodbye();

            LevelUserData userData = LevelUserData.Get(current.resource.id);

            // Only the best score for the difficulty just played is updated, and it never goes
            // down because the larger of the old and new score is kept.
            switch (_gameplay.difficultyMode)
            {
            case SinglePlayerGameplay.DifficultyMode.Easy:
                userData.bestScoreEasy = Mathf.Max(userData.bestScoreEasy, _gameplay.score);

                break;

            case SinglePlayerGameplay.DifficultyMode.Medium:
                userData.bestScoreMedium = Mathf.Max(userData.bestScoreMedium, _gameplay.score);

                break;

            case SinglePlayerGameplay.DifficultyMode.Hard:
                userData.bestScoreHard = Mathf.Max(userData.bestScoreHard, _gameplay.score);

                break;
            }

            // Keeps the rating from before this run so that the gain can be worked out after the
            // new rating is computed.
            userData.previousStarsEarned = userData.starsEarned;

            // Hard gives up to 5 stars on a score compared against fractions. For example, a best
            // hard score of 0.80 fails the 0.85 test, passes 0.75 and earns 3.
            int hardStarsEarned = 0;

            if (userData.bestScoreHard >= 0.95f)
            {
                hardStarsEarned = 5;
            }

            else if (userData.bestScoreHard >= 0.85f)
            {
                hardStarsEarned = 4;
            }

            else if (userData.bestScoreHard >= 0.75f)
            {
                hardStarsEarned = 3;
            }

            else if (userData.bestScoreHard >= 0.50f)
            {
                hardStarsEarned = 2;
            }

            else if (userData.bestScoreHard >= 0.25f)
            {
                hardStarsEarned = 1;
            }

            // Medium tops out at 4 stars. A best of 0.78 passes 0.75 and earns 2.
            int mediumStarsEarned = 0;

            if (userData.bestScoreMedium >= 0.90f)
            {
                mediumStarsEarned = 4;
            }

            else if (userData.bestScoreMedium >= 0.80f)
            {
                mediumStarsEarned = 3;
            }

            else if (userData.bestScoreMedium >= 0.75f)
            {
                mediumStarsEarned = 2;
            }

            else if (userData.bestScoreMedium >= 0.50f)
            {
                mediumStarsEarned = 1;
            }

            // Easy tops out at 3 stars. A best of 0.60 earns 1.
            int easyStarsEarned = 0;

            if (userData.bestScoreEasy >= 0.90f)
            {
                easyStarsEarned = 3;
            }

            else if (userData.bestScoreEasy >= 0.75f)
            {
                easyStarsEarned = 2;
            }

            else if (userData.bestScoreEasy >= 0.50f)
            {
                easyStarsEarned = 1;
            }

            // The rating is the best across the three modes. Hard 0.6 gives 2, medium 0.92 gives 4
            // and easy 1.0 gives 3, so the level is rated 4.
            userData.starsEarned = Mathf.Max(Mathf.Max(hardStarsEarned, mediumStarsEarned), easyStarsEarned);

            if (current.planetResource.tutorial)
            {
                // Tutorial planets always rate 5 stars, whatever the score.
                userData.starsEarned = 5;
            }

            // The stored rating can only rise. A worse replay keeps the earlier rating.
            userData.starsEarned = Mathf.Max(userData.starsEarned, userData.previousStarsEarned);

            userData.Save();

            // Only the increase is credited. Going from 3 to 4 stars adds 1, and a replay that
            // earns no more stars adds 0.
            InventoryManager.instance.starsEarned += userData.starsEarned - userData.previousStarsEarned;

            // Runs after _completeLevelDelay seconds. The callback reads current and _gameplay
            // when it fires, not when it is scheduled, so the level must still be open at that
            // point.
            DOVirtual.DelayedCall(_completeLevelDelay, delegate() {
                UserInterface.UIManager.instance.Show();
                // Removes any end screen already shown, so at most one is tracked in
                // _currentLevelEndUIBlock.
                HideCurrentLevelEndUI();

                UIBlock uiBlock = UIBlock.SpawnAndShow<UIBlock>("Level/UI/LevelEnd", UIBlock.State.Visible, false, false);
                var levelEndUI = uiBlock.GetComponent<LevelEndUI>();

                levelEndUI.Initialize(current.planetResource, _gameplay);
                levelEndUI.AnimateStats();

                _currentLevelEndUIBlock = uiBlock;
            });

            // The handler is copied to a local first, so one that unsubscribes between the null
            // check and the call cannot cause a null invocation.
            LevelCompleted handler = OnLevelCompleted;

            if (handler != null)
            {
                handler(current.resource.id, _gameplay.gameMode);
            }

            // plays was incremented when the level started, so the first-play check below is true
            // for the completion of the very first session.
            LogLevelAnalyticsEvent("level_complete");

            // if this is the first time they played the level
            if (userData.plays == 1)
            {
                LogLevelAnalyticsEvent("level_complete_first");
            }
        }

        public void FinishLevel()
        {
            LogLevelAnalyticsEvent("level_finish");

            // The id is read now rather than inside the callbacks, which run only after the path
            // view's Show promise resolves.
            string currentPlanetId = current.planetResource.id;

            OdysseyPathManager.instance.Show().Then(delegate () {
                // Looks the node up again by id after the path view is shown, and stops with an
                // error if it is missing.
                PathPlanetNode node = (PathPlanetNode)OdysseyPathManager.instance.GetNode(currentPlanetId);

                if (node == null)
                {
                    LogE.Error(this, "Could not animate progress for planet, node not found. Planet ID: " + currentPlanetId);

                    return;
                }

                node.AnimateProgress().Then(delegate () {
                    var completedNodeIndex = OdysseyPathManager.instance.GetIndexOfNode(currentPlanetId);
                    // The next node is taken by position, one after the completed node. The camera
                    // moves to it only if it exists and is unlocked.
                    PathPlanetNode nextNode = (PathPlanetNode)OdysseyPathManager.instance.GetNode(completedNodeIndex + 1);

                    if (nextNode != null && !nextNode.GetLocked())
                    {
                        OdysseyPathManager.instance.FocusNodeAnimated(nextNode);
                    }
                });
            });
        }

        public void ExitLevel()
        {
            LogLevelAnalyticsEvent("level_exit");

            OdysseyPathManager.instance.Show();
        }

        [Inspect()]
        public IPromise HideCurrentLevelEndUI()
        {
            // With nothing shown, this returns an already-resolved promise so it can start a chain
            // unconditionally.
            if (_currentLevelEndUIBlock == null)
            {
                return Promise.Resolved();
            }

            UIBlock uiBlock = _currentLevelEndUIBlock;

            // The field is cleared before hiding, so a second call made while the hide is still
            // running resolves at once instead of hiding the same block twice.
            _currentLevelEndUIBlock = null;

            return uiBlock.HideAndRemove(true);
        }

        [Inspect()]
        public IPromise HideCurrentLevelStartUI()
        {
            // Same pattern as HideCurrentLevelEndUI: it resolves at once when nothing is tracked,
            // and clears the field before hiding.
            if (_currentLevelStartUIBlock == null)
            {
                return Promise.Resolved();
            }

            UIBlock uiBlock = _currentLevelStartUIBlock;

            _currentLevelStartUIBlock = null;

            return uiBlock.HideAndRemove(true);
        }

        public void LogLevelAnalyticsEvent(string levelEventName)
        {
            AnalyticsManager.instance.LogEvent(levelEventName, analyticsSharedParameters);
        }

        [Inspect()]
        public LevelStartUI ShowCurrentLevelStartUI()
        {
            return ShowLevelStartUI(current.planetResource);
        }

        public IPromise OpenLevel(PathPlanetResource planetResource, SinglePlayerGameplay.DifficultyMode difficultyMode)
        {
            // With no stamina, it expands the stamina UI, logs the attempt and returns a resolved
            // promise. Callers therefore cannot tell from the promise alone whether the level
            // opened.
            if (StaminaManager.instance.staminaAvailable == 0)
            {
                StaminaUIManager.instance.Expand();
                StaminaUIManager.instance.collapseAutomatically = true;
                CheckShowOutOfStaminaMessage();
                AnalyticsManager.instance.LogEvent("stamina_empty_attemptOpenLevel");

                return Promise.Resolved();
            }

            // Stamina is spent here, before any UI work, so a level that reaches preflight has
            // already been paid for.
            StaminaManager.instance.Decrement();

            // Logged when this open uses up the last stamina point.
            if(StaminaManager.instance.staminaAvailable == 0)
            {
                AnalyticsManager.instance.LogEvent("stamina_empty_afterOpenLevel");
            }

            // Runs strictly in order: hide the start UI, then the end UI, then show the loading
            // screen, open preflight with the chosen planet and difficulty, and finally hide the
            // loading screen.
            return HideCurrentLevelStartUI().Then(delegate() {
                return HideCurrentLevelEndUI().Then(delegate() {
                    return LoadingManager.instance.Show().Then(delegate() {
                        PreflightManager.instance.Show(planetResource, difficultyMode);

                        return LoadingManager.instance.Hide();
                    });
                });
            }).Catch(delegate(Exception error) {
                StartCoroutine("HandleError", error);
            });
        }

        [Inspect()]
        public void PauseLevel()
        {
            // The early return stops repeated pauses, for example from several back-button
            // presses, from opening extra pause windows and adding the OnUIClosed handler more
            // than once.
            if (isFrozen)
            {
                return;
            }

            FreezeLevel();

            UserInterface_Old.UIManager.instance.CreateAndShowWindow("Level/LevelPauseUI");

            // Removed again in OnUIClosed, which is also where the level is unfrozen.
            UserInterface_Old.UIManager.instance.OnUIClosed += OnUIClosed;

            LogLevelAnalyticsEvent("level_pause");
        }

        public void ReplayCurrentLevel()
        {
            // Uses the difficulty of the run that just ended.
            ReplayCurrentLevel(_gameplay.difficultyMode);
        }

        public void ReplayCurrentLevel(SinglePlayerGameplay.DifficultyMode difficultyMode)
        {
            LogLevelAnalyticsEvent("level_replay");

            string currentPlanetId = current.planetResource.id;


            // Goes back to the path view and selects this planet's node there, instead of starting
            // the level again directly.
            OdysseyPathManager.instance.Show().Then(delegate {
                OdysseyPathManager.instance.FocusAndSelectNodeAnimated(currentPlanetId);
            });
        }

        [Inspect()]
        public void ResumeLevel()
        {
            // Only closes the window. Unfreezing happens in OnUIClosed when the old UI manager
            // reports the close.
            UserInterface_Old.UIManager.instance.CloseUI();

            LogLevelAnalyticsEvent("level_resume");
        }

        public LevelStartUI ShowLevelStartUI(PathPlanetResource planetResource)
        {
            // Tutorial planets use their own start prefab.
            string prefabPath = planetResource.tutorial ? "Level/UI/LevelTutorialStart" : "Level/UI/LevelDefaultStart";

            UIBlock uiBlock = UIBlock.SpawnAndShow<UIBlock>(prefabPath, UIBlock.State.Visible, false, true);
            var levelStartUI = uiBlock.GetComponent<LevelStartUI>();

            levelStartUI.Initialize(planetResource);

            // Tracked so that HideCurrentLevelStartUI can remove it when a level opens.
            _currentLevelStartUIBlock = uiBlock;

            return levelStartUI;
        }

        public void StartLevel(PathPlanetResource planetResource, LevelResource level, SinglePlayerGameplay.DifficultyMode difficultyMode)
        {
            ScreenManager.instance.ChangeScreen(ScreenManager.Screen.Level);

            // Unsubscribed in CloseCurrentLevel. The back button pauses the level through
            // OnInputEventRaised.
            InputEventStream.instance.OnRaised += OnInputEventRaised;

            Conductor.instance.Restart();

            // The song is spawned first because both Level and SinglePlayerGameplay are
            // initialized with it.
            _gameSong = PoolManager.instance.SpawnAndAttach<SinglePlayerGameSong>("Song/SinglePlayerGameSong", gameObject, true);
            _gameSong.Initialize(level.song, 0, 0, 0);
            _gameSong.blindnessEnabled = true;

            // Assigned directly, bypassing the current setter, so OnCurrentLevelChanged is not
            // raised on start.
            _current = PoolManager.instance.SpawnAndAttach<Level>("Level/Level", gameObject, true);
            _current.Initialize(level, planetResource, _gameSong);

            // Gameplay is spawned last because it needs both the level and the song.
            _gameplay = PoolManager.instance.SpawnAndAttach<SinglePlayerGameplay>("Gameplay/SinglePlayerGameplay", gameObject, true);
            _gameplay.Initialize(_current, _gameSong, difficultyMode);

            // Zeroes both temporal scales for the duration of the level.
            TemporalManager.instance.dayScale = 0.0f;
            TemporalManager.instance.nightScale = 0.0f;

            ColorManager.instance.primaryColor1 = planetResource.color1;
            ColorManager.instance.primaryColor2 = planetResource.color2;

            // When the config option is on, the planet's two colours are swapped through temporary
            // copies.
            if (_swapColorsInBlind)
            {
                Color primaryColor1 = ColorManager.instance.primaryColor1;
                Color primaryColor2 = ColorManager.instance.primaryColor2;

                ColorManager.instance.primaryColor1 = primaryColor2;
                ColorManager.instance.primaryColor2 = primaryColor1;
            }

            ViewportManager.instance.position = _viewportPosition;
            ViewportManager.instance.rotation = _viewportRotation;

            UserInterface.UIManager.instance.Hide();

            // The play counters are saved before gameplay begins, so a level that is quit early
            // still counts as played.
            LevelUserData userData = LevelUserData.Get(current.resource.id);

            userData.plays++;

            switch (difficultyMode)
            {
            case SinglePlayerGameplay.DifficultyMode.Easy:
                userData.playsInEasy++;

                break;

            case SinglePlayerGameplay.DifficultyMode.Medium:
                userData.playsInMedium++;

                break;

            case SinglePlayerGameplay.DifficultyMode.Hard:
                userData.playsInHard++;

                break;
            }

            userData.Save();

            LoadingManager.instance.Hide();

            _gameplay.Welcome();

            LogLevelAnalyticsEvent("level_start");

            // if this is the first time they played the level
            if (userData.plays == 1)
            {
                LogLevelAnalyticsEvent("level_start_first");
            }

            // Resets the counters so the averaged framerate sent to analytics covers only this
            // level.
            _fpsMonitor.ResetCounters();
        }

        [Inspect()]
        protected void FreezeLevel()
        {
            // Setting timeScale to 0 stops scaled time, and pausing AudioListener silences audio.
            // UnfreezeLevel restores both.
            isFrozen = true;

            Time.timeScale = 0.0f;
            AudioListener.pause = true;
        }

        protected void HandleError(Exception error)
        {
            // Logs the error, shows a snackbar, returns to the home screen and hides the loading
            // screen that OpenLevel may have left visible.
            LogE.Error(this, error);
            SnackbarManager.Show("<b>Couldn't load level.</b>\nPlease try again later.");

            ScreenManager.instance.ChangeScreen(ScreenManager.Screen.Home);
            LoadingManager.instance.Hide();
        }

        protected void OnUIClosed()
        {
            UnfreezeLevel();

            // Unsubscribes itself so that later, unrelated UI closes do not unfreeze anything.
            UserInterface_Old.UIManager.instance.OnUIClosed -= OnUIClosed;
        }

        protected void OnInputEventRaised(InputEvent inputEvent, object sender)
        {
            // Only back-button events are handled here. Every other input event is ignored.
            if (inputEvent is BackButtonInputEvent)
            {
                PauseLevel();
            }
        }

        [Inspect()]
        protected void UnfreezeLevel()
        {
            // Sets timeScale back to 1 rather than restoring an earlier value.
            Time.timeScale = 1.0f;
            AudioListener.pause = false;
            isFrozen = false;
        }

        protected override void AwakeBehavior()
        {
            base.AwakeBehavior();

            ApplyConfig();
        }

        protected override void ApplyConfig()
        {
            base.ApplyConfig();

            // Reads tuning values with defaults: a 1-second completion delay, colour swap off, and
            // a camera at (0, 2, -4) rotated (4.5, 0, 0).
            _completeLevelDelay = ConfigManager.instance.Float("level.completeLevelDelay", 1.0f);
            _startDelay = ConfigManager.instance.Float("song.startDelay.numLoops", 1.0f);
            _swapColorsInBlind = ConfigManager.instance.Bool("level.swapColorsInBlind", false);
            _viewportPosition = ConfigManager.instance.Vector3("level.viewport.transform.position", new Vector3(0.0f, 2.0f, -4.0f));
            _viewportRotation = ConfigManager.instance.Vector3("level.viewport.transform.rotation", new Vector3(4.5f, 0.0f, 0.0f));
        }
    }
}
