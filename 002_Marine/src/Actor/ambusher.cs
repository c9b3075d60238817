using Rat;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Graphics;
using Marine.Gear;
using Marine.Scene;

namespace Marine.Actor
{
	/// <summary>
	/// ぶつかって来る若干の追跡性能があるブロック
	/// </summary>
	public class Ambusher : EnemyBase
	{
		/// <summary>
		/// メッシュファイルの相対パス
		/// </summary>
		public const string MeshFilePath = "Actor/roteblock.txt";
		
		/// <summary>
		/// メッシュデータ名
		/// </summary>
		public const string MeshName = "roteblock@01_roteblock@1"; 
		
		/// <summary>
		/// 静止状態のモーション番号
		/// </summary>
		public const string MotionIDStay = "stay";
		
		/// <summary>
		/// 攻撃のモーション番号
		/// </summary>
		public const string MotionIDAttack = "at";	

		/// <summary>
		/// メッシュの三次元拡大率
		/// </summary>
		public const float MeshScale = 15f;
		
		/// <summary>
		/// 驚嘆マークの大きさ
		/// </summary>
		public const float ExclamationScale = 10f;

		/// <summary>
		/// 最大体力
		/// </summary>
		public const int BaseMaxHealth = 1000;
		
		/// <summary>
		/// 暗殺者は聴覚にのみ頼っている
		/// </summary>
		public const float AuditoryDistance = 20f;
		
		/// <summary>
		/// 索敵速度
		/// </summary>
		public const float DetectionSpeed = 15f;
		
		/// <summary>
		/// 体当たりによるダメージ
		/// </summary>
		public const int Damage = 400;

		/// <summary>
		/// 攻撃直前の硬直時間 [秒]
		/// </summary>
		public const float PreAttackTime = 0.5f;
		
		/// <summary>
		/// 体当たり攻撃時間 [秒]
		/// </summary>
		public const float AttackTime = 2f;
		
		/// <summary>
		/// 減速率
		/// </summary>
		public const float ReduceSpeed = 1f;

		/// <summary>
		/// 突進加速度
		/// </summary>
		public const float ChargeSpeed = 5f;

		/// <summary>
		/// 攻撃直前の硬直にかかる時間 [秒]
		/// 0 の場合、硬直の必要がない
		/// </summary>
		float preAttackTime;
		
		/// <summary>
		/// 攻撃を仕掛けている残り時間 [秒]
		/// 通常の移動を行わない
		/// </summary>
		float attackTime;


