/*
 * The renderable body of a note. Alpha and emission color are written into one
 * MaterialPropertyBlock and pushed to the mesh renderer, so each note gets its own values without
 * needing its own material. Size is the transform's local scale.
 */
namespace BellaLix
{
  using AdvancedInspector;
  using UnityEngine;

  public class GameNoteBody : Behavior
  {
    [SerializeField]
    [NotNull]
    protected GameNote _note;
    [SerializeField]
    [NotNull]
    protected MeshRenderer _meshRenderer;
    protected float _alpha = 1f;
    protected Color _color;
    protected MaterialPropertyBlock _propertyBlock;

    #region Fields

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
        // The main color stays white and only its alpha changes; the visible tint comes from the
        // emission color.
        _propertyBlock.SetColor("_Color", Color.white.SetA(value));
        _meshRenderer.SetPropertyBlock(_propertyBlock);
      }
    }

    [Inspect]
    public new Color color
    {
      get
      {
        return _color;
      }

      set
      {
        _color = value;
        _propertyBlock.SetColor("_EmissionColor", value);
        _meshRenderer.SetPropertyBlock(_propertyBlock);
      }
    }

    [Inspect]
    public new Vector3 size
    {
      get
      {
        return transform.localScale;
      }

      set
      {
        transform.localScale = value;
      }
    }

    [Inspect]
    public new int sortingOrder {
      get {
        return _meshRenderer.sortingOrder;
      }

      set {
        _meshRenderer.sortingOrder = value;
      }
    }

    #endregion

    #region Behavior

    #region AwakeBehavior

    protected override void AwakeBehavior()
    {
      base.AwakeBehavior();

      // The block has to exist before any alpha or color write, so those setters rely on
      // AwakeBehavior having run. GetPropertyBlock fills it with the renderer's current values.
      _propertyBlock = new MaterialPropertyBlock();
      _meshRenderer.GetPropertyBlock(_propertyBlock);
    }

    #endregion

    #endregion
  }
}
