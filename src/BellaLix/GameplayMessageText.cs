/*
 * Drives a pooled message display whose look follows the night's progress. TemporalManager time
 * events set the alphas, the overlay mask position and the thrumming strength, while Update
 * recomputes text and point sizes and applies the thrum pulse each frame. Most visual state sits
 * behind clamped properties whose setters write straight to the sprites, mask and transforms, so
 * assigning a property is how a value takes effect. ApplyConfig must run before any height or
 * alpha work, since those read its values. Colors come from ColorManager on spawn and on its
 * change event, and Explode spawns a pooled explosion that returns to the pool when its play
 * promise finishes.
 */
using AdvancedInspector;
using ColorSystem;
using ConfigSystem;
using DG.Tweening;
using FootageSystem;
using InBetween;
using RendererSystem;
using RSG;
using TemporalSystem;
using ThrumSystem;
using UnityEngine;

namespace BellaLix
{
	public class GameplayMessageText : PooledBehavior
	{
		/// <summary>
		/// Scene references checked by the inspector; the property setters below write to these
		/// directly.
		/// </summary>
		[SerializeField][NotNull] protected SpriteMask _bottomTextSpriteMask;
		[SerializeField][NotNull] protected GameObject _container;
		[SerializeField][NotNull] protected SpriteRenderer _pointSprite;
		[SerializeField][NotNull] protected LinearGradientSpriteRenderer _pointGlowGradient;
		[SerializeField][NotNull] protected GameObject _pointContainer;
		[SerializeField][NotNull] protected GameObject _textContainer;
		[SerializeField][NotNull] protected SpriteRenderer _textSprite;
		[SerializeField][NotNull] protected LinearGradientSpriteRenderer _textGlowGradient;
		[SerializeField][NotNull] protected SpriteRenderer _topTextOverlaySprite;
		
		/// <summary>
		/// Backing values for clamped properties; once set through their property, each lies in
		/// 0..1.
		/// </summary>
		protected float _bottomTextOverlayScale;
		protected float _heightScale;
		protected float _textAlphaScale;
		protected float _thrummingScale = 0.0f;

		/// <summary>
		/// Local Y range of the bottom overlay mask: bottomTextOverlayScale 0 places it at the
		/// start value and 1 at the end value.
		/// </summary>
		public float bottomTextOverlayMaskStartY = -5.449f;
		public float bottomTextOverlayMaskEndY = -2.782f;
		/// <summary>
		/// Cap on the text sprite's alpha, so textAlphaScale 1 maps to this value rather than to
		/// full opacity.
		/// </summary>
		public float textMaxAlpha = 0.5f;
		
		/// <summary>
		/// Tuning values filled by ApplyConfig; they stay zero until it runs, except _sizeScale,
		/// which starts at 1.
		/// </summary>
		protected float _bottomTextOverlayStartTime;
		protected float _bottomTextOverlayEndTime;
		protected float _explodeHideAnimationDuration;
		protected float _minHeight;
		protected float _maxHeight;
		protected float _nightAmbienceExponent;
		protected float _nightClimaxExponent;
		protected float _nightEffectsExponent;
		protected float _pointExplosionFadeExponent;
		protected float _pointScaleOffsetTime;
		protected float _riseRate;
		protected float _sizeScale = 1.0f;
		protected float _sizeThrumRange;
		protected float _textScaleOffsetTime;
		protected float _thrummingAttenuateRate;
		protected float _topTextOverlayStartTime;
		protected float _topTextOverlayEndTime;		

		[Inspect]
		public float bottomTextOverlayScale
		{
			get
			{
				return _bottomTextOverlayScale;
			}

			protected set
			{
				// The clamp keeps the mask inside its Y range; a scale of 0.5 lerps -5.449 and
				// -2.782 to about -4.12.
				_bottomTextOverlayScale = Mathf.Clamp01(value);

				var y = Mathf.Lerp(bottomTextOverlayMaskStartY, bottomTextOverlayMaskEndY, bottomTextOverlayScale);
				_bottomTextSpriteMask.transform.localPosition = _bottomTextSpriteMask.transform.localPosition.SetY(y);
			}
		}

		[Inspect]
		protected float heightScale
		{
			get
			{
				return _heightScale;
			}
			
			set
			{
				// Setting the height moves the container's local Y at once through UpdateHeight.
				_heightScale = Mathf.Clamp01(value);
				UpdateHeight();
			}
		}

