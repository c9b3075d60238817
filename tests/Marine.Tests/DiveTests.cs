/*
 * Drives a dive frame by frame through the Game helper and checks how the player's craft answers
 * the pad. It covers stick movement and the Cross slowdown, turning at each rotate sense, the L
 * boost, the Circle light, firing each weapon kind, oxygen use, hits followed by invincibility,
 * and map tiles streaming around the craft. Each test starts from Game.QuietDive, so no event
 * scene takes over the frames. Results are read from the shared CoreData state and from the sound
 * lines that TakeOutput collects from standard error. A pad script holds its buttons and axes for
 * the given frame count, while Press holds buttons for a single frame.
 */
using System;
using System.Linq;
using Marine;
using Marine.Actor;
using Marine.Gear;
using Xunit;

namespace Marine.Tests
{
	public class DiveTests
	{
		/// <summary>
		/// Moves with the left stick for 30 frames, then for 30 more with Cross held, and compares
		/// the two distances; then places the craft near the cave floor and pushes it there.
		/// </summary>
		[Fact]
		public void TheLeftStickMovesTheCraftCrossSlowsItAndAWallStopsIt()
		{
			Game game = Game.QuietDive();
			PlayerCraft craft = CoreData.PCraftRef;
			float startX = craft.Pos.X;
			game.Pad("- 30 LX=1");
			game.Frames(30);
			float fullMove = craft.Pos.X - startX;
			// Thirty frames at 0.033 s each is about one second, in which the craft must cover
			// more than 25 units; the movement also plays a water sound.
			Assert.True(fullMove > 25.0f);
			Assert.Contains("sound: /Application/Data/SE/liquid_water_synthetic_boiling-001_shorten", game.TakeOutput());

			startX = craft.Pos.X;
			game.Pad("Cross 30 LX=1");
			game.Frames(30);
			// With Cross held, the distance must be positive but at most 45% of the free run; for
			// example, a free run of 60 allows 1 to 27.
			Assert.InRange(craft.Pos.X - startX, 1.0f, fullMove * 0.45f);

			// The cave band ends at y = -2000 below the start.
			craft.Pos.Y = -1980.0f;
			game.Pad("- 60 LY=1");
			game.Frames(60);
			// Starting 20 units above the band's end, 60 frames of pushing must not take the craft
			// past -2000, nor let it rise above -1900.
			Assert.InRange(craft.Pos.Y, -2000.0f, -1900.0f);
		}

		[Fact]
		public void TheRightStickTurnsTheCraftAtTheChosenSense()
		{
			Game game = Game.QuietDive();
			PlayerCraft craft = CoreData.PCraftRef;
			float[] turned = new float[2];
			int[] senses = { (int)RotateSense.Hard, (int)RotateSense.Light };
			// Runs the same 10-frame turn once for each sense, each time facing right with no turn
			// built up, so only the sense differs between the two angles.
			for (int i = 0; i < 2; i++)
			{
				CoreData.CraftRotateSense = senses[i];
				craft.FaceTo(1.0f, 0.0f);
				// Clears the ratio the first pass built up, so the second pass starts from rest as
				// well.
				craft.RotateRatio = 0.0f;
				game.Pad("- 10 RY=-1");
				game.Frames(10);
				turned[i] = craft.Angle.Rad;
			}
			// CraftRotateSense is shared static state, so it is set back to -1 before any later
			// test reads it.
			CoreData.CraftRotateSense = -1;
			Assert.True(turned[1] > 0.0f);
			// Both senses must turn the craft a positive angle away from 0, and Hard must turn it
			// further than Light.
			Assert.True(turned[0] > turned[1]);
		}

		[Fact]
		public void LBoostsTheCraftForFiveOxygen()
		{
			Game game = Game.QuietDive();
			int o2 = CoreData.Inventory.GetO2();
			game.Press("L");
			game.Frames(30);
			// BoostTime is still above zero after 30 frames, about one second, so the boost lasts
			// longer than that.
			Assert.True(CoreData.PCraftRef.BoostTime > 0.0f);
			string output = game.TakeOutput();
			Assert.Contains("sound: /Application/Data/SE/mechanical_machine_spring_slow-001_pitch_22k16mono.wav", output);
			Assert.Contains("sound: /Application/Data/SE/liquid_water_synthetic_boiling-002_shorten_22k16mono.wav", output);
			// One second of breathing costs 2, the boost 5 more.
			Assert.InRange(o2 - CoreData.Inventory.GetO2(), 6, 8);
		}

		[Fact]
		public void CircleSwitchesTheLightThatFindsTheWayAhead()
		{
			Game game = Game.QuietDive();
			PlayerCraft craft = CoreData.PCraftRef;
			// Two frames let the light cast its rays before the lit spots are counted.
			game.Frames(2);
			Assert.Equal(Config.LightRayCount, CoreData.LitSpots.Count);
			Assert.Equal(FoundArea.Found, CoreData.FoundArea.GetFound(craft.Pos.X + 30.0f, craft.Pos.Y));

			game.Press("Circle");
			game.Frames(1);
			// One Circle press plus one frame turns the light off, and the lit spot list is
			// already empty by then.
			Assert.False(craft.LightPowerON);
			Assert.Empty(CoreData.LitSpots);
		}

