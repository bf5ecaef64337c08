// Stand-in for ParallaxSystem (the maker's parallax-scrolling library): src only imports the namespace, so this holds one empty layer type for it to name.
using UnityEngine;

namespace ParallaxSystem
{
	public class ParallaxLayer : MonoBehaviour
	{
	}
}
