/*
 * Lets the player tune audio latency against a looping calibration drum track. A Check view and an
 * Adjust (battery) view cross-fade through tweens in ChangeMode; dragging vertically on the
 * battery collider changes mutableAudioLatency, which redraws the bar and millisecond label. Each
 * frame Update smooths the drag, spawns pooled CalibrationWave objects about once per beat and
 * scales the check pulser. The owning block drives the lifecycle: expand loads the saved latency,
 * restarts the conductor and subscribes touch handlers; collapse or removal stops audio, makes
 * live waves reclaim themselves and writes the value back to SettingsManager.
 */
using System;
using AdvancedInspector;
using ConductorSystem;
using ConfigSystem;
using DG.Tweening;
using InBetween;
using LoopSystem;
using ResourceSystem;
using ThrumSystem;
using TMPro;
using UnityEngine;

namespace BellaLix {	
public class CalibrationUI : Behavior
{
	[SerializeField] [NotNull] protected CanvasGroup _checkGroup;
	[SerializeField] [NotNull] protected GameObject _checkContainer;
	[SerializeField] [NotNull] protected CanvasGroup _batteryGroup;
	[SerializeField] [NotNull] protected GameObject _batteryContainer;
	[SerializeField] [NotNull] protected BoxCollider _batteryCollider;

	[SerializeField] [NotNull] protected GameObject _latencyBarContainer;	
	[SerializeField] [NotNull] protected CanvasGroup _dragTutorialGroup;	
	[SerializeField] [NotNull] protected CanvasGroup _latencyTextGroup;
	[SerializeField] [NotNull] protected TextMeshProUGUI _latencyBarText;
	[SerializeField] [NotNull] protected GameObject _waveContainer;
	[SerializeField] [NotNull] protected GameObject _checkPulser;
	
	public delegate void HideCalibrationUI ();
	
	/// <summary>
	/// Raised from TriggerOnHideCalibrationUI during teardown; each CalibrationWave subscribes in
	/// Initialize and returns itself to the pool when it fires.
	/// </summary>
	public event HideCalibrationUI OnHideCalibrationUI;
	
	public enum Mode { Check, Adjust }
	public enum VisibilityState { Hidden, Visible }
	
	[Inspect] public VisibilityState visibilityState {get; protected set;}
	[Inspect] public Mode mode {get; protected set;}
	
	
	float _mutableAudioLatency;
	
	[Inspect]
	public float mutableAudioLatency {
		
		get {
			return _mutableAudioLatency;}
		
		// Every set redraws the bar and label through AudioLatencyChanged, even when the value is
		// unchanged.
		protected set {
			
			_mutableAudioLatency = value;
			AudioLatencyChanged();
		}
	}

	[Inspect]
	public float mutableAudioLatencyInBeats {
		// Seconds times tempo gives beats, e.g. 0.24 s at tempo 0.9 is 0.216 beats.
		get { return _mutableAudioLatency * Conductor.instance.tempo; }
	}

	[Inspect]
	protected float _batterySizeInBeats {
		get { return _batterySizeInSeconds * Conductor.instance.tempo; }
	}

	[Inspect]
	protected float _batterySizeInSeconds {
		// The battery spans twice the maximum latency with zero at its centre: the default 0.48
		// gives 0.96 s, or 0.864 beats at tempo 0.9.
		get { return _maxAudioLatency * 2; }
	}

	
	/// <summary>
	/// True only after a finger lands on the battery collider; _pendingDrag holds scaled drag not
	/// yet applied and keeps draining after the finger lifts.
	/// </summary>
	protected bool _dragging;
	protected Vector2 _pendingDrag;
	
	protected float _checkVisibility;
	[Inspect]
	public float checkVisibility {
		get { return _checkVisibility; }
		protected set {
			_checkVisibility = value;
			_checkGroup.alpha = checkVisibility;
			// Alpha and uniform scale both follow the value, and the group is deactivated only at
			// exactly 0.
			_checkGroup.gameObject.SetActive(checkVisibility > 0);
			
			float scale = checkVisibility;
			_checkContainer.transform.localScale = _checkContainer.transform.localScale.SetX(scale).SetY(scale).SetZ(scale);
		}
	}

	protected float _batteryVisibility;
	[Inspect]
	public float batteryVisibility {
		get { return _batteryVisibility; }
		protected set {
			_batteryVisibility = value;
			_batteryGroup.alpha = batteryVisibility;
			_batteryGroup.gameObject.SetActive(batteryVisibility > 0);
			
			float scale = batteryVisibility;
			_batteryContainer.transform.localScale = _batteryContainer.transform.localScale.SetX(scale).SetY(scale).SetZ(scale);
		}
	}


