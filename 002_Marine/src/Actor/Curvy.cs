/*
 * Defines a swimming enemy that moves along walls, in a regular and a named strength that share
 * one update loop. CurvyBase's constructor scales the mesh and stores the alert-mark size, then
 * calls the abstract hooks initializeReward and createHitSphere. Each frame, updateImpl moves,
 * runs the sight check, draws the alert mark and steers through stroll unless updateReturning
 * returns true. It then damages the player craft on contact and refreshes visuals, facing and hit
 * cubes. Curvy and NamedCurvy differ only in scale, health, drop and hit cube layout.
 */
using System.Collections.Generic;
//--
using Rat;

namespace Marine.Actor
{
	// 基底クラス
	public abstract class CurvyBase : EnemyBase{
		public const string MeshFilePath	=	"Actor/manta.txt";
		public const string MeshName		=	"Manta@01_Manta@1";
		public const string MotionIDStay	= "stay";
		public const string MotionIDWalk	= "walk";

		public const float SightDistance = 50;
		public const float SightHalfAngleDeg = 30f;
		public const float AuditoryDistance = 30f;
		public const float DetectionSpeed = 15f;

		public const int Damage = 200;
		public const float HitDistance = 2;
		public const float MaxMoveSpeed = 16;		// 巡回時の速度
		public const float RotateSpeed = 1f;		// ぐるぐる回る
		public const float Acceleration = 10;


		// ぐるぐる回る
		public const float StrollInterval = 20;
		/// <summary>
		/// Countdown that sets stroll's turning direction. Because it starts at zero, the first
		/// stroll call turns negatively once and then resets it to StrollInterval.
		/// </summary>
		float strollTime = 0;


		// 「！」の大きさ
		float exclamationScale;


		// プロトタイプバージョン用
		public static void GetMeshPathes( ref HashSet<string> list ){
			list.Add( MeshFilePath );
		}


		protected override void initializeImpl(){}


		public CurvyBase( float newPosX, float newPosY, float newAngleRad,
							int newMaxHealth, float newScale, float newExclamationScale ) : base( 1, newPosX, newPosY, newAngleRad, newMaxHealth, MeshFilePath, MeshName, false, false ){
			Scalse.X = newScale;
			Scalse.Y = newScale;
			Scalse.Z = newScale;

			exclamationScale = newExclamationScale;

			// Both hooks run from this base constructor, before the subclass constructor body, so
			// overrides must not depend on anything that body assigns.
			initializeReward();

			createHitSphere();
		}

		protected abstract void initializeReward();
		protected abstract void createHitSphere();


		// バリアント毎の更新
		protected override void updateImpl( float subTime ){
			// 移動
			moveAlongWall( Veloc.X*subTime*SlowRatio, Veloc.Y*subTime*SlowRatio );
			setMotion( MotionIDWalk, 0, false, true );


			// 視線センサー
			checkSight( SightDistance, SightHalfAngleDeg, AuditoryDistance, DetectionSpeed );


			// 「！」表現
			float exclamationX = Pos.X;
			float exclamationY = Pos.Y + 5;
			updateExclamation( isInAlert(), exclamationX, exclamationY, exclamationScale, subTime );


			// ステートマシン
			if( !updateReturning( subTime ) ){
				// 警戒中ならうろうろ回る、警戒中でなければユニットを回る
				if( isInAlert() ){
					// While alert, the same stroll routine runs with SightDistance (50) as the
					// acceleration, a speed cap of 80 and a turn rate of 5, instead of the patrol
					// values 10, 16 and 1.
					stroll( SightDistance, 80, 5, subTime );
				} else {
					stroll( Acceleration, MaxMoveSpeed, RotateSpeed, subTime );
				}
			}


			// 自機との当たり判定
			bool isHit = CheckCollvsColl( CoreData.PCraftRef );
			if( isHit ){
				// Contact damage of 200 is applied on every frame the collision check reports a
				// hit, with this enemy's own position passed for both position pairs.
				CoreData.PCraftRef.HitAttack( Damage, this, Pos.X, Pos.Y, Pos.X, Pos.Y );
			}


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


		// ぐるぐる回る
		void stroll( float accell, float maxSpeed, float rotateSpeed, float subTime ){
			// 移動
			setMotion( MotionIDWalk, 0, false, true );
			// With StrollInterval 20, the countdown turns positively from 20 down to 10 and
			// negatively from 10 down to 0, so the heading swings one way for ten seconds and back
			// for ten.
			if( strollTime > 10 ){
				Angle.Rotate( rotateSpeed*subTime );
			} else {
				Angle.Rotate( -1*rotateSpeed*subTime );
			}
			accelerateForward( accell*subTime, maxSpeed );
			strollTime -= subTime;
			if( strollTime < 0 ){
				// The reset happens only once the countdown drops below zero, and the overshoot of
				// that frame is dropped rather than carried into the next cycle.
				strollTime = StrollInterval;
			}
		}


	}




	// ザコ
	public class Curvy : CurvyBase{
		public const float MeshScale		= 1f;
		public const float ExclamationScale = 10f;

		public const int BaseMaxHealth = 100;

		public Curvy( float newPosX, float newPosY, float newAngleRad ) : base( newPosX, newPosY, newAngleRad, BaseMaxHealth, MeshScale, ExclamationScale ){
		}


		// ドロップアイテムの設定
		protected override void initializeReward(){
			// とりあえずそこらのモブ的に
			createMobReward( 0, 0, Gear.WeaponType.Spread );
		}

		// hitCubesの設定
		protected override void createHitSphere(){
			// 大きさのみ設定
			hitCubes.Add( new HitCube( 5, 0, 0, 0, -1 ) );
		}
	}



	// 名前付き
	public class NamedCurvy : CurvyBase{
		public const float MeshScale		= 5f;
		public const float ExclamationScale = 30f;

		public const int BaseMaxHealth = 500;

		public NamedCurvy( float newPosX, float newPosY, float newAngleRad ) : base( newPosX, newPosY, newAngleRad, BaseMaxHealth, MeshScale, ExclamationScale ){
		}


		// ドロップアイテムの設定
		protected override void initializeReward(){
			// 武器一つ、確定ドロップでユニーク
			createBossReward( 0, 0, -1, 1, -1 );
		}

		// hitCubesの設定
		protected override void createHitSphere(){
			// コア
			hitCubes.Add( new HitCube( 5,   0,   0,  0, 0 ) );
			// 周囲
			hitCubes.Add( new HitCube( 5,   3,   0,  0, 0 ) );
			hitCubes.Add( new HitCube( 5,  -3,   0,  0, 0 ) );
			hitCubes.Add( new HitCube( 5,   0,   0,  3, 0 ) );
			hitCubes.Add( new HitCube( 5,   0,   0, -3, 0 ) );
			// The diagonal cubes use offsets of 2 rather than 3, which puts them about 2.83 from
			// the core, close to the ring of axis cubes at 3.
			hitCubes.Add( new HitCube( 5,   2,   0,  2, 0 ) );
			hitCubes.Add( new HitCube( 5,   2,   0, -2, 0 ) );
			hitCubes.Add( new HitCube( 5,  -2,   0,  2, 0 ) );
			hitCubes.Add( new HitCube( 5,  -2,   0, -2, 0 ) );
		}

	}


}
