using System;
using System.Collections.Generic;
using Rat;
using Rat.Inp;
using Rat.Snd;
using Rat.Wnd;
using Marine.Actor;
using Marine.Gear;
using Marine.View;

namespace Marine.Scene
{
	/// <summary>
	/// The pause menu and its screens, weapon switching, music select and achievements.
	/// </summary>
	public partial class MarineMain
	{
		/// <summary>
		/// Set in mainData.EventFlags once the map has shown its first-time hint.
		/// </summary>
		private const string FlagMapViewHint = "FlagMapViewHint";

		private bool menuOpened = false;
		private MenuScenePhase menuPhase = MenuScenePhase.MainMenu;
		/// <summary>
		/// Null while the map is open straight from the dive.
		/// </summary>
		private MainMenu mainMenu = null;
		private WindowBase menuView = null;
		private float mapCenterX;
		private float mapCenterY;
		private float mapHalfHeight;

		/// <summary>
		/// True while a menu is open; the dive stands still then. In the dive, Start opens the
		/// main menu, Select the map (its release closes it), Up and Down switch the weapon slot
		/// and Square opens the music select.
		/// </summary>
		protected bool updateMenu (float subTime)
		{
			GPad pad = GPad.Instance ();
			if (!menuOpened) {
				if (!mainData.SelectingBGM) {
					if (pad.CheckTrigStart ()) {
						mainMenu = new MainMenu ();
						openMenu (MenuScenePhase.MainMenu, mainMenu);
						return true;
					}
					if (pad.CheckTrigSelect ()) {
						mainMenu = null;
						openMap ();
						return true;
					}
					if (pad.CheckTrigUp ()) {
						mainData.EquipedView.SelectPrev ();
					}
					if (pad.CheckTrigDown ()) {
						mainData.EquipedView.SelectNext ();
					}
				}
				return updateMusicSelect (subTime);
			}

			// A screen joins viewList from the frame after it opens, so the button that opened
			// it is not read by it again.
			if (!viewList.Contains (menuView)) {
				viewList.Add (menuView);
			}
			MusicPlayer.SetBGMVolume (Config.MusicVolumeMenu);

			switch (menuPhase) {
			case MenuScenePhase.MainMenu:
				switch (mainMenu.Result) {
				case MainMenuResult.Profile:
					ProfileView profile = new ProfileView ();
					profile.DoStart ();
					openMenu (MenuScenePhase.Profile, profile);
					break;
				case MainMenuResult.Invent:
					InventManageView manage = new InventManageView (CoreData.Inventory, false);
					manage.DoStart ();
					openMenu (MenuScenePhase.Manage, manage);
					break;
				case MainMenuResult.Map:
					openMap ();
					break;
				case MainMenuResult.Exit:
					closeMenu ();
					break;
				}
				break;
			case MenuScenePhase.Profile:
				if (((ProfileView)menuView).IsFinished ()) {
					backToMainMenu ();
				}
				break;
			case MenuScenePhase.Manage:
				if (((InventManageView)menuView).IsFinished ()) {
					backToMainMenu ();
				}
				break;
			case MenuScenePhase.Map:
				updateMapRange (subTime);
				MapView map = (MapView)menuView;
				// Select leaves the whole menu; cancel goes back to the main menu it came from.
				if (map.IsFinished ()) {
					if (mainMenu == null || map.IsFinishedBySelectButton ()) {
						closeMenu ();
					} else {
						backToMainMenu ();
					}
				}
				break;
			}
			return true;
		}

		/// <summary>
		/// The screen shown now is replaced by view; the first screen hides the equipment HUD.
		/// </summary>
		private void openMenu (MenuScenePhase phase, WindowBase view)
		{
			if (!menuOpened) {
				mainData.EquipedView.CloseTrigger ();
			}
			viewList.Remove (menuView);
			menuOpened = true;
			menuPhase = phase;
			menuView = view;
		}

		private void backToMainMenu ()
		{
			mainMenu.DoStart ();
			openMenu (MenuScenePhase.MainMenu, mainMenu);
		}

		private void closeMenu ()
		{
			viewList.Remove (menuView);
			menuView = null;
			mainMenu = null;
			menuOpened = false;
			mainData.EquipedView.OpenTrigger ();
		}

