/*
 * Start screen with three difficulty buttons, each passing its fixed DifficultyMode to the shared
 * LevelStartUI launch routine.
 */
namespace BellaLix
{
	public class LevelDefaultStartUI : LevelStartUI
	{
		#region Events

		public void OnEasyButtonClicked()
		{
			OnPlayButtonClicked( SinglePlayerGameplay.DifficultyMode.Easy );
		}

		public void OnMediumButtonClicked()
		{
			OnPlayButtonClicked( SinglePlayerGameplay.DifficultyMode.Medium );
		}

		public void OnHardButtonClicked()
		{
			OnPlayButtonClicked( SinglePlayerGameplay.DifficultyMode.Hard );
		}

		#endregion
	}
}
