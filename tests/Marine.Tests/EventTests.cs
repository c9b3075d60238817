/*
 * Plays the story events through the whole game loop. It covers the opening chain, hints that
 * start only once, signals held back while another event runs, area events, both game-over paths
 * and both endings. Helpers leave the loading screen, start a dive through Game.NewGame, and read
 * an event to its end with Circle presses. The tests compare MainData.EventPath with the event
 * each step should start, and check the innermost scene from Game.Scene. Private fields of the
 * scenes and views are read through reflection, so renaming those fields breaks these tests.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Marine;
using Marine.Actor;
using Marine.Map;
using Marine.Scene;
using Marine.View;
using Xunit;

namespace Marine.Tests
{
	public class EventTests
	{
		/// <summary>
		/// From the loading screen into the dive, before its first frame.
		/// </summary>
		static void toDive(Game game)
		{
			// Alternates Square with a frame that holds no button, so each Square follows a
			// release; the bound of 2000 makes a stuck load fail the assert instead of hanging.
			for (int i = 0; i < 2000 && game.Scene.GetType() != typeof(MarineMain); i++)
			{
				game.Press(i % 2 == 0 ? "Square" : "-");
			}
			Assert.IsType<MarineMain>(game.Scene);
		}

		/// <summary>
		/// A new dive past the events that start it.
		/// </summary>
		static MainData dive(Game game)
		{
			game.NewGame();
			// NewGame has already read through the opening events; the output taken here is thrown
			// away, so each test sees only its own sounds.
			game.TakeOutput();
			return game.MainData;
		}

		/// <summary>
		/// Presses Circle every other frame until the running event ends.
		/// </summary>
		static void finishEvent(Game game)
		{
			// Presses Circle on even steps and runs a plain frame on odd steps, for at most 400
			// steps; the loop stops once the scene is no longer an EventScene, and the dive must
			// then be back.
			for (int i = 0; i < 400 && game.Scene is EventScene; i++)
			{
				if (i % 2 == 0)
				{
					game.Press("Circle");
				}
				else
				{
					game.Frames(1);
				}
			}
			Assert.IsType<MarineMain>(game.Scene);
		}

		[Fact]
		public void ANewGameStartsTheOpeningAndEnterAdvancesIt()
		{
			Game game = new Game();
			// This path skips NewGame's event handling, so the dive's first 60 frames must start
			// the opening on their own.
			game.Press("Circle");
			toDive(game);
			game.Frames(60);
			Assert.IsType<EventScene>(game.Scene);
			MainData main = game.MainData;
			Assert.Equal(EventDef.EventOpening, main.EventPath);
			Assert.Contains("sound: /Application/Data/SE/el-sound02_normalize_22k16mono.wav", game.TakeOutput());

			finishEvent(game);
			// The start camp is near, and the start is in the cave.
			game.Frames(1);
			Assert.Equal(EventDef.EventCampInst, main.EventPath);
			finishEvent(game);
			game.Frames(1);
			Assert.Equal(EventDef.EventCave0, main.EventPath);
		}

		[Fact]
		public void AHintStartsOnceAndASignalWaitsBehindAnotherEvent()
		{
			Game game = new Game();
			MainData main = dive(game);
			// Both hint signals are raised in the same frame: the placed hint starts, and the ammo
			// signal stays set until that event ends.
			main.PlacedCapt = true;
			main.AmmoCapt = true;
			game.Frames(1);
			Assert.Equal(EventDef.EventPlacedInst, main.EventPath);
			Assert.True(main.AmmoCapt);

			finishEvent(game);
			game.Frames(1);
			Assert.Equal(EventDef.EventAmmoInst, main.EventPath);
			finishEvent(game);

			// Once its hint has been seen, a new ammo signal is consumed within two frames and
			// starts no event.
			main.AmmoCapt = true;
			game.Frames(2);
			Assert.IsType<MarineMain>(game.Scene);
			Assert.False(main.AmmoCapt);
		}

		[Fact]
		public void TheFirstQuietLitStartsItsHintOnce()
		{
			Game game = Game.QuietDive();
			MainData main = game.MainData;
			// Clears only the flag this test needs, so every other event stays quiet.
			main.EventFlags.Remove(EventDef.FlagSneakingInst);
			SpawnPoint point = EnemyTests.enemyPoints().First(p => p.EnemyDefIndex == 2);
			// The Quiet wakes once the camera has followed the craft to it.
			for (int i = 0; i < 100 && !CoreData.BiologistStat.ContainsKey(2); i++)
			{
				// Every frame, for up to 100 frames, the craft is put back 40 units left of the
				// spawn point and turned to face it, until BiologistStat records enemy 2.
				CoreData.PCraftRef.Pos.X = point.PosX - 40.0f;
				CoreData.PCraftRef.Pos.Y = point.PosY;
				CoreData.PCraftRef.FaceTo(1.0f, 0.0f);
				game.Frames(1);
			}
			// The enemy is recorded exactly once, and its hint starts.
			Assert.Equal(1, CoreData.BiologistStat[2]);
			Assert.Equal(EventDef.EventSneakingInst, main.EventPath);
			finishEvent(game);

			// Lit again, it starts nothing.
			game.Frames(2);
			Assert.IsType<MarineMain>(game.Scene);
			Assert.False(main.E2Found);
		}

		[Fact]
		public void EachAreaStartsItsEvent()
		{
			Game game = new Game();
			MainData main = dive(game);
			var areas = new[] {
				new { X = 3500.0f, Y = -1500.0f, Event = EventDef.EventCave1 },
				new { X = 500.0f, Y = -2150.0f, Event = EventDef.EventEntrance },
				new { X = 1300.0f, Y = -3300.0f, Event = EventDef.EventRuins2 },
				new { X = 5500.0f, Y = -5500.0f, Event = EventDef.EventCity3 },
			};
			foreach (var area in areas)
			{
				CoreData.PCraftRef.Pos.X = area.X;
				CoreData.PCraftRef.Pos.Y = area.Y;
				game.Frames(1);
				Assert.Equal(area.Event, main.EventPath);
				finishEvent(game);
			}
		}

		[Fact]
		public void HealthAtZeroPlaysTheGameOverThenANewDiveStartsWithTheDeathHint()
		{
			Game game = new Game();
			dive(game);
			int deaths = CoreData.DeathCount;
			PlayerCraft craft = CoreData.PCraftRef;
			// With Health at 0, the next frame ends the dive: the fail scene shows, the death
			// count rises by one, and the craft's X is recorded as the last kill.
			craft.Health = 0;
			game.Frames(1);
			Assert.IsType<FailScene>(game.Scene);
			Assert.Equal(deaths + 1, CoreData.DeathCount);
			Assert.Equal(1, CoreData.LastKilledValid);
			Assert.Equal(craft.Pos.X, CoreData.LastKilledX);
			Assert.Contains("sound: /Application/Data/SE/explosion_medium_distant-001_22k16mono.wav", game.TakeOutput());

			// Start skips the fade once the game over view is up.
			game.Frames(40);
			// After 40 frames, Start is pressed, then up to 300 frames wait for the loading
			// screen.
			game.Press("Start");
			for (int i = 0; i < 300 && !(game.Scene is LoadScene); i++)
			{
				game.Frames(1);
			}
			Assert.IsType<LoadScene>(game.Scene);
			toDive(game);
			// The new dive is the record's: the death and its place are kept, and the craft is
			// back at the respawn point.
			Assert.NotSame(craft, CoreData.PCraftRef);
			Assert.Equal(deaths + 1, CoreData.DeathCount);
			Assert.Equal(craft.Pos.X, CoreData.LastKilledX);
			Assert.Equal(CoreData.CraftRespawnX, CoreData.PCraftRef.Pos.X);
			game.Frames(1);
			// The new dive's first frame starts the death hint.
			Assert.Equal(EventDef.EventDeathInst, game.MainData.EventPath);
		}

		[Fact]
		public void OxygenAtZeroEndsTheDiveTooAndTheNextStartsWithOxygen()
		{
			Game game = new Game();
			dive(game);
			// Oxygen at 0 ends the dive just as health at 0 does.
			CoreData.Inventory.SetO2(0);
			game.Frames(1);
			Assert.IsType<FailScene>(game.Scene);

			game.Frames(40);
			game.Press("Start");
			for (int i = 0; i < 300 && !(game.Scene is LoadScene); i++)
			{
				game.Frames(1);
			}
			toDive(game);
			game.Frames(1);
			// The next dive starts with 400 oxygen and does not fail on its first frame.
			Assert.Equal(400, CoreData.Inventory.GetO2());
			Assert.IsNotType<FailScene>(game.Scene);
		}

		/// <summary>
		/// Runs once for each ending: with every artifact it reaches EventEnd1 and the 11 lines
		/// EpilogueT00 to EpilogueT10; with only the last artifact it reaches EventEnd2 and the 7
		/// lines EpilogueN00 to EpilogueN06.
		/// </summary>
		[Theory]
		[InlineData(true, EventDef.EventEnd1, "EpilogueT", 11)]
		[InlineData(false, EventDef.EventEnd2, "EpilogueN", 7)]
		public void EachEndingPlaysItsEventsAndLinesThenGoesBackToTheTitle(bool denouement, string endEvent, string lineKey, int lineCount)
		{
			Game game = new Game();
			MainData main = dive(game);
			// The last artifact is taken, with every other one for the true end.
			CoreData.ArtifactsStat[Config.MaxArtifactCount - 1] = 1;
			for (int id = 0; denouement && id < Config.MaxArtifactCount - 1; id++)
			{
				CoreData.ArtifactsStat[id] = 1;
			}
			// ArtifactCapt is set to the last artifact's id, and the next frame must start the
			// climax.
			main.ArtifactCapt = Config.MaxArtifactCount - 1;
			game.Frames(1);
			Assert.Equal(EventDef.EventClimax, main.EventPath);
			game.Frames(1);
			Assert.Contains("sound: /Application/Data/SE/monster_zombie_idle-005_echo_22k16mono.wav", game.TakeOutput());
			finishEvent(game);
			game.Frames(1);
			Assert.Equal(endEvent, main.EventPath);
			finishEvent(game);
			game.Frames(1);

			Assert.IsType<EpilogueScene>(game.Scene);
			// Reaches the epilogue's word list through three private fields in turn: the scene's
			// epilogueData, the view's TalkWord, and that object's WordList.
			object data = typeof(EpilogueScene).GetField("epilogueData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game.Scene);
			EpilogueView view = ((EpilogueData)data).EpilogueView;
			object talk = typeof(EpilogueView).GetField("TalkWord", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view);
			List<string> lines = (List<string>)talk.GetType().GetField("WordList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(talk);
			Assert.Equal(Enumerable.Range(0, lineCount).Select(i => Language.Words[lineKey + i.ToString("00")]), lines);

			// Presses Circle on alternate frames, for at most 600 frames, until the view reports
			// it is finished; up to 10 more frames are then allowed for the title to return.
			for (int i = 0; i < 600 && !view.IsFinished(); i++)
			{
				game.Press(i % 2 == 0 ? "Circle" : "-");
			}
			for (int i = 0; i < 10 && !(game.Scene is TitleScene); i++)
			{
				game.Frames(1);
			}
			Assert.IsType<TitleScene>(game.Scene);
		}
	}
}
