/*
 * Star body. Colors set on it are stored and forwarded to the star component. Every frame the
 * light's range is scaled by the body's world scale, starting from the range authored on the
 * light.
 */
using UnityEngine;
using Gamelogic.Extensions;

namespace BellaLix
{
	public class SolarSystemMapNodeBody : CelestialMapNodeBody
    {
        [SerializeField]
        [NotNull]
        protected Light _light;
        [SerializeField]
        [NotNull]
        protected HU_Star _star;
        
        /// <summary>
        /// Replaced in AwakeBehavior by the light's own range.
        /// </summary>
        protected float _baseRange = 10.0f;

        public override Color color1
        {
            set
            {
                base.color1 = value;
                _star._color = value;
            }
        }

        public override Color color2
        {
            set
            {
                base.color2 = value;
                _star._color2 = value;
            }
        }

        protected void UpdateLightRange()
        {
            // Example: base range 10 at world scale 0.05 gives 0.5, so the light shrinks with the
            // body.
            _light.range = _baseRange * transform.lossyScale.x;
        }

        protected override void AwakeBehavior()
        {
            base.AwakeBehavior();

            // Captured once, before any scaling, so repeated Updates never compound.
            _baseRange = _light.range;

            _star.MakeUniqueRunTime();
        }

        protected void Update()
        {
            UpdateLightRange();
        }
    }
}
