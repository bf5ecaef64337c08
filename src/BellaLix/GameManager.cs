namespace BellaLix
{
	/// <summary>
	/// The game's application-wide singleton; started first by Startup.
	/// </summary>
	public class GameManager : Singleton<GameManager>
	{
	}
}
