// Stand-in for Meters (the maker's radial meter drawing library): meters hold the percentage and colours they are given (nothing is drawn).
using UnityEngine;

namespace Meters
{
	public class RadialMeter : MonoBehaviour
	{
		protected float _percentage;

		public float percentage
		{
			get { return _percentage; }
			set { _percentage = Mathf.Clamp01(value); }
		}

		public Color fillColor = Color.white;
		public Color placeholderColor = Color.white;

		// Nothing is built on Awake here, so there is nothing to wake early.
		public void EnsureAwoken()
		{
		}
	}
}
