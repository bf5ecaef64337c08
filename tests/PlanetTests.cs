/*
 * Checks how a level's planet and scene parts behave, mostly by starting Dawn through the Play
 * helpers and reading component state. Planet layers come from the pool and go back to it when a
 * level closes, so the next planet reuses them. Day, night and darkness are checked at chosen
 * beats against the curves they follow, and grid lines, ship parts and ghosts are checked as the
 * conductor's beat advances. The remaining tests build single components on new game objects and
 * check them after a frame or a wait, using reflection where a private field must be set before a
 * component activates.
 */
using System.Linq;
using System.Reflection;
using BellaLix.Host;
using ColorSystem;
using ConductorSystem;
using Lines3D;
using NoiseSystem;
using TemporalSystem;
using UnityEngine;
using Xunit;
using static BellaLix.Tests.Play;

namespace BellaLix.Tests
{
	// Levels use planet.template.glass: surface layer Glass, stratospheres Nebula and ShootingStars, weathers Streaks and Fireflies.
	public class PlanetTests
	{
		/// <summary>
		/// Keeps only pooled behaviours whose grandparent is the planet, that is, layers one
		/// container below it, and joins their type names in hierarchy order.
		/// </summary>
		static string Layers(Planet planet) => string.Join(" ", planet.GetComponentsInChildren<PooledBehavior>().Where(b => b.transform.parent.parent == planet.transform).Select(b => b.GetType().Name));

		[Fact]
		public void LevelPlanetHoldsTheLayersItsTemplateNamesAndTheNextPlanetReusesThem()
		{
			var game = StartLevel(NewGame());
			var planet = LevelManager.instance.current.planet;
			var layer = planet.GetComponentInChildren<PlanetSurface>().layer;
			var stratospheres = planet.GetComponentsInChildren<PlanetAtmosphereStratosphere>();
			// Stratospheres come first, then weathers, and the surface layer comes last.
			Assert.Equal("NebulaPlanetAtmosphereStratosphere ShootingStarsPlanetAtmosphereStratosphere StreaksPlanetAtmosphereWeather FirefliesPlanetAtmosphereWeather GlassPlanetSurfaceLayer", Layers(planet));

			// closing the level reclaims the planet and its surface layer; the atmosphere keeps its layers until its next Refresh
			LevelManager.instance.CompleteCurrentLevel();
			game.Wait(4);
			game.Click("LevelEndUI.OnContinueClicked");
			game.Wait(6);
			// Closing the level sends the planet and its surface layer back under the pool
			// manager, inactive.
			Assert.True(!planet.gameObject.activeSelf && planet.transform.parent == PoolManager.instance.transform && layer.transform.parent == PoolManager.instance.transform);
			Assert.All(stratospheres, s => Assert.Equal("_atmosphere", s.transform.parent.name));

			StartLevel(game, "Tide", "LevelDefaultStartUI.OnEasyButtonClicked");
			// The next level's surface layer is the same object, taken back out of the pool.
			Assert.Same(layer, LevelManager.instance.current.planet.GetComponentInChildren<PlanetSurface>().layer);
			// The old planet reference is queried, so the new level's planet must be the same
			// pooled object, holding the same stratosphere instances.
			Assert.Equal(stratospheres, planet.GetComponentsInChildren<PlanetAtmosphereStratosphere>());   // reclaimed and spawned again
			// There are five layers again, so the reused planet gained no duplicates.
			Assert.Equal(5, Layers(planet).Split(' ').Length);
		}

