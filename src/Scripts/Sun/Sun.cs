/*
 * Places, sizes and colors a pooled sun from the temporal manager's day and season scales. Time
 * changes push values into distanceScale (from season), heightScale (from day) and thrummingScale.
 * Their setters clamp to 0..1 and move or recolor the container at once. Color-theme changes only
 * recolor. Update then resizes the sun every frame, from the day scale and the thrum intensity.
 * Handlers are attached on the first spawn, and reclaiming resets the scales for the next use.
 */
using AdvancedInspector;
using DG.Tweening;
using Gamelogic.Extensions;
using RendererSystem;
using TemporalSystem;
using UnityEngine;

using Color = UnityEngine.Color;
using Delegate = System.Delegate;
using Random = UnityEngine.Random;

namespace BellaLix {
	public class Sun : PooledBehavior {
		#region Editor

		/// <summary>
		/// Maps 0..1 to local z between _minDistance and _maxDistance; with the defaults, 0 gives z
		/// 200 and 1 gives z 500. UpdateDistanceScale sets it to 1 − seasonScale, so a season scale
		/// of 0 puts the sun farthest away.
		/// </summary>
		[Inspect] public float distanceScale {
			get { return _distanceScale; }
			set {
				_distanceScale = Mathf.Clamp01(value);
				var localZ = Mathf.Lerp(_minDistance, _maxDistance, distanceScale);
				_container.transform.localPosition = _container.transform.localPosition.SetZ(localZ);
			}
		}
		/// <summary>
		/// Also recolors, because the horizon and surface gradient alphas are interpolated by
		/// heightScale.
		/// </summary>
		[Inspect] public float heightScale {
			get { return _heightScale; }
			set {
				_heightScale = Mathf.Clamp01(value);
				UpdateHeight();
				UpdateColors();
			}
		}
		[Inspect] public bool isVisible {
			get { return _container.gameObject.activeSelf; }
			set { _container.gameObject.SetActive(value); }
		}
		/// <summary>
		/// The setter multiplies by sizeScale but the getter returns the resulting localScale, so
		/// reading back gives the scaled value, not the one assigned.
		/// </summary>
		[Inspect] public Vector3 size {
			get { return _container.transform.localScale; }
			set { _container.transform.localScale = value * sizeScale; }
		}
		[Inspect] protected float sizeScale {
			get { return _sizeScale; }
			set {
				_sizeScale = value;
				size = size; // Reapply.
			}
		}
		[Inspect] public float thrummingScale {
			get { return _thrummingScale; }
			set {
				_thrummingScale = Mathf.Clamp01(value);
			}
		}
		public SunCounter counter { get { return _counter; } }

		[SerializeField, NotNull] protected LinearGradientRenderer _bodyRenderer;
		[SerializeField, NotNull] protected GameObject _container;
		[SerializeField, NotNull] protected SunCounter _counter;
		[SerializeField, NotNull] protected SpriteRenderer _flareSpriteRenderer;
		[SerializeField, NotNull] protected LinearGradientRenderer _horizonAheadRenderer;
		[SerializeField, NotNull] protected LinearGradientRenderer _horizonBehindRenderer;
		[SerializeField, NotNull] protected LinearGradientRenderer _surfaceGradientRenderer;

		/// <summary>
		/// Does nothing when _lod is 11 or more. It uses the full explosion prefab at graphics
		/// quality 3 or higher and the fast one below that. The explosion is placed at the
		/// container's position and returned to the pool once its Play promise resolves.
		/// </summary>
		[Inspect] public void Explode () {
			if (_lod >= 11) return;

			var prefabName = Singleton<SettingsManager>.instance.graphicsQuality >= 3 
				? "Effects/Explosion" : "Effects/ExplosionFast";
			var explosion = Singleton<PoolManager>.instance.SpawnAndAttach<Explosion>(prefabName, gameObject, true);
			explosion.transform.position = _container.transform.position;
			explosion.SetColors(Singleton<ColorSystem.ColorManager>.instance.primaryColor2, Singleton<ColorSystem.ColorManager>.instance.primaryColor1);
			explosion.Play().Then(() => Singleton<PoolManager>.instance.Reclaim(explosion));
		}

		#endregion

		protected float _distanceScale;
		protected float _heightScale;
		protected float _thrummingScale;
		protected float _color2Brightness;
		protected float _colorScaleRate;
		protected float _darkenAnimationDuration;
		protected float _dayClimaxExponent;
		protected float _dayEffectsExponent;
		protected float _explodeHideAnimationDuration;
		protected float _horizonAheadAlpha;
		protected float _horizonMaxAlpha;
		protected float _horizonMinAlpha;
		/// <summary>
		/// A float compared against 11 in Explode. With the default of 0, Explode always runs
		/// unless config raises it.
		/// </summary>
		protected float _lod;
		protected float _minColorBrightness;
		protected float _minDistance;
		protected float _maxDistance;
		protected float _minHeight;
		protected float _maxHeight;
		protected float _riseRate;
		protected float _showAfterExplosionDelay;
		protected float _sizeThrumRange;
		protected float _surfaceGradientMaxAlpha;
		protected float _surfaceGradientMinAlpha;
		protected float _thrummingAttenuateRate;

