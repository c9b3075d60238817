/*
 * Defines a stationary turret enemy that hears the craft from any direction and shoots Spike
 * projectiles at the craft's last known position. SpikeyBase's constructor scales the mesh and
 * calls the abstract reward and hit-cube hooks. updateImpl senses, shows the alert mark, calls
 * attack while alert, applies contact damage and ticks the firing cooldown. attack is virtual:
 * Spikey uses the single-spike version, and NamedSpikey overrides it to fire three spikes that
 * share one cooldown. Every spike is built here and added to CoreData.Chars.
 */
using System;
using System.Collections.Generic;
//--
using Rat;

namespace Marine.Actor
{
	// 基底クラス
	public abstract class SpikeyBase : EnemyBase{
		public const string MeshFilePath	=	"Actor/uni.txt";
		public const string MeshName		=	"uni@01_uni@1";

		public const string MotionIDStay	= "stay";

		public const float AuditoryDistance = 80f;
		public const float DetectionSpeed = 15f;

		public const int Damage = 180;
		public const float HitDistance = 5;


		// 槍運動
		public const float SpikeSpeed = 100;	// 射出速度


		// 本体情報
		public const float AttackIntervalTime = 3.0f;	// 射撃間隔時間
		/// <summary>
		/// Seconds until the next shot. Because it starts at zero, a new turret fires on its first
		/// alert frame.
		/// </summary>
		public float AttackIntervalLeft = 0;			// 射撃間隔残り時間


		// 「！」の大きさ
		float exclamationScale;


		// プロトタイプバージョン用
		public static void GetMeshPathes( ref HashSet<string> list ){
			list.Add( MeshFilePath );
			// Spike's mesh is listed as well, because this class spawns Spike actors.
			Spike.GetMeshPathes( ref list );
		}


		protected override void initializeImpl(){}


		public SpikeyBase( float newPosX, float newPosY, float newAngleRad,
							int newMaxHealth, float newScale, float newExclamationScale ) : base( 3, newPosX, newPosY, newAngleRad, newMaxHealth, MeshFilePath, MeshName, false, false ){
			Scalse.X = newScale;
			Scalse.Y = newScale;
			Scalse.Z = newScale;

			exclamationScale = newExclamationScale;

			initializeReward();

			createHitSphere();
		}

		protected abstract void initializeReward();
		protected abstract void createHitSphere();


		// バリアント毎の更新
		protected override void updateImpl( float subTime ){
			// 移動
			moveInSpcae( Veloc.X*subTime, Veloc.Y*subTime );
			setMotion( MotionIDStay, 0, false, true );


			// 視線センサー
			// 全方位
			checkSight( 0, 360, AuditoryDistance, DetectionSpeed );


			// 「！」表現
			float exclamationX = Pos.X;
			float exclamationY = Pos.Y + 5;
			updateExclamation( isInAlert(), exclamationX, exclamationY, exclamationScale, subTime );


			// ステートマシン
			if( isInAlert() ){
				// attack runs on every alert frame, so facing tracks the target continuously,
				// while the cooldown only gates the shot itself.
				attack();
			}


			// 自機との当たり判定
			bool isHit = CheckCollvsColl( CoreData.PCraftRef );
			if( isHit ){
				CoreData.PCraftRef.HitAttack( Damage, this, Pos.X, Pos.Y, Pos.X, Pos.Y );
			}


			// 自身の表現
			updateVisibility( subTime );
			updateWoundEffect( subTime );
			updateAnimation( subTime );


			// 当たり判定スフィア配置
			updateHitCubes();

			UpdateSlow( subTime );


			// The firing cooldown below is scaled by SlowRatio, so slowing this enemy also delays
			// its next shot, and Math.Max keeps the cooldown from going negative.
			if( alertTime > 0 ){
				alertTime -= subTime;
			}


			// 射撃間隔更新
			AttackIntervalLeft = Math.Max( 0, AttackIntervalLeft - subTime*SlowRatio );
		}


