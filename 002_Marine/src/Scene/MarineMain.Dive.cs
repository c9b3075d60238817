using System;
using System.Collections.Generic;
using Rat;
using Rat.Gra;
using Rat.Mdl;
using Rat.Snd;
using Marine.Actor;
using Marine.Map;
using Sce.PlayStation.Core;

namespace Marine.Scene
{
	/// <summary>
	/// The dive itself: actors, the craft's light, the camera, water currents and the drawing of
	/// the world.
	/// </summary>
	public partial class MarineMain
	{
		/// <summary>
		/// The camera looks straight down from the height at which 50 units above and below the
		/// craft are in view, as CampScene leaves it.
		/// </summary>
		protected static readonly float DiveCameraDistance = PerspectCamera.CalcuCameraDistance (Config.MainFOV, 50.0f);

		protected void resetCamera ()
		{
			Vector3 craftPos = CoreData.PCraftRef.Pos;
			mainData.MainCamera.SetPosLookAtUp (
				new Vector3 (craftPos.X, craftPos.Y, DiveCameraDistance),
				new Vector3 (craftPos.X, craftPos.Y, 0.0f),
				new Vector3 (0.0f, 1.0f, 0.0f));
		}

		/// <summary>
		/// One frame of the dive. While a menu is open the dive stands still; a camp, an event, a
		/// game over or the epilogue, once started, runs as the sub-scene from the next frame.
		/// </summary>
		protected void updateDive (float subTime)
		{
			if (updateMenu (subTime)) {
				return;
			}
			MusicPlayer.SetBGMVolume (MarineBGM.GetBGMVolume (CoreData.PlayingMusicID));

			mainData.UpdateActorTime.SetBeginTime (gameData.Stopwatch.ElapsedMilliseconds);
			updateActor (true, true, true, subTime);
			mainData.UpdateActorTime.SetEndTime (gameData.Stopwatch.ElapsedMilliseconds);

			updateCurrent (subTime);
			updateLight (subTime, true);
			updateCamera ();

			mainData.UpdateDefsTime.SetBeginTime (gameData.Stopwatch.ElapsedMilliseconds);
			int read, all;
			updateDefsInner (out read, out all);
			mainData.UpdateDefsTime.SetEndTime (gameData.Stopwatch.ElapsedMilliseconds);

			updateSpawn ();
			updatePickups ();
			updateDetection (subTime);
			updateAchievements ();
			updateCampEntry ();
			updateEvents ();
			updateFail ();
		}

		/// <summary>
		/// Updates the actors near the camera and drops those that have ended. The craft is
		/// updated only with updateCraft, the other characters only with updateChars, and shells,
		/// effects, drops and markers only with updateEffects.
		/// </summary>
		protected void updateActor (bool updateCraft, bool updateChars, bool updateEffects, float subTime)
		{
			Vector3 lookAt = mainData.MainCamera.GetLookAt ();
			float minX = lookAt.X - Config.ActiveWorldHalfWidth;
			float maxX = lookAt.X + Config.ActiveWorldHalfWidth;
			float minY = lookAt.Y - Config.ActiveWorldHalfWidth;
			float maxY = lookAt.Y + Config.ActiveWorldHalfWidth;

			// Enemies write their sight wedges anew every frame.
			CoreData.EnemyLitCount = 0;

			// Counted by index, so what the actors add during the loop is updated this frame.
			for (int i = 0; i < CoreData.Chars.Count; i++) {
				Character chara = CoreData.Chars [i];
				if (chara == CoreData.PCraftRef) {
					if (updateCraft) {
						chara.Update (subTime);
					}
					continue;
				}
				chara.UpdateActivation (minX, maxX, minY, maxY);
				if (updateChars && chara.Active) {
					chara.Update (subTime);
				}
			}

			if (updateEffects) {
				for (int i = 0; i < CoreData.Shells.Count; i++) {
					CoreData.Shells [i].Update (subTime);
				}
				for (int i = 0; i < CoreData.Effects.Count; i++) {
					CoreData.Effects [i].Update (subTime);
				}
				for (int i = 0; i < CoreData.Exclamations.Count; i++) {
					CoreData.Exclamations [i].Update (subTime);
				}
				for (int i = 0; i < CoreData.Drops.Count; i++) {
					CoreData.Drops [i].UpdateActivation (minX, maxX, minY, maxY);
					if (CoreData.Drops [i].Active) {
						CoreData.Drops [i].Update (subTime);
					}
				}
			}

			updatePlaced (CoreData.Camps, minX, maxX, minY, maxY, subTime);
			updatePlaced (CoreData.Scales, minX, maxX, minY, maxY, subTime);
			updatePlaced (CoreData.Artifacts, minX, maxX, minY, maxY, subTime);
			updatePlaced (CoreData.MusicDiscs, minX, maxX, minY, maxY, subTime);

			CoreData.Chars.RemoveAll (chara => chara.RemoveMe && chara != CoreData.PCraftRef);
			CoreData.Shells.RemoveAll (shell => shell.RemoveMe);
			CoreData.Effects.RemoveAll (effect => effect.RemoveMe);
			CoreData.Exclamations.RemoveAll (mark => mark.RemoveMe);
			CoreData.Drops.RemoveAll (drop => drop.RemoveMe);
		}

