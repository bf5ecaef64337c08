/*
 * Keeps the ring's color and forwards it to a 3D polygon; alpha is simply that color's A channel.
 */
namespace BellaLix
{
  using AdvancedInspector;
  using UnityEngine;

  public class GameNoteRing : Behavior
  {
    [SerializeField]
    [NotNull]
    protected Lines3D.Polygon3D _polygon;
    protected Color _color;

    #region Fields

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
        _polygon.color = color;
      }
    }

    [Inspect]
    public float alpha
    {
      get
      {
        return color.a;
      }

      set
      {
        // Setting alpha rewrites the whole color, which pushes it to the polygon again.
        color = color.SetA(value);
      }
    }
    #endregion
  }
}
