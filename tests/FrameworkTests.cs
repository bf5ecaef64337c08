// The rules of the maker's framework that the game rests on.
using System;
using System.Collections.Generic;
using System.IO;
using AssetSystem;
using BellaLix;
using BellaLix.Host;
using ConfigSystem;
using EndlessSystem;
using ResourceSystem;
using UnityEngine;
using UserDataSystem;
using Xunit;

public class FrameworkTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test starts from a reset simulation and
	/// its own PlayerPrefs file. The GUID in the name keeps runs from sharing saved data, and
	/// DeleteAll empties the file before use.
	/// </summary>
	public FrameworkTests()
	{
		Simulation.Reset();
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "bellalix-framework-tests-" + Guid.NewGuid() + ".json");
		PlayerPrefs.DeleteAll();
	}

	[Fact]
	public void ResourceLoadsByIdAndUnknownIdRejects()
	{
		// Registering the "Assets" source comes first so the loads below have somewhere to find
		// planet.colors.default.
		Singleton<AssetManager>.instance.AddSource(new ResourcesAssetSource("Assets"));

		PlanetColorsResource colors = null;
		Exception error = null;
		ResourceManager.instance.Load<PlanetColorsResource>("planet.colors.default").Then(resource => { colors = resource; });
		ResourceManager.instance.Load<PlanetColorsResource>("planet.colors.nowhere").Catch(e => { error = e; });
		// Both loads are checked only after one simulated frame, so each is expected to have
		// resolved or rejected within it. The unknown id must reach Catch, not Then.
		Simulation.RunFrame(Game.frameTime);

		Assert.Equal("planet.colors.default", colors.id);
		Assert.Equal("#3A7BD5FF", colors.primary1.ToHTML());
		Assert.NotNull(error);
	}

	[Fact]
	public void ConfigFallsBackToTheCallersDefault()
	{
		// A missing key returns the default passed in, for floats and colors alike. The Vector3
		// call passes no default, so its key must exist in the shipped config to come back
		// non-zero.
		Assert.Equal(1.5f, ConfigManager.instance.Float("no.such.key", 1.5f));
		Assert.Equal("#12345678", ConfigManager.instance.Color("no.such.color", "#12345678").ToHTML());
		Assert.NotEqual(Vector3.zero, ConfigManager.instance.Vector3("ship.turbulence.baseline.position.frequency"));
	}

	[Fact]
	public void ReclaimedObjectIsReusedWithSpawnAndReclaimCalls()
	{
		var parent = new GameObject("Parent");
		var first = PoolManager.instance.SpawnAndAttach<CountingPooled>("Test/CountingPooled", parent);
		Assert.True(first.gameObject.activeInHierarchy);

		PoolManager.instance.Reclaim(first);
		Assert.False(first.gameObject.activeSelf);

		var second = PoolManager.instance.Spawn<CountingPooled>("Test/CountingPooled");
		Assert.Same(first, second);
		Assert.True(second.gameObject.activeSelf);
		// Traced: the first spawn sets firstSpawns 1 and spawns 1, and the reclaim sets reclaims
		// 1. The second spawn reuses the same object, so spawns becomes 2 while firstSpawns stays
		// 1.
		Assert.Equal(new[] { 1, 2, 1 }, new[] { second.firstSpawns, second.spawns, second.reclaims });
	}

	[Fact]
	public void UserDataSurvivesSaveAndRestart()
	{
		int changes = 0;
		UserDataManager.instance.OnChanged += () => changes++;

		var saved = LevelUserData.Get("level.test");
		saved.starsEarned = 3;
		saved.bestScoreHard = 0.9f;
		saved.Save();
		// One Save raises OnChanged exactly once.
		Assert.Equal(1, changes);

		// The reset stands for a restart, so the values read next must come back from storage
		// rather than from the object saved above.
		Simulation.Reset();

		var loaded = LevelUserData.Get("level.test");
		Assert.Equal(3, loaded.starsEarned);
		Assert.Equal(0.9f, loaded.bestScoreHard);
	}

	[Fact]
	public void EndlessWindowCreatesAndDestroysEachRangeOnce()
	{
		var owner = new GameObject("Owner").AddComponent<RecordingGenerator>();
		var watcher = new GameObject("Watcher").AddComponent<EndlessWatcher>();
		watcher.transform.SetParent(owner.transform);
		watcher.windowRadiusBehind = 1f;
		watcher.windowRadiusAhead = 2f;

		// With 1 behind and 2 ahead, position 0 gives the window -1..2, created whole. Position 1
		// gives 0..3, so only -1..0 is destroyed and 2..3 created, and the repeated 1 changes
		// nothing. Position 10 shares nothing with 0..3, so 0..3 goes and 9..12 comes.
		// OnOwnerReclaim then destroys the last window.
		watcher.position = 0f;
		watcher.position = 1f;
		watcher.position = 1f;
		watcher.position = 10f;
		watcher.OnOwnerReclaim();

		Assert.Equal(new List<string> {
			"create -1 2",
			"destroy -1 0", "create 2 3",
			"destroy 0 3", "create 9 12",
			"destroy 9 12"
		}, owner.calls);
	}

	public class CountingPooled : PooledBehavior
	{
		public int firstSpawns, spawns, reclaims;

		public override void OnFirstSpawn() { firstSpawns++; }
		public override void OnSpawn() { spawns++; }
		public override void OnReclaim() { reclaims++; }
	}

	public class RecordingGenerator : Behavior, IEndlessGenerator
	{
		public List<string> calls = new List<string>();

		/// <summary>
		/// The expected strings rely on whole floats printing without decimals, so -1f shows as
		/// "-1".
		/// </summary>
		public void CreateElementsInRange(float start, float end) { calls.Add("create " + start + " " + end); }
		public void DestroyElementsInRange(float start, float end) { calls.Add("destroy " + start + " " + end); }
	}
}
