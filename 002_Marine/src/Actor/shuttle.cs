using Rat;
using Marine.Gear;
using Marine.Scene;
using Sce.PlayStation.Core;

namespace Marine.Actor
{
	/// <summary>
	/// シャトルベース
	/// </summary>
	public abstract class ShuttleBase : EnemyBase
	{
		/// <summary>
		/// メッシュファイルの相対パス
		/// </summary>
		public const string MeshFilePath = "Actor/maguro.txt";
		
		/// <summary>
		/// メッシュデータ名
		/// </summary>
		public const string MeshName = "maguro@01_maguro@1"; 
		
		/// <summary>
		/// 静止状態のモーション番号
		/// </summary>
		public const string MotionIDStay = "stay";
		
		/// <summary>
		/// 歩行しているモーション番号
		/// </summary>
		public const string MotionIDWalk = "walk";
		
		/// <summary>
		/// 索敵距離
		/// </summary>
		public const float SightDistance = 60;
		
		/// <summary>
		/// 索敵角度
		/// </summary>
		public const float SightHalfAngleDeg = 10;
		
		/// <summary>
		/// プレイヤーに与えるダメージ
		/// </summary>
		public const int Damage = 80;
		
		
		/// <summary>
		/// 驚嘆マークの大きさ
		/// </summary>
		float exclamationScale;

		/// <summary>
		/// 散歩の移動加速度
		/// </summary>
		float mooveSpeed;
		
