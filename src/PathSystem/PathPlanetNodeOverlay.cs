/*
 * Shows a planet's overlay on the path: its name, a row of filled and empty stars driven by a
 * float progress, and a lock text recomputed every frame. Initialize sets the progress straight to
 * the saved stars. AnimateProgress tweens it up to the planet's current stars, while
 * OnUserDataChanged only lets it drop at once. Taps on a locked planet are logged and ignored; any
 * other tap selects the node and flies the path to it.
 */
using AdvancedInspector;
using BellaLix;
using ConfigSystem;
using DG.Tweening;
using InBetween;
using RSG;
using UnityEngine;
using UnityEngine.EventSystems;

namespace PathSystem
{
	/// <summary>
	/// A planet's name, stars and lock over the path; tapping an unlocked planet selects it.
	/// </summary>
	public class PathPlanetNodeOverlay : PathNodeOverlay, IPointerClickHandler
	{
		[SerializeField] [NotNull] protected UnityEngine.UI.Text _nameText;

		[SerializeField] [NotNull] protected UnityEngine.UI.Text _starsText;

		[SerializeField] [NotNull] protected UnityEngine.UI.Text _lockText;

		protected float _starProgress;
		protected float _progressAnimationDuration;
		protected string _lockedText;
		protected string _lockedTextFormat;
		protected Between _progressTween = new Between();

		/// <summary>
		/// Throws if the node is not a PathPlanetNode, and every member below goes through this
		/// cast.
		/// </summary>
		public PathPlanetNode planetNode => (PathPlanetNode) node;

		[Inspect]
		public float starProgress
		{
			get => _starProgress;
			protected set
			{
				_starProgress = value;

				// Only whole stars are shown, and the count is clamped. With 3 earnable stars, a
				// progress of 2.6 shows two filled and one empty, and 4.2 shows three filled.
				int stars = Mathf.Clamp(Mathf.FloorToInt(starProgress), 0, planetNode.GetStarsEarnable());
				_starsText.text = new string('★', stars) + new string('☆', planetNode.GetStarsEarnable() - stars);
			}
		}

		public override void Initialize(PathNode node)
		{
			base.Initialize(node);

			gameObject.name = planetNode.planetResource.name;
			_nameText.text = planetNode.planetResource.name;
			// The saved stars are shown at once, with no animation.
			starProgress = LevelUserData.Get(planetNode.planetResource.id).starsEarned;
		}

		/// <summary>
		/// Fills the stars up to those the planet has earned.
		/// </summary>
		public IPromise AnimateProgress()
		{
			// The shared tween is reset before appending, so a repeat call tweens from the current
			// progress.
			return _progressTween.KillAndReset()
				.Append(DOTween.To(() => starProgress, x => starProgress = x, planetNode.starsEarned, _progressAnimationDuration))
				.Promise();
		}

		public void OnUserDataChanged()
		{
			// Earned stars wait for AnimateProgress; fewer stars (progress reset) show at once.
			if(planetNode.starsEarned < starProgress)
			{
				starProgress = planetNode.starsEarned;
			}
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if(planetNode.GetLocked())
			{
				LogE.Log(this, "Planet is locked: ", planetNode.planetResource.name);
				return;
			}

			// Selection happens right away here; the focus flight follows, and its promise is not
			// awaited.
			Singleton<PathManager>.instance.SelectNode(planetNode);
			Singleton<PathManager>.instance.FocusNodeAnimated(planetNode);
		}

		protected void UpdateLock()
		{
			if(!planetNode.GetLocked())
			{
				_lockText.text = "";
				return;
			}

			int starsToUnlock = planetNode.GetStarsToUnlock();
			// If 2 stars are still needed, the default format gives "LOCKED: 2 more stars". Zero
			// or fewer falls back to the plain locked text.
			_lockText.text = starsToUnlock > 0 ? string.Format(_lockedTextFormat, starsToUnlock) : _lockedText;
		}

		protected void Update()
		{
			// Skipped until Initialize has set a node, since UpdateLock reads everything through
			// planetNode.
			if(node != null)
			{
				UpdateLock();
			}
		}

		protected override void ApplyConfig()
		{
			base.ApplyConfig();

			_progressAnimationDuration = Singleton<ConfigManager>.instance.Float("path.planet.progressAnimationDuration", 1.0f);
			_lockedText = Singleton<ConfigManager>.instance.String("path.planet.lockedText", "LOCKED");
			_lockedTextFormat = Singleton<ConfigManager>.instance.String("path.planet.lockedTextFormat", "LOCKED: {0} more stars");
		}
	}
}
