/*
 * Checks that a record written when the craft leaves a camp restores the same game in a fresh
 * program, and that a record whose checksum is off by one is ignored. restart puts the bytes at
 * Config.RecordFilePath before any frame runs, then steps through the title, and state flattens
 * inventory, stats, achievements, explored area, respawn data and event flags into one string so
 * that two games compare with a single Assert.Equal. CoreData is static and shared by both games
 * in a test, so the first test overwrites some of its fields before restarting.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Marine;
using Marine.Actor;
using Marine.Gear;
using Marine.Scene;
using Xunit;

namespace Marine.Tests
{
	public class RecordTests
	{
		/// <summary>
		/// A fresh program that finds this record in /Documents, at its title.
		/// </summary>
		static Game restart(byte[] record)
		{
			Game game = new Game(false);
			// The file is written after construction but before the first frame, the same point
			// TitleTests uses, so it is in place when the game reads it during boot.
			File.WriteAllBytes(Config.RecordFilePath, record);
			game.Frames(10);
			game.Press("Circle");
			game.Frames(20);
			game.Press("Circle");
			game.Frames(5);
			return game;
		}

		/// <summary>
		/// What a record holds, as text to compare.
		/// </summary>
		static string state(Game game)
		{
			StringBuilder text = new StringBuilder();
			Inventory inventory = CoreData.Inventory;
			// The first 24 weapon slots and first 4 equipment slots are read, which covers slots 2
			// and 5 and equipment slots 1 and 3 that the first test fills.
			for (int i = 0; i < 24; i++)
			{
				Weapon w = inventory.GetWeaponRef(i);
				text.AppendLine(string.Join(" ", w.Exist, w.Origin, w.WType, w.BaseLevel, w.InitAmmoCount, w.MaxAmmoCount, w.BaseWeight,
					w.UniqueWeaponID, string.Join(",", w.Mods), string.Join(",", w.ModLevels), w.IsNoDrop, w.IsNew));
			}
			for (int i = 0; i < 4; i++)
			{
				text.AppendLine(inventory.GetEquipRef(i).WeaponIndex + " " + inventory.GetEquipRef(i).AmmoCount);
			}
			text.AppendLine(inventory.GetO2() + " " + inventory.GetSelectionIndex());
			foreach (var stat in new[] { CoreData.PlacedStat, CoreData.ScalesStat, CoreData.ArtifactsStat, CoreData.CampsStat, CoreData.MusicStat, CoreData.BiologistStat })
			{
				// Sorting by key makes the text depend only on the dictionary contents, not on its
				// enumeration order.
				text.AppendLine(string.Join(",", stat.OrderBy(pair => pair.Key)));
			}
			text.AppendLine(string.Join(",", CoreData.Achievements.List.Values.Select(achi => achi.Acquired)));
			int found = 0;
			// The map is sampled at the centre of each 10-by-10 cell, starting 5 units in from the
			// minimum corner, and the results are summed; the point (3005, -3005) that the first
			// test marks is also read on its own.
			for (float x = MapDef.MinPosX() + 5.0f; x < MapDef.MaxPosX(); x += 10.0f)
			{
				for (float y = MapDef.MinPosY() + 5.0f; y < MapDef.MaxPosY(); y += 10.0f)
				{
					found += CoreData.FoundArea.GetFound(x, y);
				}
			}
			text.AppendLine(found + " " + CoreData.FoundArea.GetFound(3005.0f, -3005.0f));
			text.AppendLine(string.Join(" ", CoreData.CraftRespawnX, CoreData.CraftRespawnY, CoreData.LastCampID,
				CoreData.LastKilledValid, CoreData.LastKilledX, CoreData.LastKilledY, CoreData.DeathCount,
				CoreData.Named0Slayed, CoreData.Named1Slayed, CoreData.Named2Slayed, CoreData.CraftRotateSense, CoreData.PlayingMusicID));
			text.AppendLine(string.Join(",", game.MainData.EventFlags));
			return text.ToString();
		}

		[Fact]
		public void TheRecordSavedAtACampIsWhereContinueResumes()
		{
			Game game = new Game();
			// Japanese, and Cross confirms.
			game.Press("Down");
			CampTests.Tap(game, "Circle");
			game.Press("Down");
			CampTests.Tap(game, "Circle");
			CampTests.Tap(game, "Up");
			CampTests.Tap(game, "Up");
			game.NewGame();

			Inventory inventory = CoreData.Inventory;
			// The two weapons use opposite values for the last two flags (IsNoDrop and IsNew in
			// state), so a swap of those fields on load would show.
			inventory.SetWeapon(2, true, Origin.Unique, WeaponType.Homing, 2, 10, 10, 72, 2,
				new[] { Modifier.HighRate, Modifier.HighSpeed }, new[] { 1, 1 }, true, false);
			inventory.SetWeapon(5, true, Origin.Generic, WeaponType.Mine, 1, 6, 6, 65, -1,
				new[] { Modifier.WeightSaved }, new[] { 0 }, false, true);
			inventory.EquipWeapon(1, 2);
			inventory.EquipWeapon(3, 5);
			inventory.SelectNext();
			// Each stat table gets one non-zero entry so every section of the record holds data.
			CoreData.PlacedStat[7] = 1;
			CoreData.ScalesStat[2] = 1;
			CoreData.ArtifactsStat[4] = 1;
			CoreData.MusicStat[3] = 1;
			CoreData.BiologistStat[12] = 2;
			CoreData.Achievements.List[Achievements.IDScale0].Acquired = 1;
			CoreData.FoundArea.SetFound(3005.0f, -3005.0f, FoundArea.Found);
			CoreData.LastKilledValid = 1;
			// 2500.5 and -1700.25 are exact binary floats, so they can compare equal after a round
			// trip through text.
			CoreData.LastKilledX = 2500.5f;
			CoreData.LastKilledY = -1700.25f;
			CoreData.DeathCount = 3;
			CoreData.Named1Slayed = true;
			CoreData.CraftRotateSense = 2;
			CoreData.PlayingMusicID = 3;
			game.MainData.EventFlags[EventDef.FlagScaleInst] = 1;
			game.MainData.EventFlags[EventDef.FlagDeathInst] = 1;

			CampTests.EnterStartCamp(game);
			// Cancel is Circle now.
			CampTests.Tap(game, "Circle");
			CampTests.LeaveCamp(game);
			// The state is captured right after leaving the camp, where the record is written.
			string saved = state(game);
			byte[] record = File.ReadAllBytes(Config.RecordFilePath);

			// What a new program starts with.
			MarineInput.CircleIsEnter = true;
			CoreData.LastCampID = 5;
			CoreData.DeathCount = 0;
			CoreData.Named1Slayed = false;
			CoreData.CraftRotateSense = -1;
			Game next = restart(record);
			Assert.False(MarineInput.CircleIsEnter);
			// The cursor starts on Continue.
			next.NewGame();
			Assert.Equal(LanguageID.Japanese, Language.ID);
			Assert.Equal(saved, state(next));
			Assert.Equal(CoreData.CraftRespawnX, CoreData.PCraftRef.Pos.X);
			Assert.Equal(CoreData.CraftRespawnY, CoreData.PCraftRef.Pos.Y);
			// One scale was recorded, so a correct load gives one MaxHealthPerScale above the
			// base.
			Assert.Equal(PlayerCraft.BaseMaxHealth + PlayerCraft.MaxHealthPerScale, CoreData.PCraftRef.MaxHealth);

			// The dive resumes at the camp without entering it again.
			next.Frames(10);
			Assert.IsType<MarineMain>(next.Scene);
			// Precision 1 compares the camera and craft X values rounded to one decimal place.
			Assert.Equal(CoreData.PCraftRef.Pos.X, next.MainData.MainCamera.GetLookAt().X, 1);
		}

		[Fact]
		public void ARecordWithAWrongCheckSumLeavesANewGame()
		{
			// This body carries a camp, a respawn point, a last camp and O2 of 10, all of which
			// the assertions below show were not applied.
			string text = "<Language> Index:0\n<EnterButton> Index:1\n<Inventory> O2:10 Selection:-1\n<Weapons> Count:0\n" +
				"<Equipments> Count:0\n<PlacedStat> Count:0\n<ScalesStat> Count:0\n<ArtifactsStat> Count:0\n<CampsStat> Count:1\n3 1\n" +
				"<MusicStat> Count:0\n<BiologistStat> Count:0\n<Achievements> Count:0\n<FoundArea> Count:0\n<Respawn> X:2250 Y:-1581\n" +
				"<LastCamp> ID:3\n<LastKilled> Valid:0 X:0 Y:0\n<DeathCount> Count:0\n<NamedSlayed> Named0:0 Named1:0 Named2:0\n" +
				"<CraftRotateSense> Index:-1\n<PlayingMusic> ID:-1\n<EventFlags> Count:0\n";
			byte[] body = Encoding.Unicode.GetBytes(text);
			// The record is a 4-byte checksum followed by the UTF-16 text; adding 1 makes the
			// checksum mismatch.
			Game game = restart(BitConverter.GetBytes(CoreData.GetRecordCheckSum(text) + 1).Concat(body).ToArray());
			game.NewGame();
			Assert.Equal(LanguageID.English, Language.ID);
			Assert.Equal(Config.CraftStartPosX, CoreData.PCraftRef.Pos.X);
			Assert.Equal(400, CoreData.Inventory.GetO2());
			Assert.Empty(CoreData.CampsStat);
			// The start is New Game's, its opening included.
			Assert.True(game.MainData.EventFlags.ContainsKey(EventDef.FlagOpening));
		}
	}
}