		/// <summary>
		/// 追跡の移動加速度
		/// </summary>
		float chargeSpeed;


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
			// The path goes into a HashSet, so Shuttle and TinyShuttle share one load.
			list.Add ( MeshFilePath ); 
		}
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="newPosX">初期X</param>
		/// <param name="newPosY">初期Y</param>
		/// <param name="newAngleRad">初期方向</param>
		/// <param name="newMaxHealth">最大体力</param>
		/// <param name="newMoveSpeed">散歩移動加速度</param>
		/// <param name="newChargeSpeed">追跡移動加速度</param>
		/// <param name="newScale">大きさ</param>
		/// <param name="newExclamationScale">驚嘆マークの大きさ</param>
		public ShuttleBase ( float newPosX, float newPosY, float newAngleRad,  int newMaxHealth, float newMoveSpeed, float newChargeSpeed, float newScale, float newExclamationScale )
			:base ( 5, newPosX, newPosY, newAngleRad, newMaxHealth, MeshFilePath, MeshName, false, false )
		{
			Scalse.X = newScale;
			Scalse.Y = newScale;
			Scalse.Z = newScale;
			exclamationScale = newExclamationScale;
		
			mooveSpeed = newMoveSpeed;
			chargeSpeed = newChargeSpeed;
			
			// Virtual calls run from the base constructor before subclass fields are set; the
			// overrides use only constants.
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
			//---位置移動処理---
			bool isHit = moveInSpcae ( Veloc.X * subTime * SlowRatio, Veloc.Y * subTime * SlowRatio );
			
			//---壁に当たったので180度回転する---
			if ( isHit ) {
				// A wall contact turns the shuttle around by Pi. If it stays inside the wall, it
				// can flip back and forth every frame.
				Angle.Rotate ( FMath.PI );
			}

			//---モーションの再生---
			setMotion ( MotionIDWalk, 0, false, true );

			//---プレイヤーを検知する---
			// 索敵距離などは変えない
			checkSight ( SightDistance, SightHalfAngleDeg, 0, -1 );
			
			//---驚嘆マーク表示を調整する---
			float posx = Pos.X + Angle.GetX () * 5 * Scalse.X;
			float posy = Pos.Y + 5;
			updateExclamation ( isInAlert(), posx, posy, exclamationScale, subTime );

			//---向いている方向へ進む---
			if ( isInAlert () ) {
				// Speed is always set along the current facing and never steers toward the player.
				// Alert only raises the speed, from 30 to 90 for Shuttle.
				Veloc.X = Angle.GetX () * chargeSpeed;
				Veloc.Y = Angle.GetY () * chargeSpeed;
			} else {
				Veloc.X = Angle.GetX () * mooveSpeed;
				Veloc.Y = Angle.GetY () * mooveSpeed;
			}

			//---主人公との当たり判定---
			bool hit = CheckCollvsColl ( CoreData.PCraftRef );
			if ( hit ) {
				CoreData.PCraftRef.HitAttack ( Damage, this, Pos.X, Pos.Y, Pos.X, Pos.Y ); 
			}

			//---見た目の更新---
			updateVisibility ( subTime );
			updateWoundEffect ( subTime );
			updateAnimation ( subTime );
		
			// Facing follows the velocity, which itself follows Angle, so this mainly re-syncs the
			// quaternion after a turn.
			FaceTo ( Veloc.X, Veloc.Y );
			
			updateHitCubes();
			
			//---その他の状態更新---
			UpdateSlow ( subTime ); 

			//---驚嘆状態の時間を減らしておく---
			if ( alertTime > 0 ) { alertTime -= subTime; }
		}
			
	}
	
	
	
	/// <summary>
	/// シャトル
	/// </summary>
	public class Shuttle : ShuttleBase
	{
		/// <summary>
		/// メッシュの三次元拡大率
		/// </summary>
		public const float MeshScale = 1f;
		
		/// <summary>
		/// 驚嘆マークの大きさ
		/// </summary>
		public const float ExclamationScale = 10;

		/// <summary>
		/// 最大体力
		/// </summary>
		public const int BaseMaxHealth = 120;
		
		/// <summary>
		/// 散歩の移動加速度
		/// </summary>
		public const float MoveSpeed = 30;
		
		/// <summary>
		/// 追跡の移動加速度
		/// </summary>
		public const float ChargeSpeed = 90;

		/// <summary>
		/// 当たり判定を作り出す
		/// </summary>
		protected override void createHitSphere ()
		{
			// The cubes lie along the local Z axis at -4, 0 and +4. Their meaning depends on the
			// last argument (1, 2, 4).
			hitCubes.Add ( new HitCube ( 3, 0, 0, 0, 1 ) );
			hitCubes.Add ( new HitCube ( 2, 0, 0, -4, 2 ) );
			hitCubes.Add ( new HitCube ( 2, 0, 0, 4, 4 ) );
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="newPosX">初期X</param>
		/// <param name="newPosY">初期Y</param>
		/// <param name="newAngleRad">初期方向</param>
		public Shuttle ( float newPosX, float newPosY, float newAngleRad )
			:base ( newPosX, newPosY, newAngleRad, BaseMaxHealth, MoveSpeed, ChargeSpeed, MeshScale, ExclamationScale )
		{
		}

		/// <summary>
		/// 報酬を作り出す
		/// </summary>
		protected override void initializeReward ()
		{
			// Shuttle uses (0, 0) with the normal reward helper; the tiny variant uses the tiny
			// helper.
			createMobReward ( 0, 0, WeaponType.Homing );
		}
	}
	
	
	/// <summary>
	/// チビシャトル
	/// </summary>
	public class TinyShuttle : ShuttleBase
	{
		/// <summary>
		/// メッシュの三次元拡大率
		/// </summary>
		public const float MeshScale = 0.5f;
		
		/// <summary>
		/// 驚嘆マークの大きさ
		/// </summary>
		public const float ExclamationScale = 6;

		/// <summary>
		/// 最大体力
		/// </summary>
		public const int BaseMaxHealth = 20;
		
		/// <summary>
		/// 散歩の移動加速度
		/// </summary>
		public const float MoveSpeed = 15;
		
		/// <summary>
		/// 追跡の移動加速度
		/// </summary>
		public const float ChargeSpeed = 45;

			
		/// <summary>
		/// 当たり判定を作り出す
		/// </summary>
		protected override void createHitSphere ()
		{
			// Same radius-3 cube as the big shuttle even though the mesh scale is halved.
			hitCubes.Add ( new HitCube ( 3, 0, 0, 0, 1 ) );
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="newPosX">初期X</param>
		/// <param name="newPosY">初期Y</param>
		/// <param name="newAngleRad">初期方向</param>
		public TinyShuttle ( float newPosX, float newPosY, float newAngleRad )
			:base ( newPosX, newPosY, newAngleRad, BaseMaxHealth, MoveSpeed, ChargeSpeed, MeshScale, ExclamationScale )
		{
		}

		/// <summary>
		/// 報酬を作り出す
		/// </summary>
		protected override void initializeReward ()
		{
			createTinyMobReward ( 0, 0, WeaponType.Homing );
		}
	}
}