		private static void updatePlaced<T> (List<T> actors, float minX, float maxX, float minY, float maxY, float subTime) where T : WorldActor
		{
			foreach (T actor in actors) {
				actor.UpdateActivation (minX, maxX, minY, maxY);
				if (actor.Active) {
					actor.Update (subTime);
				}
			}
			actors.RemoveAll (actor => actor.RemoveMe);
		}

		/// <summary>
		/// Casts the craft's light: Config.LightRayCount rays fanned Config.LightRayAngleDeg apart
		/// around its heading, each up to Config.LightMaxLength and stopped by walls. Every ray
		/// becomes a LitSpot, the cells it crosses are found, and the characters it reaches are
		/// lit. With lightEnable false, or the craft's light off, nothing shines.
		/// </summary>
		protected void updateLight (float subTime, bool lightEnable)
		{
			CoreData.LitSpots.Clear ();
			PlayerCraft craft = CoreData.PCraftRef;
			if (!lightEnable || !craft.LightPowerON) {
				return;
			}

			float step = Config.LightMaxLength / Config.LightCollCheckDiv;
			for (int ray = 0; ray < Config.LightRayCount; ray++) {
				float deg = Config.LightRayAngleDeg * (ray - (Config.LightRayCount - 1) * 0.5f);
				float rad = craft.Angle.Rad + deg * RatMath.Pi / 180.0f;
				float dirX = Angle.CalcuX (rad);
				float dirY = Angle.CalcuY (rad);

				// The ray goes on in steps until a step would end in a wall.
				float length = 0.0f;
				for (int i = 1; i <= Config.LightCollCheckDiv; i++) {
					float x = craft.Pos.X + dirX * step * i;
					float y = craft.Pos.Y + dirY * step * i;
					if (craft.CheckWallCollision (x, y)) {
						break;
					}
					length = step * i;
					if (CoreData.FoundArea.GetFound (x, y) == FoundArea.NotFound) {
						CoreData.FoundArea.SetFound (x, y, FoundArea.Found);
					}
				}

				LitSpot spot = new LitSpot ();
				spot.Pos.X = craft.Pos.X;
				spot.Pos.Y = craft.Pos.Y;
				spot.Angle.Rad = rad;
				spot.Length = length;
				CoreData.LitSpots.Add (spot);
			}

			float halfFanRad = Config.LightRayAngleDeg * Config.LightRayCount * 0.5f * RatMath.Pi / 180.0f;
			// The first sight of a Quiet (id 2), a Spikey (3) or a ZigZag (4) signals its hint.
			bool e2Seen = CoreData.BiologistStat.ContainsKey (2);
			bool e3Seen = CoreData.BiologistStat.ContainsKey (3);
			bool e4Seen = CoreData.BiologistStat.ContainsKey (4);
			foreach (Character chara in CoreData.Chars) {
				if (chara == craft || !chara.Active) {
					continue;
				}
				float subX = chara.Pos.X - craft.Pos.X;
				float subY = chara.Pos.Y - craft.Pos.Y;
				float distance = (float)Math.Sqrt (subX * subX + subY * subY);
				if (distance > Config.LightMaxLength) {
					continue;
				}
				float subRad = Angle.GetSubRad (craft.Angle.Rad, Angle.CalcuRad (subX, subY));
				if (Math.Abs (subRad) > halfFanRad) {
					continue;
				}
				Vector3 hitPos;
				if (!craft.CheckWallCollLine (out hitPos, craft.Pos.X, craft.Pos.Y, chara.Pos.X, chara.Pos.Y)) {
					chara.SetLit ();
				}
			}
			mainData.E2Found |= !e2Seen && CoreData.BiologistStat.ContainsKey (2);
			mainData.E3Found |= !e3Seen && CoreData.BiologistStat.ContainsKey (3);
			mainData.E4Found |= !e4Seen && CoreData.BiologistStat.ContainsKey (4);
		}

