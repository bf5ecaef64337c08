/*
 * Runs the home (lobby) screen: showing it turns on its container, hides the newer UI manager,
 * applies the configured palette, forces daytime, starts the lobby music loop and plays three
 * fade-in transitions, while hiding it turns off the container and stops the loop. Music loads
 * once through the resource manager, and every play request checks the loaded loop and the
 * visibility state first. Awake reads config before it starts that load, because the loop id and
 * tempo come from ApplyConfig. The home canvas also follows the old UI window stack, hiding while
 * any window is pushed over the Home screen.
 */
using System;
using AdvancedInspector;
using ColorSystem;
using ConductorSystem;
using ConfigSystem;
using DG.Tweening;
using LoopSystem;
using PathSystem;
using ResourceSystem;
using TemporalSystem;
using UnityEngine;
using UserInterface;
using UserInterface_Old;

namespace BellaLix
{
    public class HomeManager : Singleton<HomeManager>
    {
		[Inspect]
		public VisibilityState visibilityState { get; protected set; }

		/// <summary>
		/// Set on the first load request and never cleared, so the loop resource is requested only
		/// once per instance.
		/// </summary>
		protected bool _lobbyLoopIsLoading { get; set; }

		/// <summary>
		/// Null until the asynchronous load resolves.
		/// </summary>
		protected LoopResource _lobbyLoop;

		[SerializeField, NotNull]
		protected UICanvasGroup _canvasGroup;

		[SerializeField, NotNull]
		protected GameObject _container;

		[SerializeField, NotNull]
		protected FadeInTransition _audioRecommendationTransition;

		[SerializeField, NotNull]
		protected FadeInTransition _titleTransition;

		[SerializeField, NotNull]
		protected FadeInTransition _playTextTransition;
		
		protected Color _primaryColor;
		protected float _defaultLobbyMusicTempo;

		[Inspect]
		protected string _lobbyLoopId;

		public enum VisibilityState
		{
			Hidden,
			Visible
		}
		
		[Inspect]
		public void Show()
		{
			// Visibility is set before the music starts because PlayMusicIfScreenVisible plays
			// nothing unless the state is Visible.
			_container.SetActive(true);
			visibilityState = VisibilityState.Visible;

			Singleton<UserInterface.UIManager>.instance.Hide();

			// Palette
			Singleton<ColorManager>.instance.primaryColor1 = _primaryColor;

			// Make sure environment is day.
			Singleton<TemporalManager>.instance.dayScale = 1f;
			Singleton<TemporalManager>.instance.nightScale = 0f;

			LoadAndPlayLobbyMusic();
			_audioRecommendationTransition.Animate();
			_titleTransition.Animate();
			_playTextTransition.Animate();
		}
		
		[Inspect()]
		public void ShowUI()
		{
			// Only the canvas group changes here; the container and the music stay as they are.
			_canvasGroup.visibility.Show();			
		}

		[Inspect]
		public void Hide()
		{
			_container.SetActive(false);
			visibilityState = VisibilityState.Hidden;

			StopMusic();
		}
		
		[Inspect()]
		public void HideUI()
		{
			_canvasGroup.visibility.Hide();			
		}

		protected void LoadAndPlayLobbyMusic()
		{
			// Tempo is reset on every call, even when the loop is already loaded.
			Singleton<Conductor>.instance.tempo = _defaultLobbyMusicTempo;

			// Don't reload music.
			if(_lobbyLoopIsLoading)
			{
				// If the first load is still pending, _lobbyLoop is still null, so this only logs
				// an error; the pending Then callback plays the loop later if the screen is
				// visible by then.
				PlayMusicIfScreenVisible();
				return;
			}

			_lobbyLoopIsLoading = true;

			Singleton<ResourceManager>.instance
				.Load<LoopResource>(_lobbyLoopId)
				.Then(loop =>
			{
				_lobbyLoop = loop;
				PlayMusicIfScreenVisible();
			})
			.Catch(error => StartCoroutine("HandleError", error));
		}

		protected void PlayMusicIfScreenVisible()
		{
			if(_lobbyLoop == null)
			{
				LogE.Error(this, "No lobby loop exists");
				return;
			}

			if(visibilityState != VisibilityState.Visible) return;

			Singleton<LoopManager>.instance.PlayNow(_lobbyLoop);
		}

		protected void StopMusic()
		{
			if(_lobbyLoop == null)
			{
				LogE.Error(this, "No lobby loop exists");
				// Before the loop has loaded there is no resource to read an id from, so the
				// configured id is used to stop it.
				Singleton<LoopManager>.instance.StopNow(_lobbyLoopId);
				return;
			}

			Singleton<LoopManager>.instance.StopNow(_lobbyLoop.id);
		}

		protected void HandleError(Exception error)
		{
			LogE.Error(this, error);
		}

		public void PlayClicked()
		{
			// The path view is focused only after its Show promise resolves, so the focus
			// animation runs on a visible view.
			OdysseyPathManager.instance.Show().Then(() =>
			{
				OdysseyPathManager.instance.FocusNodeAnimated(OdysseyPathManager.instance.GetLastUnlockedPlanet());
			});
		}

		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();

			ApplyConfig();

			// Runs at startup while visibilityState is still at its default of Hidden, so this
			// call only loads the loop; playback waits for Show.
			LoadAndPlayLobbyMusic();

			UserInterface_Old.UIManager.instance.OnPushedWindow += OnPushedWindow;
			UserInterface_Old.UIManager.instance.OnPoppedWindow += OnPoppedWindow;
		}

		void OnPushedWindow(UIWindow window)
		{
			// Window changes are ignored unless Home is the current screen.
			if(ScreenManager.instance.current != ScreenManager.Screen.Home) return;
			
			HideUI();
		}
		
		void OnPoppedWindow(UIWindow window)
		{
			if(ScreenManager.instance.current != ScreenManager.Screen.Home) return;

			// The UI comes back only when the last window has been popped. With two windows open,
			// the first pop leaves one window and the UI stays hidden.
			if(UserInterface_Old.UIManager.instance.numWindows > 0) return;
			
			ShowUI();
		}

		protected override void ApplyConfig()
		{
			base.ApplyConfig();

			_primaryColor = Singleton<ConfigManager>.instance.Color("home.primaryColor", "#FFFFFF");
			_defaultLobbyMusicTempo = Singleton<ConfigManager>.instance.Float("home.defaultLobbyMusicTempo", 1f);
			_lobbyLoopId = Singleton<ConfigManager>.instance.String("home.defaultLobbyMusicLoop", "loop.Atmosphere 106bpm Swing Straight OMNI Astral Phenomenon Tokiospace SpaceTimeEnergy F3");
		}
	}
}
