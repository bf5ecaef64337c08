/*
 * Base for map nodes whose children orbit them. AddChild gives each child a size, a random orbit
 * size and a random tilt. Every frame, Update places the children on tilted circles using
 * CelestialMapManager.orbitTime and each child's orbitSpeed, then hides this node's body when its
 * on-screen radius drops below a threshold. Initialize scales the body container, lets the
 * subclass spawn its body, stores the resource and refreshes the locked state whenever user data
 * changes. OnReclaim undoes the size, orbit and subscription.
 */
using UnityEngine;
using Gamelogic.Extensions;
using System;
using MapSystem;
using RSG;
using ConductorSystem;
using AudioSystem;
using RendererSystem;
using AdvancedInspector;
using LoopSystem;
using ParallaxSystem;
using ResourceSystem;
using ConfigSystem;
using UserDataSystem;

namespace BellaLix
{
    public abstract class CelestialMapNode : MapNode
    {
        /// <summary>
        /// Distinguish between discovered and undiscovered celestial map nodes
        /// </summary>
        public enum DiscoveryState
        {
            /// <summary>
            /// The celestial map node has not yet been discovered by the user
            /// </summary>
            Undiscovered,

            /// <summary>
            /// The celestial map node has been discovered by the user
            /// </summary>
            Discovered
        }

        /// <summary>
        /// Parent of the spawned body. Its local scale is set to _bodySize in Initialize, and its
        /// world scale drives projectionSpaceRadius.
        /// </summary>
        [SerializeField]
        [NotNull]
        protected GameObject _bodyContainer;

        protected float _orbitSize;
        protected MapNodeResource _resource;

        protected float _defaultBodySize;
        protected float _defaultChildrenSize;
        protected float _orbitPadding;
        protected float _orbitSpeedCurveFactor;
        protected float _orbitSpeedMultiplier;
        protected float _showBodyRadiusThreshold;
        /// <summary>
        /// Starts at 1, the same value OnReclaim restores.
        /// </summary>
        protected float _size = 1.0f;

        /// <summary>
        /// Orbit diameter in the parent's local units: UpdateChildren uses half of it as the
        /// radius. A value of 0 means no orbit speed.
        /// </summary>
        [Inspect]
        public float orbitSize
        {
            get
            {
                return _orbitSize;
            }
            set
            {
                _orbitSize = value;
            }
        }

        /// <summary>
        /// Euler angles in degrees, each drawn from 0 to 360 in AddChild, which rotate the orbit
        /// circle in UpdateChildren.
        /// </summary>
        [Inspect]
        public Vector3 orbitTilt { get; set; }

        /// <summary>
        /// Calculates this celestial node body's radius in projection space (0.5 is the size of the screen in either horizontal or vertical axis)
        /// </summary>
        [Inspect]
        public float projectionSpaceRadius
        {
            get
            {
                Vector3 bodyPosition = bodyContainer.transform.position;
                float bodyRadius = bodyContainer.transform.lossyScale.x / 2.0f;

                float distanceFromCamera = (Camera.main.transform.position - bodyPosition).magnitude;

                float fieldOfView = Camera.main.fieldOfView * Mathf.Deg2Rad;

                // Computes cot(fov/2)·r/√(d²−r²) using the camera's vertical field of view.
                // Example: 60° fov (cot 30° ≈ 1.732), r 0.5 and d 10 give 1.732·0.5/9.987 ≈ 0.087.
                // With the camera inside the body (d < r) the root is NaN, and the threshold test
                // in OptimizePerformance then keeps the body shown.
                return (1.0f / Mathf.Tan(fieldOfView / 2.0f)) * bodyRadius / Mathf.Sqrt((distanceFromCamera * distanceFromCamera) - (bodyRadius * bodyRadius));
            }
        }

        [Inspect]
        public float size
        {
            get
            {
                return _size;
            }
            set
            {
                _size = value;
                // Applies a uniform scale at once, so the children's world scale changes too.
                transform.localScale = new Vector3(size, size, size);
            }
        }

        public GameObject bodyContainer
        {
            get
            {
                return _bodyContainer;
            }
        }

        public DiscoveryState discoveryState { get; protected set; }

        [Inspect]
        public float orbitSpeed
        {
            get
            {
                // Special-cased so a node with no orbit stays still; the formula alone would give
                // the full multiplier.
                if (orbitSize == 0.0f)
                {
                    return 0.0f;
                }

                // Speed falls off exponentially with orbit size. Example with defaults 400 and
                // 0.3: orbitSize 0.5 gives 400/e^0.15 ≈ 344.
                return _orbitSpeedMultiplier / Mathf.Exp(_orbitSpeedCurveFactor * orbitSize);
            }
        }
        public MapNodeResource resource
        {
            get
            {
                return _resource;
            }
        }

        /// <summary>
        /// Defaults to the configured value; subclasses such as PlanetMapNode override it.
        /// </summary>
        [Inspect]
        protected virtual float _bodySize
        {
            get
            {
                return _defaultBodySize;
            }
        }

        [Inspect]
        protected virtual float _childrenSize
        {
            get
            {
                return _defaultChildrenSize;
            }
        }