		[Inspect]
		public bool isVisible
		{
			get
			{
				return _container.gameObject.activeSelf;
			}

			set
			{
				// Toggles only the container object's active state; this component's own
				// GameObject is untouched.
				_container.gameObject.SetActive(value);
			}
		}

		[Inspect]
		protected float pointAlpha
		{
			get
			{
				return _pointSprite.color.a;
			}
			
			set
			{
				_pointSprite.color = _pointSprite.color.SetA(Mathf.Clamp01(value));
			}
		}

		[Inspect]
		protected float pointGlowAlpha
		{
			get
			{
				return _pointGlowGradient.alphaScale;
			}
			
			set
			{
				_pointGlowGradient.alphaScale = Mathf.Clamp01(value);
			}
		}

		[Inspect]
		protected float pointSizeScale
		{
			get
			{
				return _pointContainer.transform.localScale.x;
			}
			
			set
			{
				// Only X and Y are scaled, so Z keeps its current value, and the getter reads X
				// alone.
				float v = Mathf.Clamp01(value);
				_pointContainer.transform.localScale = _pointContainer.transform.localScale.SetX(v).SetY(v);
			}
		}

		[Inspect]
		public void Explode()
		{
			// Quality level 3 and above picks the full explosion effect, and lower levels pick the
			// fast one.
			bool expensiveEffectsEnabled = Singleton<SettingsManager>.instance.graphicsQuality >= 3;
			string effectName = expensiveEffectsEnabled ? "Effects/Explosion" : "Effects/ExplosionFast";
			// Spawned from the pool attached to this object, then moved to the container's world
			// position; the two primary colors are passed in the opposite order from the glow
			// gradients' color1/color2.
			Explosion messageExplosion = Singleton<PoolManager>.instance.SpawnAndAttach<Explosion>(effectName, gameObject);
			messageExplosion.transform.position = _container.transform.position;
			messageExplosion.SetColors(Singleton<ColorManager>.instance.primaryColor2,  Singleton<ColorManager>.instance.primaryColor1);
			// The explosion goes back to the pool only after its Play promise resolves.
			messageExplosion.Play().Then(delegate
			{
				Singleton<PoolManager>.instance.Reclaim(messageExplosion);
			});
		}

		[Inspect]
		protected float pointWholeAlpha
		{
			get
			{
				return pointAlpha;
			}
			
			set
			{
				// The point sprite and the point glow share one alpha; the getter reports the
				// sprite's.
				pointAlpha = Mathf.Clamp01(value);
				pointGlowAlpha = Mathf.Clamp01(value);
			}
		}

		[Inspect]
		protected Vector3 size
		{
			get
			{
				return _container.transform.localScale;
			}
			
			set
			{
				// What is stored is the assigned value times sizeScale, so the getter returns the
				// scaled result, not what was assigned.
				_container.transform.localScale = value * sizeScale;
			}
		}

		[Inspect]
		protected float sizeScale
		{
			get
			{
				return _sizeScale;
			}

			set
			{
				_sizeScale = value;
				// Passing the current local scale back through the size setter multiplies it by
				// the new sizeScale.
				size = size;
			}
		}

		[Inspect]
		protected float textAlphaScale
		{
			get
			{
				return _textAlphaScale;
			}
			
			set
			{
				_textAlphaScale = Mathf.Clamp01(value);

				// Alpha maps 0..1 onto 0..textMaxAlpha; with the default 0.5, a scale of 0.5 gives
				// an alpha of 0.25.
				_textSprite.color = _textSprite.color.SetA(Mathf.Lerp(0.0f, textMaxAlpha, textAlphaScale));
			}
		}

		[Inspect]
		protected float textGlowAlpha
		{
			get
			{
				return _textGlowGradient.alphaScale;
			}
			
			set
			{
				// Unlike the other alpha setters, this one passes the value through without
				// clamping.
				_textGlowGradient.alphaScale = value;
			}
		}

		[Inspect]
		protected float textSizeScale
		{
			get
			{
				return _textContainer.transform.localScale.x;
			}
			
			set
			{
				float v = Mathf.Clamp01(value);
				_textContainer.transform.localScale = _textContainer.transform.localScale.SetX(v).SetY(v);
			}
		}

		[Inspect]
		protected float topTextOverlayAlpha
		{
			get
			{
				return _topTextOverlaySprite.color.a;
			}
			
			set
			{
				_topTextOverlaySprite.color = _topTextOverlaySprite.color.SetA(Mathf.Clamp01(value));
			}
		}

