/*
 * Runs a melee enemy that faces only left or right. Each frame it looks for the player craft in a
 * narrow cone (60 units, 15° half-angle) from a point 20 units above itself. If the craft is seen
 * and the cooldown is over, it starts a 3-second swing that spawns bubble effects near hit cube 3.
 * Contact with the craft deals damage on every frame, not only while swinging. Visibility is
 * overridden so the body is always shown.
 */
using System;
using Rat;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Graphics;
using Marine.Gear;
using Marine.Scene;

namespace Marine.Actor
{
	/// <summary>
	/// ザコ敵フィッシュ 向きを変え直す
	/// </summary>
	public class Fatty : EnemyBase
	{
		/// <summary>
		/// メッシュファイルの相対パス
		/// </summary>
		public const string MeshFilePath = "Actor/emeth.txt";
		
		/// <summary>
		/// メッシュデータ名
		/// </summary>
		public const string MeshName = "emeth@01_emeth@1";
		
		/// <summary>
		/// 頭の骨組みを作り出した時の、Hit Cubeのデータの番号
		/// </summary>
		public const int HeadBoneCubeIndex = 0;
		
		/// <summary>
		/// 右手の骨組み
		/// </summary>
		public const int RHandBoneCubeIndex = 3;
		
		/// <summary>
		/// 静止状態のモーション番号
		/// </summary>
		public const string MotionIDStay = "stay";
		
		/// <summary>
		/// 攻撃１のモーション番号
		/// </summary>
		public const string MotionIDAttack1 = "at1";	
		
		/// <summary>
		/// メッシュの三次元拡大率
		/// </summary>
		public const float MeshScale = 14f;

		/// <summary>
		/// 驚嘆マークの大きさ
		/// </summary>
		public const float ExclamationScale = 20;

		/// <summary>
		/// 最大体力
		/// </summary>
		public const int BaseMaxHealth = 1000;
		
		
		/// <summary>
		/// 索敵距離
		/// </summary>
		public const float SightDistance = 60;
		
		/// <summary>
		/// 索敵角度
		/// </summary>
		public const float SightHalfAngleDeg = 15;
		
			
		/// <summary>
		/// 一撃の範囲の広さ、円の半径
		/// </summary>
		public const float HitRadius = 10;
		
		/// <summary>
		/// 攻撃のダメージ量
		/// </summary>
		public const int Damage = 500;
		
		/// <summary>
		/// 攻撃の発射時間 [秒]
		/// </summary>
		public const float AttackTime = 3;
		
		/// <summary>
		/// 撃つ間隔
		/// </summary>
		public const float AttackIntervalTime = 5;


		/// <summary>
		/// 残りの射撃以降終了までの時間
		/// </summary>
		float attackTime;
		
		/// <summary>
		/// 残りの射撃再使用時間
		/// </summary>
		float attackIntervalLeft;


		/// <summary>
		/// 当たり判定を作り出す
		/// </summary>
		protected void createHitSphere ()
		{
			// The second cube's radius is HitRadius; index 3 is the cube that RHandBoneCubeIndex
			// names, and updateImpl reads it to place the swing effects.
			hitCubes.Add ( new HitCube ( 7, 0, 2.3f, 0.4f, 2 ) );
			hitCubes.Add ( new HitCube ( HitRadius, 0, 1.5f, 0.2f, 1 ) );
			hitCubes.Add ( new HitCube ( 6, -1, 1.4f, 0.2f, 9 ) );
			hitCubes.Add ( new HitCube ( 8, -2, 1.3f, 0.2f, 10 ) );
			hitCubes.Add ( new HitCube ( 4, -2.5f, 1, 0.2f, 10 ) );	
			hitCubes.Add ( new HitCube ( 7, 0.6f, 0.1f, 0.2f, 12 ) );	
			hitCubes.Add ( new HitCube ( 7, -0.6f, 0.1f, 0.2f, 14 ) );	
		}

		/// <summary>
		/// このActorが必要とするメッシュデータのファイル相対パスを集める
		/// </summary>
		public static void GetMeshPathes ( ref System.Collections.Generic.HashSet<string> list )
		{
			list.Add ( MeshFilePath ); 
		}
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="newPosX">初期X</param>
		/// <param name="newPosY">初期Y</param>
		/// <param name="newAngleRad">初期方向</param>
		public Fatty ( float newPosX, float newPosY, float newAngleRad )
			:base ( 6, newPosX, newPosY, newAngleRad, BaseMaxHealth, MeshFilePath, MeshName, false, false )
		{
			// Snaps the start angle to left or right: 2.0 rad has cos ≈ -0.42 and becomes PI; 1.0
			// rad has cos ≈ 0.54 and becomes 0.
			if ( System.Math.Cos ( newAngleRad ) < 0 ) {
				Angle.Rad = FMath.PI;
			} else {
				Angle.Rad = 0;
			}

			// Runs after Angle is snapped, so the orientation it builds uses the left/right value,
			// not the raw input.
			shapeFishQuat (); //初期値を調整する

			Scalse.X = MeshScale;
			Scalse.Y = MeshScale;
			Scalse.Z = MeshScale;

			createHitSphere ();
	
			setMotion ( MotionIDStay, 0, false, true );
			

			createMobReward ( 1, 0, WeaponType.Homing );
		}