	/// <summary>
	/// Runs from AwakeBehavior after ApplyConfig, so the tempo and loop id are already set; it
	/// starts in Check mode with the battery hidden.
	/// </summary>
	public void Initialize ()
	{		
		checkVisibility = 1;
		batteryVisibility = 0;
		mode = Mode.Check;
		
		Conductor.instance.tempo = _calibrationTempo;
		
		LoadAndPlayCalibrationAudio();
	}

	public void OnAdjustClicked ()
	{
		ChangeMode(Mode.Adjust);
	}
	
	public void OnOwnerWillExpand ()
	{
		Conductor.instance.tempo = _calibrationTempo;
		
		// The saved latency is copied into the local value and the conductor's own latency is
		// zeroed before restarting; the tuned value goes back to SettingsManager only in
		// OnOwnerWillRemove.
		mutableAudioLatency = SettingsManager.instance.audioLatency;
		Conductor.instance.audioLatency = 0;
		Conductor.instance.Restart();
		
		visibilityState = VisibilityState.Visible;
		
		PlayCalibrationAudioIfUIVisible();
		
		_dragTutorialGroup.alpha = 1;
		_dragTutorialHidden = false;
		
		_latencyTextGroup.alpha = 0;
		
		// Added on every expand and removed in OnOwnerWillRemove; these must stay paired or each
		// touch would reach the handlers more than once.
		Lean.Touch.LeanTouch.OnFingerDown += OnFingerDown;
		Lean.Touch.LeanTouch.OnFingerUp += OnFingerUp;
	}
	
	public void OnOwnerWillCollapse ()
	{
		// Collapse and removal share the same teardown.
		OnOwnerWillRemove();
	}
	
	public void OnOwnerWillRemove ()
	{
		visibilityState = VisibilityState.Hidden;
		
		// Resetting lets CheckSpawnWave start again from the first beats after the conductor
		// restarts.
		_prevSpawnedBeat = 0;
		ChangeMode(Mode.Check);
		
		// Conductor and loop stop first, then the hide event makes every live wave reclaim itself,
		// and only then is the tuned latency persisted.
		Conductor.instance.Stop();
		StopCalibrationAudio();
		TriggerOnHideCalibrationUI();
		
		SettingsManager.instance.audioLatency = mutableAudioLatency;
		
		Lean.Touch.LeanTouch.OnFingerDown -= OnFingerDown;
		Lean.Touch.LeanTouch.OnFingerUp -= OnFingerUp;
	}
	
	public void OnFingerDown (Lean.Touch.LeanFinger finger)
	{
		// Extra fingers are ignored mid-drag; a drag starts only if the first raycast hit from the
		// main camera is the battery collider.
		if (_dragging) return;
		
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(finger.ScreenPosition);
		
		if (!Physics.Raycast(ray, out hit, Mathf.Infinity)) return;
		if (hit.collider != _batteryCollider) return;
		
		_dragging = true;
	}
	
	public void OnFingerUp (Lean.Touch.LeanFinger finger)
	{
		// Any finger lifting ends the drag.
		_dragging = false;
	}
	
	
	[Inspect] protected string _calibrationDrumLoopId;
	[Inspect]
	protected float _calibrationTempo;
	[Inspect]
	protected float _batterySizeInUnits;
	[Inspect] protected float _dragSensitivity;
	[Inspect] protected float _dragDampening;
	
	protected LoopResource _calibrationLoop;
	
	
	protected void HandleLatencyMovement ()
	{
		// Idle frames exit here; after the finger lifts, leftover pending drag is still applied so
		// the bar eases to a stop.
		if (!_dragging && _pendingDrag.y == 0) return;
		
		var fingers = Lean.Touch.LeanTouch.GetFingers(true, 1);
		
		if (fingers != null && fingers.Count > 0 && _dragging)
		{
			Vector2 dragDelta = Lean.Touch.LeanGesture.GetScaledDelta(fingers);
			// Drag becomes seconds through _dragSensitivity: at the default 0.0004, 100 scaled
			// units of upward drag queue 0.04 s.
			_pendingDrag += dragDelta * _dragSensitivity;
		}
		
		// Only the dampen-factor fraction of the queue is applied and removed each frame, so a
		// flick spreads over several frames instead of jumping.
		float factor = Lean.Touch.LeanTouch.GetDampenFactor(_dragDampening, Time.deltaTime);
		Vector2 useDrag = Vector2.Lerp(Vector2.zero, _pendingDrag, factor);
		_pendingDrag -= useDrag;
		
		if (useDrag.y == 0) return;
		
		// Latency stays within 0 to _maxAudioLatency, the upper half of the battery.
		mutableAudioLatency = Mathf.Clamp( mutableAudioLatency + useDrag.y, 0, _maxAudioLatency );
		HideDragTutorialAndShowLatencyText();
	}

