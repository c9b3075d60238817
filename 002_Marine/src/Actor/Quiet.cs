/*
 * Defines a slow chasing enemy that drifts through open space. Each frame it first moves by its
 * current velocity, then checks sight and hearing. While alert and not returning, it points its
 * velocity at the craft's last known position at ChargeSpeed. Contact with the player craft deals
 * damage, and a ReduceSpeed drag then bleeds the speed off before facing and hit cubes are
 * updated.
 */
using System.Collections.Generic;
//--
using Rat;

namespace Marine.Actor
{
	// ザコ
	public class Quiet : EnemyBase{
		public const string MeshFilePath	=	"Actor/nautilus.txt";
		public const string MeshName		=	"nautilus@01_nautilus@1";
		public const string MotionIDStay	= "stay";
		public const string MotionIDWalk	= "walk";

		public const float ExclamationScale = 10f;

		public const int BaseMaxHealth = 140;

		public const float SightDistance = 30;
		public const float SightHalfAngleDeg = 30f;
		public const float AuditoryDistance = 80f;
		public const float DetectionSpeed = 15f;

		public const float HitRadius = 5;
		public const int Damage = 200;
		public const float HitDistance = 2;

		public const float ReduceSpeed = 1f;
		public const float ChargeSpeed = 5;


		// プロトタイプバージョン用
		public static void GetMeshPathes( ref HashSet<string> list ){
			list.Add( MeshFilePath );
		}


		public Quiet( float newPosX, float newPosY, float newAngleRad ) : base( 2, newPosX, newPosY, newAngleRad, BaseMaxHealth, MeshFilePath, MeshName, false, false ){
			// 初期モーション
			setMotion( MotionIDWalk, 0, false, true );


			// アイテムドロップ
			createMobReward( 0, 0, Gear.WeaponType.Burst );
		}

		protected override void initializeImpl(){
			// The single hit cube is added here in initializeImpl rather than in the constructor.
			hitCubes.Add( new HitCube( HitRadius, 0, 0, 0, -1 ) );
		}

		// バリアント毎の更新
		protected override void updateImpl( float subTime ){
			// 移動
			moveInSpcae( Veloc.X*subTime*SlowRatio, Veloc.Y*subTime*SlowRatio );
			setMotion( MotionIDWalk, 0, false, true );


			// 視線センサー
			checkSight( SightDistance, SightHalfAngleDeg, AuditoryDistance, DetectionSpeed );


			// 「！」表現
			float exclamationX = Pos.X;
			float exclamationY = Pos.Y + 5;
			updateExclamation( isInAlert(), exclamationX, exclamationY, ExclamationScale, subTime );


			// ステートマシン
			if( !updateReturning( subTime ) && isInAlert() ){
				// アラート中なら追尾
				float lastAngleRad = Rat.Angle.CalcuRad( LastCraftPosX-Pos.X, LastCraftPosY-Pos.Y );
				// Velocity is overwritten, not added to, so while alert the heading snaps to the
				// target direction on each frame at a fixed speed of 5, before drag. The move at
				// the top of the next frame is the first to use it.
				Veloc.X = Rat.Angle.CalcuX( lastAngleRad )*ChargeSpeed;
				Veloc.Y = Rat.Angle.CalcuY( lastAngleRad )*ChargeSpeed;
			}


			// 自機との当たり判定
			bool isHit = CheckCollvsColl( CoreData.PCraftRef );
			if( isHit ){
				CoreData.PCraftRef.HitAttack( Damage, this, Pos.X, Pos.Y, Pos.X, Pos.Y );
			}


			// アクション
			reduceSpeed( ReduceSpeed*subTime );


			// 自身の表現
			updateVisibility( subTime );
			updateWoundEffect( subTime );
			updateAnimation( subTime );


			// 移動方向に（３Ｄ化対応版）
			FaceTo( Veloc.X, Veloc.Y );

			// 当たり判定スフィア配置
			updateHitCubes();

			UpdateSlow( subTime );

			if( alertTime > 0 ){
				alertTime -= subTime;
			}
		}
	}
}
