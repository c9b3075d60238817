/*
 * Defines the projectile fired by the Spikey family: a one-health actor that flies on the velocity
 * its shooter assigns. It flags itself for removal on its first wall hit or once its ten-second
 * lifetime runs out, and it damages the player craft on contact. It has no sight, alert or
 * steering logic, and its movement is not scaled by SlowRatio.
 */
using System.Collections.Generic;
//--
using Rat;

namespace Marine.Actor
{
	// ザコ
	public class Spike : EnemyBase{
		public const string MeshFilePath	=	"Actor/uni_arm.txt";
		public const string MeshName		=	"uniarm@01_uniarm@1";

		public const int BaseMaxHealth = 1;

		public const int Damage = 180;
		public const float HitDistance = 2;
		public const float HitRadius = 5;


		// プロトタイプバージョン用
		public static void GetMeshPathes( ref HashSet<string> list ){
			list.Add( MeshFilePath );
		}


		float lifeTime = 10;


		public Spike( float newPosX, float newPosY, float newAngleRad ) : base( -1, newPosX, newPosY, newAngleRad, BaseMaxHealth, MeshFilePath, MeshName, false, false ){
		}


		protected override void initializeImpl(){
			// HitRadius*0.1 gives 0.5, and HitDistance 2 gives offsets of -1.5 and -0.5 in the
			// fourth argument, so two small cubes sit along one line.
			hitCubes.Add( new HitCube( HitRadius*0.1f, 0, 0, -HitDistance*0.75f, 0 ) );
			hitCubes.Add( new HitCube( HitRadius*0.1f, 0, 0, -HitDistance*0.25f, 0 ) );
		}


		// バリアント毎の更新
		protected override void updateImpl( float subTime ){
			// 移動
			// 壁に当たったときは消える
			bool HitWall = moveInSpcae( Veloc.X*subTime, Veloc.Y*subTime );
			// 壁に当たったら
			if( HitWall ){
				RemoveMe = true;
			}
			lifeTime -= subTime;
			if( lifeTime < 0 ){
				RemoveMe = true;
			}


			// 自機との当たり判定
			bool isHit = CheckCollvsColl( CoreData.PCraftRef );
			if( isHit ){
				// Unlike the other enemies here, this passes homePosX and homePosY as the second
				// position pair.
				CoreData.PCraftRef.HitAttack( Damage, this, Pos.X, Pos.Y, homePosX, homePosY );
			}


			// 自身の表現
			updateVisibility( subTime );


			//目標を向く（３Ｄ化対応版）
			FaceTo( Veloc.X, Veloc.Y );

			// 当たり判定スフィア配置
			updateHitCubes();
		}


	}
}
