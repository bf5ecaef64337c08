namespace VariantSystem
{
	/// <summary>
	/// Holds the A/B variant of this install; this build ships one variant, so there is nothing to pick.
	/// </summary>
	public class VariantManager : Singleton<VariantManager>
	{
	}
}