	protected Between _dragTutorialTween = new Between();
	protected bool _dragTutorialHidden;
	[Inspect] protected float _dragTutorialHideAnimationDuration;
	[Inspect] protected float _latencyTextShowAnimationDuration;
	protected void HideDragTutorialAndShowLatencyText ()
	{
		// _dragTutorialHidden is cleared only in OnOwnerWillExpand, so the tutorial fade-out
		// followed by the label fade-in plays once per expand, on the first real adjustment.
		if (_dragTutorialHidden) return;
		
		_dragTutorialTween
			.KillAndReset(true)
			.Append( DOTween.To( () => _dragTutorialGroup.alpha, (x) => _dragTutorialGroup.alpha = x, 0, _dragTutorialHideAnimationDuration))
			.Append( DOTween.To( () => _latencyTextGroup.alpha, (x) => _latencyTextGroup.alpha = x, 1, _latencyTextShowAnimationDuration))
			;
		
		_dragTutorialHidden = true;
	}

	protected void UpdateLatencyBar ()
	{
		// Height is latency over maximum latency, mapped onto half the battery: 0.24 s of 0.48 s
		// with 0.98 units puts the bar 0.245 above centre.
		_latencyBarContainer.transform.localPosition = _latencyBarContainer.transform.localPosition.SetY(
			Mathf.Lerp(0, _batterySizeInUnits / 2, mutableAudioLatency / (_batterySizeInSeconds / 2)));
	}

	[Inspect]
	protected float _prevSpawnedBeat;
	protected void CheckSpawnWave ()
	{
		// With half a battery of 0.432 beats and _prevSpawnedBeat 0, the next wave waits until
		// beat passes 0.568; at beat 0.6 the new value is round(1.032) = 1 and the threshold
		// becomes 1.568, so roughly one wave per beat.
		float startBeatForNextWave = _prevSpawnedBeat + 1 - _batterySizeInBeats / 2;
		if (Conductor.instance.beat <= startBeatForNextWave) return;
		
		// Matches the formula CalibrationWave uses for its own _beat, so the wave is centred on
		// the whole beat half a battery ahead.
		_prevSpawnedBeat = Mathf.RoundToInt( (float)Conductor.instance.beat + _batterySizeInBeats / 2 );
		// The colour flips even when spawning is off, so alternation stays tied to beats.
		_waveColorToggle = !_waveColorToggle;
		
		if (!_spawnWaves) return;
		
		CalibrationWave calibrationWave = PoolManager.instance.SpawnAndAttach<CalibrationWave>(
			"Settings/Calibration/CalibrationWave", _waveContainer, true);
		
		CalibrationWave.Settings calibrationWaveSettings;
		
		calibrationWaveSettings.audioLatency = mutableAudioLatency;
		calibrationWaveSettings.maxWaveHeightInUnits = _batterySizeInUnits;
		calibrationWaveSettings.maxWaveHeightInSeconds = _batterySizeInSeconds;
		calibrationWaveSettings.waveColor = _waveColorToggle ? _waveColor1 : _waveColor2;
		
		calibrationWave.Initialize(this, calibrationWaveSettings);
	}

	[Inspect]
	bool _spawnWaves = true;
	
	protected Between _checkVisibilityTween = new Between();
	protected Between _batteryVisibilityTween = new Between();
	
	protected void TriggerOnHideCalibrationUI ()
	{
		if (OnHideCalibrationUI != null)
			OnHideCalibrationUI();
	}

	protected void LoadAndPlayCalibrationAudio ()
	{
		// A cached loop is reused; otherwise it loads asynchronously and on arrival plays only if
		// the UI is still visible.
		if (_calibrationLoop != null)
		{
			PlayCalibrationAudioIfUIVisible();
			return;
		}
		
		ResourceManager.instance.Load<LoopResource>(_calibrationDrumLoopId).Then(
			delegate(LoopResource loop){
				
				_calibrationLoop = loop;
				PlayCalibrationAudioIfUIVisible();
				
			}).Catch(
			delegate(Exception error) {
				
				StartCoroutine("HandleError", error);
			});
	}
	protected void HandleError (Exception error)
	{
		LogE.Error(this, error);
	}
	
	protected void PlayCalibrationAudioIfUIVisible ()
	{
		if (_calibrationLoop == null) return;
		// Both checks are needed because the load and the expand can finish in either order;
		// whichever comes second starts playback.
		if (visibilityState != VisibilityState.Visible) return;
		
		LoopManager.instance.PlayNow(_calibrationLoop);
	}
	
