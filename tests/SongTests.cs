using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BellaLix.Host;
using AudioSystem;
using ConductorSystem;
using LoopSystem;
using UnityEngine;
using Xunit;
using static BellaLix.Tests.Play;

namespace BellaLix.Tests
{
	// Plays level.dawn (tempo 2 beats/s, 4 beats a bar): phase 0 "Intro" beats 0-8, phase 1 "Day" beats 8-24 with
	// notes z 8 12 16 20, c 9 17, x 10 14 18 22, v 11 19, b 14 and none in lane k; the last bar of a phase is its transition.
	public class SongTests
	{
		static Game StartDawn(bool autoPlay = false)
		{
			return StartLevel(autoPlay ? NewGame("lead.autoPlay.isEnabled", true) : NewGame());
		}

		static string Streak(Game game)
		{
			foreach (var line in game.Screen().Split('\n'))
			{
				// Returns null when the line is absent, so int.Parse in the callers then throws.
				if (line.StartsWith("_numberText: ")) return line.Substring("_numberText: ".Length).Trim();
			}
			return null;
		}

		[Fact]
		public void KeysOnTheBeatsOfNotesHitThemPerfectly()
		{
			var game = StartDawn();
			var gameplay = LevelManager.instance.gameplay;
			var qualities = new List<GameNote.PlayedQuality>();
			gameplay.song.PlayerLead().OnHitNote += (note, channel, lead) => qualities.Add(note.playedQuality);

			// every note of phase 1 before its transition bar
			var notes = new[] { (8.0, "z"), (9.0, "c"), (10.0, "x"), (11.0, "v"), (12.0, "z"), (14.0, "x"), (14.0, "b"), (16.0, "z"), (17.0, "c"), (18.0, "x"), (19.0, "v") };
			foreach (var (beat, key) in notes)
			{
				// Pressed 0.02 beats (0.01 s at tempo 2) before each note, and the test expects
				// that to count as Perfect.
				WaitForBeat(game, beat - 0.02);
				game.Key(key);
			}
			// Past beat 24, the end of phase 1, so the counts cover the whole phase.
			WaitForBeat(game, 24.1);

			Assert.Equal(notes.Length, qualities.Count);
			Assert.All(qualities, quality => Assert.Equal(GameNote.PlayedQuality.Perfect, quality));
			Assert.Equal(notes.Length, gameplay.numNotesHitPerfect);
			Assert.Equal(0, gameplay.numNotesMissed);
			Assert.Equal(1f, gameplay.score);
		}

		// A finger on the lead: lane z at screen point 635 540, lane k at 1285 540 (README).
		[Fact]
		public void TapOnALanesPointHitsItsNoteOrIsAnExtraHit()
		{
			var game = StartDawn();
			var gameplay = LevelManager.instance.gameplay;

			WaitForBeat(game, 8 - 0.02);
			int streak = int.Parse(Streak(game));
			game.Drag(635, 540, 0, 0);
			Assert.Equal((streak + 1).ToString(), Streak(game));
			// Lane k has no notes, so this touch can only be an extra hit.
			WaitForBeat(game, 10.5);
			game.Drag(1285, 540, 0, 0);
			WaitForBeat(game, 24.1);
			Assert.Equal(1, gameplay.numNotesHitPerfect);
			Assert.Equal(1, gameplay.numExtraHits);
		}

		[Fact]
		public void PressWithNoNoteIsAnExtraHit()
		{
			var game = StartDawn();
			var gameplay = LevelManager.instance.gameplay;
			int extraHits = 0;
			gameplay.song.PlayerLead().OnExtraHit += (channel, lead) => extraHits++;

			WaitForBeat(game, 10);
			game.Key("k");
			Assert.Equal(1, extraHits);
			WaitForBeat(game, 24.1);
			Assert.Equal(1, gameplay.numExtraHits);
			Assert.Equal(0, gameplay.numNotesHitPerfect);
		}

		[Fact]
		public void NoteLetPassIsAMissThatResetsTheStreak()
		{
			var game = StartDawn();
			var gameplay = LevelManager.instance.gameplay;

			WaitForBeat(game, 8 - 0.02);
			int streak = int.Parse(Streak(game));
			game.Key("z");
			WaitForBeat(game, 9.5);
			Assert.Equal((streak + 1).ToString(), Streak(game));

			// lane c's note on beat 9 passes unplayed: missed once the reaction window (1 beat) is behind it
			WaitForBeat(game, 10.1);
			Assert.Equal("0", Streak(game));
			WaitForBeat(game, 24.1);
			Assert.True(gameplay.numNotesMissed > 0);
			Assert.Equal(1, gameplay.numNotesHitPerfect);
		}

		// With 0.1 s of latency (0.2 beats at tempo 2) the audio runs ahead: Day's bass loop and lane z's kick on beat 8 start
		// at beat 7.8, so that they are heard on beat 8.
		[Fact]
		public void AudioLatencyStartsLoopsAndNoteSamplesThatMuchEarly()
		{
			var game = NewGame();
			SettingsManager.instance.audioLatency = 0.1f;
			StartLevel(game);
			double? bassAt = null, kickAt = null;
			LoopManager.instance.OnPlayingLoop += player => { if (player.loop.id == "loop.dawn.bass") bassAt ??= Conductor.instance.beat; };

			WaitForBeat(game, 7.5);
			while (Conductor.instance.beat < 8.1)
			{
				game.Frame();
				// The kick's start is only visible as a playing source, so every frame is polled
				// and ??= keeps the first beat it was seen.
				if (AudioManager.instance.GetComponentsInChildren<AudioSource>().Any(s => s.isPlaying && s.clip.name == "sample.kick")) kickAt ??= Conductor.instance.beat;
			}
			// 8 - 0.2 = 7.8; the upper bound leaves room for one frame's step past it.
			Assert.InRange(bassAt.Value, 7.79, 7.84);
			Assert.InRange(kickAt.Value, 7.79, 7.84);
		}

