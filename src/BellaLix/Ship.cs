/*
 * Runs a pooled ship. Move, called from Update, integrates the forces and impulses added since the
 * last frame, and the ship keeps that velocity until new forces change it or it is reclaimed.
 * Fly-in and fly-out tween the local z offset, and the beam is a two-point line whose width eases
 * to zero. AwakeBehavior reads the config and then spawns the trail through the pool as a child,
 * so the colour setter needs AwakeBehavior to have run. The pool stops its callback walk at
 * separately spawned objects, so the trail gets no callbacks from this ship's reclaim and stays
 * attached across reuses.
 */
using AdvancedInspector;
using ConfigSystem;
using DG.Tweening;
using InBetween;
using RSG;
using UnityEngine;

namespace BellaLix
{
	// A channel's airship: a body moved by the forces added to it, flying in from behind and out ahead, shooting a beam down its lane.
	public class Ship : PooledBehavior
	{
		[SerializeField, NotNull]
		protected LineRenderer _beam;

		[SerializeField, NotNull]
		protected ShipHull _hull;

		[SerializeField, NotNull]
		protected ShipBodyTurbulence _turbulence;

		// The trail prefab named by config, spawned at Ship/Trail/<name> (Ghost: GhostShipTrail, Dual: DualShipTrail).
		protected ShipTrail _trail;
		protected string _trailName;

		protected Color _color;
		protected Vector3 _force;
		protected Vector3 _impulse;
		protected Between _beamTween = new Between();
		protected Between _flightTween = new Between();

		protected float _beamDuration;
		protected float _beamLength;
		protected float _beamWidth;
		protected float _flightDistance;
		protected float _flyInDuration;
		protected float _flyOutDuration;
		protected float _mass;

		[Inspect]
		public Color color
		{
			get
			{
				return _color;
			}

			set
			{
				_color = value;
				_hull.color = value;
				// The trail also gets the colour, so a ship must have run AwakeBehavior before its
				// colour is set.
				_trail.color = value;
				_beam.startColor = value;
				// The end alpha is zero, so the beam fades out along its length.
				_beam.endColor = value.SetA(0f);
			}
		}

		[Inspect]
		public float height
		{
			get
			{
				return transform.localPosition.y;
			}

			set
			{
				transform.localPosition = transform.localPosition.SetY(value);
			}
		}

		[Inspect]
		public Vector3 position
		{
			get
			{
				return transform.position;
			}
		}

		[Inspect]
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

		[Inspect]
		public Vector3 velocity { get; protected set; }

		// Along the lane: negative behind the channel, positive ahead of it.
		[Inspect]
		protected float flightOffset
		{
			get
			{
				return transform.localPosition.z;
			}

			set
			{
				transform.localPosition = transform.localPosition.SetZ(value);
			}
		}

		/// <summary>
		/// A force is divided by mass and scaled by the frame time in Move; an impulse changes
		/// velocity by its full amount. With a mass of 2, an impulse of 4 adds 2 to velocity, and a
		/// force of 4 over a 0.5 second frame adds 1. Other modes are ignored.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
			case ForceMode.Force:
				_force += force / _mass;
				break;

			case ForceMode.Impulse:
				_impulse += force / _mass;
				break;
			}
		}

		[Inspect]
		public IPromise FlyIn()
		{
			// The ship starts flightDistance behind and eases quickly at first, then slowly into
			// place.
			flightOffset = -_flightDistance;

			return _flightTween
				.KillAndReset()
				.Append(DOTween.To(() => flightOffset, x => flightOffset = x, 0f, _flyInDuration).SetEase(Ease.OutQuart))
				.Promise();
		}

		[Inspect]
		public IPromise FlyOut()
		{
			// Each flight tween kills the previous one first, so fly-in and fly-out never run
			// together. Fly-out starts from the current offset and accelerates away.
			return _flightTween
				.KillAndReset()
				.Append(DOTween.To(() => flightOffset, x => flightOffset = x, _flightDistance, _flyOutDuration).SetEase(Ease.InQuad))
				.Promise();
		}

		[Inspect]
		public void ShootBeam()
		{
			_beam.positionCount = 2;
			_beam.SetPosition(0, position);
			// The beam runs along world forward from the ship's world position, not along the
			// ship's own facing.
			_beam.SetPosition(1, position + Vector3.forward * _beamLength);
			_beam.widthMultiplier = _beamWidth;

			// The beam starts at the configured width and eases to zero, hiding it again; a new
			// shot restarts the tween.
			_beamTween
				.KillAndReset()
				.Append(DOTween.To(() => _beam.widthMultiplier, x => _beam.widthMultiplier = x, 0f, _beamDuration).SetEase(Ease.InQuad));
		}

		// Forces added since the last frame act over this frame.
		protected void Move()
		{
			var deltaTime = Time.deltaTime;
			velocity += _impulse + _force * deltaTime;
			_impulse = Vector3.zero;
			_force = Vector3.zero;
			transform.localPosition += velocity * deltaTime;
		}

		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();

			ApplyConfig();

			_beam.widthMultiplier = 0f;
			_trail = PoolManager.instance.SpawnAndAttach<ShipTrail>("Ship/Trail/" + _trailName, gameObject);
			_trail.Initialize(this);
		}

		public override void OnReclaim()
		{
			base.OnReclaim();

			_beamTween.KillAndReset();
			_flightTween.KillAndReset();
			_beam.widthMultiplier = 0f;

			velocity = Vector3.zero;
			_force = Vector3.zero;
			_impulse = Vector3.zero;
			// Reclaiming also clears height and flight offset, because both are parts of the local
			// position.
			transform.localPosition = Vector3.zero;
		}

		protected void Update()
		{
			Move();
		}

		protected override void ApplyConfig()
		{
			base.ApplyConfig();

			_beamDuration = ConfigManager.instance.Float("ship.beam.duration", 0.25f);
			_beamLength = ConfigManager.instance.Float("ship.beam.length", 16f);
			_beamWidth = ConfigManager.instance.Float("ship.beam.width", 0.1f);
			_flightDistance = ConfigManager.instance.Float("ship.flight.distance", 20f);
			_flyInDuration = ConfigManager.instance.Float("ship.flyIn.duration", 1.5f);
			_flyOutDuration = ConfigManager.instance.Float("ship.flyOut.duration", 1.5f);
			_mass = ConfigManager.instance.Float("ship.mass", 1f);
			_trailName = ConfigManager.instance.String("ship.trail", "Ghost");
		}
	}
}
