using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Rat;
using Rat.Snd;
using Marine.Actor;
using Marine.Gear;
using Marine.View;

namespace Marine.Scene
{
	/// <summary>
	/// The record: written at camps, after a game over and after the epilogue, read back for Continue.
	/// Config.RecordFilePath holds a 4-byte checksum of the text, then the text in UTF-16, as
	/// TitleScene.checkSettings reads it: the title's settings first, then the game's state, each
	/// part a tag with its labelled values, followed by its entries one a line.
	/// </summary>
	public partial class MarineMain
	{
		/// <summary>
		/// Records the state as it is now into CoreData.RecordBuff; updateSaveRecord writes it out
		/// over the next frames, while CoreData.Saving is true.
		/// </summary>
		protected void beginSaveRecord ()
		{
			CoreData.Saving = true;
			CoreData.SavePhase = 1;
			StringBuilder buff = CoreData.RecordBuff;
			buff.Clear ();
			buff.AppendLine ("<Language> Index:" + (int)gameData.SelectedLanguage);
			buff.AppendLine ("<EnterButton> Index:" + (MarineInput.CircleIsEnter ? 0 : 1));

			Inventory inventory = CoreData.Inventory;
			buff.AppendLine ("<Inventory> O2:" + inventory.GetO2 () + " Selection:" + inventory.GetSelectionIndex ());
			// A weapon a line: exist, origin, type, level, ammo, max ammo, weight, unique id, the
			// four mods and their levels, no-drop, new.
			buff.AppendLine ("<Weapons> Count:" + Config.InventoryWeaponSize);
			for (int i = 0; i < Config.InventoryWeaponSize; i++) {
				Weapon weapon = inventory.GetWeaponRef (i);
				buff.Append ((weapon.Exist ? 1 : 0) + " " + (int)weapon.Origin + " " + (int)weapon.WType + " " + weapon.BaseLevel + " " +
					weapon.InitAmmoCount + " " + weapon.MaxAmmoCount + " " + weapon.BaseWeight + " " + weapon.UniqueWeaponID);
				for (int m = 0; m < Config.MaxModCount; m++) {
					buff.Append (" " + (int)weapon.Mods [m] + " " + weapon.ModLevels [m]);
				}
				buff.AppendLine (" " + (weapon.IsNoDrop ? 1 : 0) + " " + (weapon.IsNew ? 1 : 0));
			}
			// A slot a line: its weapon index and ammo.
			buff.AppendLine ("<Equipments> Count:" + Config.EquipmentSize);
			for (int i = 0; i < Config.EquipmentSize; i++) {
				buff.AppendLine (inventory.GetEquipRef (i).WeaponIndex + " " + inventory.GetEquipRef (i).AmmoCount);
			}

			appendStat (buff, "<PlacedStat>", CoreData.PlacedStat);
			appendStat (buff, "<ScalesStat>", CoreData.ScalesStat);
			appendStat (buff, "<ArtifactsStat>", CoreData.ArtifactsStat);
			appendStat (buff, "<CampsStat>", CoreData.CampsStat);
			appendStat (buff, "<MusicStat>", CoreData.MusicStat);
			appendStat (buff, "<BiologistStat>", CoreData.BiologistStat);
			buff.AppendLine ("<Achievements> Count:" + CoreData.Achievements.List.Count);
			foreach (Achievement achi in CoreData.Achievements.List.Values) {
				buff.AppendLine (achi.Id + " " + achi.Acquired);
			}

			// Only the cells found in some way are written, each as its centre and state.
			StringBuilder cells = new StringBuilder ();
			int cellCount = 0;
			int lengthX = (int)((MapDef.MaxPosX () - MapDef.MinPosX ()) / LitSubArea.CellSize);
			int lengthY = (int)((MapDef.MaxPosY () - MapDef.MinPosY ()) / LitSubArea.CellSize);
			for (int cx = 0; cx < lengthX; cx++) {
				for (int cy = 0; cy < lengthY; cy++) {
					float x = MapDef.MinPosX () + cx * LitSubArea.CellSize + LitSubArea.CellSizeHalf;
					float y = MapDef.MinPosY () + cy * LitSubArea.CellSize + LitSubArea.CellSizeHalf;
					byte found = CoreData.FoundArea.GetFound (x, y);
					if (found != FoundArea.NotFound) {
						cells.AppendLine (x + " " + y + " " + found);
						cellCount++;
					}
				}
			}
			buff.AppendLine ("<FoundArea> Count:" + cellCount);
			buff.Append (cells);

			buff.AppendLine ("<Respawn> X:" + CoreData.CraftRespawnX + " Y:" + CoreData.CraftRespawnY);
			buff.AppendLine ("<LastCamp> ID:" + CoreData.LastCampID);
			buff.AppendLine ("<LastKilled> Valid:" + CoreData.LastKilledValid + " X:" + CoreData.LastKilledX + " Y:" + CoreData.LastKilledY);
			buff.AppendLine ("<DeathCount> Count:" + CoreData.DeathCount);
			buff.AppendLine ("<NamedSlayed> Named0:" + (CoreData.Named0Slayed ? 1 : 0) +
				" Named1:" + (CoreData.Named1Slayed ? 1 : 0) + " Named2:" + (CoreData.Named2Slayed ? 1 : 0));
			buff.AppendLine ("<CraftRotateSense> Index:" + CoreData.CraftRotateSense);
			buff.AppendLine ("<PlayingMusic> ID:" + CoreData.PlayingMusicID);
			buff.AppendLine ("<EventFlags> Count:" + mainData.EventFlags.Count);
			foreach (KeyValuePair<string, int> flag in mainData.EventFlags) {
				buff.AppendLine (flag.Key + " " + flag.Value);
			}
		}