		protected float _sizeScale = 1f;

		protected void OnColorsChanged () {
			UpdateColors();
		}

		protected void OnTimeChanged () {
			UpdateColors();
			UpdateDistanceScale();
			UpdateHeightScale();
			UpdateThrummingScale();
		}

		protected void UpdateColors () {
			var color1 = Singleton<ColorSystem.ColorManager>.instance.primaryColor2;
			var color2 = Singleton<ColorSystem.ColorManager>.instance.primaryColor1.WithBrightness(_color2Brightness);

			// Brightness rises with dayScale^_colorScaleRate from _minColorBrightness to 1. For
			// example, dayScale 0.5 with rate 2 gives 0.25, so brightness is 0.25 + 0.75 × 0.25 =
			// 0.4375.
			var atmosphereScale = Mathf.Pow(Singleton<TemporalManager>.instance.dayScale, _colorScaleRate);
			var brightness = Mathf.Lerp(_minColorBrightness, 1f, atmosphereScale);

			var body1 = Color.Lerp(Color.black, color1, brightness);
			var body2 = Color.Lerp(Color.black, color2, brightness);
			_bodyRenderer.color1 = body1;
			_bodyRenderer.color2 = body2;

			// The atmosphere colors fade toward black by the effects manager's darknessScale,
			// independent of the body brightness above.
			var atmosphere1 = Color.Lerp(color1, Color.black, Singleton<TemporalEffectsManager>.instance.darknessScale);
			var atmosphere2 = Color.Lerp(color2, Color.black, Singleton<TemporalEffectsManager>.instance.darknessScale);

			var horizonBehindAlpha = Mathf.Lerp(_horizonMinAlpha, _horizonMaxAlpha, heightScale);
			// Each gradient runs from fully transparent color2 to color1 at its own alpha. The
			// behind-horizon and surface alphas grow with heightScale; for example, at heightScale
			// 0.5 with the defaults, the behind-horizon alpha is 0.25.
			_horizonAheadRenderer.color1 = atmosphere2.SetA(0f);
			_horizonAheadRenderer.color2 = atmosphere1.SetA(_horizonAheadAlpha);
			_horizonBehindRenderer.color1 = atmosphere2.SetA(0f);
			_horizonBehindRenderer.color2 = atmosphere1.SetA(horizonBehindAlpha);

			var surfaceGradientAlpha = Mathf.Lerp(_surfaceGradientMinAlpha, _surfaceGradientMaxAlpha, heightScale);
			_surfaceGradientRenderer.color1 = atmosphere2.SetA(0f);
			_surfaceGradientRenderer.color2 = atmosphere1.SetA(surfaceGradientAlpha);
		}

		protected void UpdateDistanceScale () {
			distanceScale = 1f - Singleton<TemporalManager>.instance.seasonScale;
		}

		protected void UpdateHeight () {
			// Height is first passed through LogisticIncreaseTo1 with _riseRate, then mapped to
			// local y between _minHeight and _maxHeight (−40..45 by default).
			var scale = heightScale.LogisticIncreaseTo1(_riseRate);
			var localY = Mathf.Lerp(_minHeight, _maxHeight, scale);
			_container.transform.localPosition = _container.transform.localPosition.SetY(localY);
		}

		protected void UpdateHeightScale () {
			heightScale = Singleton<TemporalManager>.instance.dayScale;
		}

		protected void UpdateSizeScale () {
			// Because of the large climax exponent (400 by default), sizeScale stays near 1 for
			// most of the day and collapses only near the end. dayScale 0.99 gives 1 − 0.99^400 ≈
			// 0.98, while dayScale 1 gives 0, which shrinks the sun to nothing.
			sizeScale = 1f - Mathf.Pow(Singleton<TemporalManager>.instance.dayScale, _dayClimaxExponent);
		}

		protected void UpdateThrum () {
			// A worked value: intensity 1, range 0.05 and thrummingScale 1 give 1.05, which the
			// size setter then multiplies by sizeScale.
			var scale = 1f + Singleton<ThrumSystem.ThrumManager>.instance.Intensity() * _sizeThrumRange * thrummingScale;
			size = new Vector3(scale, scale, scale);
		}

