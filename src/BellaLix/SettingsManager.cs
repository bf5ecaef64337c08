using AdvancedInspector;
using ConductorSystem;
using ConfigSystem;
using UnityEngine;
using UnityEngine.UI;
using UserInterface_Old;

namespace BellaLix
{
	/// <summary>
	/// The player's settings, kept in PlayerPrefs: the audio latency (handed to the conductor) and the graphics quality.
	/// </summary>
	public class SettingsManager : Singleton<SettingsManager>
	{
		public delegate void GraphicsQualityChanged();

		public event GraphicsQualityChanged OnGraphicsQualityChanged;

		/// <summary>
		/// The graphics qualities, from 0; effects get expensive from 3
		/// </summary>
		protected static readonly string[] _graphicsQualityNames = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };

		protected float _audioLatency;
		protected float _calibrationDistance;
		protected int _graphicsQuality;
		protected UIWindow _window;
		protected Text _graphicsQualityText;
		protected CalibrationUIBlock _calibrationBlock;
		protected (double beat, float tempo, bool playing) _conductorState;

		[Inspect]
		public float audioLatency
		{
			get
			{
				return _audioLatency;
			}
			set
			{
				_audioLatency = value;
				PlayerPrefs.SetFloat("settings.audioLatency", _audioLatency);
				Singleton<Conductor>.instance.audioLatency = _audioLatency;
			}
		}

		[Inspect]
		public int graphicsQuality
		{
			get
			{
				return _graphicsQuality;
			}
			set
			{
				_graphicsQuality = Mathf.Clamp(value, 0, _graphicsQualityNames.Length - 1);
				PlayerPrefs.SetInt("settings.graphicsQuality", _graphicsQuality);
				UpdateGraphicsQualityText();

				if (OnGraphicsQualityChanged != null)
				{
					OnGraphicsQualityChanged();
				}
			}
		}

		/// <summary>
		/// Opens the settings window and the calibration block; closing the window removes the block, which saves the latency,
		/// and gives the conductor back
		/// </summary>
		[Inspect]
		public void ShowUI()
		{
			Singleton<UIManager>.instance.ShowWindow(_window);

			if (_calibrationBlock == null)
			{
				Conductor conductor = Singleton<Conductor>.instance;
				_conductorState = (conductor.beat, conductor.tempo, conductor.playing);
				Singleton<UserInterface.UIManager>.instance.Show();
				_calibrationBlock = UserInterface.UIBlock.SpawnAndShow<CalibrationUIBlock>("Settings/Calibration/Calibration", UserInterface.UIBlock.State.Expanded);

				// the battery is touched through the main camera: the block stands before it
				Transform cameraTransform = Camera.main.transform;
				_calibrationBlock.transform.position = cameraTransform.position + cameraTransform.forward * _calibrationDistance;
				_calibrationBlock.transform.rotation = cameraTransform.rotation;
			}
		}

		protected void OnPoppedWindow(UIWindow window)
		{
			if (window != _window || _calibrationBlock == null)
			{
				return;
			}

			_calibrationBlock.HideAndRemove(false);
			_calibrationBlock = null;

			// calibration restarted and stopped the conductor: it goes on as settings found it, with the latency just calibrated
			Conductor conductor = Singleton<Conductor>.instance;
			conductor.beat = conductor.previousBeat = _conductorState.beat;
			conductor.tempo = _conductorState.tempo;
			conductor.playing = _conductorState.playing;
		}

		protected void UpdateGraphicsQualityText()
		{
			_graphicsQualityText.text = "Graphics quality: " + _graphicsQualityNames[_graphicsQuality];
		}

		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();

			_window = Singleton<UIManager>.instance.CreateWindow("Settings/SettingsUI");
			_graphicsQualityText = _window.AddText("GraphicsQuality", "").GetComponent<Text>();

			for (int i = 0; i < _graphicsQualityNames.Length; i++)
			{
				int quality = i;
				_window.AddText(_graphicsQualityNames[i], _graphicsQualityNames[i]).AddComponent<UIButton>().callback = () => graphicsQuality = quality;
			}

			Singleton<UIManager>.instance.OnPoppedWindow += OnPoppedWindow;

			_calibrationDistance = Singleton<ConfigManager>.instance.Float("settings.calibration.distance", 2.0f);
			int defaultGraphicsQuality = Singleton<ConfigManager>.instance.Int("settings.defaultGraphicsQuality", 3);
			_graphicsQuality = PlayerPrefs.GetInt("settings.graphicsQuality", defaultGraphicsQuality);
			UpdateGraphicsQualityText();
			audioLatency = PlayerPrefs.GetFloat("settings.audioLatency", 0.0f);
		}
	}
}