		/// <summary>
		/// The map opens on the range initializeMapShowSize left, with its hint the first time.
		/// </summary>
		private void openMap ()
		{
			MapView map = new MapView (!mainData.EventFlags.ContainsKey (FlagMapViewHint));
			mainData.EventFlags [FlagMapViewHint] = 1;
			map.DoStart ();
			mapCenterX = mainData.MapShowPosCenterX;
			mapCenterY = mainData.MapShowPosCenterY;
			mapHalfHeight = mainData.MapShowHalfHeight;
			openMenu (MenuScenePhase.Map, map);
			updateMapRange (0.0f);
		}

		/// <summary>
		/// The left stick moves the map, the right stick zooms it and the enter button brings it
		/// back onto the craft, as the map's hint tells.
		/// </summary>
		private void updateMapRange (float subTime)
		{
			GPad pad = GPad.Instance ();
			mapHalfHeight *= 1.0f + pad.GetAnalogRY () * Config.MapZoomSpeed;
			mapHalfHeight = Math.Min (Config.MapViewMaxHeight, Math.Max (Config.MapViewMinHeight, mapHalfHeight));
			mapCenterX += pad.GetAnalogLX () * Config.MapMovingSpeed * mapHalfHeight * subTime;
			mapCenterY -= pad.GetAnalogLY () * Config.MapMovingSpeed * mapHalfHeight * subTime;
			if (MarineInput.CheckTrigEnter ()) {
				mapCenterX = CoreData.PCraftRef.Pos.X;
				mapCenterY = CoreData.PCraftRef.Pos.Y;
			}
			mapCenterX = Math.Min (Config.MapViewMaxPoxX, Math.Max (Config.MapViewMinPoxX, mapCenterX));
			mapCenterY = Math.Min (Config.MapViewMaxPoxY, Math.Max (Config.MapViewMinPoxY, mapCenterY));
			float halfWidth = mapHalfHeight * Config.MapViewDrawRatio;
			((MapView)menuView).SetRange (mapCenterX - halfWidth, mapCenterY - mapHalfHeight,
				mapCenterX + halfWidth, mapCenterY + mapHalfHeight, true);
		}

		/// <summary>
		/// Square opens the music select, offering the discs found; the enter button plays the
		/// track in front, Square or cancel closes it. True while it is open, and on the frame it
		/// closes, so the button that closed it does not reach the craft.
		/// </summary>
		private bool updateMusicSelect (float subTime)
		{
			GPad pad = GPad.Instance ();
			MusicSelectView music = mainData.MusicView;
			bool wasSelecting = mainData.SelectingBGM;
			if (!wasSelecting && pad.CheckTrigSquare ()) {
				foreach (KeyValuePair<int, int> disc in CoreData.MusicStat) {
					if (disc.Value > 0) {
						music.AddAvailableMusicID (disc.Key);
					}
				}
			}
			music.UpdateSelection (subTime, pad.GetAnalogLX (), pad.GetAnalogLY (), pad.CheckTrigSquare (), pad.CheckScanSquare (), CoreData.PlayingMusicID);
			mainData.SelectingBGM = music.IsSelecting ();
			if (wasSelecting && !mainData.SelectingBGM && !music.IsCanceld ()) {
				int id = music.GetSelectedID ();
				MusicPlayer.PlayBGM (MarineBGM.GetBGMPath (id), MarineBGM.GetBGMVolume (id));
				CoreData.PlayingMusicID = id;
			}
			if (mainData.SelectingBGM) {
				MusicPlayer.SetBGMVolume (Config.MusicVolumeSelectMusic);
			}
			return wasSelecting || mainData.SelectingBGM;
		}