		/// <summary>
		/// Takes what the light found into the map: found cells become mapped, and the mapped
		/// cells count for the area achievements.
		/// </summary>
		protected void updateFoundArea ()
		{
			updateAreaAchievements (CoreData.FoundArea.UpdateFound ());
		}

		/// <summary>
		/// The camera follows the craft, closing half the gap each frame, as CampScene moves it.
		/// </summary>
		protected void updateCamera ()
		{
			Vector3 craftPos = CoreData.PCraftRef.Pos;
			Vector3 lookAt = mainData.MainCamera.GetLookAt ();
			Vector3 pos = mainData.MainCamera.GetPos ();
			mainData.MainCamera.MoveLookAt ((craftPos.X - lookAt.X) * 0.5f, (craftPos.Y - lookAt.Y) * 0.5f, 0.0f);
			mainData.MainCamera.MovePos ((craftPos.X - pos.X) * 0.5f, (craftPos.Y - pos.Y) * 0.5f, 0.0f);
		}

		/// <summary>
		/// A craft inside a current's triangle may only move toward the current's point, and
		/// bubbles drift along the current around it.
		/// </summary>
		protected void updateCurrent (float subTime)
		{
			PlayerCraft craft = CoreData.PCraftRef;
			SpawnArea area = CoreData.SpawnDef.Areas [MapDef.YToIndex (craft.Pos.Y)] [MapDef.XToIndex (craft.Pos.X)];
			CurrentPoint current = null;
			foreach (CurrentPoint point in area.CurrentPoints) {
				if (point.CheckInTriangle (craft.Pos.X, craft.Pos.Y)) {
					current = point;
				}
			}
			if (current == null) {
				craft.SetWaterCurrent (false, 0.0f, 0.0f);
				return;
			}
			craft.SetWaterCurrent (true, current.Line2X, current.Line2Y);

			mainData.CurrentBubbleTime += subTime;
			if (mainData.CurrentBubbleTime > 0.1f) {
				mainData.CurrentBubbleTime = 0.0f;
				CurrentBubble bubble = new CurrentBubble ();
				bubble.Pos.X = craft.Pos.X + (MarineRandom.GetFloat () - 0.5f) * 40.0f;
				bubble.Pos.Y = craft.Pos.Y + (MarineRandom.GetFloat () - 0.5f) * 40.0f;
				bubble.Veloc.X = current.getPowerX () / current.getPower () * PlayerCraft.MaxMoveSpeed;
				bubble.Veloc.Y = current.getPowerY () / current.getPower () * PlayerCraft.MaxMoveSpeed;
				CoreData.Effects.Add (bubble);
			}
		}

