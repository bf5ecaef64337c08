/*
 * Represents a planet level on the path. Initialize spawns a pooled body under _bodyContainer,
 * colors it from the resource and reads the saved star count. Select swaps the level-start UI to
 * this planet. GetLocked combines a config switch, the previous node's stars and the global star
 * total. Between OnSpawn and OnReclaim the node listens for user-data changes, which refresh its
 * stars and overlay. OnReclaim also returns the body to the pool.
 */
using System.Linq;
using AdvancedInspector;
using AssetSystem;
using ConfigSystem;
using Gamelogic.Extensions;
using RSG;
using ResourceSystem;
using PathSystem;
using UnityEngine;
using UserDataSystem;

namespace BellaLix
{
	public class PathPlanetNode : PathNode
	{
		public PathPlanetResource planetResource => (PathPlanetResource) resource;
		
		/// <summary>
		/// Gives the body's on-screen radius as a fraction of half the viewport height: cot(fovY/2)
		/// * r / sqrt(d² − r²), where r is half the container's x scale. Example: fov 60°, r = 1, d
		/// = 2 gives 1.732 * 1 / 1.732 = 1.0, so the planet spans the full view height.
		/// </summary>
		[Inspect]
		public float projectionSpaceRadius
		{
			get
			{
				Vector3 objectPosition = _bodyContainer.transform.position;
				float objectRadius = _bodyContainer.transform.lossyScale.x / 2.0f;
				float objectDistance = (Camera.main.transform.position - objectPosition).magnitude;
				float cameraFovY = (Camera.main.fieldOfView * Mathf.Deg2Rad);
				
				float depth = (objectDistance * objectDistance - objectRadius * objectRadius);
				// When the camera is on or inside the sphere (d ≤ r), it returns 0 rather than
				// taking the square root of a non-positive number.
				if(depth <= 0) return 0.0f;
				
				float screenRad = (1.0f / Mathf.Tan(cameraFovY / 2.0f)) * objectRadius / Mathf.Sqrt(depth);
				if(float.IsNaN(screenRad))
				{
					LogE.Log(this, "distance: ", objectDistance);
					LogE.Log(this, "radius: ", objectRadius);
					LogE.Log(this, "ScreenRad: " + screenRad);
					LogE.Log(this, "fovY: " + cameraFovY);
					LogE.Log(this, "distance: " + objectDistance + " & radius: " + objectRadius);
					LogE.Log(this, "tan(fovY/2): " + Mathf.Tan(cameraFovY / 2.0f));
				}
				return screenRad;

			}
		}
		
		public int starsEarned => _starsEarned;
		protected int _starsEarned = 0;
		
		protected PathPlanetNodeBody _body;
		[NotNull] [SerializeField]
		protected GameObject _bodyContainer;
		protected PathPlanetNodeOverlay planetOverlay => (PathPlanetNodeOverlay) _overlay;
		
		protected bool _lockingEnabled;

		#region Setup

		/// <summary>
		/// SpawnBody must run before the color assignments, because _body stays null until it is
		/// spawned.
		/// </summary>
		public void Initialize(PathPlanetResource resource) 
		{
			base.Initialize(resource);
			this.resource = resource;
			
			gameObject.name = resource.name;
			
			SpawnBody();
			_body.color1 = resource.color1;
			_body.color2 = resource.color2;

			UpdateStarsEarned();
		}
		
		public override void Select()
		{
			base.Select();

			// The current level-start UI is hidden before this planet's UI is shown.
			Singleton<LevelManager>.instance.HideCurrentLevelStartUI();
			Singleton<LevelManager>.instance.ShowLevelStartUI(planetResource);
		}
		
		#endregion

		#region Overlay
		
		[Inspect]
		public IPromise AnimateProgress()
		{
			return planetOverlay.AnimateProgress();
		}

		public int GetStarsEarnable()
		{
			return 5;
		}

		public int GetStarsToUnlock()
		{
			int starsEarnedGlobal = Singleton<InventoryManager>.instance.starsEarned;
			// The result is clamped at zero. For example, 10 needed with 4 earned gives 6, and 12
			// earned gives 0.
			return Mathf.Max(planetResource.starsToUnlock - starsEarnedGlobal, 0);
		}

		public bool GetLocked()
		{
			// When the config turns locking off, every planet reports unlocked.
			if(!_lockingEnabled)
			{
				return false;
			}

			var index = Singleton<PathManager>.instance.GetIndexOfNode(resource.id);
			// The node at the previous path index is cast to a planet node. A null result skips
			// the check, and otherwise a previous planet with zero stars locks this one.
			PathPlanetNode previousNode = (PathPlanetNode) Singleton<PathManager>.instance.GetNode(index - 1);
			if(previousNode != null && previousNode.starsEarned == 0)
			{
				return true;
			}

			return GetStarsToUnlock() > 0;
		}

		protected void UpdateStarsEarned()
		{
			// With no saved data for this level, the count is zero.
			LevelUserData levelUserData = LevelUserData.Get(resource.id);
			if (levelUserData == null)
			{
				_starsEarned = 0;
			}
			else
			{
				_starsEarned = levelUserData.starsEarned;
			}
			
		}

		protected void OnUserDataChanged()
		{
			// Stars are refreshed before the overlay is told, so whatever it reads from
			// starsEarned is current.
			UpdateStarsEarned();
			planetOverlay.OnUserDataChanged();
		}
		
		#endregion
		
		#region Body

		protected void SpawnBody()
		{
			// The body is attached to _bodyContainer, whose transform projectionSpaceRadius
			// measures.
			_body = PoolManager.instance.SpawnAndAttach<PathPlanetNodeBody>("Path/Bodies/Planet", _bodyContainer, true);
		}

		protected void ReclaimBody()
		{
			PoolManager.instance.Reclaim(_body);
			_body = null;
		}
		
		#endregion
		
		#region Overlays
		
		protected override void SpawnOverlay()
		{
			// The overlay goes on the shared overlay canvas, not on the node. It is stored in
			// _overlay before Initialize(this) runs.
			PathPlanetNodeOverlay overlay = PoolManager.instance.SpawnAndAttach<PathPlanetNodeOverlay>("Path/Overlays/Planet", PathManager.instance.overlayCanvas.gameObject, true);
			_overlay = overlay;
			_overlay.Initialize(this);
		}

		protected override void ReclaimOverlay()
		{
			PoolManager.instance.Reclaim(_overlay);
			_overlay = null;
		}
		
		#endregion

		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();
			// Running ApplyConfig on awake sets _lockingEnabled, which defaults to true, before
			// GetLocked can be called.
			ApplyConfig();
		}

		public override void OnSpawn()
		{
			base.OnSpawn();
			// This subscription is paired with the unsubscribe in OnReclaim, so pooled reuse
			// doesn't stack handlers.
			UserDataManager.instance.OnChanged += OnUserDataChanged;
		}

		public override void OnReclaim()
		{
			base.OnReclaim();
			UserDataManager.instance.OnChanged -= OnUserDataChanged;
			ReclaimBody();
		}
		

		protected override void ApplyConfig()
		{
			base.ApplyConfig();
			_lockingEnabled = Singleton<ConfigManager>.instance.Bool("level.lockingEnabled", true);
		}
	}
}
