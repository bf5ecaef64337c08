/*
 * A rhythm-game note that travels toward the player as the conductor's beat advances, sitting on Z
 * at beats remaining times a configured spread. Each frame Update runs the state checks,
 * recomputes alpha from the fade or thrum settings, repositions the note, and rescales body height
 * from thrum intensity. Play, Show and Hide all animate body size through one shared tween slot,
 * so starting one kills whichever is running, and each returns a promise that resolves when its
 * tween finishes. Every write to state raises OnStateChanged with the previous state. Config is
 * read on awake and again on every spawn through the Note base.
 */
namespace BellaLix
{
  using AdvancedInspector;
  using ConductorSystem;
  using ConfigSystem;
  using DG.Tweening;
  using RSG;
  using UnityEngine;

  public class GameNote : Note
  {
    /// <summary>
    /// Stays Unplayed until Play runs UpdatePlayedQuality, and is set back to Unplayed on reclaim.
    /// </summary>
    public enum PlayedQuality
    {
      Unplayed,
      Perfect,
      Early,
      Late,
    };

    /// <summary>
    /// A note that is never hit goes from UnplayedArriving to UnplayedPassed once the reaction
    /// window after its beat runs out. A note hit before its beat is PlayedArriving until the beat
    /// arrives, then becomes PlayedPassed.
    /// </summary>
    public enum State
    {
      UnplayedArriving,
      PlayedArriving,
      PlayedPassed,
      UnplayedPassed,
    };

    /// <summary>
    /// Raw alpha from UpdateAlpha; what is shown is this value floored at alphaMin.
    /// </summary>
    protected float _alpha = 1f;
    protected float _alphaMin;
    protected Color _baseColor;
    /// <summary>
    /// Shared by Show, Hide and Play; each kills the current sequence before appending its own.
    /// </summary>
    protected InBetween.Between _bodySizeTween = new InBetween.Between();
    protected InBetween.Between _colorTween = new InBetween.Between();
    protected Color _currentColor;
    protected float _distance;
    protected bool _optional;
    protected State _state;
    /// <summary>
    /// Target visibility from 0 to 1. UpdateAlpha turns it into alpha every frame.
    /// </summary>
    protected float _visibility = 1f;

    [SerializeField]
    [NotNull]
    public GameNoteBody _body;
    [SerializeField]
    [NotNull]
    public GameObject _container;
    [SerializeField]
    [NotNull]
    public GameNoteExplosion _explosion;
    [SerializeField]
    [NotNull]
    public GameNoteExplosion _perfectHitExplosion;
    [SerializeField]
    [NotNull]
    public GameNoteRing _ring;
    protected bool _fadeEnabled;
    protected float _fadeRate;
    protected float _fadeStartDistance;
    protected float _fadeEndDistance;
    protected float _forwardVelocityEarly;
    protected float _forwardVelocityLate;
    protected float _heightThrumRange;
    protected float _hideDuration;
    protected float _lod;
    protected float _optionalAnimationDuration;
    protected Color _optionalColor;
    protected float _optionalColorScale;
    protected float _playDuration;
    protected Color _ringColor;
    protected float _showDuration;
    protected float _spread;
    protected float _thrumRange;
    protected float _thrumDropoffStart;
    protected float _thrumCrossoverPoint;
    protected bool _thrumEnabled;

    /// <summary>
    /// Raised on every assignment to state, including one that sets the same value again.
    /// </summary>
    public event StateChanged OnStateChanged;
    public delegate void StateChanged(
      GameNote note,
      State previousState
    );

    #region Fields

    [Inspect]
    public float alphaMin {
      get {
        return _alphaMin;
      }
      set {
        // Lowest opacity the body and ring may show. The value is reapplied at once, so raising it
        // brightens the note without waiting for Update.
        _alphaMin = Mathf.Clamp01(value);
        UpdateOpacity();
      }
    }

    [Inspect]
    public override double beat {
      get {
        return base.beat;
      }

      set {
        base.beat = value;
        // Repositions immediately, so a note placed on a new beat does not sit at its old Z until
        // the next Update.
        UpdatePosition();
      }
    }

    [Inspect]
    public Color baseColor {
      get {
        return _baseColor;
      }

      set {
        _baseColor = value;
        // Also replaces the current color, which pushes the value to the body and both explosions.
        currentColor = value;
      }
    }

