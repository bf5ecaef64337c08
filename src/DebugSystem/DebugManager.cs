namespace DebugSystem
{
	/// <summary>
	/// Home of the in-game debug tools; they are driven from the inspector ([Inspect] members of each manager).
	/// </summary>
	public class DebugManager : Singleton<DebugManager>
	{
	}
}
