/*
 * A thin wrapper over a particle group. The setters write through the group, while the getters
 * read back from the underlying particle system's modules.
 */
namespace BellaLix
{
  using AdvancedInspector;
  using UnityEngine;

  public class GameNoteExplosion : PooledBehavior
  {
    [SerializeField]
    [NotNull]
    protected Particulars.ParticleGroup _particleGroup;

    #region Fields

    [Inspect]
    public new Color color {
      get {
        // Samples the color-over-lifetime gradient at time 0, so this reports the color particles
        // start with.
        return _particleGroup.particleSystem.colorOverLifetime.color.Evaluate(0f);
      }

      set {
        _particleGroup.colorOverLifetime = value;
      }
    }

    [Inspect]
    public new float duration {
      get {
        return _particleGroup.duration;
      }
    }

    [Inspect]
    public float forwardVelocity {
      get {
        // Reads forward velocity from the Y axis constant of velocity over lifetime.
        return _particleGroup.particleSystem.velocityOverLifetime.y.constant;
      }

      set {
        _particleGroup.forwardVelocity = value;
      }
    }
    #endregion

    #region Methods

    [Inspect]
    public void Play()
    {
      _particleGroup.Play();
    }

    #endregion
  }
}
