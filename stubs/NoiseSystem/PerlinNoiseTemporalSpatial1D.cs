// Stand-in for NoiseSystem (the maker's noise-motion library): PerlinNoiseTemporalSpatial1D, holding the frequencies and amplitudes of the noise that shakes its object (nothing reads the motion, so none is made).
using UnityEngine;

namespace NoiseSystem
{
	public class PerlinNoiseTemporalSpatial1D : MonoBehaviour
	{
		public Vector3 positionFrequency;
		public Vector3 positionAmplitude;
		public Vector3 rotationFrequency;
		public Vector3 rotationAmplitude;

		// Nothing is built on Awake here, so there is nothing to wake early.
		public void EnsureAwoken()
		{
		}
	}
}