		/// <summary>
		/// 当たり判定を作り出す
		/// </summary>
		protected void createHitSphere ()
		{
			// Single hit sphere of radius 3 at the centre. updateImpl resizes hitCubes[0] every
			// frame, so this must stay the first entry.
			hitCubes.Add( new HitCube( 3, 0, 0, 0, -1 ) );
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
		public Ambusher ( float newPosX, float newPosY, float newAngleRad )
			:base ( 9, newPosX, newPosY, newAngleRad, BaseMaxHealth, MeshFilePath, MeshName, false, false )
		{
			// Uniform scale. The exclamation offset below uses a fixed ExclamationScale, not
			// Scalse, so changing MeshScale does not move the mark.
			Scalse.X = MeshScale;
			Scalse.Y = MeshScale;
			Scalse.Z = MeshScale;
			createHitSphere ();
			setMotion ( MotionIDStay, 0, false, true );
			
			// The reward is set up in the constructor, so it exists before the first update.
			createMobReward ( 1, 0, WeaponType.Mine );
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
			//---位置移動処理---
			moveInSpcae ( Veloc.X * subTime, Veloc.Y * subTime );
			
			//---主人公を検知する---
			checkSight ( 0, 180, AuditoryDistance, DetectionSpeed );
			
			//---驚嘆マーク表示を調整する---
			float posx = Pos.X;
			float posy = Pos.Y + ExclamationScale;
			updateExclamation ( isInAlert(), posx, posy, ExclamationScale, subTime );

			//---状態によるモーションの再生---
			if ( attackTime > 0 ) {
				// While ramming, the sphere grows from 3 to 15, so the ram reaches five times the
				// resting radius.
				hitCubes[ 0 ].radius = 15;
				// The ram timer counts real time, not SlowRatio time, so slow effects do not
				// lengthen the ram. The wind-up below does scale by SlowRatio.
				attackTime -= subTime;
				setMotion ( MotionIDAttack, 0, false, true );		

				//---プレイヤーとの当たり判定---
				bool hit = CheckCollvsColl ( CoreData.PCraftRef );
				// The hit test runs every frame of the ram. Damage applies on each frame of
				// contact unless HitAttack limits repeats itself.
				if ( hit ) {
					CoreData.PCraftRef.HitAttack ( Damage, this, Pos.X, Pos.Y, Pos.X, Pos.Y );
				}
	
			} else if ( preAttackTime > 0 ) {
				// The radius is already 15 during the wind-up, so touching the block then only
				// resizes the sphere. Contact damage is checked only in the attack branch.
				hitCubes[ 0 ].radius = 15;
				setMotion ( MotionIDStay, 0, false, true );
				// Subtracting subTime * SlowRatio means a SlowRatio below 1 stretches the 0.5 s
				// wind-up.
				preAttackTime -= subTime * SlowRatio;
				if ( preAttackTime <= 0 ) {
					// The ram starts in the same frame the wind-up reaches zero or below, so no
					// frame is spent idle between them.
					attackTime = AttackTime; 
					// The ram sets off toward where the craft is now, at ChargeSpeed.
					accelerateToWorldPos ( CoreData.PCraftRef.Pos.X, CoreData.PCraftRef.Pos.Y, ChargeSpeed, ChargeSpeed );
					WorldSE.PlaySound ( ( int )MarineSE.BladeID, 1, Pos.X, Pos.Y ); //アクセントにエフェクト
					
					//疑似ベクトルから一定間隔のエフェクト生成
					for ( int i = 0; i < 9; i++ ) {
						// 3.14 * (i * 40) / 360 covers only about half a turn: i = 8 gives about
						// 2.79 rad, roughly 160 degrees, not 320.
						float angle = 3.14f * ( i * 40 ) / 360.0f;
						// The player position is cast to int before `* i % 3 * 5`, so rx is always
						// -5, 0 or 5. The pattern changes with the player's position, not with
						// randomness.
						float rx = -5 + ( int )CoreData.PCraftRef.Pos.X * i % 3 * 5;
						float ry = -5 + ( int )CoreData.PCraftRef.Pos.Y * i % 3 * 5;
						BladeCavitation circle = new BladeCavitation ( 0.1f, 16.0f );
						circle.Pos.X = Pos.X + 16 * Rat.Angle.CalcuX ( angle ) + rx;
						circle.Pos.Y = Pos.Y + 16 * Rat.Angle.CalcuY ( angle ) + ry;
						circle.Pos.Z = 0;
						circle.Angle.SetXY ( rx - 1, ry - 1 );
						circle.Veloc.X = 0;
						circle.Veloc.Y = 0;
						CoreData.Effects.Add ( circle );
					}
				}	
				
			} else {
				// Outside the wind-up and the ram, the sphere shrinks back to radius 3.
				hitCubes[ 0 ].radius = 3;
				setMotion ( MotionIDStay, 0, false, true );
				
				//---開始することを調整---
				if ( isCraftInSight ) {
					// Sight is checked only in the idle branch, so a ram or wind-up already in
					// progress is never restarted.
					preAttackTime = PreAttackTime;
				}
			}
			
			//---減速---
			Veloc.X = Rat.Calcu.GetCloseTo ( Veloc.X, 0, ReduceSpeed * subTime );
			// This steps the velocity toward zero by ReduceSpeed * subTime. It never overshoots
			// past zero.
			Veloc.Y = Rat.Calcu.GetCloseTo ( Veloc.Y, 0, ReduceSpeed * subTime );
		
			//---見た目の更新---
			updateVisibility ( subTime );
			updateWoundEffect ( subTime );
			updateAnimation ( subTime );
			
			//---向き---
			Quat = Quaternion.Identity;
			
			//---その他の状態更新---
			UpdateSlow ( subTime );

			//---驚嘆状態の時間を減らしておく---
			if ( alertTime > 0 ) { alertTime -= subTime; }

			// Run after the radius change and the Quat reset, so the world-space cubes use this
			// frame's values.
			updateHitCubes();
		}
	}
}
