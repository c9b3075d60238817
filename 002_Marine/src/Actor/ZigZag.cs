/*
 * Defines a lunging enemy that only notices the craft while lit and attacks with a short wind-up
 * followed by a fast dash. Each frame it moves and rechecks sight only when LitTime is positive.
 * When alert with the cooldown at zero, it fixes the dash angle and starts a 0.2 second wind-up.
 * When the wind-up expires, it sets a velocity of 60 and a three-second cooldown. reduceSpeed then
 * gets 30 per second of frame time, contact damages the player craft, and the cooldown ticks by
 * SlowRatio-scaled time.
 */
using System;
using System.Collections.Generic;
//--
using Rat;

namespace Marine.Actor
{
	public abstract class ZigZagBase : EnemyBase{
		public const string MeshFilePath	=	"Actor/ebi.txt";
		public const string MeshName		=	"ebi@01_ebi@1";
		public const string MotionIDStay	= "stay";
		public const string MotionIDWalk	= "walk";

		public const float SightDistance = 60;

		public const int Damage = 140;
		public const float HitDistance = 2;

		public const float ChargeSpeed = 60;	// 突進力
		public const float ReduceSpeed = 30;	// 減速力

		//突進してから突進不可能状態が戻るまでの秒数。
		//突進可能まで時間がかかるほどあたった後に機体が後ろに戻ります。
		public const float AttackIntervalTime = 3;
		public float AttackIntervalLeft = 0;

		// 次の攻撃のための内部処理用情報
		// 突進角度
		private float attackAngleRad =0;
		// 突進までの残り時間
		private float attackTime = 0;

		// 「！」の大きさ
		float exclamationScale;


		// プロトタイプバージョン用
		public static void GetMeshPathes( ref HashSet<string> list ){
			list.Add( MeshFilePath );
		}


		protected override void initializeImpl(){}


		public ZigZagBase( float newPosX, float newPosY, float newAngleRad,
							int newMaxHealth, float newScale, float newExclamationScale ) : base( 4, newPosX, newPosY, newAngleRad, newMaxHealth, MeshFilePath, MeshName, false, false ){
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
			moveInSpcae( Veloc.X*subTime*SlowRatio, Veloc.Y*subTime*SlowRatio );
			setMotion( MotionIDWalk, 0, false, true );


			// 視線センサー（照らされている間のみ）
			isCraftInSight = false;
			// isCraftInSight is cleared first so that an unlit frame cannot keep a detection from
			// an earlier lit frame. The lit check then uses a 180-degree half angle and no hearing
			// distance.
			if( LitTime > 0 ){
				checkSight( SightDistance, 180, 0, -1 );
			}


			// 「！」表現
			float exclamationX = Pos.X;
			float exclamationY = Pos.Y + 5;
			updateExclamation( isInAlert(), exclamationX, exclamationY, exclamationScale, subTime );


			// ステートマシン
			if( !updateReturning( subTime ) ){
				// 攻撃中なら攻撃
				if( attackTime > 0 ){
					attackTime -= subTime;
					// The dash angle was stored when the wind-up began, so the dash heads for
					// where the craft was then. The wind-up counts down by raw frame time, unlike
					// the cooldown.
					if( attackTime <= 0 ){
						Veloc.X = Rat.Angle.CalcuX( attackAngleRad )*ChargeSpeed;
						Veloc.Y = Rat.Angle.CalcuY( attackAngleRad )*ChargeSpeed;
						AttackIntervalLeft = AttackIntervalTime;
					}
				} else if( isInAlert() && (AttackIntervalLeft<=0) ){
					// アラート中なら攻撃（アニメーションのタメ）
					attackAngleRad = Rat.Angle.CalcuRad( LastCraftPosX-Pos.X, LastCraftPosY-Pos.Y );
					// Setting attackTime makes the first branch run from the next frame on, so no
					// new wind-up can start until this one has fired and AttackIntervalLeft has
					// been set.
					attackTime = 0.2f;
				}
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


			// 当たり判定スフィア配置
			updateHitCubes();


			// 記号の操作
			FaceTo( Veloc.X, Veloc.Y );

			UpdateSlow( subTime );


			if( alertTime > 0 ){
				alertTime -= subTime;
			}


			// 次の攻撃できるまでの時間を計算
			AttackIntervalLeft = Math.Max( 0, AttackIntervalLeft - subTime*SlowRatio );
		}
	}





	// ザコ
	public class ZigZag : ZigZagBase{
		public const float MeshScale		= 1f;
		public const float ExclamationScale = 10f;

		public const int BaseMaxHealth = 80;

		public ZigZag( float newPosX, float newPosY, float newAngleRad ) : base( newPosX, newPosY, newAngleRad, BaseMaxHealth, MeshScale, ExclamationScale ){
		}


		// ドロップアイテムの設定
		protected override void initializeReward(){
			// とりあえずそこらのモブ的に
			createMobReward( 0, 0, Gear.WeaponType.Explosive );
		}

		// hitCubesの設定
		protected override void createHitSphere(){
			// 大きさのみ設定
			hitCubes.Add( new HitCube( 5, 0, 0, 0, -1 ) );
		}
	}


}
