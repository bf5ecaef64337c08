/*
 * A pooled expanding ripple spawned by a played note. Animate resets the ripple to zero size, full
 * alpha and Z of 0. It then runs three tweens together for animationDuration: growth to
 * maxSizeScale, a fade to 0, and a slide back in Z. AnimateAndReclaim returns the ripple to the
 * pool once that promise resolves.
 */
namespace BellaLix
{
  using AdvancedInspector;
  using ConductorSystem;
  using ConfigSystem;
  using DG.Tweening;
  using RSG;
  using UnityEngine;

  public class NoteRipple : PooledBehavior
  {
    /// <summary>
    /// Mirrors local scale X and Y; Z is never touched.
    /// </summary>
    protected float _sizeScale;
    protected float _animationDuration;
    protected float _maxSizeScale;
    protected float _noteSpread;
    protected float _alpha = 1f;
    protected InBetween.Between _tween = new InBetween.Between();

    [SerializeField]
    [NotNull]
    protected SpriteRenderer _spriteRenderer;

    #region Fields

    [Inspect]
    public new Color color
    {
      get
      {
        return _spriteRenderer.color;
      }

      set
      {
        _spriteRenderer.color = value;
      }
    }

    [Inspect]
    public float alpha
    {
      get
      {
        return _alpha;
      }

      set
      {
        _alpha = value;
        // Alpha lives only in the sprite color's A channel, so changing color directly also
        // changes what is shown.
        color = color.SetA(alpha);
      }
    }

    [Inspect]
    public float sizeScale
    {
      get
      {
        return _sizeScale;
      }

      set
      {
        _sizeScale = value;
        transform.localScale = transform.localScale
          .SetX(sizeScale)
          .SetY(sizeScale);
      }
    }

    #endregion

    #region Methods

    [Inspect]
    public IPromise Animate()
    {
      // Killing the running tween first means a restart never stacks two animations on the same
      // properties.
      _tween.KillAndReset(true);
      ResetState();
      // For example, tempo 2, spread 1 and the default duration of 5 give a distance of 10.
      float distance = Conductor.instance.tempo * _noteSpread * _animationDuration;
      // ResetState has just set Z to 0, so the target is always -distance.
      float zTarget = transform.localPosition.z - distance;
      // The two Join calls run the fade and the Z slide at the same time as the growth, so all
      // three finish together.
      return _tween
        .Append(
          DOTween.To(
            () => this.sizeScale,
            x => this.sizeScale = x,
            _maxSizeScale,
            _animationDuration
          ).SetEase(Ease.InQuart)
        )
        .Join(
          DOTween.To(
            () => this.alpha,
            x => this.alpha = x,
            0f,
            _animationDuration
          ).SetEase(Ease.InQuart)
        )
        .Join(
          DOTween.To(
            () => this.transform.localPosition.z,
            x => this.transform.localPosition = this.transform.localPosition.SetZ(x),
            zTarget,
            _animationDuration
          ).SetEase(Ease.InSine)
        ).Promise();
    }

    [Inspect]
    public void AnimateAndReclaim()
    {
      Animate().Then(() => {
        // Reclaiming goes through the pool, whose OnReclaim resets the ripple for its next spawn.
        PoolManager.instance.Reclaim(this);
      });
    }

    protected void ResetState()
    {
      this.sizeScale = 0f;
      this.alpha = 1f;
      this.transform.localPosition = this.transform.localPosition.SetZ(0f);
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

    public override void OnReclaim()
    {
      base.OnReclaim();
      // Leaves a pooled ripple at zero size, so it stays invisible until it is animated again.
      ResetState();
    }

    #endregion

    #region Config

    protected override void ApplyConfig()
    {
      base.ApplyConfig();
      this._animationDuration = ConfigManager.instance.Float("noteRipple.animationDuration", 5f);
      this._maxSizeScale = ConfigManager.instance.Float("noteRipple.maxSizeScale", 20f);
      // Reads the same spread key as GameNote, so ripple travel scales with note spacing.
      this._noteSpread = ConfigManager.instance.Float("note.spread.multiplier", 1f);
    }

    #endregion

    #endregion
  }
}
