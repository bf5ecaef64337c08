/*
 * Runs the pre-level screen for a chosen planet. Show tints the planet body, moves the viewport
 * from the approach to the hover position, blurs the camera, starts the lobby music and listens
 * for input, and then loads the level after a short delay. When loading finishes and a further
 * delay passes, StartIfReady moves the viewport to its final position, shows the loading screen
 * and starts the level. Hide hides the container, stops the music, unblurs the camera,
 * unsubscribes from input and clears the level and planet, so any load that finishes later is
 * ignored. _startTween holds whichever delay is pending so Hide can kill it.
 */
using System;
using System.Linq;
using AdvancedInspector;
using UnityEngine;
using UnityEngine.UI;
using Gamelogic.Extensions;
using AnalyticsSystem;
using ResourceSystem;
using LoopSystem;
using AudioSystem;
using ConfigSystem;
using DG.Tweening;
using InBetween;
using InputSystem;
using UserInterface;
using ViewportSystem;

namespace BellaLix
{
	public class PreflightManager : Singleton<PreflightManager>
	{
		//////////////////////////////
		// PROPERTIES //
		//////////////////////////////

		[Inspect]
		public SinglePlayerGameplay.DifficultyMode difficultyMode { get; protected set; }
		
		[Inspect]
		public PathPlanetResource planetResource
		{
			get { return _planetResource; }
			protected set
			{
 				_planetResource = value;
				// Both colours are read from the new resource at once, so it must not be null;
				// Hide clears the field directly instead of going through this setter.
				_planetBody.color1 = planetResource.color1;
				_planetBody.color2 = planetResource.color2;
			}
		}

		[Inspect]
		public bool loadingComplete
		{
			get { return _loadingComplete; }
			protected set
			{
				_loadingComplete = value;
			}
		}

		[Inspect]
		public bool readyToStart
		{
			get { return _readyToStart; }
			protected set
			{
				_readyToStart = value;
			}
		}

		/// <summary>
		/// This is set on the first music request and never cleared, so the lobby loop is loaded at
		/// most once.
		/// </summary>
		protected bool _lobbyLoopIsLoading { get; set; }
		
		protected PathPlanetResource _planetResource;
		protected LoopResource _lobbyLoop;

		[SerializeField, NotNull]
		protected GameObject _container;
		
		[SerializeField, NotNull]
		protected Image _loadingProgressIcon;
		
		[SerializeField, NotNull]
		protected PlanetMapNodeBody _planetBody;
		
		protected LevelResource _level;

		protected bool _loadingComplete;
		protected bool _readyToStart;

		protected Transform _viewport;

		protected float _resourceLoadDelay;
		protected float _startLevelDelay;

		protected float _viewportAnimationDuration;
		protected Vector3 _viewportApproachPosition;
		protected Vector3 _viewportFinalPosition;
		protected Vector3 _viewportHoverPosition;
		
		protected Between _viewportTween = new Between();
		protected Tween _startTween;

		protected float _loadingScreenShowDuration;

		protected string _lobbyLoopId;
		
		//////////////////////////////
		// PUBLIC //
		//////////////////////////////

		public void Hide()
		{
			_container.SetActive(false);

			// Leaves readyToStart true and loadingComplete false for the next Show.
			ResetUI();

			//Remove OnInputEventRaised()
			Singleton<InputEventStream>.instance.OnRaised -= OnInputEventRaised;
		
			StopMusic();
			
			Singleton<ViewportManager>.instance.AnimateMainCameraUnblur();
			
			// Kills whichever delayed call is pending, either the resource-load delay or the start
			// delay.
			_startTween.Kill();
			_level = null;
			_planetResource = null;

			Singleton<StaminaUIManager>.instance.Show();
		}

		public void Initialize(Transform viewport)
		{
			_viewport = viewport;
		}

		public void OnAbortClicked()
		{
			Singleton<AnalyticsManager>.instance.LogEvent("preflight_abort");
			
			_viewportTween.KillAndReset();
			
			// The id is read now, before the path screen is shown, so the callback focuses the
			// planet that was on screen when abort was pressed.
			var currentPlanetId = planetResource.id;

			//Show odyssey path
			OdysseyPathManager.instance.Show().Then(() =>
			{
				OdysseyPathManager.instance.FocusAndSelectNodeAnimated(currentPlanetId);
			});
		}

		public void Show(PathPlanetResource planetResource, SinglePlayerGameplay.DifficultyMode difficultyMode)
		{
			this.planetResource = planetResource;
			this.difficultyMode = difficultyMode;
			
			//Change screen
			Singleton<ScreenManager>.instance.ChangeScreen(ScreenManager.Screen.Preflight);
			
			//Show/Reset
			_container.SetActive(true);
			AnimateViewportApproach();
			Singleton<UIManager>.instance.Show();
			Singleton<StaminaUIManager>.instance.Hide(animated: false);

			LoadAndPlayLobbyMusic();
			
			Singleton<ViewportManager>.instance.AnimateMainCameraBlur();

			//Add OnInputEventRaised()
			Singleton<InputEventStream>.instance.OnRaised += OnInputEventRaised;
			
			//Load resources
			_startTween = DOVirtual.DelayedCall(_resourceLoadDelay, () =>
			{
				Singleton<ResourceManager>.instance.Load<LevelResource>(planetResource.id)
				.Then(level =>
				{
					// A Hide, or a Show for another planet, has happened in the meantime, so this
					// result is dropped.
					if (_planetResource != planetResource)
						return;

					_level = level;

					loadingComplete = true;
					
					// With the default config, the level starts about 3 seconds after loading
					// finishes, if it is still ready.
					_startTween = DOVirtual.DelayedCall(_startLevelDelay, () => StartIfReady());
				});				
			});
		}

