/*
 * Adds a required trail renderer reference and minimum and maximum trail widths to the shared node
 * body.
 */
using AdvancedInspector;
using UnityEngine;

namespace BellaLix
{
    public class CelestialMapNodeBody : MapNodeBody
    {
        [SerializeField]
        [NotNull]
        protected TrailRenderer _trail;

        protected float _minTrailWidth = 0.5f;
        protected float _maxTrailWidth = 3.0f;

        protected void UpdateTrailWidth()
        {
        }
    }
}
