using Rat;
using Marine.Gear;

namespace Marine.Actor
{
	/// <summary>
	/// 紫の光弾
	/// </summary>
	public class PurpleShot : EnemyBase
	{
		/// <summary>
		/// メッシュファイルの相対パス
		/// </summary>
		public const string MeshFilePath = "Actor/uni_arm.txt";
		
		/// <summary>
		/// メッシュデータ名
		/// </summary>
		public const string MeshName = "uniarm@01_uniarm@1";

		/// <summary>
		/// 最大体力
		/// </summary>
		public const int BaseMaxHealth = 1;
		
		/// <summary>
		/// 弾のダメージ
		/// </summary>
		public const int Damage = 400;


		/// <summary>
		/// 見た目となる光の球
		/// </summary>
		PurpleBall effectRef;


		/// <summary>
		/// 当たり判定を作り出す
		/// </summary>
		protected void createHitSphere ()
		{
			hitCubes.Add ( new HitCube ( 2, 0, 0, 0, -1 ) );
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
		public PurpleShot ( float newPosX, float newPosY, float newAngleRad )
			:base ( -1, newPosX, newPosY, newAngleRad, BaseMaxHealth, MeshFilePath, MeshName, false, false )
		{
			// The mesh is scaled to zero, so only the PurpleBall effect is visible.
			Scalse.X = 0;
			Scalse.Y = 0;
			Scalse.Z = 0;

			spawnBall ();
			createHitSphere ();
		}

		/// <summary>
		/// 光の球を現在位置に作り出す
		/// </summary>
		void spawnBall ()
		{
			// The effect is tracked so updateImpl can move it and respawn it if it is removed.
			PurpleBall ball = new PurpleBall ( 1, 0.2f, 0.95f );
			ball.Pos.X = Pos.X;
			ball.Pos.Y = Pos.Y;
			ball.Pos.Z = 0;
			ball.Angle.RotateDeg ( 30 );
			CoreData.Effects.Add ( ball );
			effectRef = ball;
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
			//---光の球が消えていたら作り直す---
			if ( effectRef.RemoveMe ) {
				// Checked before moving, so a new ball always exists before UpdateLightBall is
				// called this frame.
				spawnBall ();
			}

			//---位置移動処理 壁に当たったら消える---
			bool isHit = moveInSpcae ( Veloc.X * subTime, Veloc.Y * subTime );
			if ( isHit ) {
				// A wall hit marks the shot for removal but this frame's contact check still runs.
				RemoveMe = true;
			}

			//---主人公との当たり判定---
			bool hit = CheckCollvsColl ( CoreData.PCraftRef );
			if ( hit ) {
				// The origin passed is homePosX/Y, the shot's home position, not the shooter's
				// current position. The shot is not removed on a hit, so it can deal damage across
				// several frames.
				CoreData.PCraftRef.HitAttack ( Damage, this, Pos.X, Pos.Y, homePosX, homePosY );
			}

			//---見た目の更新---
			effectRef.UpdateLightBall ( subTime, Pos.X, Pos.Y );
			updateVisibility ( subTime );
			FaceTo ( Veloc.X, Veloc.Y );
		}
	}
}
