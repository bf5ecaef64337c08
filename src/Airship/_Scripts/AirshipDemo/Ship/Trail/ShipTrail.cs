using AdvancedInspector;
using Particulars;
using UnityEngine;

namespace BellaLix
{
    /// <summary>
    /// Pooled base for ship trails. It holds the ship it follows, which Initialize sets, and a
    /// color that subclasses can override so they tint their own visuals.
    /// </summary>
    public class ShipTrail : PooledBehavior
    {
        protected Color _color;
        
        public Ship ship
        {
            get;
            set;
        }

        [Inspect]
        public virtual Color color
        {
            get
            {
                return _color;
            }

            set
            {
                _color = value;
            }
        }
        
        public virtual void Initialize(Ship ship)
        {
            this.ship = ship;
        }
    }
}