		[Fact]
		public void DarknessFollowsDayAndNightAndTintsSunSkyWeatherAndGrid()
		{
			// Autoplay keeps the level running without misses until beat 36 is reached.
			var game = StartLevel(NewGame("lead.autoPlay.isEnabled", true));
			var level = LevelManager.instance.current;
			var glass = level.planet.GetComponentInChildren<GlassPlanetSurfaceLayer>().GetComponentInChildren<MeshRenderer>();
			var streaks = level.planet.GetComponentInChildren<StreaksPlanetAtmosphereWeather>().GetComponentInChildren<Particulars.ParticleGroup>();
			var shootingStars = level.planet.GetComponentInChildren<ShootingStarsPlanetAtmosphereStratosphere>().GetComponentInChildren<Particulars.ParticleGroup>();
			WaitForBeat(game, 7);   // day rises through the intro
			float day = TemporalManager.instance.dayScale, darkness = TemporalEffectsManager.instance.darknessScale;
			Assert.True(day > 0.7f && TemporalManager.instance.nightScale == 0f);
			// Darkness falls with the square of day: at day 0.8, 0.8² = 0.64, and the lerp gives
			// 0.35 × 0.36 = 0.126.
			Assert.Equal(Mathf.Lerp(0.35f, 0f, day * day), darkness, 4);
			Assert.Equal(day, level.sun.heightScale);
			Assert.Equal(Color.Lerp(Color.white, Color.black, darkness), glass.material.GetColor("_Color"));
			Assert.Equal(Color.Lerp(ColorManager.instance.primaryColor1, Color.black, darkness), RenderSettings.skybox.GetColor("_Tint"));
			// Streak emission rises with the square of day: at day 0.8 it is 25 + 75 × 0.64 = 73.
			Assert.Equal(Mathf.Lerp(25f, 100f, day * day), streaks.emissionRateOverTime, 3);
			Assert.Contains(level.song.GetComponentsInChildren<Ray3D>(), ray => ray.color.a > 0f);
			WaitForBeat(game, 36);   // night falls in the last phase
			float night = TemporalManager.instance.nightScale;
			Assert.True(night > 0.6f && TemporalManager.instance.dayScale == 0f);
			// At night, darkness rises from 0.35 with night to the power 0.6. Night 0.7 gives
			// about 0.807, so darkness is about 0.35 + 0.5 × 0.807 ≈ 0.75.
			Assert.Equal(Mathf.Lerp(0.35f, 0.85f, Mathf.Pow(night, 0.6f)), TemporalEffectsManager.instance.darknessScale, 4);
			// Shooting stars follow night squared: night 0.7 gives 30 × 0.49 = 14.7.
			Assert.Equal(Mathf.Lerp(0f, 30f, night * night), shootingStars.emissionRateOverTime, 3);
			Assert.All(level.song.GetComponentsInChildren<Ray3D>(), ray => Assert.Equal(0f, ray.color.a));   // the grid has faded
		}

		[Fact]
		public void GridLinesComeAheadOfTheBeatAndGoBehindIt()
		{
			var game = StartLevel(NewGame());
			var grid = LevelManager.instance.current.song.GetComponentInChildren<Grid>();
			foreach (double beat in new[] { 2.0, 9.0 })
			{
				WaitForBeat(game, beat);
				var lines = grid.GetComponentsInChildren<GridLine>().OrderBy(l => l.beat).ToList();
				// Lines run from between one and half a beat behind to between 15.5 and 16 beats
				// ahead. At beat 9 the first lies in 8..8.5 and the last in 24.5..25.
				Assert.InRange(lines.First().beat, beat - 1, beat - 0.5);
				Assert.InRange(lines.Last().beat, beat + 15.5, beat + 16);
				// Lines are half a beat apart and highlighted only on beats divisible by 4. Each
				// sits along z at one unit per beat from the current beat.
				Assert.All(lines.Zip(lines.Skip(1)), pair => Assert.Equal(0.5, pair.Second.beat - pair.First.beat));
				Assert.All(lines, l => Assert.Equal(l.beat % 4 == 0, l.highlighted));
				Assert.All(lines, l => Assert.Equal((float)(l.beat - Conductor.instance.beat), l.transform.position.z, 1));
			}
			// the lines behind went back to the pool and came out again ahead
			Assert.InRange(Object.FindObjectsOfType<GridLine>(true).Length, 34, 36);
		}

		[Fact]
		public void ShipTrailsHullsAndReticlesFollowTheirShips()
		{
			var game = StartLevel(NewGame());
			game.Wait(2);
			var ships = LevelManager.instance.current.song.GetComponentsInChildren<Ship>();
			foreach (var ship in ships)
			{
				Assert.Equal(ship.color, ship.GetComponentInChildren<ShipTrail>().color);
				// Each hull mesh has 24 vertices, and each reticle's y scale matches its ship's
				// height.
				Assert.Equal(24, ship.GetComponentInChildren<ShipHull>().GetComponentInChildren<MeshFilter>().mesh.vertices.Length);
				Assert.Equal(ship.position.y, ship.GetComponentInChildren<ShipReticle>().transform.localScale.y, 1);   // projected down to the ground
			}
			// the ships' ghost trail leaves a fading ghost each beat and reclaims it 5 beats later
			Assert.IsType<GhostShipTrail>(ships[0].GetComponentInChildren<ShipTrail>());
			// Eight beats is long enough for ghosts to be both left behind and reclaimed.
			WaitForBeat(game, Conductor.instance.beat + 8);
			var ghosts = Object.FindObjectsOfType<ShipGhost>().Where(g => g.color == ships[0].color).OrderBy(g => g.beat).ToList();
			// One ghost a beat, each reclaimed after 5 beats, leaves 5 or 6 alive depending on
			// where in the beat the frame falls.
			Assert.InRange(ghosts.Count, 5, 6);
			Assert.All(ghosts, g => Assert.Equal(ships[0].color, g.color));
			// The oldest ghost lies further back in z and is fainter than the newest.
			Assert.True(ghosts[0].position.z < ghosts[ghosts.Count - 1].position.z && ghosts[0].alpha < ghosts[ghosts.Count - 1].alpha);
			Assert.InRange(Conductor.instance.beat - ghosts[0].beat, 4, 5);
		}

