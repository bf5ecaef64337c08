// Stand-in for UnityEngine (the Unity engine): ParticleSystem with its module structs, a holder of the settings it is given (no particle is simulated or drawn).
namespace UnityEngine
{
	public enum ParticleSystemGradientMode { Color = 0, Gradient = 1 }

	public class ParticleSystem : Component
	{
		/// <summary>
		/// This holds only a constant, whereas Unity's MinMaxCurve also has curve and
		/// random-between-two modes.
		/// </summary>
		public struct MinMaxCurve
		{
			public MinMaxCurve(float constant) { this.constant = constant; }

			public float constant { get; set; }
			public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
		}

		public struct MinMaxGradient
		{
			public ParticleSystemGradientMode mode;
			public Color colorMax;
			public Gradient gradientMax;

			public MinMaxGradient(Color color) { mode = ParticleSystemGradientMode.Color; colorMax = color; gradientMax = null; }
			public MinMaxGradient(Gradient gradient) : this(Color.white) { mode = ParticleSystemGradientMode.Gradient; gradientMax = gradient; }

			public Color color { get => colorMax; set => colorMax = value; }
			public Gradient gradient { get => gradientMax; set => gradientMax = value; }
			public Color Evaluate(float time) => mode == ParticleSystemGradientMode.Color ? colorMax : gradientMax?.Evaluate(time) ?? Color.white;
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

		float _duration = 5f;
		MinMaxCurve _rateOverTime = 10f, _noiseStrength = 1f, _velocityY = 0f;
		MinMaxGradient _startColor = Color.white, _colorOverLifetime = new Gradient(), _colorBySpeed = new Gradient();

		public MainModule main => new MainModule(this);
		public EmissionModule emission => new EmissionModule(this);
		public NoiseModule noise => new NoiseModule(this);
		public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule(this);
		public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);
		public ColorBySpeedModule colorBySpeed => new ColorBySpeedModule(this);

		/// <summary>
		/// Play and Stop do nothing here, whereas in Unity they start and stop the emission of
		/// particles.
		/// </summary>
		public void Play() { }
		public void Stop() { }
	}
}
