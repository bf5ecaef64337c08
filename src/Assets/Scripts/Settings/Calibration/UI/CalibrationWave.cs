/*
 * A pooled pair of bars that animates one calibration beat. Initialize copies latency and battery
 * size from CalibrationUI, centres the wave on a whole beat half a battery ahead, schedules the
 * flash and subscribes to OnHideCalibrationUI. Each frame the back bar grows with conductor
 * progress, the front bar stops at the latency point and the front's alpha follows the flash
 * tween. The wave returns to the pool when progress reaches 1 or the UI hides, and OnReclaim
 * resets transforms and unsubscribes.
 */
using AdvancedInspector;
using ConductorSystem;
using ConfigSystem;
using DG.Tweening;
using InBetween;
using UnityEngine;

namespace BellaLix {
public class CalibrationWave : PooledBehavior
{
	public struct Settings {
		public Color waveColor;
		public float audioLatency;
		public float maxWaveHeightInUnits;
		public float maxWaveHeightInSeconds;
	}
	
	protected CalibrationUI _calibrationUI;
	
	[SerializeField] [NotNull] protected GameObject _wavefront;
	[SerializeField] [NotNull] protected GameObject _waveback;
	[SerializeField] [NotNull] protected SpriteRenderer _wavefrontSpriteRenderer;
	[SerializeField] [NotNull] protected SpriteRenderer _wavebackSpriteRenderer;
	
	public void Initialize (CalibrationUI calibrationUI, Settings settings)
	{
		_calibrationUI = calibrationUI;
		_latencySettingInSeconds = settings.audioLatency;
		
		_waveContainerLengthInSeconds = settings.maxWaveHeightInSeconds;
		_waveContainerLengthInUnits = settings.maxWaveHeightInUnits;
		
		SetColor(settings.waveColor);
		
		// Same formula as CalibrationUI's _prevSpawnedBeat, so progress starts near 0 here.
		_beat = Mathf.RoundToInt( (float)Conductor.instance.beat + _waveContainerLengthInBeats / 2 );
		AnimateWaveFlash();
		_calibrationUI.OnHideCalibrationUI += OnHideCalibrationUI;
	}

	[Inspect]
	protected int _beat;
	
	[Inspect] protected float _startTimeInBeats {
		get { return _beat - _waveContainerLengthInBeats/2f; }
	}

	[Inspect] protected float _endTimeInBeats {
		get { return _beat + _waveContainerLengthInBeats/2f; }
	}

	[Inspect] protected float _waveProgress {
		get {
			
			if (_manuallySetBeatPosition) return Mathf.Clamp01(_manualBeatPosition);
			
			// Progress runs from 0 at _beat minus half the container to 1 at _beat plus half,
			// clamped; the manual flag bypasses the conductor.
			return Mathf.Clamp01( ((float)Conductor.instance.beat - _startTimeInBeats) / _waveContainerLengthInBeats);
		}
	}
	
	protected float _flashTweenPosition;
	[Inspect] protected float flashTweenPosition { 
		get { return _flashTweenPosition; }
		set {
			_flashTweenPosition = Mathf.Clamp01(value);
			UpdateWaveAlpha();
		}
	}
	
	protected float _waveContainerLengthInUnits;
	protected float _waveContainerLengthInSeconds;
	[Inspect] protected float _waveContainerLengthInBeats {
		get { return _waveContainerLengthInSeconds * Conductor.instance.tempo; }
	}
	
	protected float _latencySettingInSeconds;
	
	protected float _flashInDuration; protected float _flashOutDuration;
	
	protected Between _flashTween = new Between();


	override public void OnReclaim ()
	{
		_wavefront.transform.localPosition = Vector3.zero;
		_wavefront.transform.localScale = Vector3.one.SetY(0);
		_waveback.transform.localPosition = Vector3.zero;
		_waveback.transform.localScale = Vector3.one.SetY(0);
		
		_flashTweenPosition = 0;
		_manualBeatPosition = 0;
		
		// Pairs with the subscription in Initialize, so a reused instance never stays subscribed
		// twice.
		_calibrationUI.OnHideCalibrationUI -= OnHideCalibrationUI;
	}
	
	public void OnHideCalibrationUI ()
	{
		PoolManager.instance.Reclaim(this);
	}

	[Inspect] protected bool _manuallySetBeatPosition;
	[Inspect] protected float _manualBeatPosition;
	
	protected void UpdateWaveProgress ()
	{
		float scaleBack = Mathf.Lerp(0, _waveContainerLengthInUnits, _waveProgress);
		// The front bar is capped at 0.5 plus latency over container length: 0.24 s of 0.96 s
		// stops it at 0.75 while the back bar goes on to 1.
		float scaleFront = Mathf.Lerp(0, _waveContainerLengthInUnits, Mathf.Clamp(_waveProgress, 0, 0.5f + _latencySettingInSeconds / _waveContainerLengthInSeconds));
		
		_wavefront.transform.localScale = _wavefront.transform.localScale.SetY(scaleFront);
		_waveback.transform.localScale = _waveback.transform.localScale.SetY(scaleBack);
		
		// Raising the centre by half the scale makes each bar grow upward from -L/2.
		_wavefront.transform.localPosition = _wavefront.transform.localPosition.SetY(-_waveContainerLengthInUnits/2f + 0.5f * scaleFront);
		_waveback.transform.localPosition = _waveback.transform.localPosition.SetY(-_waveContainerLengthInUnits/2f + 0.5f * scaleBack);
		
		if (_waveProgress >= 1) PoolManager.instance.Reclaim(this);
	}

	protected void AnimateWaveFlash ()
	{
		// Progress near 0 adds half the container, the time to the centre beat, so with latency
		// 0.24, flash-in 0.01 and container 0.96 the interval is 0.71 s and full alpha lands at
		// 0.72 s, when the front bar stops.
		float flashTime = _latencySettingInSeconds - _flashInDuration + Mathf.Clamp01(0.5f - _waveProgress) * _waveContainerLengthInSeconds;
			
		_flashTween
			.KillAndReset(true)
			.AppendInterval( flashTime )
			.Append( DOTween.To( () => flashTweenPosition, (x) => flashTweenPosition = x, 1, _flashInDuration))
			.Append( DOTween.To( () => flashTweenPosition, (x) => flashTweenPosition = x, 0, _flashOutDuration).SetEase(Ease.Linear))
			;
	}

	protected void UpdateWaveAlpha ()
	{
		_wavefrontSpriteRenderer.color = _wavefrontSpriteRenderer.color.SetA(flashTweenPosition);
	}

	protected void SetColor (Color color)
	{
		// The back bar keeps 0.1 alpha; the front's alpha is immediately replaced by the flash
		// position.
		_wavebackSpriteRenderer.color = color.SetA(0.1f);
		_wavefrontSpriteRenderer.color = color;
		
		UpdateWaveAlpha();
	}
	
	override protected void AwakeBehavior ()
	{
		base.AwakeBehavior();
		ApplyConfig();
	}

	protected void Update ()
	{
		UpdateWaveProgress();
		UpdateWaveAlpha();
	}

	override protected void ApplyConfig ()
	{
		base.ApplyConfig();
		_flashInDuration = ConfigManager.instance.Float("settings.calibrationwave.flashInDuration", 0.01f);
		_flashOutDuration = ConfigManager.instance.Float("settings.calibrationwave.flashOutDuration", 1f);
	}
}
}