		protected void UpdateThrummingScale () {
			// The result is dayScale^2 × (1 − 10 × dayScale^400), with the setter clamping after
			// each of the two assignments. dayScale 0.5 gives 0.25 × (1 − ~0) = 0.25. dayScale 1
			// gives 1 × (1 − 10) = −9, which clamps to 0.
			thrummingScale = Mathf.Pow(Singleton<TemporalManager>.instance.dayScale, _dayEffectsExponent);
			thrummingScale *= 1f - _thrummingAttenuateRate * Mathf.Pow(Singleton<TemporalManager>.instance.dayScale, _dayClimaxExponent);
		}

		// Behavior lifecycle

		protected override void AwakeBehavior () {
			base.AwakeBehavior();
			// Config is loaded in Awake, so the ranges and exponents are set before the first
			// spawn triggers any update.
			ApplyConfig();
		}

		public override void OnFirstSpawn () {
			base.OnFirstSpawn();
			// Attached only on the first spawn, so a reused pooled instance keeps receiving color
			// and time updates.
			Singleton<ColorSystem.ColorManager>.instance.OnColorsChanged +=
				OnColorsChanged;
			Singleton<TemporalManager>.instance.OnTimeChanged +=
				OnTimeChanged;
		}

		public override void OnReclaim () {
			base.OnReclaim();
			// The counter is snapped to invisible. The sun is reset to the lowest height (which
			// also recolors), the farthest distance and full size scale.
			counter.OnOwnerReclaim();

			heightScale = 0f;
			distanceScale = 1f;
			sizeScale = 1f;
		}

		protected void Update () {
			// sizeScale is refreshed before UpdateThrum, so each frame's size uses the current day
			// scale.
			UpdateSizeScale();
			UpdateThrum();
		}

		// Configuration

		protected override void ApplyConfig () {
			base.ApplyConfig();
			_color2Brightness = Singleton<ConfigSystem.ConfigManager>.instance.Float("sun.color2Brightness", 0.2f);
			_colorScaleRate = Singleton<ConfigSystem.ConfigManager>.instance.Float("sun.colorScaleRate", 2f);
			_darkenAnimationDuration = Singleton<ConfigSystem.ConfigManager>.instance.Float("sun.darkenAnimationDuration", 0.5f);
			_dayClimaxExponent = Singleton<ConfigSystem.ConfigManager>.instance.Float("temporal.day.global.climaxExponent", 400f);
			_dayEffectsExponent = Singleton<ConfigSystem.ConfigManager>.instance.Float("temporal.day.global.effectsExponent", 2f);
			_explodeHideAnimationDuration = Singleton<ConfigSystem.ConfigManager>.instance.Float("sun.explodeHideAnimationDuration", 0.15f);
			_horizonAheadAlpha = Singleton<ConfigSystem.ConfigManager>.instance.Float("sun.horizonAheadAlpha", 0.4f);
			_horizonMaxAlpha = Singleton<ConfigSystem.ConfigManager>.instance.Float("sun.horizonMaxAlpha", 0.4f);
			_horizonMinAlpha = Singleton<ConfigSystem.ConfigManager>.instance.Float("sun.horizonMinAlpha", 0.1f);
			// Shared level-of-detail value read from the general config; Explode compares it
			// against 11.
			_lod = Singleton<ConfigSystem.ConfigManager>.instance.Float("general.lod", 0f);
			_minColorBrightness = Singleton<ConfigSystem.ConfigManager>.instance.Float("sun.minColorBrightness", 0.25f);
			_minDistance = Singleton<ConfigSystem.ConfigManager>.instance.Float("sun.minDistance", 200f);
			_maxDistance = Singleton<ConfigSystem.ConfigManager>.instance.Float("sun.maxDistance", 500f);
			_minHeight = Singleton<ConfigSystem.ConfigManager>.instance.Float("sun.minHeight", -40f);
			_maxHeight = Singleton<ConfigSystem.ConfigManager>.instance.Float("sun.maxHeight", 45f);
			_riseRate = Singleton<ConfigSystem.ConfigManager>.instance.Float("sun.riseRate", 4f);
			_showAfterExplosionDelay = Singleton<ConfigSystem.ConfigManager>.instance.Float("sun.showAfterExplosionDelay", 2f);
			_sizeThrumRange = Singleton<ConfigSystem.ConfigManager>.instance.Float("sun.sizeThrumRange", 0.05f);
			_surfaceGradientMaxAlpha = Singleton<ConfigSystem.ConfigManager>.instance.Float("sun.surfaceGradientMaxAlpha", 0.1333f);
			_surfaceGradientMinAlpha = Singleton<ConfigSystem.ConfigManager>.instance.Float("sun.surfaceGradientMinAlpha", 0.05f);
			_thrummingAttenuateRate = Singleton<ConfigSystem.ConfigManager>.instance.Float("sun.thrummingAttenuateRate", 10f);
		}

	}
}