		/// <summary>
		/// Unlocks, once each, what the records have reached: artifacts found, depth, camps
		/// visited, enemies seen, named enemies slain, scales, music discs and unique weapons.
		/// Area coverage is counted when the found area is mapped (updateAreaAchievements).
		/// </summary>
		protected void updateAchievements ()
		{
			for (int id = Achievements.IDArtifact0; id <= Achievements.IDArtifact9; id++) {
				int artifact = id - Achievements.IDArtifact0;
				unlockAchievement (id, CoreData.ArtifactsStat.ContainsKey (artifact) && CoreData.ArtifactsStat [artifact] > 0);
			}

			float y = CoreData.PCraftRef.Pos.Y;
			unlockAchievement (Achievements.IDDeapth0, y <= Achievements.Deapth0);
			unlockAchievement (Achievements.IDDeapth1, y <= Achievements.Deapth1);
			unlockAchievement (Achievements.IDDeapth2, y <= Achievements.Deapth2);

			int camps = countRecorded (CoreData.CampsStat);
			unlockAchievement (Achievements.IDCamp0, camps >= Achievements.CampCount0);
			unlockAchievement (Achievements.IDCamp1, camps >= Achievements.CampCount1);
			unlockAchievement (Achievements.IDCamp2, camps >= Achievements.CampCount2);

			int enemies = countRecorded (CoreData.BiologistStat);
			unlockAchievement (Achievements.IDEnemy0, enemies >= Achievements.EnemyCount0);
			unlockAchievement (Achievements.IDEnemy1, enemies >= Achievements.EnemyCount1);
			unlockAchievement (Achievements.IDEnemy2, enemies >= Achievements.EnemyCount2);

			unlockAchievement (Achievements.IDNamed0, CoreData.Named0Slayed);
			unlockAchievement (Achievements.IDNamed1, CoreData.Named1Slayed);
			unlockAchievement (Achievements.IDNamed2, CoreData.Named2Slayed);

			int scales = countRecorded (CoreData.ScalesStat);
			unlockAchievement (Achievements.IDScale0, scales >= Achievements.ScaleCount0);
			unlockAchievement (Achievements.IDScale1, scales >= Achievements.ScaleCount1);
			unlockAchievement (Achievements.IDScale2, scales >= Achievements.ScaleCount2);

			int discs = countRecorded (CoreData.MusicStat);
			unlockAchievement (Achievements.IDMusic0, discs >= Achievements.MusicCount0);
			unlockAchievement (Achievements.IDMusic1, discs >= Achievements.MusicCount1);
			unlockAchievement (Achievements.IDMusic2, discs >= Achievements.MusicCount2);

			// Unique weapons carry their id 1 to 4, in the order of the weapon achievements.
			for (int i = 0; i < Config.InventoryWeaponSize; i++) {
				Weapon weapon = CoreData.Inventory.GetWeaponRef (i);
				if (weapon.Exist && weapon.Origin == Origin.Unique) {
					unlockAchievement (Achievements.IDWeaponA + weapon.UniqueWeaponID - 1, true);
				}
			}
		}

		/// <summary>
		/// The area achievements, from the count of mapped cells.
		/// </summary>
		private void updateAreaAchievements (int mapped)
		{
			unlockAchievement (Achievements.IDArea0, mapped >= Achievements.AreaCoverage0);
			unlockAchievement (Achievements.IDArea1, mapped >= Achievements.AreaCoverage1);
			unlockAchievement (Achievements.IDArea2, mapped >= Achievements.AreaCoverage2);
		}

		/// <summary>
		/// How many entries of a record table are set.
		/// </summary>
		protected static int countRecorded (Dictionary<int, int> stat)
		{
			int count = 0;
			foreach (int value in stat.Values) {
				if (value > 0) {
					count++;
				}
			}
			return count;
		}

		private void unlockAchievement (int id, bool reached)
		{
			Achievement achi = CoreData.Achievements.List [id];
			if (!reached || achi.Acquired == 1) {
				return;
			}
			achi.Acquired = 1;
			mainData.NoticeView.AddMessageWithSound (Language.Words ["実績解除"] + Language.Words [achi.TitleKey], MarineSE.PraiseID);
		}

		/// <summary>
		/// The map's starting range: the mapped area and the camps visited, at least
		/// Config.MapViewMinHeight and at most Config.MapViewMaxHeight half high. Nothing changes
		/// while neither exists.
		/// </summary>
		protected void initializeMapShowSize ()
		{
			bool mapped;
			float minX, maxX, minY, maxY;
			CoreData.FoundArea.GetMappedRange (out mapped, out minX, out maxX, out minY, out maxY);
			foreach (Camp camp in CoreData.Camps) {
				if (!CoreData.CampsStat.ContainsKey (camp.ID) || CoreData.CampsStat [camp.ID] == 0) {
					continue;
				}
				if (!mapped) {
					minX = maxX = camp.Pos.X;
					minY = maxY = camp.Pos.Y;
					mapped = true;
				}
				minX = Math.Min (minX, camp.Pos.X);
				maxX = Math.Max (maxX, camp.Pos.X);
				minY = Math.Min (minY, camp.Pos.Y);
				maxY = Math.Max (maxY, camp.Pos.Y);
			}
			if (!mapped) {
				return;
			}
			mainData.MapShowPosCenterX = (minX + maxX) * 0.5f;
			mainData.MapShowPosCenterY = (minY + maxY) * 0.5f;
			float halfHeight = Math.Max (maxY - minY, (maxX - minX) / Config.MapViewDrawRatio) * 0.5f;
			mainData.MapShowHalfHeight = Math.Min (Config.MapViewMaxHeight, Math.Max (Config.MapViewMinHeight, halfHeight));
		}
	}
}
