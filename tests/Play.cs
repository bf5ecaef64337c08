// What the tests share: a fresh game on the tests' own PlayerPrefs file, a config value to play with, a level
// started from the path, and waiting for a beat.
using System;
using System.IO;
using System.Reflection;
using BellaLix.Host;
using ConductorSystem;
using ConfigSystem;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BellaLix.Tests
{
	static class Play
	{
		/// <summary>
		/// Static, so one file serves a whole test run; restarts pass the same path without fresh
		/// and read what was saved.
		/// </summary>
		public static readonly string prefsPath = Path.Combine(Path.GetTempPath(), "bellalix-tests-" + Guid.NewGuid() + ".json");

		public static Game NewGame(string configKey = null, JToken value = null)
		{
			var game = new Game(prefsPath, fresh: true);
			if (configKey != null) SetConfig(configKey, value);
			return game;
		}

		// The config file's value for the key, as the shipped config would hold it.
		public static void SetConfig(string key, JToken value)
		{
			// config is a non-public property; writing into its JObject changes what later lookups
			// return.
			var config = (JObject)typeof(ConfigManager).GetProperty("config", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ConfigManager.instance);
			config[key] = value;
		}

		// From the home screen for Dawn (else from the path), the planet picked and its level started.
		public static Game StartLevel(Game game, string planet = "Dawn", string start = "LevelTutorialStartUI.OnPlayButtonClicked")
		{
			// Only Dawn starts from the home screen; other planets expect the map to be showing
			// already.
			if (planet == "Dawn") { game.Wait(1); game.Click("HomeManager.PlayClicked"); game.Wait(3); }
			game.Click(planet);
			game.Wait(1);
			game.Click(start);
			WaitForGameplay(game);
			return game;
		}

		public static void WaitForGameplay(Game game)
		{
			// At most 1200 frames, so a level that never starts fails the assert instead of
			// hanging.
			for (int i = 0; i < 60 * 20 && LevelManager.instance.gameplay == null; i++) game.Frame();
			Assert.NotNull(LevelManager.instance.gameplay);
		}

		public static void WaitForBeat(Game game, double beat)
		{
			while (Conductor.instance.beat < beat) game.Frame();
		}
	}
}
