/*
 * Base for pooled notes: holds a beat position and measures it against the conductor's current
 * beat. It re-reads the reaction windows from config on every spawn.
 */
namespace BellaLix
{
  using AdvancedInspector;
  using ConductorSystem;
  using ConfigSystem;
  using DG.Tweening;
  using UnityEngine;

  public class Note : PooledBehavior
  {
    protected float _perfectReactionTime;
    protected float _reactionTime;

    [Inspect]
    public virtual double beat { get; set; }
    [Inspect]
    public int layer { get; set; }

    [Inspect]
    public double beatsRemaining
    {
      get
      {
        // Positive before the note's beat and negative after it. For example, beat 16 with the
        // conductor at 15.5 gives 0.5.
        return beat - Conductor.instance.beat;
      }
    }

    #region PooledBehavior

    public override void OnSpawn()
    {
      base.OnSpawn();
      // ApplyConfig is virtual, so subclass overrides also run here on each reuse from the pool.
      ApplyConfig();
    }

    #endregion

    #region Config

    protected override void ApplyConfig()
    {
      base.ApplyConfig();
      this._perfectReactionTime = ConfigManager.instance.Float("note.perfectReactionTime", 0.075f);
      this._reactionTime = ConfigManager.instance.Float("note.reactionTime", 0.5f);
    }

    #endregion
  }
}