		// 攻撃
		protected virtual void attack(){
			// 攻撃しながら向きを変える
			float deltaX = LastCraftPosX - Pos.X;
			float deltaY = LastCraftPosY - Pos.Y;
			FaceTo( deltaX, deltaY );

			// 槍の発射
			if( AttackIntervalLeft <= 0 ){
				// 速度を算出
				float angleRad = Rat.Angle.CalcuRad( deltaX, deltaY );
				// Each spike starts at the turret's centre with heading angleRad. At SpikeSpeed
				// 100 and a ten-second lifetime, it can travel up to 1000 units if it hits no
				// wall.
				Spike spike = new Spike( Pos.X, Pos.Y, angleRad );
				spike.Veloc.X = Rat.Angle.CalcuX( angleRad )*SpikeSpeed;
				spike.Veloc.Y = Rat.Angle.CalcuY( angleRad )*SpikeSpeed;

				CoreData.Chars.Add( (Character)spike );

				// The cooldown resets only after a shot, so at SlowRatio 1 a turret that stays
				// alert fires once every 3 seconds.
				AttackIntervalLeft = AttackIntervalTime;
			}
		}

	}




	// ザコ
	public class Spikey : SpikeyBase{
		public const float MeshScale		= 1f;
		public const float ExclamationScale = 10f;

		public const int BaseMaxHealth = 100;

		public Spikey( float newPosX, float newPosY, float newAngleRad ) : base( newPosX, newPosY, newAngleRad, BaseMaxHealth, MeshScale, ExclamationScale ){
		}


		// ドロップアイテムの設定
		protected override void initializeReward(){
			// モブ的に
			createMobReward( 0, 0, Gear.WeaponType.Mine );
		}

		// hitCubesの設定
		protected override void createHitSphere(){
			hitCubes.Add( new HitCube( 5, 0, 0, 0, -1 ) );
		}
	}



	// 名前付き
	public class NamedSpikey : SpikeyBase{
		public const float MeshScale		= 5f;
		public const float ExclamationScale = 20f;

		public const int BaseMaxHealth = 300;

		public NamedSpikey( float newPosX, float newPosY, float newAngleRad ) : base( newPosX, newPosY, newAngleRad, BaseMaxHealth, MeshScale, ExclamationScale ){

		}


		// ドロップアイテムの設定
		protected override void initializeReward(){
			// ボス的に
			createBossReward( 0, -1, -1, 0, -1 );
		}

		// hitCubesの設定
		protected override void createHitSphere(){
			// 5*3 gives a size of 15, three times that of the regular Spikey's cube, while the
			// mesh scale is five times larger.
			hitCubes.Add( new HitCube( 5*3, 0, 0, 0, -1 ) );
		}


		// 攻撃
		protected override void attack(){
			// 攻撃しながら向きを変える
			float deltaX = LastCraftPosX - Pos.X;
			float deltaY = LastCraftPosY - Pos.Y;
			FaceTo( deltaX, deltaY );

			// 槍の発射
			if( AttackIntervalLeft <= 0 ){
				// 速度を算出
				float angleRad = Rat.Angle.CalcuRad( deltaX, deltaY );
				// Each shot fires three spikes from the same point: this one straight at the
				// target and two more at +0.2 and -0.2 rad, about 11.5 degrees to either side. All
				// three share one cooldown reset.
				Spike spikeA = new Spike( Pos.X, Pos.Y, angleRad );
				spikeA.Veloc.X = Rat.Angle.CalcuX( angleRad )*SpikeSpeed;
				spikeA.Veloc.Y = Rat.Angle.CalcuY( angleRad )*SpikeSpeed;

				CoreData.Chars.Add( (Character)spikeA );

				// ちょっとズレて追加分。
				float angleRadB = Rat.Angle.CalcuRad( deltaX, deltaY )+0.2f;
				Spike spikeB = new Spike( Pos.X, Pos.Y, angleRadB );
				spikeB.Veloc.X = Rat.Angle.CalcuX( angleRadB )*SpikeSpeed;
				spikeB.Veloc.Y = Rat.Angle.CalcuY( angleRadB )*SpikeSpeed;
				CoreData.Chars.Add( (Character)spikeB );

				float angleRadC = Rat.Angle.CalcuRad( deltaX, deltaY )-0.2f;
				Spike spikeC = new Spike( Pos.X, Pos.Y, angleRadC );
				spikeC.Veloc.X = Rat.Angle.CalcuX( angleRadC )*SpikeSpeed;
				spikeC.Veloc.Y = Rat.Angle.CalcuY( angleRadC )*SpikeSpeed;
				CoreData.Chars.Add( (Character)spikeC );

				AttackIntervalLeft = AttackIntervalTime;
			}
		}
	}

}