		//////////////////////////////
		// PROTECTED //
		//////////////////////////////

		protected void AnimateViewportApproach()
		{
			// The viewport starts from the approach position every time, so the fly-in does not
			// depend on where a previous animation stopped.
			_viewport.localPosition = _viewportApproachPosition;
			
			_viewportTween.KillAndReset(removeFromManager: true)
				.Append(
					DOTween.To(
						() => _viewport.localPosition,
						x => _viewport.localPosition = x,
						_viewportHoverPosition,
						_viewportAnimationDuration)
					.SetEase(Ease.OutQuart));
		}
		
		protected void AnimateViewportFinal()
		{
			_viewport.localPosition = _viewportHoverPosition;
			
			_viewportTween.KillAndReset(removeFromManager: true)
				.Append(
					DOTween.To(
						() => _viewport.localPosition,
						x => _viewport.localPosition = x,
						_viewportFinalPosition,
						_viewportAnimationDuration)
					.SetEase(Ease.InQuad));
		}

		protected void ResetUI()
		{
			loadingComplete = false;
			readyToStart = true;
		}

		protected void StartIfReady()
		{
			if (!readyToStart)
				return;

			if (!loadingComplete)
				return;
			
			AnimateViewportFinal();
			
			Singleton<ViewportManager>.instance.AnimateMainCameraUnblur();
			
			// The value passed is the viewport animation time minus the loading screen's show
			// time, 2 - 0.5 = 1.5 with defaults; the level starts and the loading screen hides
			// only after this call's promise resolves.
			Singleton<LoadingManager>.instance.Show(_viewportAnimationDuration - _loadingScreenShowDuration).Then(() =>
			{
				_viewportTween.KillAndReset(removeFromManager: true);
				
				Singleton<LevelManager>.instance.StartLevel(planetResource, _level, difficultyMode);
			
				Singleton<LoadingManager>.instance.Hide();
			});
		}
		
		protected void LoadAndPlayLobbyMusic()
		{
			if (_lobbyLoopIsLoading)
			{
				// The loop has already been loaded or is still loading; while the load is pending,
				// _lobbyLoop is null, so this logs an error and plays nothing.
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
				.Catch(error =>
				{
					// A load failure is passed to a coroutine started by name, with the error as
					// its argument.
					StartCoroutine("HandleError", error);
				});
			}
		}

		protected void PlayMusicIfScreenVisible()
		{
			if (_lobbyLoop == null)
			{
				LogE.Error(this, "No lobby loop exists");
				return;
			}
			
			// The load can finish after the player has left this screen, so music only starts
			// while Preflight is the current screen.
			if (Singleton<ScreenManager>.instance.current == ScreenManager.Screen.Preflight )
			{
				Singleton<LoopManager>.instance.PlayNow(_lobbyLoop);
			}
		}
		
		protected void StopMusic()
		{
			if (_lobbyLoop == null)
			{
				LogE.Error(this, "No lobby loop exists");
				
				// With no loaded loop, the music is stopped by the configured id instead.
				Singleton<LoopManager>.instance.StopNow(_lobbyLoopId);
				return;
			}
			
			Singleton<LoopManager>.instance.StopNow(_lobbyLoop.id);
		}
		
		protected void OnInputEventRaised(InputEvent inputEvent, object sender)
		{
			//Back button
			if (inputEvent as BackButtonInputEvent != null)
			{
				// The back button returns to the odyssey path screen without logging the abort
				// event that OnAbortClicked sends.
				Singleton<OdysseyPathManager>.instance.Show();
			}
		}

		//////////////////////////////
		// BEHAVIORS //
		//////////////////////////////

		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();
			
			ApplyConfig();
			
			ResetUI();
		}

		protected override void ApplyConfig()
		{
			base.ApplyConfig();
			
			var config = Singleton<ConfigManager>.instance;
			
			_resourceLoadDelay = config.Float("preflight.resourceLoadDelay", 0.1f);
			// Delays are in seconds, as DOVirtual.DelayedCall reads them; the positions are
			// viewport local positions, moving from approach through hover to final.
			_startLevelDelay = config.Float("preflight.startLevelDelay", 3);
			
			_viewportAnimationDuration = config.Float("preflight.viewportAnimationDuration", 2f);
			_viewportApproachPosition = config.Vector3("preflight.viewportApproachPosition", new Vector3(0, 2f, -10f));
			_viewportFinalPosition = config.Vector3("preflight.viewportFinalPosition", new Vector3(0, -2f, 10f));
			_viewportHoverPosition = config.Vector3("preflight.viewportHoverPosition", new Vector3(0, 0, 0f));

			_loadingScreenShowDuration = config.Float("loading.showDuration", 0.5f);
			
			_lobbyLoopId = config.String("preflight.defaultLobbyMusicLoop", "loop.Atmosphere 106bpm Swing Straight OMNI Sparkling Pools Spectrascope F6");
		}
	}
}
