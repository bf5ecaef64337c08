/*
 * Tutorial start screen; adds nothing to LevelStartUI's behavior.
 */
namespace BellaLix
{
	public class LevelTutorialStartUI : LevelStartUI
	{
	}
}