		/// <summary>
		/// Builds the world's sprite meshes: effects, light, found area and, in debug mode, the
		/// collision view, each projected with the camera.
		/// </summary>
		protected override void createSpriteRect ()
		{
			Matrix4 viewProj = mainData.MainCamera.GetViewProjMatrix ();

			List<float> posList = new List<float> ();
			List<float> uvList = new List<float> ();
			List<float> colorList = new List<float> ();
			int normalCount = 0;
			int addCount = 0;
			List<float> addPosList = new List<float> ();
			List<float> addUvList = new List<float> ();
			List<float> addColorList = new List<float> ();
			foreach (WorldEffect effect in CoreData.Effects) {
				if (effect.Blend == AlphaBlend.Add) {
					effect.GetSpriteWorldRect (ref addPosList, ref addUvList, ref addColorList, ref addCount);
				} else {
					effect.GetSpriteWorldRect (ref posList, ref uvList, ref colorList, ref normalCount);
				}
			}
			addWorldQuads (mainData.VFXSpriter, viewProj, posList, uvList, colorList, normalCount);
			addWorldQuads (mainData.VFXAddSpriter, viewProj, addPosList, addUvList, addColorList, addCount);

			// One light ball at the end of each ray.
			beginWorldSpriter (mainData.LightSpriter, viewProj);
			foreach (LitSpot spot in CoreData.LitSpots) {
				float x = spot.Pos.X + Angle.CalcuX (spot.Angle.Rad) * spot.Length;
				float y = spot.Pos.Y + Angle.CalcuY (spot.Angle.Rad) * spot.Length;
				mainData.LightSpriter.AddRect (x - 5.0f, y - 5.0f, x + 5.0f, y + 5.0f, 0.0f, 512.0f, 512.0f, 0.0f);
			}
			endWorldSpriter (mainData.LightSpriter);

			// The found cells around the camera clear the darkness.
			Vector3 lookAt = mainData.MainCamera.GetLookAt ();
			while (mainData.foundPosXBuff.Count < Config.FoundPosCount) {
				mainData.foundPosXBuff.Add (0.0f);
				mainData.foundPosYBuff.Add (0.0f);
			}
			int foundCount;
			float half = mainData.DrawDarkDistance;
			CoreData.FoundArea.GetFoundMidPosInRect (out foundCount, ref mainData.foundPosXBuff, ref mainData.foundPosYBuff,
				lookAt.X - half, lookAt.X + half, lookAt.Y - half, lookAt.Y + half);
			beginWorldSpriter (mainData.FoundSpriter, viewProj);
			for (int i = 0; i < foundCount && i < Config.FoundPosCount; i++) {
				float x = mainData.foundPosXBuff [i];
				float y = mainData.foundPosYBuff [i];
				mainData.FoundSpriter.AddRect (x - LitSubArea.CellSize, y - LitSubArea.CellSize, x + LitSubArea.CellSize, y + LitSubArea.CellSize, 0.0f, 512.0f, 512.0f, 0.0f);
			}
			endWorldSpriter (mainData.FoundSpriter);

			if (Config.Debug) {
				beginWorldSpriter (mainData.CollSpriter, viewProj);
				foreach (Character chara in CoreData.Chars) {
					foreach (HitCube cube in chara.hitCubes) {
						float x = chara.Pos.X + cube.posX;
						float y = chara.Pos.Y + cube.posY;
						mainData.CollSpriter.AddRect (x - cube.radius, y - cube.radius, x + cube.radius, y + cube.radius, 0.0f, 128.0f, 128.0f, 0.0f);
					}
				}
				endWorldSpriter (mainData.CollSpriter);
			}
		}

		/// <summary>
		/// With the camera's matrix the spriter's points come out in clip space, which a screen
		/// from -1 to 1 passes on unchanged.
		/// </summary>
		private static void beginWorldSpriter (SpriteFact spriter, Matrix4 viewProj)
		{
			spriter.SetScrreen (-1.0f, -1.0f, 2.0f, 2.0f);
			spriter.SetMatrix (true, viewProj);
			spriter.ClearRect ();
		}

		private static void endWorldSpriter (SpriteFact spriter)
		{
			MeshSource meshSource;
			spriter.CreateMeshSource (out meshSource, spriter.GetMeshName ());
			if (meshSource != null) {
				Renderer.Instance ().AddSpriteMeshSource (meshSource);
			}
		}