    [Inspect]
    public Color currentColor {
      get {
        return _currentColor;
      }

      set {
        _currentColor = value;
        this._body.color = value;
        this._explosion.color = value;
        this._perfectHitExplosion.color = value;
      }
    }

    [Inspect]
    public float distance {
      get {
        return _distance;
      }

      set {
        _distance = value;
        // Only Z changes. For example, 2 beats remaining with a spread of 1.5 puts the note at Z =
        // 3, and a passed note gets a negative Z.
        this.transform.position = this.transform.position.SetZ(value * this._spread);
      }
    }

    [Inspect]
    public bool optional {
      get {
        return _optional;
      }

      set {
        _optional = value;
        UpdateColor();
      }
    }

    [Inspect]
    public int sortingOrder {
      get {
        return _body.sortingOrder;
      }

      set {
        _body.sortingOrder = value;
      }
    }

    [Inspect]
    public float visibility {
      get {
        return _visibility;
      }

      set {
        // Clamped here, but nothing shows the change until the next UpdateAlpha.
        _visibility = Mathf.Clamp01(value);
      }
    }

    [Inspect]
    public float alpha {
      get {
        return _alpha;
      }
      protected set {
        _alpha = value;
        UpdateOpacity();
      }
    }

    [Inspect]
    public PlayedQuality playedQuality { get; protected set; }

    [Inspect]
    public State state {
      get {
        return _state;
      }

      protected set {
        // The old value is captured before the write, so listeners can tell which transition
        // happened.
        var previousState = _state;
        _state = value;
        var handler = this.OnStateChanged;
        if (handler != null) {
          handler(this, previousState);
        }
      }
    }

    #endregion

    #region Methods

    [Inspect]
    public IPromise Hide(bool immediately = false)
    {
      // Passing true gives a zero-length tween, which still resolves through the promise.
      float duration = immediately ? 0f : this._hideDuration;

      // The ring is hidden as soon as the note starts to hide; only Show turns it back on.
      _ring.gameObject.SetActive(false);
      // X and Z shrink to 0 while Y is kept, which flattens the body into nothing.
      return _bodySizeTween.KillAndReset(true)
        .Append(DOTween.To(
          () => _body.size,
          x => _body.size = x,
          _body.size.SetX(0f).SetZ(0f),
          duration
        ).SetEase(Ease.InQuad))
        .Promise();
    }

    [Inspect]
    public IPromise Play()
    {
      // Quality is set before the state change, so OnStateChanged listeners can already read it.
      UpdatePlayedQuality();
      // A positive beatsRemaining means the hit came before the note's beat; CheckPlayedPassed
      // moves it to PlayedPassed later.
      if (beatsRemaining > 0)
      {
        state = State.PlayedArriving;
      }
      else
      {
        state = State.PlayedPassed;
      }
      Explode();

      // The play duration is split into two halves: first the body squashes to a Y of 0.01, then X
      // and Z shrink to 0.
      float duration = this._playDuration / 2f;
      _ring.gameObject.SetActive(false);
      return _bodySizeTween.KillAndReset(true)
        .Append(DOTween.To(
            () => _body.size,
            x => _body.size = x,
            _body.size.SetY(0.01f),
            duration
          ).SetEase(Ease.OutQuart)
        )
        .Append(DOTween.To(
            () => _body.size,
            x => _body.size = x,
            _body.size.SetX(0f).SetZ(0f),
            duration
          ).SetEase(Ease.InQuad)
        )
        .Promise();
    }

    [Inspect]
    public IPromise Show(bool immediately = false)
    {
      float duration = immediately ? 0f : this._showDuration;
      // Grows X and Z back to 1 and keeps the current Y.
      Vector3 targetSize = this._body.size.SetX(1f).SetZ(1f);

      return _bodySizeTween.KillAndReset(true)
        .Append(DOTween.To(
          () => _body.size,
          x => _body.size = x,
          targetSize,
          duration
        ))
        .Promise()
        .Then(() => {
          // The ring returns only after the grow tween completes, not when it starts.
          _ring.gameObject.SetActive(true);
        });
    }

    #endregion

    #region Behavior

    #region AwakeBehavior

    protected override void AwakeBehavior()
    {
      base.AwakeBehavior();
      ApplyConfig();
    }

    #endregion
    #region PooledBehavior

