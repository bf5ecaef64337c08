/*
 * Runs the celestial map screen. Show waits for the loading cover to fade in, switches to the map
 * screen, shows the map and UI, then shows either the welcome message or the navigation panel,
 * prompts for consent if needed, and subscribes to input; it starts lobby music and hides the
 * cover. Hide reverses this: it unsubscribes from input, hides the map and navigation, and stops
 * the music. Every frame it sets orbitTimeScale from the map's zoom ratio and advances orbitTime,
 * which CelestialMapNode reads to place orbiting children. Config is applied on awake before the
 * lobby loop is first requested.
 */
using AdvancedInspector;
using ColorSystem;
using ConductorSystem;
using ConfigSystem;
using Gamelogic.Extensions;
using InputSystem;
using LoopSystem;
using MapSystem;
using PrivacySystem;
using ResourceSystem;
using RSG;
using System;
using UserDataSystem;
using UserInterface;
using UnityEngine;

namespace BellaLix
{
    public class CelestialMapManager : Singleton<CelestialMapManager>
    {
        /// <summary>
        /// Chooses what Show leaves on screen: NavigationUI restores the navigation panel,
        /// StartLevelUI notifies the selected node and collapses navigation, and None only
        /// collapses navigation.
        /// </summary>
        public enum ShowNextStep
        {
            None,
            NavigationUI,
            StartLevelUI
        }

        /// <summary>
        /// Overwritten in every Update with the current-to-max view scale ratio, so a value set
        /// from outside lasts only until the next frame.
        /// </summary>
        [Inspect]
        public float orbitTimeScale { get; set; }

        /// <summary>
        /// Accumulates scaled seconds with no upper bound; CelestialMapNode.UpdateChildren wraps
        /// the resulting angles itself.
        /// </summary>
        [Inspect]
        public float orbitTime { get; protected set; }

        protected LoopResource _lobbyLoop;
        protected float _defaultLobbyMusicTempo;
        [Inspect]
        protected string _lobbyLoopId;

        /// <summary>
        /// Set true on the first load request and never cleared here, so the loop resource is
        /// requested at most once and later calls only try to play it.
        /// </summary>
        protected bool _lobbyLoopIsLoading { get; set; }
        protected Color _primaryColor;

        /// <summary>
        /// Unsubscribing first means back-button presses are no longer handled once the map is
        /// hidden.
        /// </summary>
        public void Hide()
        {
            Singleton<InputEventStream>.instance.OnRaised -= OnInputEventRaised;
            Singleton<MapManager>.instance.Hide();
            Singleton<NavigationManager>.instance.Hide(animated: false);
            StopMusic();
        }

        /// <summary>
        /// All work waits for the loading cover's fade-in promise. The cover is hidden right after
        /// music is requested, while the UI's own show promise finishes on its own.
        /// </summary>
        public void Show(ShowNextStep nextStep = ShowNextStep.NavigationUI)
        {
            Singleton<LoadingManager>.instance.Show()
                .Then(() =>
            {
                Singleton<ScreenManager>.instance.ChangeScreen(ScreenManager.Screen.Map);
                Singleton<MapManager>.instance.Show();

                if (nextStep == ShowNextStep.StartLevelUI)
                {
                    Singleton<MapManager>.instance.NotifySelectedNode();
                }

                Singleton<ColorManager>.instance.primaryColor1 = _primaryColor;
                Singleton<UIManager>.instance.Show()
                    .Then(() =>
                    {
                        // First-time users get the welcome message instead of the navigation
                        // panel.
                        if (!Singleton<TutorialManager>.instance.welcomeMessageSeen)
                        {
                            Singleton<TutorialManager>.instance.ShowWelcomeMessage();
                        }
                        else
                        {
                            // Example: nextStep NavigationUI gives Restored; StartLevelUI or None
                            // gives Collapsed.
                            Singleton<NavigationManager>.instance.Show(nextStep == ShowNextStep.NavigationUI ? UIBlock.State.Restored : UIBlock.State.Collapsed);
                        }

                        if (!Singleton<PrivacyManager>.instance.consentPromptSeen)
                        {
                            Singleton<PrivacyManager>.instance.ShowConsentPrompt();
                        }

                        // Subscribed only after the UI has finished showing, so back presses
                        // during the transition are not handled.
                        Singleton<InputEventStream>.instance.OnRaised += OnInputEventRaised;
                    });

                LoadAndPlayLobbyMusic();
                Singleton<LoadingManager>.instance.Hide();
            });
        }

