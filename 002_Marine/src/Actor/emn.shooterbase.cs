using System;
using Rat;
using Marine.Gear;
using Sce.PlayStation.Core;

namespace Marine.Actor
{
	/// <summary>
	/// ザコ敵シューター　抽象クラス
	/// </summary>
	public abstract class ShooterBase : EnemyBase
	{
		/// <summary>
		/// メッシュファイルの相対パス
		/// </summary>
		public const string MeshFilePath = "Actor/layball.txt";
		
		/// <summary>
		/// メッシュデータ名
		/// </summary>
		public const string MeshName = "layball@01_layball@1";
		
		/// <summary>
		/// 静止状態のモーション番号
		/// </summary>
		public const string MotionIDStay = "stay";
		
		/// <summary>
		/// 聴覚距離
		/// </summary>
		public const float AuditoryDistance = 120;
		
		/// <summary>
		/// 索敵速度
		/// </summary>
		public const float DetectionSpeed = 15;

		/// <summary>
		/// レーザーのダメージ
		/// </summary>
		public const int Damage = 50;
		
		/// <summary>
		/// レーザーの速さ
		/// </summary>
		public const float LaserSpeed = 300;

		/// <summary>
		/// 射撃再使用可能時刻 [秒]
		/// </summary>
		public const float AttackIntervalTime = 2;
		
		/// <summary>
		/// 射撃前の無防備時間 [秒]
		/// </summary>
		public const float ChargeTime = 0.5f;


		/// <summary>
		/// 驚嘆マークの大きさ
		/// </summary>
		float exclamationScale;
		
		/// <summary>
		/// 射撃の再使用可能となる残り時刻 [秒]
		/// </summary>
		public float AttackIntervalLeft;
		
		/// <summary>
		/// 射撃以降が終了するまでの残り時間 [秒]
		/// </summary>
		public float AttackTime;
		
		/// <summary>
		/// 攻撃目標X
		/// </summary>
		public float AttackDirectionX;
		
		/// <summary>
		///  攻撃目標Y
		/// </summary>
		public float AttackDirectionY;


		/// <summary>
		/// 報酬を作り出す
		/// </summary>
		protected abstract void initializeReward ();
		
		
		/// <summary>
		/// 当たり判定を作り出す
		/// </summary>
		protected abstract void createHitSphere ();
		
		/// <summary>
		/// このActorが必要とするメッシュデータのファイル相対パスを集める
		/// </summary>
		public static void GetMeshPathes ( ref System.Collections.Generic.HashSet<string> list )
		{
			// Also collects the Spike meshes, so scenes that place this enemy load them too.
			list.Add ( MeshFilePath );
			Spike.GetMeshPathes ( ref list );
		}
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="newPosX">初期X</param>
		/// <param name="newPosY">初期Y</param>
		/// <param name="newAngleRad">初期方向</param>
		/// <param name="newMaxHealth">初期HP</param>
		/// <param name="newScale">大きさ</param>
		/// <param name="newExclamationScale">驚嘆マークの大きさ</param>
		public ShooterBase ( float newPosX, float newPosY, float newAngleRad, int newMaxHealth, float newScale, float newExclamationScale )
			:base ( 10, newPosX, newPosY, newAngleRad, newMaxHealth, MeshFilePath, MeshName, false, false )
		{
			Scalse.X = newScale;
			Scalse.Y = newScale;
			Scalse.Z = newScale;
			
			exclamationScale = newExclamationScale;
			
			// Virtual calls from the base constructor run before the subclass constructor body, so
			// overrides must use only constants.
			initializeReward ();
			createHitSphere ();

			setMotion ( MotionIDStay, 0, false, true );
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
			//---位置移動---
			moveInSpcae ( Veloc.X * subTime, Veloc.Y * subTime );
						
			//---静止状態のモーションの再生---
			setMotion ( MotionIDStay, 0, false, true );
			
			//---プレイヤーを検知する---
			// 索敵距離などは変えない
			checkSight ( 0, 360, AuditoryDistance, DetectionSpeed );
			
			//---驚嘆マーク表示を調整する---
			float posx = Pos.X;
			// The mark height is scaled: 0.6 times the mesh scale above the centre.
			float posy = Pos.Y + 0.6f * Scalse.Y;
			updateExclamation ( isInAlert(), posx, posy, exclamationScale, subTime );
			
			//---攻撃---
			updateAttack ( subTime );
			
			//---見た目の更新---
			updateVisibility ( subTime );
			updateWoundEffect ( subTime );
			updateAnimation ( subTime );
		
			// Reset before updateHitCubes so the cubes do not rotate with any facing.
			Quat = Quaternion.Identity;
			updateHitCubes();
		
			//---その他の状態更新---
			UpdateSlow ( subTime ); 

			//---驚嘆状態の時間を減らしておく---
			if ( alertTime > 0 ) { alertTime -= subTime; }

			// The cooldown is clamped at zero so the `<= 0` test stays true once it has run out.
			AttackIntervalLeft = System.Math.Max ( 0, AttackIntervalLeft - subTime * SlowRatio );
		}
	
		/// <summary>
		/// 攻撃
		/// </summary>
		/// <param name="subTime">経過時間</param>
		protected virtual void updateAttack ( float subTime )
		{
			//---射撃---
			if ( AttackTime > 0 ) {
				AttackTime -= subTime * SlowRatio;

				if ( AttackTime <= 0 ) {
					// The aim is fixed when the charge starts, so a player who moves during the
					// 0.5 s charge is not tracked.
					float angle = Rat.Angle.CalcuRad ( AttackDirectionX, AttackDirectionY );
					// The muzzle offset is 0.3 times the scale along the aim, plus 0.28 times the
					// scale in height, matching the aim origin below.
					float px = Pos.X + Rat.Angle.CalcuX ( angle ) * 0.3f * Scalse.X;
					float py = Pos.Y + Rat.Angle.CalcuY ( angle ) * 0.3f * Scalse.Y + 0.28f * Scalse.Y;
					LaserShot ball = new LaserShot ( px, py, angle, 1 );
					ball.Veloc.X = Rat.Angle.CalcuX ( angle ) * LaserSpeed;
					ball.Veloc.Y = Rat.Angle.CalcuY ( angle ) * LaserSpeed;
					CoreData.Chars.Add ( ball );
					// The cooldown starts only at firing, so the time between shots is 0.5 s of
					// charge plus 2 s of cooldown, both scaled by SlowRatio.
					AttackIntervalLeft = AttackIntervalTime;
					
						WorldSE.PlaySound ( ( int )MarineSE.LightShotID, 1, Pos.X, Pos.Y );
				}
			} else if ( isInAlert() && AttackIntervalLeft <= 0 ) {
				// The target is the last known position, which may be a sound origin rather than
				// the player's actual position.
				AttackDirectionX = LastCraftPosX - Pos.X;
				AttackDirectionY = LastCraftPosY - ( Pos.Y + 0.28f * Scalse.Y ); //光の球を出す位置に合わせる
				AttackTime = ChargeTime;
			}
			
		}

	}
}
