/*
 * Draws one lane for a playing loop. Each frame it samples the loop's audio at the current
 * playback position, smooths that into a volume level and a level change, and uses the change to
 * set the fill sprite's brightness and width. Alpha follows the temporal night scale. The owning
 * collection sets its width and position and tweens widthScale with Expand and Collapse, and
 * OnOwnerReclaim resets the lane before it returns to the pool.
 */
using AdvancedInspector;
using ColorSystem;
using ConfigSystem;
using DG.Tweening;
using Gamelogic.Extensions;
using InBetween;
using LoopSystem;
using RSG;
using TemporalSystem;
using UnityEngine;

namespace BellaLix {
	public class SongLane : PooledBehavior {
		protected float _lastVolumeScale;
		protected float _volumeScale;
		protected float _volumeScaleDiff;
		protected float _width;

		[SerializeField, NotNull] protected SpriteRenderer _fillSpriteRenderer;

		protected float _collapseAnimationDuration;
		protected float _expandAnimationDuration;
		protected float _fillColorMinBrightness;
		protected float _fillColorMaxBrightness;
		protected float _minAlpha;
		protected float _maxAlpha;
		protected float _minFillWidth;
		protected int _sampleSmoothingSize;
		protected float _volumeScaleDiffMultiplier;
		protected float _volumeScaleDiffSmoothingFactor;
		protected float _volumeScaleMultiplier;
		protected float _volumeScaleSmoothingFactor;
		protected Color _color = Color.white;
		protected Between _tween = new Between();

		[Inspect]
		public Color color {
			get {
				return _color;
			}
			set {
				_color = value;
				UpdateColors();
			}
		}

		[Inspect]
		public float width {
			get {
				return _width;
			}
			set {
				_width = value;
				// The width is applied as the lane's local x scale.
				transform.localScale = transform.localScale.SetX(width);
			}
		}

		[Inspect]
		public float xPosition {
			get {
				return transform.localPosition.x;
			}

			set {
				transform.localPosition = transform.localPosition.SetX(value);
			}
		}

		public LoopPlayer player { get; protected set; }

		[Inspect]
		public float volumeScale {
			get {
				return _volumeScale;
			}

			protected set {
				_volumeScale = Mathf.Clamp01(value);
			}
		}

		public float volumeScaleDiff {
			get {
				return _volumeScaleDiff;
			}

			// Setting this refreshes colour and fill width, so both update every frame through
			// Update.
			protected set {
				_volumeScaleDiff = value;
				UpdateColors();
				UpdateFillWidth();
			}
		}

		[Inspect]
		public float widthScale { get; protected set; }

		public IPromise Collapse () {
			// Any running width tween is killed first, so a collapse that interrupts an expand
			// starts from the current widthScale. SongLaneCollection waits on the returned promise
			// before reclaiming the lane.
			return _tween
			.KillAndReset()
			.Append(DOTween.To(() => widthScale, x => widthScale = x, 0f, _collapseAnimationDuration))
			.Promise();
		}

		public IPromise Expand () {
			return _tween
			.KillAndReset()
			.Append(DOTween.To(() => widthScale, x => widthScale = x, 1, _expandAnimationDuration))
			.Promise();
		}

		public void Initialize (LoopPlayer player) {
			this.player = player;
		}

		protected void UpdateColors () {
			// Alpha goes from _minAlpha at night scale 0 to _maxAlpha at 1.
			float alpha = Mathf.Lerp(_minAlpha, _maxAlpha, TemporalManager.instance.nightScale);
			// With the default brightness range of 0.35 to 0.85 and a diff multiplier of 100, a
			// diff of 0.004 gives 0.4 and a brightness of 0.55. A falling level clamps to 0 and
			// gives the minimum brightness.
			float clampedDiff = Mathf.Clamp01(volumeScaleDiff * _volumeScaleDiffMultiplier);
			float brightness = Mathf.Lerp(_fillColorMinBrightness, _fillColorMaxBrightness, clampedDiff);
			_fillSpriteRenderer.color = color.SetA(alpha).WithBrightness(brightness);
		}

