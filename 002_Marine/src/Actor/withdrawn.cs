/*
 * Runs an enemy that detects the craft by hearing only (sight distance 0, hearing 80). It brushes
 * off hits with a shield unless it is attacking. When alerted and off cooldown, it charges for 0.4
 * s, fires a PurpleShot at the craft's current position, and holds a 0.5 s post-attack. Only then
 * does the 1 s cooldown start. Hits lower Health only during the charge or post-attack. While idle
 * and alerted, it tries to stay between 30 and 60 units from the craft's last known position.
 */
using System;
using Rat;
using Marine.Gear;
using Sce.PlayStation.Core;

namespace Marine.Actor
{
	/// <summary>
	/// ザコ敵隠れるタイプ
	/// </summary>
	public class Withdrawn : EnemyBase
	{
		/// <summary>
		/// メッシュファイルの相対パス
		/// </summary>
		public const string MeshFilePath = "Actor/floatblock.txt";
		
		/// <summary>
		/// メッシュデータ名
		/// </summary>
		public const string MeshName = "floatblock@01_floatblock@1"; 
		
		/// <summary>
		/// 静止状態のモーション番号
		/// </summary>
		public const string MotionIDStay = "stay";
		
		/// <summary>
		/// 攻撃のモーション番号
		/// </summary>
		public const string MotionIDAttack1 = "at1";	
		
		/// <summary>
		/// メッシュの三次元拡大率
		/// </summary>
		public const float MeshScale = 15f;

		/// <summary>
		/// 驚嘆マークの大きさ
		/// </summary>
		public const float ExclamationScale = 10;

		/// <summary>
		/// 最大体力
		/// </summary>
		public const int BaseMaxHealth = 40;
		

		/// <summary>
		/// 索敵距離
		/// </summary>
		public const float SightDistance = 0;
		
		/// <summary>
		/// 索敵角度
		/// </summary>
		public const float SightHalfAngleDeg = 360;
		
		/// <summary>
		/// 聴覚距離
		/// </summary>
		public const float AuditoryDistance = 80;
		
		/// <summary>
		/// 索敵速度
		/// </summary>
		public const float DetectionSpeed = 0;
		
		/// <summary>
		/// 棘のダメージ
		/// </summary>
		public const int Damage = 100;
		
		/// <summary>
		/// 棘のスピード
		/// </summary>
		public const float MissileSpeed = 100;
		
		/// <summary>
		/// 射撃再使用可能時刻 [秒]
		/// </summary>
		public const float AttackIntervalTime = 1;

		/// <summary>
		/// 減速率
		/// </summary>
		public const float ReduceSpeed = 1;

		/// <summary>
		/// 突進加速度
		/// </summary>
		public const float ChargeSpeed = 5;

		
		/// <summary>
		/// 射撃の再使用可能となるまでの残り時刻 [秒]
		/// </summary>
		public float AttackIntervalLeft;
		
		/// <summary>
		/// 射撃のモーションからの残り時間 [秒]
		/// </summary>
		public float ChargeTime;
		
		/// <summary>
		/// 射撃を終えた残り時間 [秒]
		/// </summary>
		public float PostAttackTime;


		/// <summary>
		/// 当たり判定を作り出す
		/// </summary>
		protected void createHitSphere ()
		{
			hitCubes.Add ( new HitCube ( 8, 0, 0, 0, -1 ) );
		}

		/// <summary>
		/// このActorが必要とするメッシュデータのファイル相対パスを集める
		/// </summary>
		public static void GetMeshPathes ( ref System.Collections.Generic.HashSet<string> list )
		{
			list.Add ( MeshFilePath );
			// Spike's mesh paths go into the same set; a HashSet ignores duplicate paths.
			Spike.GetMeshPathes ( ref list );
		}
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="newPosX">初期X</param>
		/// <param name="newPosY">初期Y</param>
		/// <param name="newAngleRad">初期方向</param>
		public Withdrawn ( float newPosX, float newPosY, float newAngleRad )
			:base ( 8, newPosX, newPosY, newAngleRad, BaseMaxHealth, MeshFilePath, MeshName, false, false )
		{
			Scalse.X = MeshScale;
			Scalse.Y = MeshScale;
			Scalse.Z = MeshScale;
			createHitSphere ();
	
			setMotion ( MotionIDStay, 0, false, true );
			
			// initializeReward is virtual, so a subclass override runs here, before that
			// subclass's constructor body.
			initializeReward ();
		}