		[Fact]
		public void SunRisesWithTheDayAndNearsWithTheSeason()
		{
			NewGame();
			var sun = PoolManager.instance.Spawn<Sun>("Sun/Sun");
			var container = sun.transform.Find("_container");
			// Traced from the checks: with the third value at 0.25 the sun sits at lerp(200, 500,
			// 0.75) = 425 along z, and at 1 it comes in to 200. Raising the first value from 0 to
			// 1 lifts it.
			TemporalManager.instance.UpdateScales(0f, 0f, 0.25f);
			float lowY = container.localPosition.y;
			Assert.Equal(Mathf.Lerp(200f, 500f, 0.75f), container.localPosition.z, 3);   // nearer as the season goes
			TemporalManager.instance.UpdateScales(1f, 0f, 1f);
			Assert.True(container.localPosition.y > lowY && Mathf.Approximately(200f, container.localPosition.z));
		}

		[Fact]
		public void LodLevelShowsItsTargetOnlyBelowItsLevel()
		{
			// With general.lod at 2, a LodLevel at the default level shows its target, and one at
			// level 2 hides it.
			var game = NewGame("general.lod", 2f);
			var below = new GameObject("Below").AddComponent<LodLevel>();
			var at = new GameObject("At").AddComponent<LodLevel>();
			at.level = 2;
			game.Frame();   // Start applies the config
			Assert.True(below.target.activeSelf && !at.target.activeSelf);
		}

		[Fact]
		public void ViewAndPlatformScriptsDoTheirPartWhereTheyArePlaced()
		{
			var game = NewGame();
			Camera.main.transform.rotation = Quaternion.Euler(20f, 30f, 0f);
			var facing = new GameObject("Facing").AddComponent<FaceCamera>();
			var darkness = Camera.main.gameObject.AddComponent<DarknessImageEffect>();
			var kept = new GameObject("Kept").AddComponent<DisableForPlatform>();
			kept._disableOnAndroid = kept._disableOnIOS = true;
			// Turning the component off and on runs its enable step again after the flags are set.
			kept.enabled = false;
			kept.enabled = true;
			var holder = new GameObject("Holder");
			// The holder stays inactive while the private flag is set through reflection, so the
			// component sees the flag when it first activates.
			holder.SetActive(false);
			var keeper = holder.AddComponent<DisableComponentForPlatform>();
			typeof(DisableComponentForPlatform).GetField("_disableOnAndroid", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(keeper, true);
			holder.SetActive(true);
			darkness.amount = 2f;
			game.Frame();

			Assert.True((facing.transform.rotation * Vector3.forward - Camera.main.transform.rotation * Vector3.forward).magnitude < 0.001f);
			// A frame later, the amount set to 2 reads 1.
			Assert.Equal(1f, darkness.amount);
			Assert.True(kept.gameObject.activeSelf);   // the host is no phone
			// The host is not Android, so the child's behaviour stays enabled.
			Assert.True(holder.transform.Find("_componentToDisable").GetComponent<Behavior>().enabled);
		}

		[Fact]
		public void SelfDamageShakesTheShipThenSettlesToItsBaseline()
		{
			var game = NewGame();
			var turbulence = new GameObject("Body").AddComponent<ShipBodyTurbulence>();
			var noise = turbulence.GetComponentInChildren<PerlinNoiseTemporalSpatial1D>();
			var baseline = noise.positionAmplitude;
			// Self-damage sets the position amplitude to 0.3 on every axis for a while, somewhere
			// between 0.5 and 1.1 units of time. After that it returns to the baseline read
			// before.
			turbulence.SelfDamage();
			game.Wait(0.5f);
			Assert.True(new Vector3(0.3f, 0.3f, 0.3f) == noise.positionAmplitude);
			game.Wait(0.6f);
			Assert.True(baseline == noise.positionAmplitude);
		}
	}
}
