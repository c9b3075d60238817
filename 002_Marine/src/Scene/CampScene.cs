/*
 * Runs the camp sequence one frame at a time as a state machine on campData.Phase. In phase 0 the
 * player craft eases onto the entered camp while the camera zooms in; on arrival the world is
 * cleared down to the craft, ammo and O2 are refilled, and the assembly view opens. Phase 1 waits
 * for assembly, then raises max health and refills it; phase 2 sets the respawn point and runs the
 * save over several frames. Phase 3 moves the craft 10 units further in X and pulls the camera
 * back, and the scene ends by returning true. While the scene has not ended, the camera's look-at
 * and position each close half their remaining gap every frame.
 */
using System;
using Rat;
using Rat.Gra;
using Rat.Wnd;
using Rat.Inp;
using Rat.Snd;
using Marine.Actor;
using Marine.View;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;

namespace Marine.Scene
{
	public class CampScene : MarineMain
	{
		/// <summary>
		/// Phase runs 0 to 3 and only increases; the assembly view it stores is created in phase 0
		/// and polled in phase 1.
		/// </summary>
		protected CampData campData;

		public CampScene ()
		{
		}

		protected override void initializeImpl (object parentData)
		{
			// The parent must be a MainData, or the cast throws. The three references below are
			// filled by walking the parent chain from campData, so campData has to be built first.
			campData = new CampData ((MainData)parentData);
			mainData = campData.parentDataRef;
			gameData = mainData.parentDataRef;
			appData = gameData.parentDataRef;
			spriterList.Add (gameData.ViewSpriter);
			viewList.Add (mainData.NoticeView);
		}