		/// <summary>
		/// Each effect quad comes as four corners (x, y), eight UVs and one colour; it goes in as
		/// two triangles.
		/// </summary>
		private static void addWorldQuads (SpriteFact spriter, Matrix4 viewProj, List<float> posList, List<float> uvList, List<float> colorList, int count)
		{
			beginWorldSpriter (spriter, viewProj);
			for (int i = 0; i < count; i++) {
				int p = i * 8;
				int c = i * 4;
				spriter.AddTriangleColor (posList [p], posList [p + 2], posList [p + 4],
					posList [p + 1], posList [p + 3], posList [p + 5],
					uvList [p], uvList [p + 2], uvList [p + 4],
					uvList [p + 1], uvList [p + 3], uvList [p + 5],
					colorList [c], colorList [c + 1], colorList [c + 2], colorList [c + 3]);
				spriter.AddTriangleColor (posList [p], posList [p + 4], posList [p + 6],
					posList [p + 1], posList [p + 5], posList [p + 7],
					uvList [p], uvList [p + 4], uvList [p + 6],
					uvList [p + 1], uvList [p + 5], uvList [p + 7],
					colorList [c], colorList [c + 1], colorList [c + 2], colorList [c + 3]);
			}
			endWorldSpriter (spriter);
		}

		/// <summary>
		/// Draws the world before the HUD: the map tiles, the actors with their motion, the
		/// characters' shadows into the shadow buffer, then the world's sprite meshes.
		/// </summary>
		protected override void addRenderRequest ()
		{
			Renderer renderer = Renderer.Instance ();
			Matrix4 viewProj = mainData.MainCamera.GetViewProjMatrix ();

			renderer.AddRenderRequestGroup ("", true, new Vector4 (0.0f, 0.0f, 0.0f, 1.0f), true, true, BlendMode.None, Renderer.ShaderID.VColor);
			for (int x = 0; x <= MapDef.MaxIndexX (); x++) {
				for (int y = 0; y <= MapDef.MaxIndexY (); y++) {
					if (CoreData.MapDefs [x, y] == null) {
						continue;
					}
					foreach (Model3D model in CoreData.MapDefs [x, y].Models) {
						addMeshRequest (model.Name, viewProj, 1.0f, 1.0f, 1.0f, 1.0f, null);
					}
				}
			}

			renderer.AddRenderRequestGroup ("", false, new Vector4 (0.0f, 0.0f, 0.0f, 1.0f), false, true, BlendMode.Alpha, Renderer.ShaderID.Skin);
			foreach (Character chara in CoreData.Chars) {
				if (chara.ShowBody && !chara.Blink) {
					addActorRequest (chara, viewProj);
				}
			}
			addActorRequests (CoreData.Shells, viewProj);
			addActorRequests (CoreData.Drops, viewProj);
			addActorRequests (CoreData.Exclamations, viewProj);
			addActorRequests (CoreData.Camps, viewProj);
			addActorRequests (CoreData.Scales, viewProj);
			addActorRequests (CoreData.Artifacts, viewProj);
			addActorRequests (CoreData.MusicDiscs, viewProj);
			foreach (WorldEffect effect in CoreData.Effects) {
				if (!effect.MeshInfo.IsSprite) {
					addActorRequest (effect, viewProj);
				}
			}

			// Characters seen only as shadows go into the shadow buffer, which the shadow sprite
			// lays over the screen.
			renderer.AddRenderRequestGroup (Renderer.ShadowFrameBuffID, true, new Vector4 (0.0f, 0.0f, 0.0f, 0.0f), true, true, BlendMode.None, Renderer.ShaderID.SkinColor);
			foreach (Character chara in CoreData.Chars) {
				if (chara.ShowShadowTime > 0.0f && chara.Active && chara.MotPosture != null) {
					addMeshRequest (chara.MeshInfo.MeshName, viewProj * actorMatrix (chara), chara.ShadowColorR, chara.ShadowColorG, chara.ShadowColorB, chara.ShadowColorA, chara.MotPosture.GetMotMatsRef ());
				}
			}
			addScreenSpriter (mainData.ShadowSpriter, 100.0f, BlendMode.Alpha);
			addSpriterRequest (mainData.FoundSpriter, BlendMode.Sub);
			addSpriterRequest (mainData.LightSpriter, BlendMode.Add);
			addSpriterRequest (mainData.VFXSpriter, BlendMode.Alpha);
			addSpriterRequest (mainData.VFXAddSpriter, BlendMode.Add);
			if (Config.Debug) {
				addSpriterRequest (mainData.CollSpriter, BlendMode.Alpha);
			}
		}