    /// <summary>
    /// Resets everything a pooled note changes during play. This state write also fires
    /// OnStateChanged.
    /// </summary>
    public override void OnReclaim()
    {
      base.OnReclaim();
      state = State.UnplayedArriving;
      playedQuality = PlayedQuality.Unplayed;
      _body.size = Vector3.one;
      _ring.gameObject.SetActive(true);
      alpha = 1f;
      // An alphaMin of 1 keeps the note fully opaque, whatever visibility and fade compute, until
      // a caller lowers it.
      alphaMin = 1f;
      visibility = 1f;
      _explosion.gameObject.SetActive(false);
      sortingOrder = 0;
    }

    #endregion
    #region Update

    /// <summary>
    /// State is checked before the visuals are updated, so handlers run before this frame's alpha
    /// and position are set.
    /// </summary>
    protected void Update()
    {
      UpdateState();
      UpdateAlpha();
      UpdatePosition();
      UpdateThrum();
    }

    #endregion

    #region State

    protected void UpdateState()
    {
      CheckUnplayedPassed();
      CheckPlayedPassed();
    }

    protected void CheckUnplayedPassed()
    {
      if (state != State.UnplayedArriving) {
        return;
      }

      // Converts the reaction time into beats using the conductor tempo. For example, 0.5 × tempo
      // 2 gives 1 beat, so the note counts as missed once it is more than 1 beat past.
      float reactionTimeBeats = this._reactionTime * Conductor.instance.tempo;
      if (beatsRemaining < -reactionTimeBeats) {
        state = State.UnplayedPassed;
      }
    }

    protected void CheckPlayedPassed()
    {
      if (state != State.PlayedArriving)
      {
        return;
      }
      // Reaching exactly the beat (0 remaining) counts as passed.
      if (beatsRemaining <= 0)
      {
        state = State.PlayedPassed;
      }
    }

    #endregion

    #region Explode

    protected void CreateRipple()
    {
      // At LOD 7 or higher the ripple is skipped. Explode stops only at 10, so LOD 7 to 9 keeps
      // the explosion without a ripple.
      if (this._lod >= 7) {
        return;
      }

      // Spawned from the pool by path; the ripple reclaims itself when its animation ends.
      var ripple = PoolManager.instance.Spawn<NoteRipple>("Song/Note/NoteRipple", true);
      ripple.transform.position = transform.position;
      ripple.color = baseColor;
      ripple.AnimateAndReclaim();
    }

    [Inspect]
    protected void Explode()
    {
      // At LOD 10 or higher there is no explosion and no ripple.
      if (this._lod >= 10) {
        return;
      }

      // Must be activated before Play, because OnReclaim deactivates the explosion.
      _explosion.gameObject.SetActive(true);
      _explosion.color = _ring.color;
      _explosion.forwardVelocity = 0f;
      _explosion.color = baseColor;
      CreateRipple();
      _explosion.Play();
    }

    #endregion

    #region Update*

    protected void UpdateAlpha()
    {
      // Fade mode builds a logistic midpoint from visibility and the fade start and end distances.
      // It then evaluates the logistic at beatsRemaining with fadeRate as the steepness.
      if (_fadeEnabled) {
        float fadeRate = _fadeRate;
        float fadeStartDistance = _fadeStartDistance;
        float fadeEndDistance = _fadeEndDistance;
        float targetVisibility = visibility;
        float x = (float)beatsRemaining;
        float midAlpha = MathE.EvaluateLineThroughPoints(
          targetVisibility,
          1f,
          fadeStartDistance,
          0f,
          fadeEndDistance
        );
        this.alpha = (float)MathE.Logistic(x, fadeRate, midAlpha);
      }
      else if (_thrumEnabled) {
        float thrumRange = _thrumRange;
        float targetVisibility = _visibility;
        float dropoffStart = _thrumDropoffStart;
        float crossoverPoint = _thrumCrossoverPoint;
        // In thrum mode the base alpha is clamped to the range 0 to 1 - thrumRange, which is 0 to
        // 0.7 with the default of 0.3. This leaves thrumRange of headroom for the pulse added
        // below.
        float alpha = Mathf.Max(Mathf.Min(MathE.EvaluateLineThroughPoints(
          targetVisibility,
          dropoffStart,
          1f - thrumRange,
          crossoverPoint,
          0f
        ), 1f - thrumRange), 0f);
        float thrumIntensity = Mathf.Max(MathE.EvaluateLineThroughPoints(targetVisibility, crossoverPoint, 1f, 0f, 0f), 0f);
        float thrum = this._thrumRange * ThrumSystem.ThrumManager.instance.Intensity(thrumIntensity);
        this.alpha = alpha + thrum;
      }
      else {
        // With both fade and thrum off, alpha simply follows visibility.
        this.alpha = visibility;
      }
    }

