// Stand-in for RendererSystem (the maker's gradient-drawing library): LinearGradientImageRenderer, the gradient drawn on a UI image; holds its colours like LinearGradientRenderer.
namespace RendererSystem
{
	public class LinearGradientImageRenderer : LinearGradientRenderer
	{
		// Nothing is built on Awake here, so there is nothing to wake early.
		public void EnsureAwoken()
		{
		}
	}
}
