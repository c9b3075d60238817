using System;
using Rat;
using Marine.Gear;
using Sce.PlayStation.Core;

namespace Marine.Actor
{
	/// <summary>
	/// ザコ敵フライング　抽象クラス
	/// </summary>
	public abstract class FlyingBase : EnemyBase
	{
		/// <summary>
		/// メッシュファイルの相対パス
		/// </summary>		
		public const string MeshFilePath = "Actor/flyemeth.txt";

		/// <summary>
		/// メッシュデータ名
		/// </summary>
		public const string MeshName = "flyemeth@01_flyemeth@1";
		
		/// <summary>
		/// 静止状態のモーション番号
		/// </summary>
		public const string MotionIDStay = "stay";
		
		/// <summary>
		/// 索敵距離
		/// </summary>
		public const float SightDistance = 60;

		/// <summary>
		/// 索敵角度
		/// </summary>
		public const float SightHalfAngleDeg = 30;
		
		/// <summary>
		/// 聴覚距離
		/// </summary>
		public const float AuditoryDistance = 30;
		
		/// <summary>
		/// 索敵速度
		/// </summary>
		public const float DetectionSpeed = 15;
		
		/// <summary>
		/// 体当たりによるダメージ
		/// </summary>
		public const int Damage = 450;
		
		/// <summary>
		/// 衝突とする距離
		/// </summary>
		public const float HitDistance = 2f;

		/// <summary>
		/// 攻撃加速終了予定時刻 [秒]
		/// </summary>
		public const float AttackTime = 0.5f;

		/// <summary>
		/// 攻撃再使用可能時刻 [秒]
		/// </summary>
		public const float AttackIntervalTime = 3f;
		
		/// <summary>
		/// 減速率
		/// </summary>
		public const float ReduceSpeed = 15;
		
		/// <summary>
		/// 調査できる半径
		/// </summary>
		public const float WanderingRadius = 80;
		
		/// <summary>
		/// 散歩時の加速度
		/// </summary>
		public const float Acceleration = 60;

		/// <summary>
		/// 散歩時の速度
		/// </summary>
		public const float StrollSpeed = 20;

		/// <summary>
		/// 散歩時の回転度
		/// </summary>
		public const float RotateSpeed = 1;
		
		/// <summary>
		/// 散歩の切り替えインターバル
		/// </summary>
		public const float StrollInterval = 30;


		/// <summary>
		/// 驚嘆マークの大きさ
		/// </summary>
		float exclamationScale;

		/// <summary>
		/// 突進加速
		/// </summary>
		float chargeSpeed;
		
		/// <summary>
		/// 残りの散歩行動時間 [秒]
		/// </summary>
		float strollTime;
		
		/// <summary>
		/// 攻撃が出ている残り時間 [秒]
		/// </summary>
		float attackTime;
		