	protected void StopCalibrationAudio ()
	{
		LoopManager.instance.StopNow(_calibrationDrumLoopId);
	}
	
	[Inspect] protected Color _waveColor1;
	[Inspect] protected Color _waveColor2;

	[Inspect] protected float _pulserThrumRange;
	
	protected bool _waveColorToggle;

	[Inspect] protected float _maxAudioLatency;
	
	[Inspect] protected float _modeChangeAnimationDuration;
	protected string _latencyText;

	
	protected void AudioLatencyChanged ()
	{
		UpdateLatencyBar();
		// The label shows whole milliseconds: 0.2374 s becomes 237 placed into the configured
		// format's {0}.
		_latencyBarText.text = string.Format(_latencyText, Mathf.RoundToInt( mutableAudioLatency * 1000) );
	}

	
	/// <summary>
	/// Each view is tweened toward 1 or 0 through its visibility property, so alpha, scale and
	/// activation follow every tween step; the previous tween is killed before the new one is
	/// appended.
	/// </summary>
	protected void ChangeMode (Mode mode)
	{
		this.mode = mode;
		
		float targetCheckVisibility = this.mode == Mode.Check ? 1 : 0;
		(_checkVisibilityTween)
			.KillAndReset(true)
			.Append( DOTween.To( () => checkVisibility, (x) => checkVisibility = x, targetCheckVisibility, _modeChangeAnimationDuration));
		
		float targetBatteryVisibility = this.mode == Mode.Adjust ? 1 : 0;
		(_batteryVisibilityTween)
			.KillAndReset(true)
			.Append( DOTween.To( () => batteryVisibility, (x) => batteryVisibility = x, targetBatteryVisibility, _modeChangeAnimationDuration));
	}

	
	protected void UpdatePulserThrum ()
	{
		float intensity = ThrumManager.instance.Intensity(mutableAudioLatencyInBeats);
		// Intensity maps linearly onto [_pulserThrumRange, 1]: with 0.5, intensity 0 gives scale
		// 0.5 and intensity 1 gives 1.
		float scale = (_pulserThrumRange + intensity * (1 - _pulserThrumRange));
		
		_checkPulser.transform.localScale = 
			_checkPulser.transform.localScale.SetX(scale).SetY(scale).SetZ(scale);
	}

	override protected void AwakeBehavior ()
	{
		base.AwakeBehavior();
		// Config must load first because Initialize reads the tempo and loop id.
		ApplyConfig();
		Initialize();
	}

	protected void Update ()
	{
		// Drag is applied before spawning so a new wave copies this frame's latency.
		HandleLatencyMovement();
		CheckSpawnWave();
		
		UpdatePulserThrum();
	}

	override protected void ApplyConfig ()
	{
		base.ApplyConfig();
		
		_calibrationDrumLoopId = ConfigManager.instance.String("settings.calibration.calibrationDrumpLoop", "loop.PercSnare 106bpm Straight EW Talking Drum E5");		
		_calibrationTempo = ConfigManager.instance.Float("settings.calibration.calibrationTempo", 0.9f);
		_batterySizeInUnits = ConfigManager.instance.Float("settings.calibration.batterySizeInUnits", 0.98f);
		_maxAudioLatency = ConfigManager.instance.Float("settings.calibration.maxAudioLatency", 0.48f);
		_dragSensitivity = ConfigManager.instance.Float("settings.calibration.dragSensitivity", 0.0004f);
		_dragDampening = ConfigManager.instance.Float("settings.calibration.dragDampening", 15.0f);		
		_dragTutorialHideAnimationDuration = ConfigManager.instance.Float("settings.calibration.dragTutorialHideAnimationDuration", 1.0f);
		_latencyTextShowAnimationDuration = ConfigManager.instance.Float("settings.calibration.latencyTextShowAnimationDuration", 0.5f);
		
		_latencyText = ConfigManager.instance.String("settings.calibration.latencyText", "<alpha=#BB>{0}<alpha=#88>ms");
		
		_waveColor1 = ColorE.FromHTML(ConfigManager.instance.String("settings.calibration.waveColor1", "#00C5FBFF"));
		_waveColor2 = ColorE.FromHTML(ConfigManager.instance.String("settings.calibration.waveColor2", "#5BD9BFFF"));
		
		_pulserThrumRange = ConfigManager.instance.Float("settings.calibration.pulserThrumRange", 0.5f);
		
		_modeChangeAnimationDuration = ConfigManager.instance.Float("settings.calibration.modeChangeAnimationDuration", 0.5f);
	}
}
}