		/// <summary>
		/// 子クラスの初期化
		/// </summary>
		protected override void initializeImpl ()
		{
		}


		/// <summary>
		/// 子クラスの状態更新
		/// </summary>
		/// <param name="subTime">Sub time.</param>
		protected override void updateImpl ( float subTime )
		{
			// The sight origin is raised ExclamationScale (20) above Pos, not taken from the body
			// centre.
			float posx = Pos.X;
			float posy = Pos.Y + ExclamationScale;

			//---プレイヤーを検知する---
			// 索敵距離などは変えない
			isCraftInSight = isActorInSight ( CoreData.PCraftRef, posx, posy, SightDistance, SightHalfAngleDeg );
			// A sighting refreshes alertTime and records the craft position; alertTime then counts
			// down at the end of the update.
			if ( isCraftInSight ) {
				alertTime = aleartDuration;
				LastCraftPosX = CoreData.PCraftRef.Pos.X;
				LastCraftPosY = CoreData.PCraftRef.Pos.Y;
			}
			
			
			//---驚嘆マーク表示を調整する---
			posx = Pos.X + hitCubes[ 0 ].posX;
			// posx/posy are reused here and are also passed as the hit source at the
			// contact-damage call, so that source sits above cube 0.
			posy = Pos.Y + hitCubes[ 0 ].posY + ExclamationScale;
			updateExclamation ( isCraftInSight, posx, posy, ExclamationScale, subTime );
			
			
			//---攻撃---
			if ( attackTime > 0 ) {
				setMotion ( MotionIDAttack1, 0, false, false ); //物を振りかぶる
				// Scaled by SlowRatio, like the cooldown and animation below; alertTime is not
				// scaled.
				attackTime -= subTime * SlowRatio;
				
				//効果範囲を出す
				float x = Pos.X + hitCubes[ 3 ].posX;
				float y = Pos.Y + hitCubes[ 3 ].posY - 5;
				// Bubbles are only spawned while attackTime is above 2.4, which is the first 0.6 s
				// of the 3-second swing.
				if ( MarineRandom.GetInt ( 1 ) == 0 && attackTime > 2.4f ) {
					// The offset is -10 plus a random fraction of ExclamationScale, so the spread
					// width is tied to that constant.
					float rx = -10 + MarineRandom.GetFloat () * ExclamationScale;
					float ry = -10 + MarineRandom.GetFloat () * ExclamationScale;
					Cavitation circle = new Cavitation ( 1, 3 );
					circle.Pos.X = x + rx;
					circle.Pos.Y = y + ry;
					circle.Pos.Z = 0;
					circle.Angle.Rad = MarineRandom.GetFloat () * 19.468f * -1;
					circle.Veloc.X = 0;
					circle.Veloc.Y = 8;
					CoreData.Effects.Add ( circle );
				}				
				
			} else {
				setMotion ( MotionIDStay, 0, false, true );

				//---開始することを調整---
				if ( isCraftInSight && attackIntervalLeft <= 0 ) {
					// Attack and cooldown start together and drop at the same rate, so with a 5 s
					// cooldown and a 3 s swing the next swing can start 2 s after one ends at the
					// earliest.
					attackTime = AttackTime;
					attackIntervalLeft = AttackIntervalTime;
					WorldSE.PlaySound ( ( int )MarineSE.GrowlID, 1, Pos.X, Pos.Y );
				}
			}
			
			
			//プレイヤーとの当たり判定
			bool hit = CheckCollvsColl ( CoreData.PCraftRef );
			if ( hit ) {
				// Damage is dealt on every frame the collision holds, whatever the attack state.
				CoreData.PCraftRef.HitAttack ( Damage, this, posx, posy, Pos.X, Pos.Y );
			}
			
			
			//---見た目の更新---
			updateVisibility ( subTime );
			updateWoundEffect ( subTime );
			// Animation time is scaled by SlowRatio, so slowing also slows the swing motion.
			updateAnimation ( subTime * SlowRatio  );
		
			//---その他の状態更新---
			UpdateSlow ( subTime ); 

			//---驚嘆状態の時間を減らしておく---
			if ( alertTime > 0 ) { alertTime -= subTime; }

			updateHitCubes();
			
			// Clamped at 0 so the start check "<= 0" stays true until the next attack.
			attackIntervalLeft = System.Math.Max ( 0, attackIntervalLeft - subTime * SlowRatio );
		}
		
		/// <summary>
		/// 見つからない事にする処理
		/// </summary>
		/// <param name="subTime"><see cref="System.Single"/> frame経過時間 sec</param>
		protected override void updateVisibility ( float subTime )
		{
			// Replaces the base visibility logic: LitTime decays and stops at 0, the body is
			// always shown, and the shadow and sonar flags are cleared every frame.
			LitTime -= subTime;
			if ( LitTime < 0 ) { LitTime = 0; }
			
			ShowBody = true;
			ShowShadowTime = 0;
			ShownByCQSonar = false;
		}


	}
}
