/*
 * Moves the channel's ship up and down like a damped spring. Each physics step pulls it toward a
 * baseline height and slows its vertical speed. GameChannel calls OnTriggerEmpty for presses that
 * hit nothing and OnHit for note hits; both add an upward impulse. A hit's impulse shrinks when
 * the next playable note is close, so quick runs of notes keep the ship lower. All constants come
 * from ConfigManager when the behavior wakes.
 */
using UnityEngine;
using ConductorSystem;
using ConfigSystem;

namespace BellaLix
{
    public class GameChannelShipMovement : Behavior
    {
        [SerializeField]
        [NotNull]
        protected GameChannel _channel;
        protected float _baselineHeight;
        protected float _triggerEmptyForce;
        protected float _noteHitForce;
        protected float _springConstant;
        protected float _dampingConstant;
        protected float _noteHitScaleDownFactor;
        protected float _noteHitScaleExponent;

        public void OnTriggerEmpty()
        {
            // A fixed small upward impulse, 1 by default.
            _channel.ship.AddForce(new Vector3(0, _triggerEmptyForce, 0), ForceMode.Impulse);
        }

        public void OnHit(Note note)
        {            
            var beat = Conductor.instance.beat;
            // Searches from the current beat with no upper limit for the nearest note still
            // UnplayedArriving.
            var nextNote = _channel.NextPlayableGameNoteInRange(beat, double.PositiveInfinity);

            // With no later note, the full hit force is used.
            var force = _noteHitForce;

            if(nextNote != null)
            {
                var beatDifference = nextNote.beat - beat;

                // The gap in beats is divided by the scale-down factor, raised to the exponent and
                // used as the lerp amount. Mathf.Lerp clamps it, so gaps of 4 beats or more give
                // full force with the defaults. For example, 2 beats gives 0.5, then about 0.64,
                // then a force of about 6.4.
                var t = (float)beatDifference / _noteHitScaleDownFactor;
                    t = Mathf.Pow(t, _noteHitScaleExponent);
                force = Mathf.Lerp(0, _noteHitForce, t);
            }

            _channel.ship.AddForce(new Vector3(0, force, 0), ForceMode.Impulse);
        }

        public void FixedUpdate()
        {
            // Pull ship towards baseline height.
            var difference = _channel.ship.position.y - _baselineHeight;
            // Hooke's law: with a spring constant of 12, a ship 1 unit above the baseline is
            // pushed down with a force of 12.
            var springForce = -_springConstant * difference;

            // Dampen ship velocity.
            var dampingForce = -_dampingConstant * _channel.ship.velocity.y;

            // Total force.
            var totalForce = springForce + dampingForce;

            // Apply.
            _channel.ship.AddForce(new Vector3(0, totalForce, 0), ForceMode.Force);
        }

        protected override void AwakeBehavior()
        {
            base.AwakeBehavior();

            ApplyConfig();
        }

        protected override void ApplyConfig()
        {
            base.ApplyConfig();

            _baselineHeight = ConfigManager.instance.Float(
                "ship.movement.shoot.baselineHeight",
                defaultValue: 1.5f
            );

            _triggerEmptyForce = ConfigManager.instance.Float(
                "ship.movement.shoot.triggerEmptyForce",
                defaultValue: 1.0f
            );

            _noteHitForce = ConfigManager.instance.Float(
                "ship.movement.shoot.noteHitForce",
                defaultValue: 10f
            );

            _springConstant = ConfigManager.instance.Float(
                "ship.movement.shoot.springConstant",
                defaultValue: 12f
            );

            _dampingConstant = ConfigManager.instance.Float(
                "ship.movement.shoot.dampingConstant",
                defaultValue: 4f
            );

            _noteHitScaleDownFactor = ConfigManager.instance.Float(
                "ship.movement.shoot.noteHitScaleDownFactor",
                defaultValue: 4f
            );

            _noteHitScaleExponent = ConfigManager.instance.Float(
                "ship.movement.shoot.noteHitScaleExponent",
                defaultValue: 0.65f
            );
        }
    }
}