		/// <summary>
		/// 攻撃を再度使用可能となる時間 [秒]
		/// </summary>
		float attackIntervalLeft;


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
			// The path goes into a HashSet, so several enemy kinds sharing the mesh load it only
			// once.
			list.Add ( MeshFilePath );
		}
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="newPosX">初期X</param>
		/// <param name="newPosY">初期Y</param>
		/// <param name="newAngleRad">初期方向</param>
		/// <param name="newMaxHealth">初期HP</param>
		/// <param name="newChargeSpeed">追従加速</param>
		/// <param name="newScale">大きさ</param>
		/// <param name="newExclamationScale">驚嘆マークの大きさ</param>
		public FlyingBase ( float newPosX, float newPosY, float newAngleRad, int newMaxHealth, float newChargeSpeed, float newScale, float newExclamationScale )
			:base ( 7, newPosX, newPosY, newAngleRad, newMaxHealth, MeshFilePath, MeshName, false, false )
		{
			// Uniform scale. The exclamation height below uses Scalse.Y, so it follows this value.
			Scalse.X = newScale;
			Scalse.Y = newScale;
			Scalse.Z = newScale;

			exclamationScale = newExclamationScale;
			chargeSpeed = newChargeSpeed;
			
			// Virtual calls run from the base constructor before the subclass constructor body
			// runs. Overrides must rely only on constants, not on subclass fields.
			initializeReward ();
			createHitSphere ();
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
			moveInSpcae ( Veloc.X * subTime * SlowRatio, Veloc.Y * subTime * SlowRatio );
						
			//---飛行する　モーションを適切にする---
			setMotion ( MotionIDStay, 0, false, true );
			
			//---プレイヤーを検知する---
			// 索敵距離などは変えない
			checkSight ( SightDistance, SightHalfAngleDeg, AuditoryDistance, DetectionSpeed );
	
			//---驚嘆マーク表示を調整する---
			float posx = Pos.X;
			// 5/13 of the scale. For Flying (scale 13) this is 5 units up; for TinyFlying (scale
			// 5) it is about 1.9.
			float posy = Pos.Y + 5f * Scalse.Y / 13f;
			updateExclamation ( isInAlert(), posx, posy, exclamationScale, subTime );
						
			//---プレイヤーの方向を向く---
			if ( !updateReturning ( subTime ) ) {
				
				// Returning has priority. Chasing and strolling run only when updateReturning
				// reports that it did nothing this frame.
				if ( isInAlert () ) {
					//---プレイヤーを追跡---
					float angle = Rat.Angle.CalcuRad ( LastCraftPosX - Pos.X , LastCraftPosY - Pos.Y );
					// Velocity is reset, not added to, every alerted frame, so the chase speed is
					// exactly chargeSpeed before the dash multiplier.
					Veloc.X = Rat.Angle.CalcuX ( angle ) * chargeSpeed;
					Veloc.Y = Rat.Angle.CalcuY ( angle ) * chargeSpeed;

					// The cooldown restarts when the dash starts, so dashes begin every 3 s at
					// most while the enemy stays alerted.
					if ( attackIntervalLeft <= 0 ) {
						attackTime = AttackTime;
						attackIntervalLeft = AttackIntervalTime;
					}
					if ( attackTime > 0 ) {
						// For the first 0.5 s of a dash the speed is tripled: 25 * 3 = 75 for
						// Flying.
						Veloc.X *= 3.0f;
						Veloc.Y *= 3.0f;
						// attackTime also falls again at the end of updateImpl, so it drains at
						// twice real time and a dash lasts about 0.25 s.
						attackTime -= subTime;
					}
					
					FaceTo ( Veloc.X, Veloc.Y );

				} else {
					//---様子見---
					stroll ( Acceleration, StrollSpeed, RotateSpeed, subTime );
					// Strolling turns Angle itself, so the quaternion is rebuilt from it. The
					// chase branch uses FaceTo instead.
					shapeFishQuat ();
				}
			}
			
			//---主人公との当たり判定---
			bool hit = CheckCollvsColl ( CoreData.PCraftRef );
			// Contact damage is checked every frame in every state, not only during a dash.
			if ( hit ) {
				CoreData.PCraftRef.HitAttack ( Damage, this, Pos.X, Pos.Y, Pos.X, Pos.Y ); 
			}


			//---減速---
			Veloc.X = Rat.Calcu.GetCloseTo ( Veloc.X, 0, ReduceSpeed * subTime );
			// ReduceSpeed 15 per second applies on top of each frame's reset velocity, so in
			// practice it only slows strolling and movement after losing alert.
			Veloc.Y = Rat.Calcu.GetCloseTo ( Veloc.Y, 0, ReduceSpeed * subTime );
			
			//---見た目の更新---
			updateVisibility ( subTime );
			updateWoundEffect ( subTime );
			updateAnimation ( subTime );
		
			//---その他の状態更新---
			UpdateSlow ( subTime );

			//---驚嘆状態の時間を減らしておく---
			if ( alertTime > 0 ) { alertTime -= subTime; }

			updateHitCubes();
			
			// Clamping at zero keeps the `<= 0` test above true once the timer has run out.
			attackTime = System.Math.Max ( 0, attackTime - subTime );
			// Unlike attackTime, the cooldown scales by SlowRatio, so slowing lengthens the time
			// between dashes.
			attackIntervalLeft = System.Math.Max ( 0, attackIntervalLeft - subTime * SlowRatio );
		}