		/// <summary>
		/// One step a frame: the text becomes the checksum and its bytes, they go to the temporary
		/// file, and that file takes the record's place, so a record on disk is always whole.
		/// Returns true once the record is written.
		/// </summary>
		protected bool updateSaveRecord ()
		{
			if (CoreData.SavePhase == 1) {
				string text = CoreData.RecordBuff.ToString ();
				byte[] textBytes = Encoding.Unicode.GetBytes (text);
				CoreData.WriteBuffer = new byte[4 + textBytes.Length];
				BitConverter.GetBytes (CoreData.GetRecordCheckSum (text)).CopyTo (CoreData.WriteBuffer, 0);
				textBytes.CopyTo (CoreData.WriteBuffer, 4);
				CoreData.SavePhase = 2;
				return false;
			}
			if (CoreData.SavePhase == 2) {
				File.WriteAllBytes (Config.TmpRecordPath, CoreData.WriteBuffer);
				CoreData.SavePhase = 3;
				return false;
			}
			File.Delete (Config.RecordFilePath);
			File.Move (Config.TmpRecordPath, Config.RecordFilePath);
			CoreData.WriteBuffer = null;
			CoreData.SavePhase = 0;
			CoreData.Saving = false;
			return true;
		}

		/// <summary>
		/// Reads the record that TitleScene.checkSettings reads back into CoreData and mainData,
		/// and puts the craft at the respawn point. The title has already taken the settings. A
		/// record that is missing, too short or fails its checksum leaves the new game as it is
		/// and gives false.
		/// </summary>
		protected bool loadRecord ()
		{
			// A temporary file alone is a record whose replacing was cut short.
			string filePath = File.Exists (Config.RecordFilePath) ? Config.RecordFilePath : Config.TmpRecordPath;
			bool isRecord = true;
			// A debug record takes priority and has no checksum, as checkSettings reads it.
			if (File.Exists (Config.DebugRecordPath)) {
				filePath = Config.DebugRecordPath;
				isRecord = false;
			}
			if (!File.Exists (filePath)) {
				return false;
			}
			byte[] fileBytes = File.ReadAllBytes (filePath);
			if (fileBytes.Length < 4) {
				return false;
			}
			string totalText;
			if (isRecord) {
				totalText = Encoding.Unicode.GetString (fileBytes, 4, fileBytes.Length - 4);
				if (CoreData.GetRecordCheckSum (totalText) != BitConverter.ToInt32 (fileBytes, 0)) {
					return false;
				}
			} else {
				totalText = Encoding.Unicode.GetString (fileBytes, 0, fileBytes.Length - 4);
			}

			char[] delimiterChars = {' ', '\n', '\r', '\t', '(', ')', ',', ':', ';'};
			string[] words = totalText.Split (delimiterChars, StringSplitOptions.RemoveEmptyEntries);
			// The language and enter button, three words each, are the title's.
			int iter = 6;

			Inventory inventory = CoreData.Inventory;
			iter++;
			int o2 = readLabelled (words, ref iter);
			int selection = readLabelled (words, ref iter);
			iter++;
			int weaponCount = readLabelled (words, ref iter);
			for (int i = 0; i < weaponCount; i++) {
				bool exist = readInt (words, ref iter) != 0;
				Origin origin = (Origin)readInt (words, ref iter);
				WeaponType wType = (WeaponType)readInt (words, ref iter);
				int level = readInt (words, ref iter);
				int initAmmo = readInt (words, ref iter);
				int maxAmmo = readInt (words, ref iter);
				int weight = readInt (words, ref iter);
				int uniqueID = readInt (words, ref iter);
				Modifier[] mods = new Modifier[Config.MaxModCount];
				int[] modLevels = new int[Config.MaxModCount];
				for (int m = 0; m < Config.MaxModCount; m++) {
					mods [m] = (Modifier)readInt (words, ref iter);
					modLevels [m] = readInt (words, ref iter);
				}
				bool noDrop = readInt (words, ref iter) != 0;
				bool isNew = readInt (words, ref iter) != 0;
				inventory.SetWeapon (i, exist, origin, wType, level, initAmmo, maxAmmo, weight, uniqueID, mods, modLevels, noDrop, isNew);
			}
			iter++;
			int equipCount = readLabelled (words, ref iter);
			for (int i = 0; i < equipCount; i++) {
				inventory.GetEquipRef (i).WeaponIndex = readInt (words, ref iter);
				inventory.GetEquipRef (i).AmmoCount = readInt (words, ref iter);
			}
			// The selection goes round the equipped slots until it is the recorded one.
			for (int i = 0; i < Config.EquipmentSize && inventory.GetSelectionIndex () != selection; i++) {
				inventory.SelectNext ();
			}
			inventory.SetO2 (o2);

			readStat (words, ref iter, CoreData.PlacedStat);
			readStat (words, ref iter, CoreData.ScalesStat);
			readStat (words, ref iter, CoreData.ArtifactsStat);
			readStat (words, ref iter, CoreData.CampsStat);
			readStat (words, ref iter, CoreData.MusicStat);
			readStat (words, ref iter, CoreData.BiologistStat);
			iter++;
			int achiCount = readLabelled (words, ref iter);
			for (int i = 0; i < achiCount; i++) {
				int id = readInt (words, ref iter);
				CoreData.Achievements.List [id].Acquired = readInt (words, ref iter);
			}
			iter++;
			int cellCount = readLabelled (words, ref iter);
			for (int i = 0; i < cellCount; i++) {
				float x = float.Parse (words [iter++]);
				float y = float.Parse (words [iter++]);
				CoreData.FoundArea.SetFound (x, y, (byte)readInt (words, ref iter));
			}

			iter++;
			CoreData.CraftRespawnX = readLabelledFloat (words, ref iter);
			CoreData.CraftRespawnY = readLabelledFloat (words, ref iter);
			iter++;
			CoreData.LastCampID = readLabelled (words, ref iter);
			iter++;
			CoreData.LastKilledValid = readLabelled (words, ref iter);
			CoreData.LastKilledX = readLabelledFloat (words, ref iter);
			CoreData.LastKilledY = readLabelledFloat (words, ref iter);
			iter++;
			CoreData.DeathCount = readLabelled (words, ref iter);
			iter++;
			CoreData.Named0Slayed = readLabelled (words, ref iter) != 0;
			CoreData.Named1Slayed = readLabelled (words, ref iter) != 0;
			CoreData.Named2Slayed = readLabelled (words, ref iter) != 0;
			iter++;
			CoreData.CraftRotateSense = readLabelled (words, ref iter);
			iter++;
			CoreData.PlayingMusicID = readLabelled (words, ref iter);
			iter++;
			int flagCount = readLabelled (words, ref iter);
			for (int i = 0; i < flagCount; i++) {
				string key = words [iter++];
				mainData.EventFlags [key] = readInt (words, ref iter);
			}

			// The craft comes back at the respawn point, its max health raised by the scales found
			// as a camp raises it, fully healed and its oxygen filled (a record written at a game
			// over holds the oxygen that ran out).
			PlayerCraft craft = CoreData.PCraftRef;
			craft.Pos.X = CoreData.CraftRespawnX;
			craft.Pos.Y = CoreData.CraftRespawnY;
			craft.UpdateMaxHealth (countRecorded (CoreData.ScalesStat));
			craft.Health = craft.MaxHealth;
			inventory.FillWithO2 ();
			return true;
		}

		private static void appendStat (StringBuilder buff, string tag, Dictionary<int, int> stat)
		{
			buff.AppendLine (tag + " Count:" + stat.Count);
			foreach (KeyValuePair<int, int> pair in stat) {
				buff.AppendLine (pair.Key + " " + pair.Value);
			}
		}

		private static void readStat (string[] words, ref int iter, Dictionary<int, int> stat)
		{
			iter++;
			int count = readLabelled (words, ref iter);
			for (int i = 0; i < count; i++) {
				int key = readInt (words, ref iter);
				stat [key] = readInt (words, ref iter);
			}
		}

		private static int readInt (string[] words, ref int iter)
		{
			return int.Parse (words [iter++]);
		}

		/// <summary>
		/// The number after a label; the label is skipped.
		/// </summary>
		private static int readLabelled (string[] words, ref int iter)
		{
			iter++;
			return int.Parse (words [iter++]);
		}

		private static float readLabelledFloat (string[] words, ref int iter)
		{
			iter++;
			return float.Parse (words [iter++]);
		}
	}
}