    protected void UpdatePlayedQuality()
    {
      // The window is symmetric around the beat. For example, 0.075 × tempo 2 = 0.15 beats: |left|
      // ≤ 0.15 is Perfect, more than 0.15 ahead is Early, and more than 0.15 behind is Late.
      float perfectReactionTimeBeats = this._perfectReactionTime * Conductor.instance.tempo;
      float beatsLeft = (float)beatsRemaining;
      if (Mathf.Abs(beatsLeft) <= perfectReactionTimeBeats) {
        playedQuality = PlayedQuality.Perfect;
      }
      else if (beatsLeft > perfectReactionTimeBeats) {
        playedQuality = PlayedQuality.Early;
      }
      else {
        playedQuality = PlayedQuality.Late;
      }
    }

    protected void UpdatePosition()
    {
      // Goes through the distance setter, which applies the spread multiplier to Z.
      distance = (float)beatsRemaining;
    }

    protected void UpdateColor()
    {
    }

    protected void UpdateOpacity()
    {
      // The same floored value goes to both body and ring so they fade together.
      this._body.alpha = Mathf.Max(alpha, alphaMin);
      this._ring.alpha = Mathf.Max(alpha, alphaMin);
    }

    protected void UpdateThrum()
    {
      // Overwrites the body's Y every frame. For example, an intensity of 1 with the default range
      // of 0.5 gives a height of 1.5.
      float height = 1f + ThrumSystem.ThrumManager.instance.Intensity(0d) * this._heightThrumRange;
      this._body.size = _body.size.SetY(height);
    }

    private void UpdateRingColor()
    {
      this._ring.color = this._ringColor;
    }

    #endregion

    #endregion

    #region Config

    /// <summary>
    /// The values are re-read on each awake and spawn, and the literals are the defaults used when
    /// a key is absent.
    /// </summary>
    protected override void ApplyConfig()
    {
      base.ApplyConfig();
      this._fadeEnabled = ConfigManager.instance.Bool("note.fadeEnabled", true);
      this._fadeRate = ConfigManager.instance.Float("note.fadeRate", 5f);
      this._fadeStartDistance = ConfigManager.instance.Float("note.fadeStartDistance", -1f);
      this._fadeEndDistance = ConfigManager.instance.Float("note.fadeEndDistance", 3f);
      this._forwardVelocityEarly = ConfigManager.instance.Float("note.type.attacking.explosion.forwardVelocity.early", 8f);
      this._forwardVelocityLate = ConfigManager.instance.Float("note.type.attacking.explosion.forwardVelocity.late", -4f);
      this._heightThrumRange = ConfigManager.instance.Float("note.thrum.heightThrumRange", 0.5f);
      this._hideDuration = ConfigManager.instance.Float("note.appearance.hide.duration", 0.1f);
      this._lod = ConfigManager.instance.Float("general.lod", 0f);
      this._optionalAnimationDuration = ConfigManager.instance.Float("note.optionalAnimationDuration", 0.5f);
      // Config colors are stored as HTML hex strings and parsed with FromHTML.
      this._optionalColor = ConfigManager.instance.String("note.optionalColor", "#FFFFFF").FromHTML();
      this._optionalColorScale = ConfigManager.instance.Float("note.optionalColorScale", 0.5f);
      this._playDuration = ConfigManager.instance.Float("note.appearance.play.duration", 0.1f);
      this._ringColor = ConfigManager.instance.String("note.type.attacking.ringColor", "#CCCCCC").FromHTML();
      this._showDuration = ConfigManager.instance.Float("note.appearance.show.duration", 0.25f);
      this._spread = ConfigManager.instance.Float("note.spread.multiplier", 1f);
      this._thrumRange = ConfigManager.instance.Float("note.thrumRange", 0.3f);
      this._thrumDropoffStart = ConfigManager.instance.Float("note.thrumDropoffStart", 0.85f);
      this._thrumCrossoverPoint = ConfigManager.instance.Float("note.thrumCrossoverPoint", 0.5f);
      this._thrumEnabled = ConfigManager.instance.Bool("note.thrumEnabled", false);
      // The ring color comes only from config, so it is applied here rather than per frame.
      UpdateRingColor();
    }

    #endregion
  }
}
