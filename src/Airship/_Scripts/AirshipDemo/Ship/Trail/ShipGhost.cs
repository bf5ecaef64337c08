using UnityEngine;

namespace BellaLix
{
    /// <summary>
    /// A pooled ghost copy of the ship. Alpha, color, position and size pass straight through to
    /// its ShipHull, and it adds a beat value that callers use to record when it spawned.
    /// </summary>
    public class ShipGhost : PooledBehavior
    {
        [SerializeField, NotNull]
        protected ShipHull _hull;

        public float alpha
        {
            get
            {
                return _hull.alpha;
            }

            set
            {
                _hull.alpha = value;
            }
        }
        
        public double beat
        {
            get;
            set;
        }
        
        public Color color
        {
            get
            {
                return _hull.color;
            }

            set
            {
                _hull.color = value;
            }
        }
        
        public Vector3 position
        {
            get
            {
                return _hull.position;
            }

            set
            {
                _hull.position = value;
            }
        }
        
        public Vector3 size
        {
            get
            {
                return _hull.size;
            }

            set
            {
                _hull.size = value;
            }
        }
    }
}
