// The maker's thrum: the pulse of the beat, 1 on each of the Conductor's beats and decaying to 0 before the next.
using System;
using ConductorSystem;
using ConfigSystem;

namespace ThrumSystem
{
	public class ThrumManager : Singleton<ThrumManager>
	{
		protected float _decayExponent;

		// The pulse offset beats earlier than the Conductor's beat (e.g. an audio latency in beats).
		public float Intensity(double offset = 0.0)
		{
			double phase = MathE.Mod(Singleton<Conductor>.instance.beat - offset, 1.0);
			return (float)Math.Pow(1.0 - phase, _decayExponent);
		}

		protected override void ApplyConfig()
		{
			base.ApplyConfig();

			_decayExponent = Singleton<ConfigManager>.instance.Float("thrum.decayExponent", 2f);
		}
	}
}