		/// <summary>
		/// 散歩する
		/// </summary>
		/// <param name="accell">追加加速</param>
		/// <param name="maxSpeed">加速上限</param>
		/// <param name="rotateSpeed">回転速度</param>
		/// <param name="subTime">frame経過時間 sec</param>
		void stroll ( float accell, float maxSpeed, float rotateSpeed, float subTime )
		{
			//---回転---
			if ( strollTime > StrollInterval / 2 ) {
				// Over a 30 s cycle the enemy turns one way for the first 15 s and the other way
				// for the rest, swaying rather than circling.
				Angle.Rotate ( rotateSpeed * subTime );
			} else {
				Angle.Rotate ( -1 * rotateSpeed * subTime );
			}
			
			//---前方に加速---
				accelerateForward ( accell * subTime, maxSpeed );

			// strollTime starts at 0, so the first frame resets it to 30. After that it cycles
			// from 30 down to just below 0.
			strollTime -= subTime;
			if ( strollTime < 0 ) {
				strollTime = StrollInterval;
			}
		}
	}
	


	/// <summary>
	/// ザコ敵フライング
	/// </summary>
	public class Flying : FlyingBase
	{
		/// <summary>
		/// メッシュの三次元拡大率
		/// </summary>
		public const float MeshScale = 13f;
		
		/// <summary>
		/// 驚嘆マークの大きさ
		/// </summary>
		public const float ExclamationScale = 10;

		/// <summary>
		/// 最大体力
		/// </summary>
		public const int BaseMaxHealth = 180;
		
		/// <summary>
		/// 追従時の加速度
		/// </summary>
		public const float ChargeSpeed = 25;

		/// <summary>
		/// 当たり判定を作り出す
		/// </summary>
		protected override void createHitSphere ()
		{
			// Four hit cubes. The last argument differs per cube (0, 0, 1, 2). Order matters only
			// if code elsewhere looks cubes up by index.
			HitCube c = null;
			
			c = new HitCube ( 5, 0, 0.15f, 0, 0 );
			hitCubes.Add ( c );
			c = new HitCube ( 2, 0, -0.4f, 0, 0 );
			hitCubes.Add ( c );
			c = new HitCube ( 4, 1, 0.2f, 0, 1 );
			hitCubes.Add ( c );
			c = new HitCube ( 4, -1, 0.2f, 0, 2 );
			hitCubes.Add ( c );
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="newPosX">初期X</param>
		/// <param name="newPosY">初期Y</param>
		/// <param name="newAngleRad">初期方向</param>
		public Flying ( float newPosX, float newPosY, float newAngleRad )
			:base ( 			
				newPosX, newPosY, newAngleRad,
				BaseMaxHealth,
				ChargeSpeed, MeshScale, ExclamationScale
			)
		{
		}

		/// <summary>
		/// 報酬を作り出す
		/// </summary>
		protected override void initializeReward ()
		{
			// Reward arguments (1, 0) versus (0, 0) for TinyFlying; the two kinds use different
			// reward helpers.
			createMobReward ( 1, 0, WeaponType.Explosive );
		}
	}
	



	/// <summary>
	/// チビザコ敵フライング
	/// </summary>
	public class TinyFlying : FlyingBase
	{
		/// <summary>
		/// メッシュの三次元拡大率
		/// </summary>
		public const float MeshScale = 5f;
		
		/// <summary>
		/// 驚嘆マークの大きさ
		/// </summary>
		public const float ExclamationScale = 4;

		/// <summary>
		/// 最大体力
		/// </summary>
		public const int BaseMaxHealth = 40;
		
		/// <summary>
		/// 追従時の加速度
		/// </summary>
		public const float ChargeSpeed = 20;

		/// <summary>
		/// 当たり判定を作り出す
		/// </summary>
		protected override void createHitSphere ()
		{
			HitCube c = null;
			
			// A single sphere. Its radius of 5 matches Flying's main sphere even though the mesh
			// scale is 5 instead of 13.
			c = new HitCube ( 5, 0, 0, 0, 0 );
			hitCubes.Add ( c );
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="newPosX">初期X</param>
		/// <param name="newPosY">初期Y</param>
		/// <param name="newAngleRad">初期方向</param>
		public TinyFlying ( float newPosX, float newPosY, float newAngleRad )
			:base ( 			
				newPosX, newPosY, newAngleRad,
				BaseMaxHealth,
				ChargeSpeed, MeshScale, ExclamationScale
			)
		{
		}

		/// <summary>
		/// 報酬を作り出す
		/// </summary>
		protected override void initializeReward ()
		{
			// The tiny helper drops the same weapon type as Flying.
			createTinyMobReward ( 0, 0, WeaponType.Explosive );
		}
	}
}