        /// <summary>
        /// Example: orbitTimeScale 0.5 and deltaTime 0.016 add 0.008 to orbitTime.
        /// </summary>
        protected void UpdateOrbitTime()
        {
            orbitTime += Time.deltaTime * orbitTimeScale;
        }

        protected void UpdateOrbitTimeScale()
        {
            // Example: currentViewScale 2 and maxViewScale 8 give 0.25, so orbits run at a quarter
            // speed.
            orbitTimeScale = Singleton<MapManager>.instance.currentViewScale / Singleton<MapManager>.instance.maxViewScale;
        }

        protected void LoadAndPlayLobbyMusic()
        {
            // The tempo is reset on every call, even when the loop is already loaded.
            Singleton<Conductor>.instance.tempo = _defaultLobbyMusicTempo;

            // A load is already pending or done. If still pending, _lobbyLoop is null, so the play
            // attempt logs an error and returns, and the pending Then plays it later.
            if (_lobbyLoopIsLoading)
            {
                PlayMusicIfScreenVisible();
            }
            else
            {
                _lobbyLoopIsLoading = true;

                Singleton<ResourceManager>.instance.Load<LoopResource>(_lobbyLoopId)
                    .Then(loop =>
                    {
                        _lobbyLoop = loop;

                        PlayMusicIfScreenVisible();
                    })
                    .Catch(error => StartCoroutine("HandleError", error));
            }
        }

        /// <summary>
        /// Plays only while the map is visible. A load started in AwakeBehavior that finishes
        /// before the map is shown stays silent until Show calls again.
        /// </summary>
        protected void PlayMusicIfScreenVisible()
        {
            if (_lobbyLoop == null)
            {
                LogE.Error(this, "No lobby loop exists");
                return;
            }

            if (Singleton<MapManager>.instance.visibilityState == MapManager.VisibilityState.Visible)
            {
                Singleton<LoopManager>.instance.PlayNow(_lobbyLoop, 0.0);
            }
        }

        protected void StopMusic()
        {
            if (_lobbyLoop == null)
            {
                LogE.Error(this, "No lobby loop exists");
                // The loop has not loaded, so it stops by the configured id instead.
                Singleton<LoopManager>.instance.StopNow(_lobbyLoopId);
                return;
            }

            Singleton<LoopManager>.instance.StopNow(_lobbyLoop.id);
        }

        protected void HandleError(Exception error)
        {
            LogE.Error(this, error);
        }

        /// <summary>
        /// A back press is ignored while any new-UI block is expanded or an old-UI window is open.
        /// Otherwise it moves up one map level, or at the root shows the exit message.
        /// </summary>
        protected void OnInputEventRaised(InputEvent inputEvent, object sender)
        {
            if (inputEvent is BackButtonInputEvent)
            {
                if (Singleton<UIManager>.instance.hasExpandedBlocks || Singleton<UserInterface_Old.UIManager>.instance.numWindows > 0)
                {
                    return;
                }

                // A selected node with no parent is the top of the map hierarchy.
                if (Singleton<MapManager>.instance.selectedNode.parent != null)
                {
                    Singleton<MapManager>.instance.OnBackButtonPressed();
                }
                else
                {
                    Singleton<UIManager>.instance.Show();
                    UIBlock.SpawnAndShow<UIBlock>("Exit/ExitMessageUI", UIBlock.State.Restored);
                }
            }
        }

        /// <summary>
        /// Config must come first because LoadAndPlayLobbyMusic reads _defaultLobbyMusicTempo and
        /// _lobbyLoopId.
        /// </summary>
        protected override void AwakeBehavior()
        {
            base.AwakeBehavior();

            ApplyConfig();

            LoadAndPlayLobbyMusic();

            // Holds only until the first Update recomputes it.
            orbitTimeScale = 1.0f;
        }

        protected void Update()
        {
            // The scale is updated before time advances, so this frame's zoom applies to this
            // frame's step.
            UpdateOrbitTimeScale();
            UpdateOrbitTime();
        }

        protected override void ApplyConfig()
        {
            base.ApplyConfig();
            _defaultLobbyMusicTempo = Singleton<ConfigManager>.instance.Float("map.celestial.defaultLobbyMusicTempo", 1.0f);
            // Config keys fall back to the given defaults when unset.
            _lobbyLoopId = Singleton<ConfigManager>.instance.String("map.celestial.defaultLobbyMusicLoop", "loop.Atmosphere 106bpm Swing Straight OMNI Sparkling Pools Spectrascope F6");
            _primaryColor = Singleton<ConfigManager>.instance.Color("map.celestial.primaryColor", "#FFFFFF");
        }
    }
}
