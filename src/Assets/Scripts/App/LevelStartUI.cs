/*
 * Pre-level screen. Initialize shows the title and earned stars, re-enables interaction and maps
 * the planet's difficulty number to a configured label and color. Starting play locks the block
 * until LevelManager.OpenLevel settles. Colors and labels come from config on Awake.
 */
using AdvancedInspector;
using ConfigSystem;
using ResourceSystem;
using UnityEngine;

namespace BellaLix
{
	public class LevelStartUI : LevelUI
	{
		#region Inspector Variables
		
		[SerializeField] [NotNull] protected LevelStartUIBlock _uiBlock;

		[SerializeField] [NotNull] protected UnityEngine.UI.Text _difficultyText;

		#endregion

		protected Color _difficultyColor1;
		
		protected Color _difficultyColor2;
		
		protected Color _difficultyColor3;
		
		protected Color _difficultyColor4;
		
		protected Color _difficultyColor5;

		protected string _difficultyText1;
		
		protected string _difficultyText2;
		
		protected string _difficultyText3;
		
		protected string _difficultyText4;
		
		protected string _difficultyText5;

		/// <summary>
		/// Starts at 1 without running the setter, so the indicator stays unset until Initialize
		/// assigns difficulty.
		/// </summary>
		protected int _difficulty = 1;

		#region Properties

		[Inspect]
		public int difficulty
		{
			get => _difficulty;
			protected set
			{
				_difficulty = value;

				UpdateDifficultyIndicator();
			}
		}

		#endregion

		public override void Initialize( PathPlanetResource planetResource )
		{
			base.Initialize( planetResource );
			
			EnableInteraction();

			// Goes through the setter, which refreshes the difficulty label and color.
			difficulty = this.planetResource.difficulty;
		}

		public void OnPlayButtonClicked()
		{
			// The parameterless handler always launches in Easy mode.
			OnPlayButtonClicked( SinglePlayerGameplay.DifficultyMode.Easy );
		}

		protected override LevelUserData InitFromUserInfo()
		{
			LevelUserData levelUserData = base.InitFromUserInfo();
			
			// Replaces the previousStarsEarned value set by the base, so the start screen shows
			// the current star total.
			starProgress = levelUserData.starsEarned;

			return levelUserData;
		}

		protected void OnPlayButtonClicked( SinglePlayerGameplay.DifficultyMode difficultyMode )
		{
			// Input stays off until the result of OpenLevel runs the Then callback, which turns it
			// back on.
			DisableInteraction();
			
			Singleton<LevelManager>.instance.OpenLevel( planetResource, difficultyMode ).Then( () => { EnableInteraction(); } );
		}
		
		public void EnableInteraction()
		{
			// Sets the block's interactive flag; DisableInteraction clears it.
			_uiBlock.interactive = true;		
		}
		
		public void DisableInteraction()
		{
			_uiBlock.interactive = false;		
		}

		#region Updates

		/// <summary>
		/// Bands: below 30 gives text1, 30 to 40 text2, 41 to 60 text3, 61 to 80 text4, above 80
		/// text5; e.g. 40 gives the default "EASY" and 41 gives "MEDIUM". The color uses the same
		/// bands.
		/// </summary>
		protected void UpdateDifficultyIndicator()
		{
			string text = _difficultyText1;

			if( difficulty < 30 )
				text = _difficultyText1;
			else if( difficulty <= 40 )
				text = _difficultyText2;
			else if( difficulty <= 60 )
				text = _difficultyText3;
			else if( difficulty <= 80 )
				text = _difficultyText4;
			else
				text = _difficultyText5;

			_difficultyText.text = text;
			
			Color color = _difficultyColor1;

			if( difficulty < 30 )
				color = _difficultyColor1;
			else if( difficulty <= 40 )
				color = _difficultyColor2;
			else if( difficulty <= 60 )
				color = _difficultyColor3;
			else if( difficulty <= 80 )
				color = _difficultyColor4;
			else
				color = _difficultyColor5;
			
			_difficultyText.color = color;
		}
		
		#endregion
		
		#region Events
		
		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();

			ApplyConfig();
		}

		protected override void ApplyConfig()
		{
			base.ApplyConfig();

			// The defaults are hex color strings, one per band, in the band order used by
			// UpdateDifficultyIndicator.
			_difficultyColor1 = Singleton<ConfigManager>.instance.Color( "levelStartUI.difficultyColor1", "#5BA5D9" );
			_difficultyColor2 = Singleton<ConfigManager>.instance.Color( "levelStartUI.difficultyColor2", "#5BD999" );
			_difficultyColor3 = Singleton<ConfigManager>.instance.Color( "levelStartUI.difficultyColor3", "#B8D95B" );
			_difficultyColor4 = Singleton<ConfigManager>.instance.Color( "levelStartUI.difficultyColor4", "#D9925B" );
			_difficultyColor5 = Singleton<ConfigManager>.instance.Color( "levelStartUI.difficultyColor5", "#E73636" );

			// Labels for the same five bands, easiest first.
			_difficultyText1 = Singleton<ConfigManager>.instance.String( "levelStartUI.difficultyText1", "VERY EASY" );
			_difficultyText2 = Singleton<ConfigManager>.instance.String( "levelStartUI.difficultyText2", "EASY" );
			_difficultyText3 = Singleton<ConfigManager>.instance.String( "levelStartUI.difficultyText3", "MEDIUM" );
			_difficultyText4 = Singleton<ConfigManager>.instance.String( "levelStartUI.difficultyText4", "HARD" );
			_difficultyText5 = Singleton<ConfigManager>.instance.String( "levelStartUI.difficultyText5", "VERY HARD" );
		}

		#endregion
	}
}
