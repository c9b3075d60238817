/*
 * Checks the in-dive menus and screens. It covers the Start menu with its Profile, Invent and Map
 * entries, the map shown while Select is held and how it frames the explored area, switching
 * weapon slots, choosing music with Square, and unlocking achievements. Helpers read MarineGame's
 * private viewList to see which windows are open, and call private MarineMain methods by name to
 * refresh map data without waiting for frames. Other helpers place a Burst weapon in an inventory
 * slot, fill FoundArea with a chosen number of cells, and fill a stat record with a chosen number
 * of entries. The craft's X shows whether the dive is paused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Marine;
using Marine.Actor;
using Marine.Gear;
using Marine.Scene;
using Marine.View;
using Rat.Wnd;
using Xunit;

namespace Marine.Tests
{
	public class MenuTests
	{
		const string Back = "sound: /Application/Data/SE/belviria_back.wav";
		const string Jingle = "sound: /Application/Data/SE/jingle_logo_001_22k16mono.wav";

		static List<WindowBase> views(Game game)
		{
			// The field is declared on MarineGame, so the innermost scene must be a MarineGame for
			// this read to succeed.
			return (List<WindowBase>)typeof(MarineGame).GetField("viewList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game.Scene);
		}

		static void call(Game game, string method)
		{
			// Invokes a private MarineMain method that takes no arguments on the innermost scene,
			// so map data is refreshed at once instead of on a later frame.
			typeof(MarineMain).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(game.Scene, null);
		}

		static void weapon(int index, Origin origin, int uniqueID)
		{
			// Puts an existing Burst weapon with a clip of 10 into the given slot, with the given
			// origin and unique id; the weapon is not equipped.
			CoreData.Inventory.SetWeapon(index, true, origin, WeaponType.Burst, 0, 10, 20, 50, uniqueID,
				new[] { Modifier.None, Modifier.None }, new[] { 0, 0 }, false, false);
		}

		/// <summary>
		/// A found area of exactly count cells, taken into the map.
		/// </summary>
		static void map(Game game, int count)
		{
			// Replaces FoundArea, then marks points 10 units apart, 100 to a row, starting at
			// (1005, -5); for example, i = 205 lands at (1055, -25).
			CoreData.FoundArea = new FoundArea();
			for (int i = 0; i < count; i++)
			{
				CoreData.FoundArea.SetFound(1005.0f + 10.0f * (i % 100), -5.0f - 10.0f * (i / 100), FoundArea.Found);
			}
			call(game, "updateFoundArea");
		}

		static void record(Dictionary<int, int> stat, int count)
		{
			// Clears the record, then sets keys 0 to count - 1 to 1, so the record holds exactly
			// count entries.
			stat.Clear();
			for (int i = 0; i < count; i++)
			{
				stat[i] = 1;
			}
		}

		[Fact]
		public void StartOpensTheMenuWhoseEntriesOpenTheirScreensAndLeavingItResumesTheDive()
		{
			Game game = Game.QuietDive();
			PlayerCraft craft = CoreData.PCraftRef;
			weapon(5, Origin.Generic, 0);
			game.Press("Start");
			game.Frames(30);
			Assert.Contains(views(game), view => view is MainMenu);
			float x = craft.Pos.X;
			game.Pad("- 10 LX=1");
			game.Frames(10);
			// Ten frames of full stick leave X unchanged, so the dive is paused under the menu.
			Assert.Equal(x, craft.Pos.X);

			// Profile: the achievements scroll, cancel goes back to the menu.
			game.Press("Circle");
			game.Frames(40);
			Assert.Contains(views(game), view => view is ProfileView);
			Assert.DoesNotContain(views(game), view => view is MainMenu);
			// Drops earlier output, so only the Down press's select sound is checked.
			game.TakeOutput();
			game.Press("Down");
			Assert.Contains("sound: /Application/Data/SE/belviria_select_modified_22k16mono.wav", game.TakeOutput());
			game.Frames(20);
			game.Press("Cross");
			game.Frames(40);
			Assert.Contains(views(game), view => view is MainMenu);

			// Invent: the stored weapon is discarded through its prompt.
			game.Press("Down");
			game.Press("Circle");
			game.Frames(40);
			Assert.Contains(views(game), view => view is InventManageView);
			// Left from the first cell wraps to the sixth, weapon 5.
			game.Press("Left");
			game.Press("Circle");
			game.Press("Down");
			game.Press("Circle");
			// After Circle opens the prompt on weapon 5, Down and then Circle carry out the
			// discard.
			Assert.False(CoreData.Inventory.GetWeaponRef(5).Exist);
			game.Press("Cross");
			game.Frames(40);
			Assert.Contains(views(game), view => view is MainMenu);

			// Map: its first-time hint closes first, then cancel goes back to the menu.
			game.Press("Down");
			game.Press("Circle");
			game.Frames(40);
			Assert.Contains(views(game), view => view is MapView);
			game.Press("Cross");
			game.Frames(20);
			game.Press("Cross");
			game.Frames(40);
			Assert.Contains(views(game), view => view is MainMenu);

			game.TakeOutput();
			// Start closes the menu with the back sound, and the stick moves the craft again.
			game.Press("Start");
			game.Frames(40);
			Assert.Contains(Back, game.TakeOutput());
			Assert.DoesNotContain(views(game), view => view is MainMenu);
			game.Pad("- 10 LX=1");
			game.Frames(10);
			Assert.True(craft.Pos.X > x);
		}

		[Fact]
		public void SelectHeldShowsTheMapOfTheExploredRangeAndItsReleaseResumesTheDive()
		{
			Game game = Game.QuietDive();
			MainData data = game.MainData;
			CoreData.FoundArea = new FoundArea();
			// The two points fall in cells that together span 2300 to 2400 in X and -1600 to -1500
			// in Y, whose centre is (2350, -1550).
			CoreData.FoundArea.SetFound(2305.0f, -1595.0f, FoundArea.Found);
			CoreData.FoundArea.SetFound(2395.0f, -1505.0f, FoundArea.Found);
			call(game, "updateFoundArea");
			call(game, "initializeMapShowSize");
			// 100 by 100 mapped, shown at the least half height.
			Assert.Equal(2350.0f, data.MapShowPosCenterX);
			Assert.Equal(-1550.0f, data.MapShowPosCenterY);
			Assert.Equal(Config.MapViewMinHeight, data.MapShowHalfHeight);

			// A visited camp widens the range.
			Camp camp = CoreData.Camps.OrderBy(c => Math.Abs(c.Pos.X - 2350.0f)).Skip(3).First();
			CoreData.CampsStat[camp.ID] = 1;
			call(game, "initializeMapShowSize");
			float minX = Math.Min(2300.0f, camp.Pos.X), maxX = Math.Max(2400.0f, camp.Pos.X);
			float minY = Math.Min(-1600.0f, camp.Pos.Y), maxY = Math.Max(-1500.0f, camp.Pos.Y);
			// The new centre is the middle of the box that holds both the first range and the
			// camp.
			Assert.Equal((minX + maxX) * 0.5f, data.MapShowPosCenterX);
			Assert.Equal((minY + maxY) * 0.5f, data.MapShowPosCenterY);
			// The half height must be at least half of the box's height or of its width divided by
			// MapViewDrawRatio, whichever is larger, less 0.01 for rounding, and at most
			// MapViewMaxHeight.
			Assert.InRange(data.MapShowHalfHeight, Math.Max(maxY - minY, (maxX - minX) / Config.MapViewDrawRatio) * 0.5f - 0.01f, Config.MapViewMaxHeight);

			PlayerCraft craft = CoreData.PCraftRef;
			float x = craft.Pos.X;
			// Holding Select for 20 frames with the stick right opens the map and keeps the craft
			// still; releasing it for 30 frames closes the map with the back sound.
			game.Pad("Select 20 LX=1");
			game.Frames(20);
			Assert.Contains(views(game), view => view is MapView);
			Assert.Equal(x, craft.Pos.X);
			game.Pad("- 30");
			game.Frames(30);
			Assert.Contains(Back, game.TakeOutput());
			Assert.DoesNotContain(views(game), view => view is MapView);
			game.Pad("- 10 LX=1");
			game.Frames(10);
			Assert.True(craft.Pos.X > x);
		}

		[Fact]
		public void DownAndUpSwitchTheSelectedWeaponSlot()
		{
			Game game = Game.QuietDive();
			weapon(0, Origin.Generic, 0);
			weapon(1, Origin.Generic, 0);
			// Equips slots 0 and 1 so that both selections exist; Down moves the selection from 0
			// to 1, and Up after an empty frame moves it back.
			CoreData.Inventory.EquipWeapon(0, 0);
			CoreData.Inventory.EquipWeapon(1, 1);
			Assert.Equal(0, CoreData.Inventory.GetSelectionIndex());
			game.Press("Down");
			Assert.Equal(1, CoreData.Inventory.GetSelectionIndex());
			game.Press("-");
			game.Press("Up");
			Assert.Equal(0, CoreData.Inventory.GetSelectionIndex());
		}

		[Fact]
		public void SquareOffersTheDiscsFoundAndTheChosenTrackPlays()
		{
			Game game = Game.QuietDive();
			MainData data = game.MainData;
			// Marks disc 1 as found; Square opens the choice, Right moves to disc 1, and Circle
			// plays it and closes the choice.
			CoreData.MusicStat[1] = 1;
			game.Press("Square");
			Assert.True(data.SelectingBGM);
			game.Press("Right");
			game.Press("Circle");
			Assert.False(data.SelectingBGM);
			Assert.Equal(1, CoreData.PlayingMusicID);
			Assert.Contains("bgm: /Application/Data/Music/artista_ys160.mp3", game.TakeOutput());
			// The enter button that chose did not reach the craft's light.
			Assert.True(CoreData.PCraftRef.LightPowerON);

			// Disc 2 is not found: Square cancels, then choosing it plays nothing of its own.
			game.Frames(10);
			// Right, an empty frame, and Right again reach disc 2, which is not found; Square then
			// closes the choice with the back sound, and disc 1 keeps playing.
			game.Press("Square");
			game.Press("Right");
			game.Press("-");
			game.Press("Right");
			game.Press("Square");
			Assert.False(data.SelectingBGM);
			Assert.Equal(1, CoreData.PlayingMusicID);
			Assert.Contains(Back, game.TakeOutput());
			game.Frames(10);
			// Choosing disc 2 with Circle must leave PlayingMusicID away from 2 and write no line
			// containing that track's name.
			game.Press("Square");
			game.Press("Circle");
			Assert.NotEqual(2, CoreData.PlayingMusicID);
			Assert.DoesNotContain("apollo", game.TakeOutput());
		}

		[Fact]
		public void EachAchievementUnlocksOnceAtItsThresholdWithItsNotice()
		{
			// Kept across dives by design; an earlier test may have set one.
			CoreData.Named0Slayed = CoreData.Named1Slayed = CoreData.Named2Slayed = false;
			Game game = Game.QuietDive();
			Dictionary<int, Achievement> list = CoreData.Achievements.List;
			PlayerCraft craft = CoreData.PCraftRef;
			// Every record is set one below its first threshold, the depth just above Deapth0, and
			// the map one cell short, so the first frame must leave every achievement locked.
			record(CoreData.CampsStat, Achievements.CampCount0 - 1);
			record(CoreData.BiologistStat, Achievements.EnemyCount0 - 1);
			record(CoreData.ScalesStat, Achievements.ScaleCount0 - 1);
			record(CoreData.MusicStat, Achievements.MusicCount0 - 1);
			CoreData.ArtifactsStat[3] = 0;
			weapon(5, Origin.Generic, 0);
			craft.Pos.Y = Achievements.Deapth0 + 1.0f;
			map(game, Achievements.AreaCoverage0 - 1);
			game.Frames(1);
			Assert.All(list.Values, achi => Assert.Equal(0, achi.Acquired));

			// One reached: it unlocks with one notice, and stays at one.
			craft.Pos.Y = Achievements.Deapth0;
			// Eighty frames give the notice time to play; exactly one jingle shows that the depth
			// achievement was announced only once across all those frames.
			game.Frames(80);
			Assert.Equal(1, list[Achievements.IDDeapth0].Acquired);
			Assert.Single(Regex.Matches(game.TakeOutput(), Regex.Escape(Jingle)));

			// Raises every record to its threshold at once, adds artifact 3, a slain Named1 and a
			// unique weapon with id 2, and checks the result after a single frame.
			record(CoreData.CampsStat, Achievements.CampCount0);
			record(CoreData.BiologistStat, Achievements.EnemyCount0);
			record(CoreData.ScalesStat, Achievements.ScaleCount0);
			record(CoreData.MusicStat, Achievements.MusicCount0);
			CoreData.ArtifactsStat[3] = 1;
			CoreData.Named1Slayed = true;
			weapon(6, Origin.Unique, 2);
			map(game, Achievements.AreaCoverage0);
			game.Frames(1);
			CoreData.Named1Slayed = false;
			int[] reached = {
				Achievements.IDArtifact3, Achievements.IDArea0, Achievements.IDDeapth0, Achievements.IDCamp0,
				Achievements.IDEnemy0, Achievements.IDNamed1, Achievements.IDScale0, Achievements.IDMusic0,
				Achievements.IDWeaponB,
			};
			// The listed achievements must be at 1, and every other achievement must still be at
			// 0.
			Assert.All(list.Values, achi => Assert.Equal(reached.Contains(achi.Id) ? 1 : 0, achi.Acquired));
		}
	}
}
