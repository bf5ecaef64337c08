/*
 * Tutorial end screen; adds nothing to LevelEndUI's behavior.
 */
namespace BellaLix
{
	public class LevelTutorialEndUI : LevelEndUI
	{
	}
}
