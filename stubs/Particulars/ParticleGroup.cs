// Stand-in for Particulars (the maker's particle-effect library): ParticleGroup, one particle system driven through group settings; each setting is written to the system's modules or held (nothing is simulated or drawn).
using UnityEngine;

namespace Particulars
{
	public class ParticleGroup : MonoBehaviour
	{
		protected ParticleSystem _particleSystem;
		protected ParticleSystemRenderer _particleRenderer;

		public float sizeScale = 1.0f;
		public Vector3 sizeScale3D = Vector3.one;

		public ParticleSystem particleSystem
		{
			get
			{
				if (_particleSystem == null)
				{
					_particleSystem = GetComponent<ParticleSystem>();
					if (_particleSystem == null) _particleSystem = gameObject.AddComponent<ParticleSystem>();
				}
				return _particleSystem;
			}
		}

		public ParticleSystemRenderer particleRenderer
		{
			get
			{
				if (_particleRenderer == null)
				{
					_particleRenderer = GetComponent<ParticleSystemRenderer>();
					if (_particleRenderer == null) _particleRenderer = gameObject.AddComponent<ParticleSystemRenderer>();
				}
				return _particleRenderer;
			}
		}

		public Color colorOverLifetime
		{
			set
			{
				var module = particleSystem.colorOverLifetime;
				module.color = value;
			}
		}

		public float duration
		{
			get { return particleSystem.main.duration; }
		}

		public float emissionRateOverTime
		{
			get { return particleSystem.emission.rateOverTime.constant; }
			set
			{
				var module = particleSystem.emission;
				module.rateOverTime = value;
			}
		}

		public float forwardVelocity
		{
			get { return particleSystem.velocityOverLifetime.y.constant; }
			set
			{
				var module = particleSystem.velocityOverLifetime;
				module.y = value;
			}
		}

		public float noiseStrength
		{
			get { return particleSystem.noise.strength.constant; }
			set
			{
				var module = particleSystem.noise;
				module.strength = value;
			}
		}

		public Color startColor
		{
			get { return particleSystem.main.startColor.color; }
			set
			{
				var module = particleSystem.main;
				module.startColor = value;
			}
		}

		public void Play()
		{
			particleSystem.Play();
		}
	}
}