		[Fact]
		public void AutoPlayRunsALevelToCompletionAndSavesItsResult()
		{
			var game = StartDawn(autoPlay: true);
			string completed = null;
			LevelManager.instance.OnLevelCompleted += (levelId, mode) => completed = levelId;

			// Capped at 7200 frames, so a level that never completes fails the assertion instead
			// of running forever.
			for (int i = 0; i < 60 * 120 && completed == null; i++) game.Frame();
			Assert.Equal("level.dawn", completed);
			var gameplay = LevelManager.instance.gameplay;
			Assert.Equal(0, gameplay.numNotesMissed);
			Assert.True(gameplay.numNotesHitPerfect > 0);
			Assert.Equal(1f, gameplay.score);

			// the result outlives a restart
			new Game(prefsPath);
			var saved = LevelUserData.Get("level.dawn");
			Assert.Equal(1f, saved.bestScoreEasy);
			Assert.Equal(1, saved.plays);
			Assert.Equal(5, saved.starsEarned);
		}

		// Tide (tempo 1.75; phases Intro, Day, Night blind, Finale) with a bot pressing each note's lane key on its beat, but not
		// in Day's first test; the shipped config blinds every phase of a non-tutorial level (gameplay.blindAllPhases).
		[Fact]
		public void PhasesTrainThenTestRepeatWhenFailedShowCheckpointsAndCompleteAtTheLast()
		{
			var game = NewGame("gameplay.phaseRepetitionEnabled", true);
			game.Click("HomeManager.PlayClicked");
			game.Wait(3);
			var dawn = LevelUserData.Get("level.dawn");
			dawn.starsEarned = 5;
			dawn.Save();
			// Tide is chosen next, so the stars are given both in saved level data and in the live
			// inventory.
			InventoryManager.instance.starsEarned = 5;
			game.Click("Tide");
			game.Click("LevelDefaultStartUI.OnEasyButtonClicked");
			WaitForGameplay(game);

			var gameplay = LevelManager.instance.gameplay;
			var song = gameplay.song;
			var phases = new List<string>();
			var upcoming = new Dictionary<int, string>();
			var checkpoints = new Dictionary<double, string>();
			// currentPhaseState is non-public and is read by reflection.
			var state = typeof(SinglePlayerGameplay).GetProperty("currentPhaseState", BindingFlags.NonPublic | BindingFlags.Instance);
			song.OnPhaseChanged += previous => phases.Add(song.currentPhase + " " + state.GetValue(gameplay));
			string completed = null;
			LevelManager.instance.OnLevelCompleted += (levelId, mode) => completed = levelId;

			double playedTo = Conductor.instance.beat;
			for (int i = 0; i < 60 * 90 && completed == null; i++)
			{
				// The beat the next frame will reach: the tempo in beats per second times one
				// frame's duration.
				double nextBeat = Conductor.instance.beat + Conductor.instance.tempo * Game.frameTime;
				// Day's first test (phase 1, repeat 1) is left unplayed so that it fails and
				// repeats, which is why "1 BlindTesting" appears twice below.
				bool lettingPass = song.currentPhase == 1 && song.repeatCount == 1;
				for (int lane = 0; lane < 6 && !lettingPass; lane++)
				{
					if (song.PlayerLead().gameChannels[lane].NextPlayableNoteInRange(playedTo, nextBeat) != null) game.Key("zxcvbk"[lane].ToString());
				}
				// Each frame scans only the beats the next frame will cover, from where the last
				// scan stopped, so no note is pressed twice.
				playedTo = nextBeat;
				game.Frame();
				// TryAdd keeps the first frame an upcoming phase is seen, so the text shows
				// whether it was set inside the last bar (one measure or less remaining).
				if (song.upcomingPhase != song.currentPhase) upcoming.TryAdd(song.upcomingPhase, song.currentPhase + ">" + song.upcomingPhase + (song.currentPhaseRemainingMeasures <= 1 ? " in transition" : ""));
				var checkpoint = Object.FindObjectOfType<PhaseCheckpoint>();
				// Keyed by beat, so a checkpoint that stays on screen over many frames is recorded
				// once.
				if (checkpoint != null) checkpoints[checkpoint.beat] = checkpoint.nextPhaseNumber + " " + checkpoint.performancePercent + (checkpoint.repeatingPhase ? " repeat" : "") + (checkpoint.endingLevel ? " end" : "");
			}

			Assert.Equal("level.tide", completed);
			Assert.Equal(new[] { "1 BlindTraining", "1 BlindTesting", "1 BlindTesting", "2 BlindTraining", "2 BlindTesting", "3 BlindTraining" }, phases);
			Assert.Equal(new[] { "0>1", "1>2 in transition", "2>3 in transition" }, upcoming.Values);
			Assert.Equal(new[] { "1 0", "1 1", "1 0 repeat", "2 1", "2 1", "3 1 end" }, checkpoints.Values);
			// the failed run is not kept: the level score counts each phase's last run
			Assert.Equal(0, gameplay.numNotesMissed);
			Assert.Equal(1f, gameplay.score);
		}
	}
}
