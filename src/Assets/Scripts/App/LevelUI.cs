/*
 * Base for level screens: holds the planet resource and uses property setters to keep the title,
 * the artist subtitle and five star images in step with their backing values. Initialize resets
 * the stars to zero, then loads saved star data through the virtual InitFromUserInfo. Subclasses
 * override that method to choose which star count to show.
 */
using System;
using AdvancedInspector;
using ConfigSystem;
using MaterialUI;
using ResourceSystem;
using UnityEngine;
using UnityEngine.UI;

namespace BellaLix
{
	public class LevelUI : Behavior
	{
		#region Inspector Variables

		[SerializeField] [NotNull] protected VectorImage _star1Image;

		[SerializeField] [NotNull] protected VectorImage _star2Image;

		[SerializeField] [NotNull] protected VectorImage _star3Image;

		[SerializeField] [NotNull] protected VectorImage _star4Image;

		[SerializeField] [NotNull] protected VectorImage _star5Image;

		[SerializeField] [NotNull] protected Text _subTitleText;
		
		[SerializeField] [NotNull] protected Text _titleText;

		#endregion

		/// <summary>
		/// Setting the resource also sets the title from its name.
		/// </summary>
		public PathPlanetResource planetResource { get { return _planetResource; } set { _planetResource = value; levelName = planetResource.name; } }
		
		protected string _artistName;
		protected string _levelName;
		
		protected PathPlanetResource _planetResource;

		protected float _starProgress;
		
		protected string _defaultArtistName;
		
		protected bool _masteryLocked = true;

		#region Properties

		[Inspect]
		protected string artistName
		{
			get => _artistName;
			set
			{
				_artistName = value;
				
				_subTitleText.text = string.Format( "by {0}", artistName );
			}
		}
		
		[Inspect]
		protected string levelName
		{
			get => _levelName;
			set
			{
				_levelName = value;
				
				_titleText.text = levelName;
			}
		}

		[Inspect]
		protected float starProgress
		{
			get => _starProgress;
			set
			{
				_starProgress = value;

				UpdateStars();
			}
		}

		#endregion

		public virtual void Initialize( PathPlanetResource planetResource )
		{
			this.planetResource = planetResource;

			// Reset to zero before InitFromUserInfo assigns the saved value.
			starProgress = 0f;
			levelName = planetResource.name;

			InitFromUserInfo();
		}

		protected virtual LevelUserData InitFromUserInfo()
		{
			LevelUserData levelUserData = LevelUserData.Get( planetResource.id );

			// The base shows the previous star total; LevelEndUI tweens from it to the new total,
			// and LevelStartUI replaces it.
			starProgress = levelUserData.previousStarsEarned;

			return levelUserData;
		}

		#region Updates

		protected void UpdateStars()
		{
			// Each star's alpha is starProgress minus its index; e.g. 2.5 gives 2.5, 1.5, 0.5,
			// -0.5, -1.5, so the third star is the partial one.
			_star1Image.color = _star1Image.color.SetA( starProgress );
			_star2Image.color = _star1Image.color.SetA( starProgress - 1f );
			_star3Image.color = _star1Image.color.SetA( starProgress - 2f );
			_star4Image.color = _star1Image.color.SetA( starProgress - 3f );
			_star5Image.color = _star1Image.color.SetA( starProgress - 4f );
		}

		#endregion
		
		#region Events

		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();

			ApplyConfig();

			// Set after ApplyConfig so that the configured default artist name has been loaded.
			artistName = _defaultArtistName;
		}

		protected override void ApplyConfig()
		{
			base.ApplyConfig();

			_defaultArtistName = Singleton<ConfigManager>.instance.String( "levelMenu.defaultArtistName", "BRIROREX" );
		}
		
		#endregion
	}
}
