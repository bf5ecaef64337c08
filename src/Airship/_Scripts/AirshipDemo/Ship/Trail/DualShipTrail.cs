/*
 * A ShipTrail that also tints two particle groups. Setting color stores it through the base first,
 * so the inherited getter used on the next lines already returns the new value.
 */
using Particulars;
using UnityEngine;

namespace BellaLix
{
    public class DualShipTrail : ShipTrail
    {
        [SerializeField, NotNull]
        protected ParticleGroup _leftParticleGroup;

        [SerializeField, NotNull]
        protected ParticleGroup _rightParticleGroup;

        public override Color color
        {
            set
            {
                base.color = value;
                _leftParticleGroup.startColor = color;
                _rightParticleGroup.startColor = color;
            }
        }
    }
}
