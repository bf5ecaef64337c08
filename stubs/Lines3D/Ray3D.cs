// Stand-in for Lines3D (the maker's 3D line-drawing library): Ray3D, a straight line holding its colour and thickness (nothing is drawn).
using UnityEngine;

namespace Lines3D
{
	public class Ray3D : MonoBehaviour
	{
		public Color color = Color.white;
		public float thickness;

		// Nothing is built on Awake here, so there is nothing to wake early.
		public void EnsureAwoken()
		{
		}
	}
}