		[Fact]
		public void REachWeaponKindFiresItsShellAndAnEmptyClipClicks()
		{
			Game game = Game.QuietDive();
			var kinds = new[] {
				Tuple.Create(WeaponType.Burst, typeof(ShellBurst)),
				Tuple.Create(WeaponType.Spread, typeof(ShellSpread)),
				Tuple.Create(WeaponType.Homing, typeof(ShellHoming)),
				Tuple.Create(WeaponType.Explosive, typeof(ShellExplosive)),
				Tuple.Create(WeaponType.Mine, typeof(ShellMine)),
			};
			foreach (var kind in kinds)
			{
				// Before each shot, 70 frames pass and the shell list is cleared, so only the new
				// shell is checked; a full clip of 10 must drop to 9 after one press.
				game.Frames(70);
				CoreData.Shells.Clear();
				Game.Equip(kind.Item1, 10);
				game.Press("R");
				Assert.Contains(CoreData.Shells, shell => shell.GetType() == kind.Item2);
				Assert.Equal(9, CoreData.Inventory.GetAmmoCount(0));
			}

			// An explosive shell that flies out its range in open water blasts all the same.
			game.Frames(70);
			CoreData.Shells.Clear();
			Game.Equip(WeaponType.Explosive, 10);
			game.Press("R");
			// Drops the firing output, so the later check sees only sounds from the shell's flight
			// and blast.
			game.TakeOutput();
			game.Frames(60);
			// After 60 frames the shell is gone from the list and the blast sound has played,
			// though it hit nothing.
			Assert.Empty(CoreData.Shells);
			Assert.Contains("sound: /Application/Data/SE/explosion_medium_distant-001_22k16mono.wav", game.TakeOutput());

			game.Frames(70);
			// With a clip of 0, the press must fire nothing and play the click sound instead.
			Game.Equip(WeaponType.Burst, 0);
			game.TakeOutput();
			game.Press("R");
			Assert.Contains("sound: /Application/Data/SE/belviria_cancel_22k16mono.wav", game.TakeOutput());
		}

		[Fact]
		public void OxygenFallsWithTimeAndWarnsWhenLow()
		{
			Game game = Game.QuietDive();
			int o2 = CoreData.Inventory.GetO2();
			game.Frames(60);
			// Sixty frames, about two seconds, must cost 3 to 5 oxygen, which is about 2 a second.
			Assert.InRange(o2 - CoreData.Inventory.GetO2(), 3, 5);

			// At 13 oxygen, another 60 frames must bring the low-oxygen warning sound.
			CoreData.Inventory.SetO2(13);
			game.Frames(60);
			Assert.Contains("sound: /Application/Data/SE/belviria_o2limit.wav", game.TakeOutput());
		}

		[Fact]
		public void AHitCostsHealthThenTheCraftIsBrieflyInvincible()
		{
			Game game = Game.QuietDive();
			PlayerCraft craft = CoreData.PCraftRef;
			int health = craft.Health;
			// The first argument is the damage taken, and the hit comes from 5 units to the
			// craft's right, so the knock must push the craft left.
			craft.HitAttack(50, null, craft.Pos.X + 5.0f, craft.Pos.Y, 0.0f, 0.0f);
			Assert.Equal(health - 50, craft.Health);
			Assert.Contains("sound: /Application/Data/SE/impact_hollow_metal_body_hit-001_pitch_echo_22k16mono.wav", game.TakeOutput());
			// Knocked away from the hit.
			Assert.True(craft.Veloc.X < 0.0f);

			// A second hit straight after the first costs nothing, because the craft is briefly
			// invincible.
			craft.HitAttack(50, null, craft.Pos.X + 5.0f, craft.Pos.Y, 0.0f, 0.0f);
			Assert.Equal(health - 50, craft.Health);
			// Thirty-five frames, a little over one second, end that invincibility, so the third
			// hit costs another 50.
			game.Frames(35);
			craft.HitAttack(50, null, craft.Pos.X + 5.0f, craft.Pos.Y, 0.0f, 0.0f);
			Assert.Equal(health - 100, craft.Health);
		}

		[Fact]
		public void TilesAroundTheCraftStreamInAndFarOnesAreReleased()
		{
			Game game = Game.QuietDive();
			// Tile slot [8,7] is loaded at the start and [11,4] is not; after 60 frames with the
			// craft at (2900, -1100), the two have swapped.
			Assert.NotNull(CoreData.MapDefs[8, 7]);
			Assert.Null(CoreData.MapDefs[11, 4]);
			CoreData.PCraftRef.Pos.X = 2900.0f;
			CoreData.PCraftRef.Pos.Y = -1100.0f;
			game.Frames(60);
			Assert.NotNull(CoreData.MapDefs[11, 4]);
			Assert.Null(CoreData.MapDefs[8, 7]);
		}
	}
}