        /// <summary>
        /// The child must be a CelestialMapNode; otherwise the cast yields null and the next line
        /// throws.
        /// </summary>
        public override void AddChild(MapNode child)
        {
            base.AddChild(child);

            CelestialMapNode childCelestialMapNode = child as CelestialMapNode;
            childCelestialMapNode.size = _childrenSize;
            // Keeps orbits between the parent's body plus padding and the unit edge minus padding.
            // Example with defaults 0.2 and 0.2: Range(0.4, 0.8). With a planet's 0.6: Range(0.8,
            // 0.8) gives 0.8.
            childCelestialMapNode.orbitSize = UnityEngine.Random.Range(_bodySize + _orbitPadding, 1.0f - _orbitPadding);
            childCelestialMapNode.orbitTilt = new Vector3(UnityEngine.Random.Range(0.0f, 360.0f), UnityEngine.Random.Range(0.0f, 360.0f), UnityEngine.Random.Range(0.0f, 360.0f));
        }

        public void Discover(bool immediately = false)
        {
        }

        /// <summary>
        /// Scales the container before the subclass spawns its body into it.
        /// </summary>
        public override void Initialize(string id)
        {
            _bodyContainer.transform.localScale = new Vector3(_bodySize, _bodySize, _bodySize);
            SpawnBody();
        }

        /// <summary>
        /// The body must exist before subclasses color it after this returns, and _resource must be
        /// set before UpdateLocked reads it. The subscription is removed in OnReclaim.
        /// </summary>
        public virtual void Initialize(MapNodeResource resource)
        {
            Initialize(resource.id);

            _resource = resource;
            name = resource.name;

            Singleton<UserDataManager>.instance.OnChanged += OnUserDataChanged;
            UpdateLocked();
        }

        /// <summary>
        /// _overlay is cleared at once, so a new overlay can be shown while the old one animates
        /// out. The old one goes back to the pool only after its hide promise resolves.
        /// </summary>
        protected override void HideOverlay()
        {
            if (_overlay == null)
            {
                return;
            }

            CelestialMapNodeOverlay celestialOverlay = _overlay as CelestialMapNodeOverlay;

            celestialOverlay.Hide()
                .Then(() =>
                {
                    Singleton<PoolManager>.instance.Reclaim(celestialOverlay);
                });

            _overlay = null;
        }

        protected void OnUserDataChanged()
        {
            UpdateLocked();
        }

        protected override void ShowOverlay()
        {
            // Spawned from the pool under the map's overlay canvas, and initialized before being
            // shown.
            CelestialMapNodeOverlay overlay = Singleton<PoolManager>.instance.SpawnAndAttach<CelestialMapNodeOverlay>("Map/Overlays/Celestial", Singleton<MapManager>.instance.overlayCanvas.gameObject);
            _overlay = overlay;
            _overlay.Initialize(this);

            overlay.Show();
        }

        abstract protected void ReclaimBody();
        abstract protected void SpawnBody();

        protected void UpdateChildren()
        {
            foreach (MapNode child in children)
            {
                CelestialMapNode childCelestialMapNode = child as CelestialMapNode;
                // Dividing by the parent's world scale slows orbits around larger parents.
                // Example: speed 344 on a parent of world scale 2 gives 172.
                float adjustedOrbitSpeed = childCelestialMapNode.orbitSpeed / transform.lossyScale.x;
                float angle = CelestialMapManager.instance.orbitTime * adjustedOrbitSpeed;
                // Wraps the angle by a full turn, since orbitTime grows without bound.
                angle = angle.Mod(Mathf.PI * 2.0f);

                // A point on a circle of radius orbitSize/2 in the local XY plane, later rotated
                // by the tilt.
                float x = (childCelestialMapNode.orbitSize / 2.0f) * Mathf.Cos(angle);
                float y = (childCelestialMapNode.orbitSize / 2.0f) * Mathf.Sin(angle);

                Vector3 position = new Vector3(x, y, 0.0f);
                Quaternion tilt = Quaternion.Euler(childCelestialMapNode.orbitTilt);

                position = tilt * position;

                child.transform.localPosition = position;
            }
        }

        protected void UpdateLocked()
        {
            // Needs a non-null resource; runs from Initialize and on every user data change.
            lockedState = resource.GetLocked() ? LockedState.Locked : LockedState.Unlocked;
        }

        protected void OptimizePerformance()
        {
            // Example: with the default threshold 0.001, a radius of 0.0005 deactivates the body
            // container.
            bool hideBody = projectionSpaceRadius < _showBodyRadiusThreshold;
            _bodyContainer.SetActive(!hideBody);
        }

        protected override void AwakeBehavior()
        {
            base.AwakeBehavior();
            ApplyConfig();
        }

        /// <summary>
        /// Restores the pooled defaults and removes the subscription added in
        /// Initialize(MapNodeResource).
        /// </summary>
        public override void OnReclaim()
        {
            base.OnReclaim();
            size = 1.0f;
            orbitSize = 0.0f;

            Singleton<UserDataManager>.instance.OnChanged -= OnUserDataChanged;
        }

        protected void Update()
        {
            // Children are placed before the visibility check.
            UpdateChildren();
            OptimizePerformance();
        }

        protected override void ApplyConfig()
        {
            base.ApplyConfig();
            _defaultBodySize = Singleton<ConfigManager>.instance.Float("map.node.defaultBodySize", 0.2f);
            _defaultChildrenSize = Singleton<ConfigManager>.instance.Float("map.node.defaultChildrenSize", 0.1f);
            _orbitPadding = Singleton<ConfigManager>.instance.Float("map.node.orbitPadding", 0.2f);
            _orbitSpeedCurveFactor = Singleton<ConfigManager>.instance.Float("map.node.orbitSpeedCurveFactor", 0.3f);
            _orbitSpeedMultiplier = Singleton<ConfigManager>.instance.Float("map.node.orbitSpeedMultiplier", 400.0f);
            _showBodyRadiusThreshold = Singleton<ConfigManager>.instance.Float("map.node.showBodyRadiusThreshold", 0.001f);
        }
    }
}