		private static Matrix4 actorMatrix (WorldObj actor)
		{
			Matrix4 translation;
			Matrix4.Translation (ref actor.Pos, out translation);
			return translation * actor.Quat.ToMatrix4 () * Matrix4.Scale (actor.Scalse);
		}

		private void addActorRequests<T> (List<T> actors, Matrix4 viewProj) where T : WorldActor
		{
			foreach (T actor in actors) {
				addActorRequest (actor, viewProj);
			}
		}

		private void addActorRequest (WorldActor actor, Matrix4 viewProj)
		{
			if (!actor.Active || actor.MotPosture == null) {
				return;
			}
			addMeshRequest (actor.MeshInfo.MeshName, viewProj * actorMatrix (actor),
				actor.Color.X, actor.Color.Y, actor.Color.Z, actor.Color.W, actor.MotPosture.GetMotMatsRef ());
		}

		private static void addMeshRequest (string meshName, Matrix4 mat, float r, float g, float b, float a, List<Matrix4> motMats)
		{
			if (motMats == null) {
				Renderer.Instance ().AddMeshRenderRequest (meshName,
					mat.M11, mat.M12, mat.M13, mat.M14, mat.M21, mat.M22, mat.M23, mat.M24,
					mat.M31, mat.M32, mat.M33, mat.M34, mat.M41, mat.M42, mat.M43, mat.M44, r, g, b, a);
				return;
			}
			Renderer.Instance ().AddMeshRenderRequestWithMot (meshName,
				mat.M11, mat.M12, mat.M13, mat.M14, mat.M21, mat.M22, mat.M23, mat.M24,
				mat.M31, mat.M32, mat.M33, mat.M34, mat.M41, mat.M42, mat.M43, mat.M44, r, g, b, a, motMats);
		}

		/// <summary>
		/// A world spriter's mesh is already projected, so it is drawn with the identity, as the
		/// HUD's spriters are.
		/// </summary>
		private static void addSpriterRequest (SpriteFact spriter, BlendMode blend)
		{
			Renderer.Instance ().AddRenderRequestGroup ("", false, new Vector4 (0.0f, 0.0f, 0.0f, 1.0f), false, false, blend, Renderer.ShaderID.SpriteColor);
			addMeshRequest (spriter.GetMeshName (), Matrix4.Identity, 1.0f, 1.0f, 1.0f, 1.0f, null);
		}

		/// <summary>
		/// Lays a shadow texture over the whole screen.
		/// </summary>
		private static void addScreenSpriter (SpriteFact spriter, float texSize, BlendMode blend)
		{
			spriter.SetScrreen (0.0f, 0.0f, Config.MainBuffSizeW, Config.MainBuffSizeH);
			spriter.ClearRect ();
			spriter.AddRect (0.0f, Config.MainBuffSizeH, Config.MainBuffSizeW, 0.0f, 0.0f, texSize, texSize, 0.0f);
			endWorldSpriter (spriter);
			Renderer.Instance ().AddRenderRequestGroup ("", false, new Vector4 (0.0f, 0.0f, 0.0f, 1.0f), false, false, blend, Renderer.ShaderID.Sprite);
			addMeshRequest (spriter.GetMeshName (), Matrix4.Identity, 1.0f, 1.0f, 1.0f, 1.0f, null);
		}
	}
}
