/*
 * Sets up the game from a single Awake call, in a fixed order. It registers the local and web
 * asset sources and makes sure a fixed set of manager singletons exist. It then sets the
 * localization language from the device and builds the map around a pooled universe node. Next it
 * gives the shared viewport to the map, path and preflight systems. The home screen is shown last,
 * after all of these steps have run.
 */
using AssetSystem;
using DebugSystem;
using PathSystem;
using MapSystem;
using PrivacySystem;
using ResourceSystem;
using UnityEngine;
using UserInterface;
using UserInterface_Old;
using VariantSystem;
using ViewportSystem;

namespace BellaLix {
	public class Startup : MonoBehaviour {
		protected void Awake () {
			// Add asset sources
			Singleton<AssetManager>.instance.AddSource(new ResourcesAssetSource("Assets"));
			// The web source is built from _assetsUrlBase, so it needs that field's value, which
			// is set by its initializer before Awake runs.
			Singleton<AssetManager>.instance.AddSource(new WebAssetSource(_assetsUrlBase));

			// Ensure singletons are initialized

			Singleton<VariantManager>.EnsureInitialized();
			Singleton<GameManager>.EnsureInitialized();

			Singleton<UserInterface.UIManager>.EnsureInitialized();
			Singleton<UserInterface_Old.UIManager>.EnsureInitialized();
			Singleton<UIMenuButtonManager>.EnsureInitialized();

			Singleton<MenuManager>.EnsureInitialized();
			Singleton<DebugManager>.EnsureInitialized();
			Singleton<LevelManager>.EnsureInitialized();
			Singleton<ScreenManager>.EnsureInitialized();
			Singleton<PrivacyManager>.EnsureInitialized();
			Singleton<GameAdManager>.EnsureInitialized();

			// Set up language

			LogE.Log(this, "Setting language: ", systemLanguage);
			// The value is the Unity SystemLanguage enum name, such as "English", passed unchanged
			// as the I2 language name.
			I2.Loc.LocalizationManager.CurrentLanguage = systemLanguage;

			// Set up map

			var universeNode = Singleton<PoolManager>.instance.Spawn<UniverseMapNode>("Map/Nodes/Universe", true);
			// The node gets its id and name before MapManager receives it as the map root.
			universeNode.Initialize(_universeNodeId);
			universeNode.name = "Universe";

			Singleton<MapManager>.EnsureInitialized();
			// MapManager, the path manager and the preflight manager all receive the same viewport
			// instance from ViewportManager.
			Singleton<MapManager>.instance.Initialize(universeNode, Singleton<ViewportManager>.instance.viewport);

			// Set up paths

			Singleton<OdysseyMapManager>.EnsureInitialized();
			Singleton<PathManager>.EnsureInitialized();
			OdysseyPathManager.instance.Initialize(Singleton<ViewportManager>.instance.viewport);

			// Set up managers
			Singleton<PreflightManager>.instance.Initialize(Singleton<ViewportManager>.instance.viewport);

			// Show home
			Singleton<HomeManager>.instance.Show();
		}

		protected string _assetsUrlBase = "https://assets.example/assets";
		protected string _universeNodeId = "map.node.universe";

		/// <summary>
		/// Read fresh on each access rather than cached.
		/// </summary>
		protected string systemLanguage {
			get {
				return Application.systemLanguage.ToString();
			}
		}
	}
}
