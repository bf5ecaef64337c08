// Stand-in for RendererSystem (the maker's gradient-drawing library): LinearGradientRenderer, a two-colour linear gradient holder (nothing is drawn).
using UnityEngine;

namespace RendererSystem
{
	public class LinearGradientRenderer : MonoBehaviour
	{
		public Color color1 = Color.white;
		public Color color2 = Color.white;
		public float alphaScale = 1.0f;
	}
}
