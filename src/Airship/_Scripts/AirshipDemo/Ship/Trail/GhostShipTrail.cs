/*
 * Leaves a fading row of hull copies behind the ship, spaced on the Conductor's beat clock. Update
 * spawns a pooled ShipGhost once more than spawnInterval beats have passed since the last one. It
 * then moves and fades every ghost by the beats elapsed since its spawn and returns expired ghosts
 * to the pool. Ship must be assigned through Initialize before Update runs, because spawning and
 * updating both read it.
 */
using System.Collections.Generic;
using AdvancedInspector;
using ConductorSystem;
using ConfigSystem;
using UnityEngine;

namespace BellaLix
{
    public class GhostShipTrail : ShipTrail
    {
        /// <summary>
        /// Starts at 0 and goes back to 0 on reclaim, so the first ghost appears once the beat
        /// exceeds spawnInterval.
        /// </summary>
        protected double _lastSpawnBeat;
        
        protected float _alphaRate;
        protected float _distanceRate;
        protected float _initialAlpha;
        protected float _spawnInterval;
        protected float _visibleWindow;
        
        protected List<ShipGhost> _ghosts = new List<ShipGhost>();
        /// <summary>
        /// Collects ghosts during the foreach over _ghosts, because removing entries from a list
        /// while enumerating it throws.
        /// </summary>
        protected List<ShipGhost> _ghostsToRemove = new List<ShipGhost>();

        protected void CheckSpawnGhost()
        {
            if (Conductor.instance.beat - _lastSpawnBeat > _spawnInterval)
            {
                SpawnGhost();
            }
        }

        protected void RemoveObsoleteGhosts()
        {
            foreach (var ghost in _ghostsToRemove)
            {
                _ghosts.Remove(ghost);
                PoolManager.instance.Reclaim(ghost);
            }
            
            _ghostsToRemove.Clear();
        }

        [Inspect]
        protected ShipGhost SpawnGhost()
        {
            ShipGhost ghost = PoolManager.instance.Spawn<ShipGhost>("Ship/Trail/Ghost/ShipGhost");
            // Copies the ship's current size, position and color, and records the spawn beat as
            // the ghost's own clock.
            ghost.size = ship.size;
            ghost.position = ship.position;
            ghost.color = ship.color;
            ghost.beat = Conductor.instance.beat;
            _ghosts.Add(ghost);
            _lastSpawnBeat = Conductor.instance.beat;
            return ghost;
        }

        protected void UpdateGhosts()
        {
            foreach (var ghost in _ghosts)
            {
                double beats = Conductor.instance.beat - ghost.beat;
                // Distance grows linearly with the beats since spawn. Alpha then decays
                // exponentially: with the default initialAlpha 0.75 and alphaRate 2, a distance of
                // 1 gives 0.75 / e^2, about 0.10.
                float elapsedDistance = (float) beats * Conductor.instance.tempo * _distanceRate;
                // Only z follows the ship; x and y stay where the ghost spawned.
                ghost.position = ghost.position.SetZ(ship.position.z - elapsedDistance);
                ghost.alpha = _initialAlpha / Mathf.Exp(elapsedDistance * _alphaRate);
                
                // With the default of 5, a ghost is removed at the end of the first frame after
                // five beats have passed since it spawned.
                if (beats > _visibleWindow)
                {
                    _ghostsToRemove.Add(ghost);
                }
            }
        }
        
        protected override void AwakeBehavior()
        {
            base.AwakeBehavior();
            ApplyConfig();
        }

        public override void OnReclaim()
        {
            base.OnReclaim();
            // Queues every live ghost for return to the pool, so a reused trail starts empty.
            _ghostsToRemove.AddRange(_ghosts);
            RemoveObsoleteGhosts();
            _lastSpawnBeat = 0.0;
        }

        protected void Update()
        {
            CheckSpawnGhost();
            UpdateGhosts();
            RemoveObsoleteGhosts();
        }

        protected override void ApplyConfig()
        {
            base.ApplyConfig();
            
            _alphaRate = ConfigManager.instance.Float("ship.trail.ghost.alphaRate", 2f);
            _distanceRate = ConfigManager.instance.Float("ship.trail.ghost.distanceRate", 0.5f);
            _initialAlpha = ConfigManager.instance.Float("ship.trail.ghost.initialAlpha", 0.75f);
            _spawnInterval = ConfigManager.instance.Float("ship.trail.ghost.spawnInterval", 1f);
            _visibleWindow = ConfigManager.instance.Float("ship.trail.ghost.visibleWindow", 5f);
        }
    }
}
