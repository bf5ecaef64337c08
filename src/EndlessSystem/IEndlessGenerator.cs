// The maker's endless generator: creates and destroys the elements of a range of positions as an EndlessWatcher asks.
namespace EndlessSystem
{
	public interface IEndlessGenerator
	{
		void CreateElementsInRange(float start, float end);
		void DestroyElementsInRange(float start, float end);
	}
}