		[Inspect]
		protected float thrummingScale
		{
			get
			{
				return _thrummingScale;
			}
			set
			{
				_thrummingScale = Mathf.Clamp01(value);
			}
		}
		
		protected void OnColorsChanged()
		{
			UpdateColors();
		}

		protected void OnTimeChanged()
		{
			// Runs on each TemporalManager time change; sizes and the thrum are handled per frame
			// in Update instead.
			UpdateAlphas();
			UpdateThrummingScale();
		}

		protected void UpdateAlphas()
		{
			float nightScale = Singleton<TemporalManager>.instance.nightScale;

			// In video or image capture mode the night is treated as complete, so every effect
			// shows its end state whatever the real time.
			if (Singleton<FootageManager>.instance.captureMode == FootageManager.CaptureMode.Video
			   || Singleton<FootageManager>.instance.captureMode == FootageManager.CaptureMode.Image)
			{
				nightScale = 1.0f;
			}

			// With the default exponent 0.5 the text fades in early: nightScale 0.25 gives 0.5,
			// which textAlphaScale then maps to an alpha of 0.25.
			textAlphaScale = Mathf.Pow(nightScale, _nightAmbienceExponent);
			textGlowAlpha = Mathf.Pow(nightScale, _nightAmbienceExponent);
			// Each overlay is evaluated on the line through (start, 0) and (end, 1) in nightScale,
			// and the setters clamp the result; the top overlay's default window of 0.8 to 0.81
			// makes it close to a switch.
			bottomTextOverlayScale = MathE.EvaluateLineThroughPoints(nightScale, _bottomTextOverlayStartTime, 0.0f, _bottomTextOverlayEndTime, 1.0f);
			topTextOverlayAlpha = MathE.EvaluateLineThroughPoints(nightScale, _topTextOverlayStartTime, 0.0f, _topTextOverlayEndTime, 1.0f);
			// A very high exponent keeps the point opaque until nightScale is nearly 1: with the
			// default 1000, 0.99 gives 1 - 0.99^1000, about 0.99996, and 1.0 gives 0.
			pointWholeAlpha = 1.0f - Mathf.Pow(nightScale, _pointExplosionFadeExponent);
		}
		
		protected void UpdateColors()
		{
			_textGlowGradient.color1 = Singleton<ColorManager>.instance.primaryColor1;
			_textGlowGradient.color2 = Singleton<ColorManager>.instance.primaryColor2;
			
			_pointGlowGradient.color1 = Singleton<ColorManager>.instance.primaryColor1;
			_pointGlowGradient.color2 = Singleton<ColorManager>.instance.primaryColor2;
		}

		protected void UpdateHeight()
		{
			// Scale the change in a logistic curve so the change in height starts slow to make room for notes
			// without having to spread them out so much in the lead up to the "message"
			var logisticScale = MathE.LogisticIncreaseTo1(heightScale, _riseRate);
			float height = Mathf.Lerp(_minHeight, _maxHeight, logisticScale);
			_container.transform.localPosition = _container.transform.localPosition.SetY(height);
		}

		protected void UpdateSizeScales()
		{
			// The defaults give a steep cutoff: with offset -0.05 and exponent 400, the text stays
			// near full size until nightScale approaches 0.95, where (0.95 + 0.05)^400 = 1 drops
			// it to 0; later values exceed 1, and the clamp holds the size at 0.
			textSizeScale = 1.0f - Mathf.Pow(Singleton<TemporalManager>.instance.nightScale - _textScaleOffsetTime, _nightClimaxExponent);
			// The point grows the opposite way and reaches full size at nightScale 0.98 with the
			// default -0.02 offset.
			pointSizeScale = Mathf.Pow(Singleton<TemporalManager>.instance.nightScale - _pointScaleOffsetTime, _nightClimaxExponent);
		}

		protected void UpdateThrum()
		{
			// The pulse is 1 plus the thrum intensity times _sizeThrumRange and thrummingScale; an
			// intensity of 1 with full thrumming and the default 0.05 range gives 1.05 on every
			// axis.
			float thrumScale = 1.0f + (Singleton<ThrumManager>.instance.Intensity(0.0f) * _sizeThrumRange * thrummingScale);
			size = new Vector3(thrumScale, thrumScale, thrumScale);
		}

