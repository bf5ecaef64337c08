// Stand-in for UnityEngine (the Unity engine): ParticleSystem with its module structs, a holder of the settings it is given (no particle is simulated or drawn).
namespace UnityEngine
{
	public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoConstants = 3 }
	public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3 }
	public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

	public class ParticleSystem : Component
	{
		public struct MinMaxCurve
		{
			public ParticleSystemCurveMode mode;
			public float constantMin, constantMax, curveMultiplier;
			public AnimationCurve curveMin, curveMax;

			public MinMaxCurve(float constant) { mode = ParticleSystemCurveMode.Constant; constantMin = constantMax = constant; curveMultiplier = 1f; curveMin = curveMax = null; }

			public float constant { get => constantMax; set => constantMax = value; }
			public float Evaluate(float time, float lerpFactor)
			{
				switch (mode)
				{
					case ParticleSystemCurveMode.Constant: return constantMax;
					case ParticleSystemCurveMode.TwoConstants: return Mathf.Lerp(constantMin, constantMax, lerpFactor);
					case ParticleSystemCurveMode.Curve: return (curveMax?.Evaluate(time) ?? 0f) * curveMultiplier;
					default: return Mathf.Lerp(curveMin?.Evaluate(time) ?? 0f, curveMax?.Evaluate(time) ?? 0f, lerpFactor) * curveMultiplier;
				}
			}
			public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
		}

		public struct MinMaxGradient
		{
			public ParticleSystemGradientMode mode;
			public Color colorMin, colorMax;
			public Gradient gradientMin, gradientMax;

			public MinMaxGradient(Color color) { mode = ParticleSystemGradientMode.Color; colorMin = colorMax = color; gradientMin = gradientMax = null; }
			public MinMaxGradient(Gradient gradient) : this(Color.white) { mode = ParticleSystemGradientMode.Gradient; gradientMax = gradient; }

			public Color color { get => colorMax; set => colorMax = value; }
			public Gradient gradient { get => gradientMax; set => gradientMax = value; }
			public Color Evaluate(float time) => Evaluate(time, 1f);
			public Color Evaluate(float time, float lerpFactor)
			{
				switch (mode)
				{
					case ParticleSystemGradientMode.Color: return colorMax;
					case ParticleSystemGradientMode.TwoColors: return Color.Lerp(colorMin, colorMax, lerpFactor);
					case ParticleSystemGradientMode.TwoGradients: return Color.Lerp(gradientMin?.Evaluate(time) ?? Color.white, gradientMax?.Evaluate(time) ?? Color.white, lerpFactor);
					default: return gradientMax?.Evaluate(time) ?? Color.white;
				}
			}
			public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
			public static implicit operator MinMaxGradient(Gradient gradient) => new MinMaxGradient(gradient);
		}

		// module structs write through to their system, so setting a property through a copy sticks
		public struct MainModule
		{
			readonly ParticleSystem _s;
			internal MainModule(ParticleSystem s) { _s = s; }
			public float duration { get => _s._duration; set => _s._duration = value; }
			public MinMaxGradient startColor { get => _s._startColor; set => _s._startColor = value; }
		}

		public struct EmissionModule
		{
			readonly ParticleSystem _s;
			internal EmissionModule(ParticleSystem s) { _s = s; }
			public MinMaxCurve rateOverTime { get => _s._rateOverTime; set => _s._rateOverTime = value; }
		}

		public struct NoiseModule
		{
			readonly ParticleSystem _s;
			internal NoiseModule(ParticleSystem s) { _s = s; }
			public MinMaxCurve strength { get => _s._noiseStrength; set => _s._noiseStrength = value; }
		}

		public struct VelocityOverLifetimeModule
		{
			readonly ParticleSystem _s;
			internal VelocityOverLifetimeModule(ParticleSystem s) { _s = s; }
			public MinMaxCurve y { get => _s._velocityY; set => _s._velocityY = value; }
		}

		public struct ColorOverLifetimeModule
		{
			readonly ParticleSystem _s;
			internal ColorOverLifetimeModule(ParticleSystem s) { _s = s; }
			public MinMaxGradient color { get => _s._colorOverLifetime; set => _s._colorOverLifetime = value; }
		}

		public struct ColorBySpeedModule
		{
			readonly ParticleSystem _s;
			internal ColorBySpeedModule(ParticleSystem s) { _s = s; }
			public MinMaxGradient color { get => _s._colorBySpeed; set => _s._colorBySpeed = value; }
		}

		float _duration = 5f, _simulationSpeed = 1f, _noiseFrequency = 0.5f;
		bool _loop = true, _playOnAwake = true, _emissionEnabled = true, _noiseEnabled, _velocityEnabled, _colorOverLifetimeEnabled, _colorBySpeedEnabled;
		int _maxParticles = 1000;
		MinMaxCurve _startLifetime = 5f, _startSpeed = 5f, _startSize = 1f, _startRotation = 0f, _rateOverTime = 10f, _rateOverDistance = 0f, _noiseStrength = 1f, _velocityX = 0f, _velocityY = 0f, _velocityZ = 0f;
		MinMaxGradient _startColor = Color.white, _colorOverLifetime = new Gradient(), _colorBySpeed = new Gradient();
		Vector2 _colorBySpeedRange = new Vector2(0f, 1f);
		bool? _playing;
		bool _paused;

		public MainModule main => new MainModule(this);
		public EmissionModule emission => new EmissionModule(this);
		public NoiseModule noise => new NoiseModule(this);
		public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule(this);
		public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);
		public ColorBySpeedModule colorBySpeed => new ColorBySpeedModule(this);

		public bool isPlaying => (_playing ?? (_playOnAwake && gameObject.activeInHierarchy)) && !_paused;
		public int particleCount { get; private set; }

		public void Play() => Play(true);
		public void Play(bool withChildren) { _playing = true; _paused = false; ForChildren(withChildren, p => p.Play(false)); }
		public void Stop() => Stop(true);
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
		{
			_playing = false; _paused = false;
			if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) particleCount = 0;
			ForChildren(withChildren, p => p.Stop(false, stopBehavior));
		}
		public void Pause(bool withChildren) { _paused = true; ForChildren(withChildren, p => p.Pause(false)); }
		public void Clear(bool withChildren) { particleCount = 0; ForChildren(withChildren, p => p.Clear(false)); }

		void ForChildren(bool withChildren, System.Action<ParticleSystem> action)
		{
			if (!withChildren) return;
			foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) action(p);
		}
	}
}