		/// <summary>
		/// 報酬を作り出す
		/// </summary>
		protected virtual void initializeReward ()
		{
			createMobReward ( 1, 0, WeaponType.Spread );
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
			
			//---プレイヤーを検知する---
			// 索敵距離などは変えない
			checkSight ( SightDistance, SightHalfAngleDeg, AuditoryDistance, DetectionSpeed );
			
			//---驚嘆マーク表示を調整する---
			float posx = Pos.X;
			float posy = Pos.Y + ExclamationScale;
			updateExclamation ( isInAlert(), posx, posy, ExclamationScale, subTime );
			
			//---充填---
			if ( ChargeTime > 0 ) {
				setMotion ( MotionIDAttack1, 0, false, false );
				// makingNoise stays true through charge and post-attack and is cleared in the idle
				// branch.
				makingNoise = true;

				ChargeTime -= subTime * SlowRatio;
				
				//---充填を完了した---
				if ( ChargeTime <= 0 ) {
						
					//向き先のプレイヤー
					float dx = CoreData.PCraftRef.Pos.X - Pos.X;
					// The shot aims at the craft's live position, while idle movement uses
					// LastCraftPos.
					float dy = CoreData.PCraftRef.Pos.Y - Pos.Y;
				
					float angle = Rat.Angle.CalcuRad ( dx, dy );
					PurpleShot ball = new PurpleShot ( Pos.X, Pos.Y, angle );
					ball.Veloc.X = Rat.Angle.CalcuX ( angle ) * MissileSpeed;
					ball.Veloc.Y = Rat.Angle.CalcuY ( angle ) * MissileSpeed;

					CoreData.Chars.Add ( ball );
						
					PostAttackTime = 0.5f;
					WorldSE.PlaySound ( ( int )MarineSE.LaserID, 1, Pos.X, Pos.Y );
				}
				
			} else if ( PostAttackTime > 0 ) {
				setMotion ( MotionIDAttack1, 0, false, false );
				makingNoise = true;
				PostAttackTime -= subTime * SlowRatio;
				
				if ( PostAttackTime <= 0 ) {
					// The cooldown starts only after the post-attack ends. With SlowRatio at 1,
					// one cycle is 0.4 + 0.5 + 1 = 1.9 s between shots.
					AttackIntervalLeft = AttackIntervalTime;
				}
				
			} else {
				setMotion ( MotionIDStay, 0, false, true );
				makingNoise = false;
				
				//---プレイヤーの情報方向を向く---
				if ( !updateReturning ( subTime ) ) {

					if ( isInAlert () ) {
						if ( AttackIntervalLeft <= 0 ) {
							// Alert handling runs only when updateReturning returns false.
							ChargeTime = 0.4f; //短くする
						}
	
						//---往なしながら追跡---
						float angle = Rat.Angle.CalcuRad ( LastCraftPosX - Pos.X, LastCraftPosY - Pos.Y );
						// Squared distance is compared to 30² = 900 and 60² = 3600. At 20 units
						// (400) it backs away at speed 5; at 70 (4900) it closes in at speed 5. At
						// 40 (1600) Veloc is left alone and decays through reduceSpeed.
						float relatedCraft = Rat.Calcu.Squares2D ( LastCraftPosX, LastCraftPosY, Pos.X, Pos.Y );
						if ( relatedCraft < 30 * 30 ) {
							Veloc.X = -1 * Rat.Angle.CalcuX ( angle ) * 5;
							Veloc.Y = -1 * Rat.Angle.CalcuY ( angle ) * 5;
						}
						if ( relatedCraft > 60 * 60 ) {
							Veloc.X = Rat.Angle.CalcuX ( angle ) * 5;
							Veloc.Y = Rat.Angle.CalcuY ( angle ) * 5;
						}
					}
				}
			}

			//---主人公との当たり判定---
			bool hit = CheckCollvsColl ( CoreData.PCraftRef );
			if ( hit ) {
				CoreData.PCraftRef.HitAttack ( Damage, this, Pos.X, Pos.Y, Pos.X, Pos.Y ); 
			}
		
			//---減速---
			reduceSpeed ( ReduceSpeed * subTime );
			
			//---見た目の更新---
			updateVisibility ( subTime );
			updateWoundEffect ( subTime );
			// Animation runs at double speed; this is not scaled by SlowRatio.
			updateAnimation ( subTime * 2 ); //ゆっくり過ぎるので2倍速

			// Orientation is reset every frame to a -90° turn about the Y axis, ignoring Angle.
			Quat = Quaternion.RotationAxis ( new Vector3 ( 0, 1, 0 ), -1.5707964f );
			
			updateHitCubes();
		
			//---その他の状態更新---
			UpdateSlow ( subTime ); 

			//---驚嘆状態の時間を減らしておく---
			if ( alertTime > 0 ) { alertTime -= subTime; }

			// The cooldown drops by unscaled subTime, while the charge and post-attack timers are
			// scaled by SlowRatio.
			AttackIntervalLeft = System.Math.Max ( 0, AttackIntervalLeft - subTime );
		}


		/// <summary>
		/// 攻撃を受けた時の処理を行う
		/// 充填中以外は無敵シールドで弾く
		/// </summary>
		/// <param name="damage">攻撃を受けたダメージ量</param>
		/// <param name="attackerRef">攻撃してきた者</param>
		/// <param name="srcPosX">攻撃の位置X</param>
		/// <param name="srcPosY">攻撃の位置Y</param>
		/// <param name="originX">攻撃の発生元X</param>
		/// <param name="originY">攻撃の発生元Y</param>
		public override void HitAttack ( int damage, WorldActor attackerRef, float srcPosX, float srcPosY, float originX, float originY )
		{
			//充填中なら怯む
			if ( ChargeTime > 0 || PostAttackTime > 0 ) {
				// The Health > 0 guard means die runs once, when Health crosses zero: 40 health
				// taking 60 damage goes to -20 and dies, and later hits skip it.
				if ( Health > 0 ) {
					Health -= damage;
					if ( Health <= 0 ) {
						die ();
					}
				}
				WoundTime = 0.2f;
				
			} else {
				// Outside an attack no health is lost; a metal sound plays and a wall effect
				// appears at its position.
				WorldSE.PlaySound ( ( int )MarineSE.MetalImpactID, 1, Pos.X, Pos.Y );
				WithdrawnWall shield = new WithdrawnWall ( );
				shield.Pos.X = Pos.X + 0;
				shield.Pos.Y = Pos.Y + 0;
				shield.Pos.Z = 0;
				CoreData.Effects.Add ( shield );
			}
			
			//---驚嘆状態にする---
			alertTime = 1;
			
			//---聴覚惹きつけ判定---
			if ( !isCraftInSight ) {
				// If the craft isn't seen, the attack's origin becomes the last known craft
				// position, so the alert movement and spacing act on where the hit came from.
				LastCraftPosX = originX;
				LastCraftPosY = originY;
			}
		}
		
	}
}
