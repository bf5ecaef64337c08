// Stand-in for Lines3D (the maker's 3D line-drawing library): Polygon3D, a polygon outline holding its colour (nothing is drawn).
using UnityEngine;

namespace Lines3D
{
	public class Polygon3D : MonoBehaviour
	{
		public Color color = Color.white;
	}
}
