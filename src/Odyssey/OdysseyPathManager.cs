/*
 * Builds and presents the odyssey path. On Awake it reads config, loads the path resource into
 * pooled planet nodes, and starts loading the lobby music loop. Show runs behind the loading
 * screen: it switches screens, shows the path and sets the primary color. It then raises the UI
 * with first-run welcome and consent prompts, plays the lobby music and starts listening for
 * input. Hide stops the music and the input listening. Pressing back while the path is shown and
 * nothing else is open brings up an exit message.
 */
using System;
using PathSystem;
using UnityEngine;
using ResourceSystem;
using UserInterface;
using PrivacySystem;
using ConductorSystem;
using RSG;
using LoopSystem;
using ConfigSystem;
using ColorSystem;
using InputSystem;

namespace BellaLix
{
    /// <summary>
    /// Odyssey world-of-paths manager, in charge of creating our world.
    /// </summary>
    public class OdysseyPathManager : PathManager
    {
        #region Fields
        protected bool _lobbyLoopIsLoading = false;
        protected LoopResource _lobbyLoop;
        protected float _defaultLobbyMusicTempo;
        protected String _lobbyLoopId;
        protected Color _primaryColor;
        private string _resourceId = "path.odyssey";

        #endregion

        #region Properties

        /// <summary>
        /// The global "OdysseyPathManager" shortcut.
        /// </summary>
        public static OdysseyPathManager instance
        {
            // Casts the shared PathManager singleton; the result is null if that singleton is a
            // different PathManager type.
            get { return Singleton<PathManager>.GetInstance() as OdysseyPathManager; }
        }

        #endregion

        #region Public

        /// <summary>
        /// Shows this and its children, if necessary, returning a promise for when its done.
        /// </summary>
        new public IPromise Show()
        {
            // The returned promise completes only when LoadingManager's Hide promise at the end of
            // this chain completes.
            return LoadingManager.instance.Show(afterDelay: 0).Then(delegate
            {
                ScreenManager.instance.ChangeScreen(ScreenManager.Screen.Path);
                base.Show();

                ColorManager.instance.primaryColor1 = _primaryColor;

                // Bring up UI right away.
                UIManager.instance.Show().Then(delegate
                {
                    if (!TutorialManager.instance.welcomeMessageSeen)
                    {
                        TutorialManager.instance.ShowWelcomeMessage();
                    }

                    if (!PrivacyManager.instance.consentPromptSeen)
                    {
                        PrivacyManager.instance.ShowConsentPrompt();
                    }
                });

                LoadAndPlayLobbyMusic();

                // Each Show adds one subscription and Hide removes it, so Show and Hide are meant
                // to alternate.
                InputEventStream.instance.OnRaised += OnInputEventRaised;

                // wait until we've loaded everything
                return LoadingManager.instance.Hide();
            });
        }

        public override void Hide()
        {
            base.Hide();
            StopMusic();
            InputEventStream.instance.OnRaised -= OnInputEventRaised;
        }

        public PathPlanetNode GetLastUnlockedPlanet()
        {
            // Scans from the end of the node list, so the result is the last unlocked planet in
            // path order. Returns null when every planet is locked or none have loaded.
            return _nodes.FindLast(node => !((PathPlanetNode)node).GetLocked()) as PathPlanetNode;
        }

        #endregion

        #region Private

        protected void OnInputEventRaised(InputEvent inputEvent, System.Object sender)
        {
            if (inputEvent is BackButtonInputEvent && visibilityState == VisibilityState.Shown)
            {
                // When any expanded block or old-style window is open, back presses are left to
                // it.
                if (UIManager.instance.hasExpandedBlocks || UserInterface_Old.UIManager.instance.numWindows > 0)
                {
                    return;
                }

                UIManager.instance.Show();
                UIBlock.SpawnAndShow<UIBlock>("Exit/ExitMessageUI", UIBlock.State.Expanded, true, false);
            }
        }

        #endregion

        #region Behaviors

        protected override void AwakeBehavior()
        {
            base.AwakeBehavior();
            // Config is applied first because the music load below uses the loop id and tempo that
            // it sets.
            ApplyConfig();

            LoadNodes();
            LoadAndPlayLobbyMusic();
        }

        protected void LoadNodes()
        {
            LoadNodes(_resourceId);
        }

        /// <summary>
        /// Loading is asynchronous, and a failure only logs. Nodes are created and added in the
        /// order the resource lists the planets.
        /// </summary>
        protected void LoadNodes(string resourceId)
        {
            ResourceManager.instance.Load<OdysseyPathResource>(resourceId).Then
                (
                delegate (OdysseyPathResource resource)
                {
                    foreach (PathPlanetResource planetResource in resource.planets)
                    {
                        PathPlanetNode planetNode = CreatePlanet(planetResource);
                        AddNode(planetNode);
                    }
                }
                ).Catch
                (
                delegate (Exception error)
                {
                    LogE.Error(this, "Could not load Odyssey path data from " + resourceId + ". Resource system returned error: " + error);
                }
                );
        }

        protected PathPlanetNode CreatePlanet(PathPlanetResource resource)
        {
            // Each node comes from the pool and is then initialized from its resource.
            PathPlanetNode planetNode = PoolManager.instance.Spawn<PathPlanetNode>("Path/Nodes/Planet");

            planetNode.Initialize(resource);

            return planetNode;
        }

        /// <summary>
        /// Only the first call starts the load. Later calls reset the tempo and try to play the
        /// loop, which plays only once it has loaded and the path is shown. While the load is still
        /// pending, _lobbyLoop is null and that attempt logs an error instead.
        /// </summary>
        protected void LoadAndPlayLobbyMusic()
        {
            Conductor.instance.tempo = _defaultLobbyMusicTempo;

            if (_lobbyLoopIsLoading)
            {
                PlayMusicIfScreenVisible();
            }
            else
            {
                _lobbyLoopIsLoading = true;
                ResourceManager.instance.Load<LoopResource>(_lobbyLoopId).Then(
                    delegate (LoopResource loop)
                    {
                        _lobbyLoop = loop;
                        PlayMusicIfScreenVisible();
                    }
                ).Catch(
                    delegate (Exception error)
                    {
                        // The error is passed to a coroutine started by its name.
                        StartCoroutine("HandleError", error);
                    }
                );
            }
        }

        protected void PlayMusicIfScreenVisible()
        {
            if (_lobbyLoop == null)
            {
                LogE.Error(this, "No lobby loop exists");
                return;
            }

            if (visibilityState == VisibilityState.Shown)
            {
                LoopManager.instance.PlayNow(_lobbyLoop);
            }
        }

        protected void StopMusic()
        {
            // When the loop never loaded, the configured loop id is used to stop it.
            if (_lobbyLoop == null)
            {
                LogE.Error(this, "No lobby loop exists");
                LoopManager.instance.StopNow(_lobbyLoopId);
                return;
            }

            LoopManager.instance.StopNow(_lobbyLoop.id);
        }

        protected override void ApplyConfig()
        {
            base.ApplyConfig();

            // The tempo defaults to 1 and the primary color to white when config supplies no
            // value.
            _defaultLobbyMusicTempo = ConfigManager.instance.Float("path.odyssey.defaultLobbyMusicTempo", 1f);
            _lobbyLoopId = ConfigManager.instance.String("path.odyssey.defaultLobbyMusicLoop", "loop.Atmosphere 106bpm Swing Straight OMNI Sparkling Pools Spectrascope F6");
            _primaryColor = ConfigManager.instance.Color("path.odyssey.primaryColor", "#FFFFFF");
        }
        #endregion
    }
}