		protected void UpdateFillWidth () {
			float clampedDiff = Mathf.Clamp01(volumeScaleDiff * _volumeScaleDiffMultiplier);
			// The fill never shrinks below _minFillWidth, so a quiet lane still shows a sliver.
			clampedDiff = Mathf.Max(clampedDiff, _minFillWidth);
			_fillSpriteRenderer.transform.localScale = _fillSpriteRenderer.transform.localScale.SetX(clampedDiff);
		}

		protected void UpdateVolumeScale () {
			// Loops without samples leave the level unchanged.
			if (player.loop.numSamples == 0) {
				return;
			}

			// The playback fraction picks the sample index: 2 s into a 4 s loop of 1000 samples
			// gives 500. Up to _sampleSmoothingSize absolute samples from there are averaged
			// (fewer near the end) and then scaled. With an average of 0.2, a multiplier of 2 and
			// smoothing of 0.15, a level of 0 rises to 0.06, and the setter clamps the result to
			// 0..1.
			float currentTimePercent = player.currentTime / player.durationInSeconds;
			int currentSampleIndex = Mathf.FloorToInt(player.loop.numSamples * currentTimePercent);
			int smoothingSize = Mathf.Min(_sampleSmoothingSize, player.loop.numSamples - currentSampleIndex);
			float sum = 0;
			for (int i = currentSampleIndex; i < currentSampleIndex + smoothingSize; i++) {
				sum += Mathf.Abs(player.loop.samples[i]);
			}

			float average = sum / smoothingSize;
			average *= _volumeScaleMultiplier;
			volumeScale = (average * _volumeScaleSmoothingFactor) + (volumeScale * (1 - _volumeScaleSmoothingFactor));
		}

		protected void UpdateVolumeScaleDiff () {
			float newDiff = volumeScale - _lastVolumeScale;
			// The same exponential smoothing is applied to the frame-to-frame change in level.
			volumeScaleDiff = (newDiff * _volumeScaleDiffSmoothingFactor) + (volumeScaleDiff * (1 - _volumeScaleDiffSmoothingFactor));
		}

		#region PooledBehavior [SLOW]

		public void OnOwnerReclaim () {
			// Clears the loop and sizes so a reused lane starts collapsed and Expand grows it from
			// zero.
			player = null;
			width = 0;
			widthScale = 0;
			volumeScale = 0;
		}

		#endregion
		#region Behavior

		protected override void AwakeBehavior () {
			base.AwakeBehavior();
			ApplyConfig();
		}

		protected void Update () {
			UpdateVolumeScale();
			UpdateVolumeScaleDiff();
			// Stored after the diff is computed, so the next frame compares against this frame's
			// level.
			_lastVolumeScale = volumeScale;
		}

		protected override void ApplyConfig () {
			base.ApplyConfig();
			_collapseAnimationDuration = ConfigManager.instance.Float("song.lanes.collapseAnimationDuration", 0.25f);
			_expandAnimationDuration = ConfigManager.instance.Float("song.lanes.expandAnimationDuration", 0.25f);
			_fillColorMinBrightness = ConfigManager.instance.Float("song.lanes.fillColorMinBrightness", 0.35f);
			_fillColorMaxBrightness = ConfigManager.instance.Float("song.lanes.fillColorMaxBrightness", 0.85f);
			_minAlpha = ConfigManager.instance.Float("song.lanes.minAlpha", 0.145f);
			_maxAlpha = ConfigManager.instance.Float("song.lanes.maxAlpha", 0.25f);
			_minFillWidth = ConfigManager.instance.Float("song.lanes.minFillWidth", 0.05f);
			_sampleSmoothingSize = ConfigManager.instance.Int("song.lanes.sampleSmoothingSize", 100);
			_volumeScaleDiffSmoothingFactor = ConfigManager.instance.Float("song.lanes.volumeScaleDiffSmoothingFactor", 0.15f);
			_volumeScaleSmoothingFactor = ConfigManager.instance.Float("song.lanes.volumeScaleSmoothingFactor", 0.15f);
			_volumeScaleMultiplier = ConfigManager.instance.Float("song.lanes.volumeScaleMultiplier", 2);
			_volumeScaleDiffMultiplier = ConfigManager.instance.Float("song.lanes.volumeScaleDiffMultiplier", 100);
		}

		#endregion
	}
}
