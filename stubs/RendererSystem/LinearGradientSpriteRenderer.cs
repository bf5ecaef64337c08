// Stand-in for RendererSystem (the maker's gradient-drawing library): LinearGradientSpriteRenderer, the gradient drawn on a sprite; holds its colours like LinearGradientRenderer.
namespace RendererSystem
{
	public class LinearGradientSpriteRenderer : LinearGradientRenderer
	{
	}
}