		protected void UpdateThrummingScale()
		{
			// By default thrumming grows with nightScale squared.
			thrummingScale = Mathf.Pow(Singleton<TemporalManager>.instance.nightScale, _nightEffectsExponent);
			// The climax term then cuts it: with rate 10 the product turns negative once
			// (nightScale + 0.05)^400 passes 0.1, and the setter clamps it to 0. The *= both reads
			// and writes the clamped property.
			thrummingScale *= 1.0f - (_thrummingAttenuateRate * Mathf.Pow(Singleton<TemporalManager>.instance.nightScale - _textScaleOffsetTime, _nightClimaxExponent));
		}

		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();
			
			// Config must load before heightScale is set, because UpdateHeight reads _minHeight,
			// _maxHeight and _riseRate.
			ApplyConfig();

			heightScale = 1.0f;
		}

		public override void OnFirstSpawn()
		{
 			base.OnFirstSpawn();
			
			// Subscribed in OnFirstSpawn, so each pooled instance registers its handlers once
			// rather than on every reuse.
			Singleton<ColorManager>.instance.OnColorsChanged += OnColorsChanged;
			Singleton<TemporalManager>.instance.OnTimeChanged += OnTimeChanged;
		}

		public override void OnReclaim()
		{
			base.OnReclaim();

			// Returns every animated value to its start-of-night state so the next spawn begins
			// from it.
			topTextOverlayAlpha = 0.0f;
			bottomTextOverlayScale = 0.0f;
			pointWholeAlpha = 1.0f;
			size = Vector3.one;
			sizeScale = 1.0f;
			textAlphaScale = 0.0f;
			textGlowAlpha = 0.0f;
			textSizeScale = 1.0f;
			thrummingScale = 0.0f;
		}

		public override void OnSpawn()
		{
			base.OnSpawn();
			// Pulls the current colors on each spawn rather than waiting for the next change
			// event.
			UpdateColors();
		}

		protected void Update()
		{
			// Per-frame work: text and point sizes track nightScale continuously, and the
			// container pulse follows ThrumManager intensity.
			UpdateSizeScales();
			UpdateThrum();
		}

		protected override void ApplyConfig()
		{
			base.ApplyConfig();

			// nightScale window over which the bottom overlay mask travels from its start Y to its
			// end Y.
			_bottomTextOverlayStartTime = Singleton<ConfigManager>.instance.Float("gameplay.messageText.bottomTextOverlayStartTime", 0.2f);
			_bottomTextOverlayEndTime = Singleton<ConfigManager>.instance.Float("gameplay.messageText.bottomTextOverlayEndTime", 0.8f);
			_explodeHideAnimationDuration = Singleton<ConfigManager>.instance.Float("gameplay.messageText.explodeHideAnimationDuration", 0.15f);

			_minHeight = Singleton<ConfigManager>.instance.Float("gameplay.messageText.minHeight", -2.85f);
			_maxHeight = Singleton<ConfigManager>.instance.Float("gameplay.messageText.maxHeight", 2.85f);
			// The three night exponents use shared temporal.night.global keys; the other keys
			// belong to this message text.
			_nightAmbienceExponent = Singleton<ConfigManager>.instance.Float("temporal.night.global.ambienceExponent", 0.5f);
			_nightClimaxExponent = Singleton<ConfigManager>.instance.Float("temporal.night.global.climaxExponent", 400.0f);
			_nightEffectsExponent = Singleton<ConfigManager>.instance.Float("temporal.night.global.effectsExponent", 2.0f);
			_pointExplosionFadeExponent = Singleton<ConfigManager>.instance.Float("gameplay.messageText.pointExplosionFadeExponent", 1000.0f);
			_pointScaleOffsetTime = Singleton<ConfigManager>.instance.Float("gameplay.messageText.pointScaleOffsetTime", -0.02f);
			_riseRate = Singleton<ConfigManager>.instance.Float("gameplay.messageText.riseRate", 9.0f);
			_sizeThrumRange = Singleton<ConfigManager>.instance.Float("gameplay.messageText.sizeThrumRange", 0.05f);
			_textScaleOffsetTime = Singleton<ConfigManager>.instance.Float("gameplay.messageText.textScaleOffsetTime", -0.05f);
			_thrummingAttenuateRate = Singleton<ConfigManager>.instance.Float("gameplay.messageText.thrummingAttenuateRate", 10.0f);
			_topTextOverlayStartTime = Singleton<ConfigManager>.instance.Float("gameplay.messageText.topTextOverlayStartTime", 0.8f);
			_topTextOverlayEndTime = Singleton<ConfigManager>.instance.Float("gameplay.messageText.topTextOverlayEndTime", 0.81f);
		}
	}
}
