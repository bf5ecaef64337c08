/*
 * One step in a channel's note row. It pulses its size each time the conductor passes its
 * scheduled beat, flashes an overlay when switched on, and dims itself when off. Update calls
 * CheckPlay, which plays once per slot by comparing the last played beat with the nearest slot
 * time; the layer setter, OnEnable and OnReclaim reset that marker. Clicking toggles layer between
 * 0 and 1, and isOn is true when layer is above zero. Timing comes from playIntervalInBeats and
 * playOffsetInBeats, which ChannelUI sets after spawning.
 */
using AdvancedInspector;
using ConductorSystem;
using ConfigSystem;
using UnityEngine;
using UnityEngine.UI;
using Gamelogic.Extensions;
using InBetween;
using LoopSystem;
using BellaLix;
using UserInterface_Old;
using DG.Tweening;

namespace BellaLix
{
	public class NoteButton : PooledBehavior
	{
		//////////////////////////////////////
		// PROPERTIES //
		//////////////////////////////////////

		[Inspect]
		public Color color
		{
			get { return _image.color; }
			set
			{
				_image.color = value;
			}
		}

		[Inspect]
		public int layer
		{
			get { return _layer; }
			set
			{
				_layer = Mathf.Max(value, 0);
			  
				UpdateLayerVisibility();

				// Marks the current beat as already played, so a slot that has just passed does
				// not pulse right after toggling.
				_lastPlayedBeat = Singleton<Conductor>.instance.beat;
			}
		}

		[Inspect]
		public float overlayVisibility
		{
			get { return _overlayVisibility; }
			set
			{
				_overlayVisibility = Mathf.Clamp01(value);

				_overlayImage.color = _overlayImage.color.SetA(overlayVisibility);
			}
		}
		
		[Inspect]
		public float playIntervalInBeats { get; set; }
		
		[Inspect]
		public float playOffsetInBeats { get; set; }
		
		[Inspect]
		protected float sizeScale
		{
			get { return transform.localScale.x; }
			set
			{
				var sizeScaleX = value;

				var aspectRatio = _rectTransform.sizeDelta.x / _rectTransform.sizeDelta.y;

				// The Y shrink is scaled by width over height so both edges lose the same amount:
				// at 100 by 50 with value 0.97, X loses 3 units, and Y scales to 0.94 and also
				// loses 3.
				var shrinkY = (1 - value) * aspectRatio;

				var sizeScaleY = 1 - shrinkY;

				transform.localScale = transform.localScale.SetX(sizeScaleX).SetY(sizeScaleY);
			}
		}

		protected bool isOn
		{
			get { return layer > 0; }
		}
		
		//////////////////////////////////////
		// MEMBERS //
		//////////////////////////////////////

		[SerializeField, NotNull]
		protected UIButton _button;
		
		[SerializeField, NotNull]
		protected CanvasGroup _canvasGroup;
		
		[SerializeField, NotNull]
		protected Image _image;
		
		[SerializeField, NotNull]
		protected Image _overlayImage;
		
		[SerializeField, NotNull]
		protected RectTransform _rectTransform;
		
		protected double _lastPlayedBeat;
	
		protected int _layer;
		
		protected float _overlayVisibility;
		
		protected float _flashDuration;
		
		protected float _offAlpha;
		
		protected float _playDuration;
		
		protected float _playSizeScale;

		protected Between _overlayVisibilityTween = new Between();
		protected Between _sizeTween = new Between();

		//////////////////////////////////////
		// PROTECTED //
		//////////////////////////////////////

		protected void CheckPlay()
		{
			if (playIntervalInBeats == 0)
				return;
			
			var currentBeat = Singleton<Conductor>.instance.beat;

			var closestBeat = (currentBeat - playOffsetInBeats).NearestMod(playIntervalInBeats, -1) + playOffsetInBeats;

			// The last play came after the nearest slot, so this slot has already been played.
			if (_lastPlayedBeat > closestBeat)
				return;
			
			Play();
			
			//Remember the last beat we played
			_lastPlayedBeat = Singleton<Conductor>.instance.beat;
			
			// Every note pulses, but only switched-on notes flash.
			if (!isOn)
				return;
			
			//Flash overlay
			Flash();
		}

		protected void Flash()
		{
			//Animate
			var duration = _flashDuration / 2;
			
			// Half the flash duration rises and half falls, so the default of 0.25 seconds gives
			// 0.125 each way.
			_overlayVisibilityTween
				.KillAndReset(removeFromManager: true)
				.Append(DOTween.To(() => overlayVisibility, (x) => overlayVisibility = x, 1, duration).SetEase(Ease.OutExpo))
				.Append(DOTween.To(() => overlayVisibility, (x) => overlayVisibility = x, 0, duration));
		}

		protected void Play()
		{
			//Animate
			var duration = _playDuration / 2;

			_sizeTween.KillAndReset(removeFromManager: true)
				.Append(DOTween.To(() => sizeScale, (x) => sizeScale = x, _playSizeScale, duration))
				.Append(DOTween.To(() => sizeScale, (x) => sizeScale = x, 1, duration));
		}

		protected void UpdateLayerVisibility()
		{
			// Off notes stay visible at the configured alpha, which is 0.5 by default.
			_canvasGroup.alpha = isOn ? 1f : _offAlpha;
		}
		
		//////////////////////////////
		// UI //
		//////////////////////////////

		protected void OnButtonClicked()
		{
			//Toggle layer
			layer = layer > 0 ? 0 : 1;
		}

		//////////////////////////////
		// BEHAVIORS //
		//////////////////////////////

		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();
			
			ApplyConfig();
			
			//UI
			_button.callback = OnButtonClicked;

			UpdateLayerVisibility();
		}
		
		protected override void OnEnable()
		{
			base.OnEnable();
			
			_lastPlayedBeat = Singleton<Conductor>.instance.beat;
		}

		public override void OnReclaim()
		{
			base.OnReclaim();
			
			// Clears the marker before the object goes back to the pool.
			_lastPlayedBeat = 0;
		}
		
		protected void Update()
		{
			CheckPlay();
		}
		
		//////////////////////////////
		// CONFIG //
		//////////////////////////////

		protected override void ApplyConfig()
		{
			base.ApplyConfig();
			
			var config = Singleton<ConfigManager>.instance;
			
			_flashDuration = config.Float("noteButton.flashDuration", 0.25f);
			_offAlpha = config.Float("noteButton.offAlpha", 0.5f);
			_playDuration = config.Float("noteButton.playDuration", 0.25f);
			_playSizeScale = config.Float("noteButton.playSizeScale", 0.97f);
		}
	}
}
