using System.IO;
using System.Reflection;
using Marine;
using Marine.Actor;
using Marine.Gear;
using Marine.Scene;
using Xunit;

namespace Marine.Tests
{
	public class CampTests
	{
		const string EquipSound = "sound: /Application/Data/SE/belviria_equip.wav";
		const string EquipOutSound = "sound: /Application/Data/SE/belviria_equip_out.wav";
		const string CancelSound = "sound: /Application/Data/SE/belviria_cancel_22k16mono.wav";
		const string BackSound = "sound: /Application/Data/SE/belviria_back.wav";

		/// <summary>
		/// Swims west from the start into the start camp and waits until the craft has docked and
		/// the assembly screen is open.
		/// </summary>
		internal static void EnterStartCamp(Game game)
		{
			game.Pad("- 200 LX=-1");
			for (int i = 0; i < 200 && !(game.Scene is CampScene); i++)
			{
				game.Frames(1);
			}
			Assert.IsType<CampScene>(game.Scene);
			game.Pad("");
			FieldInfo campData = typeof(CampScene).GetField("campData", BindingFlags.NonPublic | BindingFlags.Instance);
			for (int i = 0; i < 150 && ((CampData)campData.GetValue(game.Scene)).Phase == 0; i++)
			{
				game.Frames(1);
			}
			Assert.Equal(1, ((CampData)campData.GetValue(game.Scene)).Phase);
			// The panels slide in.
			game.Frames(35);
		}

		/// <summary>
		/// Runs the camp on from the closed assembly screen until the dive takes over again.
		/// </summary>
		internal static void LeaveCamp(Game game)
		{
			for (int i = 0; i < 300 && game.Scene.GetType() != typeof(MarineMain); i++)
			{
				game.Frames(1);
			}
			Assert.IsType<MarineMain>(game.Scene);
		}

		/// <summary>
		/// A press and a frame without it, so that the next press is a new one.
		/// </summary>
		internal static void Tap(Game game, string buttons)
		{
			game.Press(buttons);
			game.Frames(1);
		}

		[Fact]
		public void TheStartCampRefillsHealsAndSavesThenSendsTheCraftOn()
		{
			Game game = Game.QuietDive();
			PlayerCraft craft = CoreData.PCraftRef;
			Inventory inventory = CoreData.Inventory;
			inventory.SetWeapon(0, true, Origin.Generic, WeaponType.Burst, 0, 20, 40, 54, -1, null, null, false, false);
			inventory.EquipWeapon(0, 0);
			inventory.LoseAmmo(15);
			inventory.SetO2(100);
			craft.Health = 120;
			CoreData.ScalesStat[4] = 1;
			CoreData.ScalesStat[5] = 0;

			EnterStartCamp(game);
			Camp camp = CoreData.Camps.Find(c => c.ID == 0);
			Assert.Same(camp, ((MainData)typeof(MarineMain).GetField("mainData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game.Scene)).EnteringCampRef);
			Assert.Equal(1, CoreData.CampsStat[0]);
			Assert.Equal(0, CoreData.LastCampID);
			Assert.Equal(20, inventory.GetAmmoCount(0));
			Assert.Equal(400 - 54, inventory.GetO2());

			game.Press("Cross");
			LeaveCamp(game);
			// One scale with a value counts.
			Assert.Equal(PlayerCraft.BaseMaxHealth + PlayerCraft.MaxHealthPerScale, craft.MaxHealth);
			Assert.Equal(craft.MaxHealth, craft.Health);
			Assert.InRange(CoreData.CraftRespawnX, camp.Pos.X - 0.1f, camp.Pos.X + 0.1f);
			Assert.True(File.Exists(Config.RecordFilePath));
			Assert.False(CoreData.Saving);
			Assert.InRange(craft.Pos.X, camp.Pos.X + 9.9f, camp.Pos.X + 10.1f);
		}

		[Fact]
		public void TheAssemblyScreenEquipsUnequipsAndKeepsAnOverloadFromLeaving()
		{
			Game game = Game.QuietDive();
			Inventory inventory = CoreData.Inventory;
			inventory.SetWeapon(0, true, Origin.Generic, WeaponType.Burst, 2, 40, 40, 250, -1, null, null, false, false);
			inventory.SetWeapon(1, true, Origin.Generic, WeaponType.Mine, 2, 12, 12, 200, -1, null, null, false, false);
			EnterStartCamp(game);
			game.TakeOutput();

			// Slot 0 takes the first weapon of the stock, slot 1 the second.
			Tap(game, "Circle");
			Tap(game, "Circle");
			Assert.Equal(0, inventory.GetEquipRef(0).WeaponIndex);
			Assert.Contains(EquipSound, game.TakeOutput());
			Tap(game, "Down");
			Tap(game, "Circle");
			Tap(game, "Right");
			Tap(game, "Circle");
			Assert.Equal(1, inventory.GetEquipRef(1).WeaponIndex);

			// 450 of weapons is more than the craft carries.
			Tap(game, "Cross");
			Assert.Contains(CancelSound, game.TakeOutput());
			game.Frames(40);
			Assert.IsType<CampScene>(game.Scene);

			Tap(game, "Square");
			Assert.Equal(-1, inventory.GetEquipRef(1).WeaponIndex);
			Assert.Equal(400 - 250, inventory.GetO2());
			Assert.Contains(EquipOutSound, game.TakeOutput());
			Tap(game, "Cross");
			Assert.Contains(BackSound, game.TakeOutput());
			LeaveCamp(game);
			Assert.Equal(0, inventory.GetEquipRef(0).WeaponIndex);
		}
	}
}
