/*
 * Drives one loop button in the sandbox. It tints a two-colour gradient, draws a waveform sprite
 * from the assigned loop's audio clip, and shrinks an overlay as the inherited beat-based progress
 * advances. Assigning resource, whether directly or through the asynchronous demo load at awake,
 * rebuilds the graph. Awake must read config before setting the initial colour, because the second
 * gradient colour depends on the configured brightness percent. Clicking toggles playback in the
 * base class and then opens the loop editing window with the added-loop group shown.
 */
using System;
using LoopSystem;
using ResourceSystem;
using UnityEngine;
using Random = UnityEngine.Random;
using Gamelogic.Extensions;
using RendererSystem;
using UnityEngine.UI;
using AdvancedInspector;
using ConductorSystem;
using ConfigSystem;
using DG.Tweening;

namespace BellaLix
{
	public class LoopButton : LoopingButton
	{
		//////////////////////////////////////
		// PROPERTIES //
		//////////////////////////////////////

		[Inspect]
		public Color color
		{
			get { return _color; }
			set
			{
				_color = value;
			
				_gradientImage.color1 = color;
				// The second colour is a darker copy: with the default percent of 0.75, a
				// brightness of 0.8 becomes 0.6.
				_gradientImage.color2 = _color.WithBrightness(_color.Brightness() * _color2BrightnessPercent);
			}
		}
		
		public LoopResource resource
		{
			get { return _resource; }
			set
			{
				_resource = value;
				
				// Any assignment redraws the waveform from the new value's clip.
				RefreshGraph();
			}
		}

		[Inspect]
		protected override float progressAmount {
			set
			{
				base.progressAmount = value;

				// The overlay width is the remaining fraction, so at progress 0.25 it is scaled to
				// 0.75, and at 1 it has no width.
				_overlayTransform.localScale = _overlayTransform.localScale.SetX(1 - progressAmount);
			}
		}

		public Color initialColor = Color.blue;
		
		public string demoLoopId;
		
		//////////////////////////////
		// MEMBERS //
		//////////////////////////////

		[SerializeField, NotNull]
		protected LinearGradientImageRenderer _gradientImage;
		
		[SerializeField, NotNull]
		protected Image _graphImage;

		[SerializeField, NotNull]
		protected RectTransform _overlayTransform;
		
		protected Color _color;
		
		protected LoopResource _resource;

		protected float _color2BrightnessPercent;
		
		//////////////////////////////////////
		// PROTECTED //
		//////////////////////////////////////
		
		[Inspect]
		protected void LoadDemoResource()
		{
			if (demoLoopId == null)
				return;
		
			//Already loaded
			if (resource != null && resource.id == demoLoopId)
				return;

			var resourceManager = Singleton<ResourceManager>.instance;

			// The load completes later, and the callback goes through the resource setter so the
			// graph is drawn once the clip arrives.
			resourceManager.Load<LoopResource>(demoLoopId).Then(resource =>
			{
				this.resource = resource;
			});
		}

		protected void RefreshGraph()
		{
			int sampleCount = 512;
			int height = 512;
			float thresholdPercent = 0.01f;
			float amplitudeScale = 2;
			float alpha = 0.25f;
			
			var clip = resource.clip;
			
			int thresholdHeight = Mathf.FloorToInt(thresholdPercent * height);

			// Clip data is interleaved, so the buffer holds one float per channel for each sample
			// frame.
			var bufferSamples = clip.samples * clip.channels;
			
			var buffer = new float[bufferSamples];

			clip.GetData(buffer, 0);

			// This is integer division, so samples past the last whole interval are not drawn; for
			// 44100 stereo frames, 88200 / 512 gives 172, which covers 88064 values.
			var intervalLength = bufferSamples / sampleCount;

			var points = new float[sampleCount];
			for (int i = 0; i < sampleCount; i++)
			{
				float acc = 0;
				for (int j = i * intervalLength; j < (i + 1) * intervalLength; j++)
				{
					acc += Mathf.Abs(buffer[j]);
				}

				// Each point is the mean absolute amplitude of its interval.
				acc /= intervalLength;

				points[i] = acc;
			}

			var texture = new Texture2D(sampleCount, height, TextureFormat.ARGB32, false);
			texture.filterMode = FilterMode.Point;
			
			for (int x = 0; x < sampleCount; x++)
			{
				var amplitude = points[x] * height;
				amplitude *= amplitudeScale;
				// Amplitude is measured in rows from the centre and then doubled, so a mean of 0.1
				// gives 102.4; the floor of thresholdHeight, 5 rows here, keeps a thin line
				// visible through silence.
				amplitude = Mathf.Max(amplitude, thresholdHeight);

				for (int y = 0; y < height; y++)
				{
					// Pixels closer to the middle row (256) than the amplitude are white, so the
					// waveform is mirrored around the centre.
					var distance = Mathf.Abs(y - height / 2);
					
					var pixelColor = distance < amplitude ? Color.white : Color.clear;
					
					texture.SetPixel(x, y, pixelColor);
				}
			}

			// Apply uploads the SetPixel writes to the GPU; the sprite would not show them
			// otherwise.
			texture.Apply();

			var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);

			_graphImage.sprite = sprite;
			_graphImage.color = Color.white.SetA(alpha);
		}

		//////////////////////////////////////
		// BEHAVIORS //
		//////////////////////////////////////

		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();

			// The gradient renderer is awoken first because the colour setter below writes into
			// it.
			_gradientImage.EnsureAwoken();
			
			// Config is read before the colour is set, so the second gradient colour uses the
			// configured percent rather than 0.
			ApplyConfig();
			
			//Init color
			color = initialColor;
			
			LoadDemoResource();
		}

		//////////////////////////////////////
		// PROTECTED //
		//////////////////////////////////////

		protected override void OnButtonClicked()
		{
			base.OnButtonClicked();
			
			//Show edit loops
			Singleton<SandboxManager>.instance.ShowEditLoops(true);
		}
		
		protected override void ApplyConfig()
		{
			base.ApplyConfig();

			var config = Singleton<ConfigManager>.instance;

			_color2BrightnessPercent = config.Float("loopButton.color2BrightnessPercent", 0.75f);
		}
	}
}
