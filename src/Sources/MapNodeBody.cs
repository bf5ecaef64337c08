/*
 * Pooled body that stores two colors. The setters are virtual so subclasses can also push the
 * colors into renderers; here they only store them.
 */
using UnityEngine;
using AdvancedInspector;
using ConfigSystem;

namespace BellaLix
{
    public class MapNodeBody : PooledBehavior
    {
        protected Color _color1;
        protected Color _color2;

        [Inspect]
        public virtual Color color1
        {
            get
            {
                return _color1;
            }
            set
            {
                _color1 = value;
            }
        }

        [Inspect]
        public virtual Color color2
        {
            get
            {
                return _color2;
            }
            set
            {
                _color2 = value;
            }
        }
    }
}
