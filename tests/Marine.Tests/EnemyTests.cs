/*
 * Drives a quiet dive frame by frame through the Game test harness and checks enemies, pickups,
 * the artifact radar and the artifact ending. The checks read shared static state in CoreData,
 * such as characters, drops, effects, stat tables and the inventory, and match sound lines in the
 * text returned by TakeOutput. The craft is placed by writing its position directly, and a
 * following frame lets the game react to the new position. Game.Equip sets the craft's weapon and
 * ammo before shooting or pickup checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Marine;
using Marine.Actor;
using Marine.Gear;
using Marine.Map;
using Marine.Scene;
using Xunit;

namespace Marine.Tests
{
	public class EnemyTests
	{
		/// <summary>
		/// Sets the position only and leaves velocity alone, so the game sees the move on the next
		/// stepped frame.
		/// </summary>
		static void moveCraft(float x, float y)
		{
			CoreData.PCraftRef.Pos.X = x;
			CoreData.PCraftRef.Pos.Y = y;
		}

		/// <summary>
		/// Picks the actor closest to the craft's start by Manhattan distance, so an actor 3 right
		/// and 4 below the start scores 7. First throws if the sequence is empty.
		/// </summary>
		static T nearestToStart<T>(IEnumerable<T> actors) where T : WorldActor
		{
			return actors.OrderBy(actor => Math.Abs(actor.Pos.X - Config.CraftStartPosX) + Math.Abs(actor.Pos.Y - Config.CraftStartPosY)).First();
		}

		internal static List<SpawnPoint> enemyPoints()
		{
			// Flattens the rows of areas, then each area's enemy points, in row-then-area order.
			return CoreData.SpawnDef.Areas.SelectMany(row => row).SelectMany(area => area.EPoints).ToList();
		}

		[Fact]
		public void AnEnemySpawnsOnceNearItsPointIsLitAndDiesToTheCraftsShellsLeavingItsDrops()
		{
			Game game = Game.QuietDive();
			PlayerCraft craft = CoreData.PCraftRef;
			SpawnPoint point = enemyPoints().Single(p => p.EnemyDefIndex == 1);
			// Places the craft 10 units beyond ActiveWorldHalfWidth to the left of the point, just
			// outside the active span, so nothing should spawn yet.
			moveCraft(point.PosX - Config.ActiveWorldHalfWidth - 10.0f, point.PosY);
			game.Frames(1);
			Assert.Empty(CoreData.Chars.OfType<Curvy>());

			moveCraft(point.PosX - 40.0f, point.PosY);
			game.Frames(1);
			Curvy curvy = Assert.Single(CoreData.Chars.OfType<Curvy>());
			// Going 400 away and returning must not place a second Curvy at the same point.
			moveCraft(point.PosX - 400.0f, point.PosY);
			game.Frames(1);
			moveCraft(point.PosX - 40.0f, point.PosY);
			game.Frames(1);
			Assert.Single(CoreData.Chars.OfType<Curvy>());

			// Every reward rolled, so the drops are known: two weapons, O2 and two ammo boxes.
			foreach (Reward reward in curvy.Reward)
			{
				reward.DropRatio = 1.0f;
			}
			Game.Equip(WeaponType.Burst, 20);
			// Clears earlier output so the explosion sound checked below can only come from this
			// kill.
			game.TakeOutput();
			// Looked at the frame it dies, before the craft can pick up what it leaves.
			for (int i = 0; i < 160 && CoreData.Chars.Contains(curvy); i++)
			{
				if (i % 8 == 0)
				{
					// Kept whole, so its body blows do not end the dive.
					craft.Health = craft.MaxHealth;
					moveCraft(curvy.Pos.X - 15.0f, curvy.Pos.Y);
					craft.FaceTo(1.0f, 0.0f);
					game.Press("R");
				}
				else
				{
					game.Frames(1);
				}
			}
			Assert.DoesNotContain(curvy, CoreData.Chars);
			Assert.Contains("sound: /Application/Data/SE/explosion_medium_distant-001_22k16mono.wav", game.TakeOutput());
			Assert.Contains(CoreData.Effects, effect => effect is Vanishing);
			// Only temporary drops are counted, which leaves out pickups placed on the map.
			List<Drop> drops = CoreData.Drops.Where(drop => drop.StayType == DropStayType.Temporary).ToList();
			Assert.Equal(2, drops.Count(drop => drop is DropWeapon));
			Assert.Equal(1, drops.Count(drop => drop.DType == DropType.O2));
			Assert.Equal(2, drops.Count(drop => drop.DType == DropType.Ammo));
			// The light fell on it while the craft faced it.
			Assert.Equal(1, CoreData.BiologistStat[1]);
		}

		[Fact]
		public void EveryEnemyPointOfTheShippedMapPlacesItsOwnKind()
		{
			Game game = Game.QuietDive();
			HashSet<Type> kinds = new HashSet<Type>();
			// Each point is approached in turn, so enemies from earlier points are still in Chars
			// when the next one spawns.
			foreach (SpawnPoint point in enemyPoints())
			{
				moveCraft(point.PosX - 40.0f, point.PosY);
				game.Frames(1);
				// The point's enemy is the last character added, after what its constructor adds.
				Character enemy = CoreData.Chars.Last();
				Assert.IsAssignableFrom<EnemyBase>(enemy);
				// The spawned enemy's home X must be the point's own X, which ties the enemy to
				// this point and not to an older one.
				Assert.Equal(point.PosX, ((EnemyBase)enemy).homePosX);
				kinds.Add(enemy.GetType());
			}
			// Asserts that the map has 28 distinct enemy types across all its points.
			Assert.Equal(28, kinds.Count);
		}

		[Fact]
		public void TheBossFiresItsVolleyAtACraftAboveOneShotAtATime()
		{
			Game game = Game.QuietDive();
			SpawnPoint point = enemyPoints().Single(p => p.EnemyDefIndex == 108);
			List<int> shotFrames = new List<int>();
			// For 40 frames the craft is placed 10 units right of and 60 units above the boss's
			// point. Any frame whose output has the heavy hit sound is recorded as a shot.
			for (int i = 0; i < 40; i++)
			{
				// Kept whole and held more than 30 above the boss.
				CoreData.PCraftRef.Health = CoreData.PCraftRef.MaxHealth;
				moveCraft(point.PosX + 10.0f, point.PosY + 60.0f);
				game.Frames(1);
				if (game.TakeOutput().Contains("sound: /Application/Data/SE/hit_effect_heavy-001_pitch_echo_22k16mono.wav"))
				{
					shotFrames.Add(i);
				}
			}
			Assert.Equal(4, shotFrames.Count);
			Assert.Equal(4, CoreData.Chars.OfType<HybridShot>().Count());
			// The shots leave 0.2 s apart.
			for (int n = 1; n < shotFrames.Count; n++)
			{
				// A gap of 6 frames, give or take one, is accepted between each pair of shots.
				Assert.InRange(shotFrames[n] - shotFrames[n - 1], 5, 7);
			}
		}

		[Fact]
		public void TheBlockThatHearsTheCraftRamsIntoIt()
		{
			Game game = Game.QuietDive();
			PlayerCraft craft = CoreData.PCraftRef;
			SpawnPoint point = enemyPoints().Single(p => p.EnemyDefIndex == 9);
			moveCraft(point.PosX - 40.0f, point.PosY);
			game.Frames(1);
			Ambusher block = Assert.Single(CoreData.Chars.OfType<Ambusher>());
			float startX = block.Pos.X;
			// Heard while it passes just out of the block's reach, then held there.
			craft.Veloc.Y = PlayerCraft.MaxMoveSpeed;
			for (int i = 0; i < 60; i++)
			{
				// Keeps the craft 19 units left of the block's starting X and level with wherever
				// the block now is.
				moveCraft(startX - 19.0f, block.Pos.Y);
				game.Frames(1);
			}
			// The block must have moved more than 2 units toward the craft.
			Assert.True(block.Pos.X < startX - 2.0f);
			// Its ram outweighs a new craft's whole health.
			Assert.Equal(0, craft.Health);
		}

		[Fact]
		public void PlacedPickUpsReachTheInventoryAndTheRecordWithTheirNotices()
		{
			Game game = Game.QuietDive();
			MainData data = game.MainData;

			DropWeapon chest = nearestToStart(CoreData.Drops.OfType<DropWeapon>());
			moveCraft(chest.Pos.X, chest.Pos.Y);
			game.Frames(1);
			Assert.True(chest.Captured);
			Assert.Equal(1, CoreData.Inventory.GetWeaponCount());
			Assert.Equal(chest.WeaponRef.WType, CoreData.Inventory.GetWeaponRef(0).WType);
			// PlacedStat is keyed by the chest's ID and records that this placed pickup was found.
			Assert.Equal(1, CoreData.PlacedStat[chest.ID]);
			// After 60 frames the notice plate is shown and the captured chest is gone from the
			// drop list.
			game.Frames(60);
			Assert.Contains(CoreData.Effects, effect => effect.GetType().Name == "DropPlate");
			Assert.DoesNotContain(chest, CoreData.Drops);
			Assert.Contains("sound: /Application/Data/SE/one04_normalize_22k16mono.wav", game.TakeOutput());

			Scale scale = nearestToStart(CoreData.Scales);
			moveCraft(scale.Pos.X, scale.Pos.Y);
			game.Frames(1);
			Assert.Equal(1, CoreData.ScalesStat[scale.ID]);
			// One scale raises max health by exactly one MaxHealthPerScale over the base value.
			Assert.Equal(PlayerCraft.BaseMaxHealth + PlayerCraft.MaxHealthPerScale, CoreData.PCraftRef.MaxHealth);

			Artifact artifact = nearestToStart(CoreData.Artifacts);
			moveCraft(artifact.Pos.X, artifact.Pos.Y);
			game.Frames(1);
			Assert.Equal(1, CoreData.ArtifactsStat[artifact.ID]);

			MusicDisc disc = nearestToStart(CoreData.MusicDiscs);
			moveCraft(disc.Pos.X, disc.Pos.Y);
			game.Frames(1);
			Assert.Equal(1, CoreData.MusicStat[disc.ID]);

			// One more frame is needed before the taken scale, artifact and disc leave their
			// lists.
			game.Frames(1);
			Assert.DoesNotContain(scale, CoreData.Scales);
			Assert.DoesNotContain(artifact, CoreData.Artifacts);
			Assert.DoesNotContain(disc, CoreData.MusicDiscs);
			// One found in an earlier dive is taken away unseen.
			Scale recorded = CoreData.Scales.First();
			// Marks a scale still on the map as found, as if from an earlier dive.
			CoreData.ScalesStat[recorded.ID] = 1;
			game.Frames(2);
			Assert.DoesNotContain(recorded, CoreData.Scales);
		}

		[Fact]
		public void DropsGoIntoTheInventoryOnlyWhereItHasRoom()
		{
			Game game = Game.QuietDive();
			MainData data = game.MainData;
			PlayerCraft craft = CoreData.PCraftRef;
			// Burst with 5 rounds takes inventory slot 0, whose ammo count is read below.
			Game.Equip(WeaponType.Burst, 5);
			// Adds a drop straight to the drop list at the craft's position, so it touches the
			// craft on the next frame.
			Func<Drop, Drop> dropAtCraft = drop =>
			{
				drop.Pos.X = craft.Pos.X;
				drop.Pos.Y = craft.Pos.Y;
				CoreData.Drops.Add(drop);
				return drop;
			};

			Drop spread = dropAtCraft(new Drop(DropStayType.Temporary, WeaponType.Spread));
			Drop burst = dropAtCraft(new Drop(DropStayType.Temporary, WeaponType.Burst));
			game.Frames(2);
			// 5 + AmmoDropsBurst: the Burst ammo was added to the 5 rounds already held.
			Assert.Equal(5 + Config.AmmoDropsBurst, CoreData.Inventory.GetAmmoCount(0));
			Assert.DoesNotContain(burst, CoreData.Drops);
			// No Spread gun is equipped, so its ammo stays.
			Assert.Contains(spread, CoreData.Drops);
			Assert.False(spread.Captured);

			CoreData.Inventory.SetO2(100);
			Drop o2 = dropAtCraft(new Drop(DropStayType.Temporary));
			game.Frames(2);
			// Starting from 100, the tank must bring O2 to between 140 and 150.
			Assert.InRange(CoreData.Inventory.GetO2(), 140, 150);
			Assert.DoesNotContain(o2, CoreData.Drops);
			// With the load full, a tank stays.
			CoreData.Inventory.SetO2(Config.MaxLoad - 50);
			o2 = dropAtCraft(new Drop(DropStayType.Temporary));
			game.Frames(2);
			Assert.False(o2.Captured);

			Drop weapon = dropAtCraft(new DropWeapon(0, DropStayType.Temporary, new Weapon(0, -1, -1, false, true, 1, 2, 3, 4)));
			game.Frames(1);
			Assert.True(weapon.Captured);
			Assert.Equal(2, CoreData.Inventory.GetWeaponCount());
			// Drops added here never enter PlacedStat, so it stays empty.
			Assert.Empty(CoreData.PlacedStat);
			game.Frames(30);
			Assert.Contains("sound: /Application/Data/SE/el-sound02_normalize_22k16mono.wav", game.TakeOutput());
		}

		[Fact]
		public void TheRadarBeepsFasterAsAnArtifactComesCloserAndStopsWhenItIsTaken()
		{
			Game game = Game.QuietDive();
			Artifact artifact = CoreData.Artifacts.Single(a => a.ID == 0);
			// Artifact 0 is far enough away at 450 units for only the slow 3-second beep, yet is
			// still detected.
			moveCraft(artifact.Pos.X + 450.0f, artifact.Pos.Y);
			game.Frames(120);
			Assert.Equal(0, CoreData.DetectedArtifact);
			string far = game.TakeOutput();
			Assert.Contains("sound: /Application/Data/SE/beep_notification-007_3sec_22k16mono.wav", far);
			Assert.DoesNotContain("beep_notification-007_1sec", far);

			// At 100 units the faster 1-second beep plays within 75 frames.
			moveCraft(artifact.Pos.X + 100.0f, artifact.Pos.Y);
			game.Frames(75);
			Assert.Contains("sound: /Application/Data/SE/beep_notification-007_1sec_22k16mono.wav", game.TakeOutput());

			moveCraft(artifact.Pos.X, artifact.Pos.Y);
			game.Frames(2);
			// Taking the artifact clears the detection to -1, and the beeps stop.
			Assert.Equal(-1, CoreData.DetectedArtifact);
			game.Frames(90);
			Assert.DoesNotContain("beep_notification", game.TakeOutput());
		}

		[Fact]
		public void TheLastArtifactEndsTheDiveTrulyOnlyWithEveryOther()
		{
			Game game = Game.QuietDive();
			MainData data = game.MainData;
			// checkArtifactCount is private to MarineMain, so it is reached through reflection and
			// invoked on the running scene.
			MethodInfo check = typeof(MarineMain).GetMethod("checkArtifactCount", BindingFlags.NonPublic | BindingFlags.Instance);
			// Marks every artifact except ID 0 and the last ID, which is not enough to start the
			// epilogue.
			for (int id = 1; id < Config.MaxArtifactCount - 1; id++)
			{
				CoreData.ArtifactsStat[id] = 1;
			}
			check.Invoke(game.Scene, null);
			Assert.False(data.TransEpilogue);

			CoreData.ArtifactsStat[Config.MaxArtifactCount - 1] = 1;
			check.Invoke(game.Scene, null);
			Assert.True(data.TransEpilogue);
			// The last artifact starts the epilogue, but the true ending also needs artifact 0.
			Assert.False(data.Denouement);

			CoreData.ArtifactsStat[0] = 1;
			check.Invoke(game.Scene, null);
			Assert.True(data.Denouement);
		}
	}
}