		protected override bool updateImplMarine (float subTime)
		{
			updateLight (subTime, true);
			MusicPlayer.SetBGMVolume (0.4f);
			//キャンプに入った
			if (campData.Phase == 0) {
				// The step given to each GetCloseTo call is a rate times subTime, so the approach
				// scales with frame time. Z heads for 4, and the dark distance heads for 16 with a
				// step of 160 × subTime.
				float destX = mainData.EnteringCampRef.Pos.X;
				float destY = mainData.EnteringCampRef.Pos.Y;
				CoreData.PCraftRef.Pos.X = 
					Calcu.GetCloseTo (CoreData.PCraftRef.Pos.X, destX, 5.0f * subTime);
				CoreData.PCraftRef.Pos.Y = 
					Calcu.GetCloseTo (CoreData.PCraftRef.Pos.Y, destY, 5.0f * subTime);
				CoreData.PCraftRef.Pos.Z = 
					Calcu.GetCloseTo (CoreData.PCraftRef.Pos.Z, 4.0f, 5.0f * subTime);
				mainData.DrawDarkDistance = 
					Calcu.GetCloseTo (mainData.DrawDarkDistance, 16.0f, 10.0f * 16.0f * subTime);
				CoreData.PCraftRef.FaceTo (1.0f, 0.0f);
				//組み立てが表示される前に全消し
				mainData.MainCamera.ChangeDistanceGradual (22.0f, 60.0f * subTime);
				// Squares2D is compared with 0.1 × 0.1, so the craft must be within 0.1 of the
				// camp in XY. The camera must also be within one unit of its 22 target before the
				// clear-out runs.
				if (Calcu.Squares2D(CoreData.PCraftRef.Pos.X, CoreData.PCraftRef.Pos.Y, 
				                    destX, destY) < 0.1f * 0.1f &&
					mainData.MainCamera.GetDistance () <= 23.0f) {
					// Chars is cleared and the craft re-added, leaving the player craft as the
					// only character. Temporary drops are flagged with RemoveMe rather than
					// removed while the list is being iterated.
					CoreData.Spawned.Clear(); 
					CoreData.Chars.Clear();
					CoreData.Chars.Add (CoreData.PCraftRef);
					CoreData.Effects.Clear();

					foreach (Drop dr in CoreData.Drops) {
						if (dr.StayType == DropStayType.Temporary) {
							dr.RemoveMe = true;
						}
					}
					// Ammo and O2 are set before AssemblyView is built from the same inventory.
					CoreData.Inventory.ResetAmmoCount(); 
					CoreData.Inventory.FillWithO2();
					campData.AssmblyView = new AssemblyView (CoreData.Inventory);
					viewList.Add (campData.AssmblyView);
					// Moving to phase 1 in the same frame keeps this clear-out from running twice.
					campData.Phase = 1;
					System.GC.Collect(); //ゴミ掃除
				} 

				//組み立てが終わったのでセーブ
			} else if (campData.Phase == 1) {
				if (campData.AssmblyView.IsFinished ()) {

					//耐久上昇スケール数をカウント。
					int upCnt = 0;
					// Counts the scale entries whose value is above zero; for example values {2,
					// 0, 1} give upCnt 2. The new maximum is applied before health is refilled to
					// it.
					foreach (int key in CoreData.ScalesStat.Keys) {
						if (CoreData.ScalesStat [key] > 0) {
							//色々増強
							upCnt++;
						}
					}
					CoreData.PCraftRef.UpdateMaxHealth (upCnt);
					CoreData.PCraftRef.Health = CoreData.PCraftRef.MaxHealth;

					campData.Phase = 2;


				}
				//セーブ中
			} else if (campData.Phase == 2) {
				//セーブ開始
				if (!CoreData.Saving) {
					// When Saving is false, this branch records the craft position as the respawn
					// point, updates the found area and map size, and starts the save. If Saving
					// is still false next frame, this setup runs again; otherwise updateSaveRecord
					// is polled until it returns true.
					CoreData.CraftRespawnX = CoreData.PCraftRef.Pos.X;
					CoreData.CraftRespawnY = CoreData.PCraftRef.Pos.Y;				
					updateFoundArea ();
					initializeMapShowSize ();
					beginSaveRecord ();
				} else {
					bool saveEnded = updateSaveRecord ();
					if (saveEnded) {
						//システムメッセージ。セーブした。
						mainData.NoticeView.AddMessage (Language.Words ["セーブした"]);
						// CraftView joins the view list only once the save ends, and its recovery
						// runs during phase 3.
						viewList.Add (mainData.CraftView);
						mainData.CraftView.BeginRecovery ();
						campData.Phase = 3;
					}
				}
				//セーブが終わって元の位置に戻る。
			} else {
				//カメラを外して奥に移動して行く。
				float destX = mainData.EnteringCampRef.Pos.X + 10.0f;
				// The phase 3 target is 10 units past the camp in X. Z returns to 0, and the dark
				// distance returns to 100 (written 1000 / 10), the same as MainData's default.
				float destY = mainData.EnteringCampRef.Pos.Y;
				CoreData.PCraftRef.Pos.X = 
					Calcu.GetCloseTo (CoreData.PCraftRef.Pos.X, destX, 7.0f * subTime);
				CoreData.PCraftRef.Pos.Y = 
					Calcu.GetCloseTo (CoreData.PCraftRef.Pos.Y, destY, 7.0f * subTime);
				CoreData.PCraftRef.Pos.Z = 
					Calcu.GetCloseTo (CoreData.PCraftRef.Pos.Z, 0.0f, 5.0f * subTime);
				mainData.DrawDarkDistance = 
					Calcu.GetCloseTo (mainData.DrawDarkDistance, 1000.0f / 10.0f, 60.0f * subTime);
				CoreData.PCraftRef.FaceTo (1.0f, 0.0f);
				// destDist is also the height at which the camera is placed when the sequence
				// ends.
				float destDist = PerspectCamera.CalcuCameraDistance (70.0f, 50.0f);
				mainData.MainCamera.ChangeDistanceGradual (destDist, 40.0f * subTime);

				bool craftEndEffect = mainData.CraftView.HasEndedEffect ();
				bool destDistEntered = false;
				// Arrival needs the craft within 0.1 of the target in XY and the dark distance
				// within 1 of 100. The scene ends only when arrival and the craft view's end
				// effect are both true.
				if (Calcu.Squares2D(CoreData.PCraftRef.Pos.X, CoreData.PCraftRef.Pos.Y, 
				                    destX, destY) < 0.1f * 0.1f &&
					mainData.DrawDarkDistance >= 1000.0f / 10.0f - 1.0f) {
					destDistEntered = true;
				}
				if (craftEndEffect && destDistEntered) {
					//突然上に移動。
					mainData.MainCamera.SetPosLookAtUp (
						new Vector3 (CoreData.PCraftRef.Pos.X, CoreData.PCraftRef.Pos.Y, destDist),
						new Vector3 (CoreData.PCraftRef.Pos.X, CoreData.PCraftRef.Pos.Y, 0.0f),
						new Vector3 (0.0f, 1.0f, 0.0f)
					);
					// The camera is snapped above the craft, looking straight down with +Y as up,
					// and the dark distance is set exactly. Returning true ends the scene before
					// the camera follow below runs.
					mainData.DrawDarkDistance = 1000.0f / 10.0f;
					mainData.CampEnd = true;
					mainData.CraftView.ReturnToNormal ();
					return true;
				}
			}

			//カメラ移動
			float diffLX = (CoreData.PCraftRef.Pos.X - mainData.MainCamera.GetLookAt ().X) * 0.5f;
			float diffLY = (CoreData.PCraftRef.Pos.Y - mainData.MainCamera.GetLookAt ().Y) * 0.5f;
			mainData.MainCamera.MoveLookAt (diffLX, diffLY, 0.0f);

			float diffPX = (mainData.EnteringCampRef.Pos.X + 8.0f - mainData.MainCamera.GetPos ().X) * 0.5f;
			float diffPY = (mainData.EnteringCampRef.Pos.Y - mainData.MainCamera.GetPos ().Y) * 0.5f;
			//奥に移動しているときはカメラ位置が違う
			if (campData.Phase == 3) {
				// In phase 3 the camera position follows camp X + 10, which matches the craft's
				// target, instead of camp X + 8.
				diffPX = (mainData.EnteringCampRef.Pos.X + 10.0f - mainData.MainCamera.GetPos ().X) * 0.5f;
			}
			mainData.MainCamera.MovePos (diffPX, diffPY, 0.0f);



			// Returning false keeps the camp scene running.
			return false;
		}

	
	}
}
