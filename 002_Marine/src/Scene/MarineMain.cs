using System;
using System.Collections.Generic;
using Rat;
using Rat.Gra;
using Rat.Mdl;
using Marine.Actor;
using Marine.View;

namespace Marine.Scene
{
	/// <summary>
	/// The scene that owns a dive: it builds the run's data, the craft and the HUD, hands over to
	/// its sub-scenes (load, camp, event, fail, epilogue) and runs the dive between them. The
	/// sub-scenes derive from it for the members they share; they keep their state in mainData
	/// and CoreData, never in fields of their own MarineMain.
	/// </summary>
	public partial class MarineMain : MarineGame
	{
		protected MainData mainData;

		public MarineMain ()
		{
		}

		protected override void initializeImpl (object parentData)
		{
			mainData = new MainData ((GameData)parentData);
			gameData = mainData.parentDataRef;
			appData = gameData.parentDataRef;

			// A dive starts from empty lists; the craft starts at the start position, which is
			// also where it comes back to until a camp is reached.
			CoreData.Initialize ();
			PlayerCraft craft = new PlayerCraft (Config.CraftStartPosX, Config.CraftStartPosY, 0.0f);
			CoreData.PCraftRef = craft;
			CoreData.Chars.Add (craft);
			CoreData.CraftRespawnX = craft.Pos.X;
			CoreData.CraftRespawnY = craft.Pos.Y;
			CoreData.Inventory.FillWithO2 ();
			if (gameData.LoadRecord) {
				gameData.LoadRecord = loadRecord ();
			}

			mainData.NoticeView = new NoticeView ();
			mainData.CraftView = new CraftStatusView (craft, CoreData.Inventory);
			mainData.EquipedView = new EquipmentView (CoreData.Inventory);
			mainData.DetectView = new DetectView ();
			mainData.MusicView = new MusicSelectView ();

			spriterList.Add (gameData.ViewSpriter);
			viewList.Add (mainData.CraftView);
			viewList.Add (mainData.EquipedView);
			viewList.Add (mainData.DetectView);
			viewList.Add (mainData.MusicView);
			viewList.Add (mainData.NoticeView);

			resetCamera ();

			if (mainData.GoToLoad) {
				SubScene = new LoadScene ();
				SubScene.Initialize (mainData);
			}
		}

		protected override bool updateImplMarine (float subTime)
		{
			// A sub-scene that sends the game back to the root (a game over, the epilogue) ends
			// the dive; the root then starts what NextSubscnene names.
			if (gameData.GoBackToRoot) {
				gameData.GoBackToRoot = false;
				return true;
			}

			updateDive (subTime);
			return false;
		}

		/// <summary>
		/// Asks the loader for the 3x3 map tiles around the craft and takes the loaded ones into
		/// CoreData.MapDefs. The loader holds at most 9 tiles and keeps every tile of the range
		/// it is to keep, so that range is the needed one too. read counts the needed tiles whose
		/// models all have renderer meshes, all the needed tiles that exist.
		/// </summary>
		protected void updateDefsInner (out int read, out int all)
		{
			read = 0;
			all = 0;
			int centerX = MapDef.XToIndex (CoreData.PCraftRef.Pos.X);
			int centerY = MapDef.YToIndex (CoreData.PCraftRef.Pos.Y);
			MarineLoader.Instance ().SetMapIndicesRequest (
				centerX - 1, centerX + 1, centerY - 1, centerY + 1,
				centerX - 1, centerX + 1, centerY - 1, centerY + 1);

			List<string> meshList;
			Renderer.Instance ().GetMeshList (out meshList);
			for (int x = 0; x <= MapDef.MaxIndexX (); x++) {
				for (int y = 0; y <= MapDef.MaxIndexY (); y++) {
					bool valid = false;
					if (Math.Abs (x - centerX) <= 1 && Math.Abs (y - centerY) <= 1) {
						MarineLoader.Instance ().GetDef (ref CoreData.MapDefs [x, y], out valid, x, y);
					}
					if (!valid) {
						CoreData.MapDefs [x, y] = null;
					}
					if (Math.Abs (x - centerX) > 1 || Math.Abs (y - centerY) > 1 || !MapDef.DoesFileExist (x, y)) {
						continue;
					}
					all++;
					if (valid) {
						bool meshed = true;
						foreach (Model3D model in CoreData.MapDefs [x, y].Models) {
							if (!meshList.Contains (model.Name)) {
								meshed = false;
							}
						}
						if (meshed) {
							read++;
						}
					}
				}
			}
		}

		protected override void updateSpriteCountMax ()
		{
			updateRectCountMaxGame ();
			updateRectCountMaxMain ();
		}

		/// <summary>
		/// Keeps the largest rectangle counts of the dive's own spriters, as updateRectCountMaxGame
		/// does for the common ones.
		/// </summary>
		protected void updateRectCountMaxMain ()
		{
			gameData.MaxRectFound = Math.Max (gameData.MaxRectFound, mainData.FoundSpriter.GetNaxRectCount ());
			gameData.MaxRectLight = Math.Max (gameData.MaxRectLight, mainData.LightSpriter.GetNaxRectCount ());
			gameData.MaxRectVFX = Math.Max (gameData.MaxRectVFX, mainData.VFXSpriter.GetNaxRectCount ());
			gameData.MaxRectVFXAdd = Math.Max (gameData.MaxRectVFXAdd, mainData.VFXAddSpriter.GetNaxRectCount ());
			gameData.MaxRectColl = Math.Max (gameData.MaxRectColl, mainData.CollSpriter.GetNaxRectCount ());
			gameData.MaxRectShadow = Math.Max (gameData.MaxRectShadow, mainData.ShadowSpriter.GetNaxRectCount ());
			gameData.MaxRectShadow2 = Math.Max (gameData.MaxRectShadow2, mainData.Shadow2Spriter.GetNaxRectCount ());
		}
	}
}
