/*
 * Drives an armed enemy that watches for the player craft, switches between patrol, fire, chase,
 * clear and return modes, and leaves the actual shot to a subclass. Each frame updateImpl moves
 * the body and refreshes alert state and the exclamation mark. It then runs exactly one of four
 * branches: the pre-fire charge countdown, the post-fire wait, the inherited return movement, or
 * the mode logic. This class times the charge and the cooldown; fireImpl in each subclass spawns
 * the shots and must set PostAttackTime, or the cooldown never restarts. Last come contact damage,
 * sight and range overlay vertices in the shared CoreData.EnemyLitSpot buffer, wake effects and
 * timer decay.
 */
namespace Marine.Actor {
using System;
using Sce.PlayStation.Core;
using Rat;
using Marine.Actor;
using Marine.Gear;

/// <summary>
/// Base for enemies whose attack is a timed charge, then a subclass-specific fireImpl, then a
/// post-fire wait and a cooldown of AttackIntervalMax seconds.
/// </summary>
public abstract class Armed : EnemyBase {
	public const string  MotionIDStay = "stay";
	public const float MeshScale = 1.5f;
	
	public const float ExclamationScale = 5.0f;
	
	public const float  SightDistance = 60.0f;
	/// <summary>
	/// Sight cone is ±30 degrees out to 60 units; the overlay fan drawn in updateImpl uses the same
	/// ±π/6 span and radius.
	/// </summary>
	public const float  SightHalfAngleDeg = 30.0f;
	
	
	public const int Damage = 100;
	
	/// <summary>
	/// Also reused below as the wake effect lifetime and as the wake speed step per px or py unit.
	/// </summary>
	public const float InitialChargeTime = 0.1f;
	
	/// <summary>
	/// Cooldown length in seconds, supplied by the subclass constructor and copied into
	/// AttackIntervalLeft when the post-fire wait ends.
	/// </summary>
	public readonly float AttackIntervalMax;
	
	/// <summary>
	/// Seconds before a new charge may start; the fire mode only begins charging when this is at or
	/// below zero, and it is clamped at zero at the end of each update.
	/// </summary>
	public float AttackIntervalLeft;
	/// <summary>
	/// Positive while charging; crossing zero calls fireImpl exactly once, because the charge
	/// branch is no longer taken on the next frame.
	/// </summary>
	public float ChargeTime;
	/// <summary>
	/// Set by fireImpl; while positive the enemy holds still, and when it runs out the cooldown
	/// starts.
	/// </summary>
	public float PostAttackTime;
	
	public const float ReduceSpeed = 30.0f;
	public const float ChargeSpeed = 30.0f;
	public const float RotateSpeed = 3.14f;

	public const float EffectiveRangeMin = 10.0f;
	public const float EffectiveRangeMax = 50.0f;
	
	public const int ModePat   = 0; //旋回
	public const int ModeFire  = 1;
	public const int ModeChase = 2; //追跡
	public const int ModeClear = 3; //見失ったので精査
	public const int ModeHome  = 4; //GoHomeしてる
	/// <summary>
	/// Countdown for the current ChaseMode; each mode decrements it and moves on when it reaches
	/// zero.
	/// </summary>
	public float ModeTime;
	/// <summary>
	/// Holds one of the Mode constants above.
	/// </summary>
	public int ChaseMode;
	
	//---
	
	protected abstract void initializeReward();
	/// <summary>
	/// Called once when ChargeTime runs out; implementations spawn shots and set PostAttackTime.
	/// </summary>
	protected abstract void fireImpl();
	
	protected void createHitSphere(){
		// Single hit volume sized by ExclamationScale (5), centered on the actor.
		hitCubes.Add( new HitCube(ExclamationScale, 0,0,0, -1) );
	}
	
	public Armed (int newEnemyID, float newPosX, float newPosY, float newAngleRad,
	                  int newBaseMaxHealth, string newMeshFilePath, string newMeshName,
	                  float newAttackIntervalMax)
	: base (newEnemyID, newPosX, newPosY, newAngleRad, newBaseMaxHealth, newMeshFilePath, newMeshName,
	        false, false) {
		// Readonly, so it can only be set here, before anything reads it.
		AttackIntervalMax = newAttackIntervalMax;
		
		
		Scalse.X = MeshScale;
		Scalse.Y = MeshScale;
		Scalse.Z = MeshScale;
		
		//---
		
		createHitSphere();
		
		// The final true is passed only here and in the idle mode branch; the charge, post-fire
		// and return branches pass false.
		setMotion(MotionIDStay, 0, false, true);
		
		// Runs inside the base constructor, before any subclass constructor body, so overrides may
		// use only constants and state that already exists.
		initializeReward();
	}

	protected override void initializeImpl () {
	}
	
	protected override void updateImpl (float subTime){
		//---
		
		// この時点での位置はこのフレーム開始での位置であり、
		// 次フレーム描画されるまでは描画位置を間違うが仕方ない
		moveAlongWall(Veloc.X * subTime *SlowRatio,
		              Veloc.Y * subTime *SlowRatio);
		// Alert state is captured before checkSight so that the alert sound plays only on the
		// frame the enemy becomes alerted, not on every frame it stays alerted.
		var alerted = isInAlert();
		checkSight(SightDistance, SightHalfAngleDeg,
		           0, -1);
		if(isInAlert() && !alerted){
			WorldSE.PlaySound(MarineSE.AlertAID, 1.0f,
			                  Pos.X, Pos.Y);
		}
		
		//---
		
		//---ビックリマーク
		var placeX = Pos.X;
		// Places the exclamation mark ExclamationScale units above the body along Y.
		var placeY = Pos.Y + ExclamationScale;
		
		var alert = false;
		// The mark shows only while firing or chasing; clear and return modes hide it even if
		// alertTime is still running.
		if(ChaseMode == ModeFire || ChaseMode == ModeChase){
			alert = true;
		}
		
		updateExclamation(alert, placeX, placeY, ExclamationScale, subTime);
		
		//---モードに応じた索敵と移動
		
		//滞空射撃待機
		if(this.ChargeTime > 0){
			// Charge branch: the enemy stands still and keeps turning to face the craft's current
			// position, not the last seen one.
			setMotion(MotionIDStay, 0, false, false);
			
			makingNoise = true;
				
			ChargeTime -= subTime;
			
			if(ChargeTime <= 0){
				fireImpl();
			}
			
			//自機の方を向く
			FaceTo(
				CoreData.PCraftRef.Pos.X - Pos.X,
			    CoreData.PCraftRef.Pos.Y - Pos.Y
			);
			
		//射撃後待機
		}else if(this.PostAttackTime > 0){
			// Post-fire branch: no turning or mode changes until the wait ends.
			setMotion(MotionIDStay, 0, false, false);
			
			makingNoise = true;
			
			PostAttackTime -= subTime;
			//クールタイムを始める
			if(PostAttackTime <= 0){
				// Cooldown starts only now, so the full cycle is charge (0.1 s) + PostAttackTime +
				// AttackIntervalMax, e.g. 0.1 + 1 + 1 = 2.1 s for ArmedBurst.
				AttackIntervalLeft = AttackIntervalMax;
			}
		
		//戻っているとき
		}else if(updateReturning(subTime)){
			// updateReturning comes from the base class; while it reports true the mode logic
			// below is skipped entirely.
			setMotion(MotionIDStay, 0, false, false);
			
			makingNoise = false;
			
		}else{
			//---モード設定
			
			//自機を見たら射撃モードへ
			if(isCraftInSight){
				// Seeing the craft overrides any mode, including clear and home.
				ChaseMode = ModeFire;
			//見てないけどモードがバレてるとき或いは射撃開始モード
			}else if(isInAlert() || ChaseMode == ModeFire){
				// A ModeFire that lost sight of the craft drops to chase. While the alert lasts,
				// ModeTime is reset to 2 on every idle frame, so the chase timeout below only
				// counts down after the alert ends.
				ChaseMode = ModeChase;
				ModeTime = 2;
			}
			
			setMotion(MotionIDStay, 0, false, true);
			
			//待機中はうるさくない
			makingNoise = false;
			
			//---行動
			//平常モード
			if(ChaseMode == ModePat){
				// Patrol: from home ModeTime starts at 1.5, so the enemy turns at 0.628 rad/s for
				// 0.5 s, glides forward for 1 s, then goes to clear mode.
				ModeTime -= subTime;
				//時間で切り替え
				if(ModeTime <= 0){
					ChaseMode = ModeClear;
					ModeTime = 2;
				//慣性航行
				}else if(ModeTime <= 1){
					// Forward glide at ReduceSpeed; reduceSpeed at the end of the update slows it
					// again.
					Veloc.X = Angle.GetX() * ReduceSpeed;
					Veloc.Y = Angle.GetY() * ReduceSpeed;
				//旋回
				}else{
					Angle.Rotate(0.628f * subTime);
					
					shapeFishQuat();
				}
			//射撃モード
			}else if(ChaseMode == ModeFire){
				//攻撃可能なら溜めを開始
				if(AttackIntervalLeft <= 0){
					// Charging starts on the next frame; moving and turning below still happen
					// this frame.
					ChargeTime = InitialChargeTime;
				}
				
				//照準合わせ
				
				//最後に自機を見た場所へ向かう角度
				var angleRad = Angle.CalcuRad(LastCraftPosX - Pos.X, LastCraftPosY - Pos.Y);
				// Squared distance is compared against squared range bounds, which avoids a square
				// root.
				var distSq = Calcu.Squares2D(LastCraftPosX, LastCraftPosY, Pos.X, Pos.Y);
				
				//適切な距離に移動する
				if(distSq < (EffectiveRangeMin*EffectiveRangeMin)){
					// Closer than 10 units: move directly away from the last seen position.
					Veloc.X = -1 * Angle.CalcuX(angleRad) * ReduceSpeed;
					Veloc.Y = -1 * Angle.CalcuY(angleRad) * ReduceSpeed;
				}
				if(distSq > (EffectiveRangeMax*EffectiveRangeMax)){
					// Farther than 50 units: move toward it. Between 10 and 50 the velocity is not
					// set, so it only decays.
					Veloc.X = Angle.CalcuX(angleRad) * ReduceSpeed;
					Veloc.Y = Angle.CalcuY(angleRad) * ReduceSpeed;
				}
				
				//向きを更新
				Angle.CloseTo(LastCraftPosX - Pos.X,
				              LastCraftPosY - Pos.Y,
				             (float)RotateSpeed*subTime);
				
			//追撃モード
			}else if(ChaseMode == ModeChase){
				// Chase ends after its timer runs out or when the enemy comes within 5 units of
				// the last seen position, whichever happens first.
				ModeTime -= subTime;
				//時間が切れたら精査に移る
				if(ModeTime <= 0){
					ChaseMode = ModeClear;
					ModeTime = 2;
				}
				//最後に自機を見た場所に近づいたら精査に移る
				var distSq = Calcu.Squares2D(LastCraftPosX, LastCraftPosY, Pos.X, Pos.Y);
				if(distSq < (5*5)){
					ChaseMode = ModeClear;
					ModeTime = 2;
				}
				
				//向きを更新
				Angle.CloseTo(LastCraftPosX - Pos.X,
				              LastCraftPosY - Pos.Y,
				             (float)RotateSpeed*subTime);
				
				// The enemy moves along its current facing, not straight at the target, so it
				// curves while turning at up to 3.14 rad/s.
				Veloc.X = Angle.GetX() * ReduceSpeed;
				Veloc.Y = Angle.GetY() * ReduceSpeed;
				
			//精査モード
			}else if(ChaseMode == ModeClear){
				// Clear: spin in place at 3.14 rad/s for 2 s (roughly one full turn), then head
				// home.
				ModeTime -= subTime;
				if(ModeTime <= 0){
					ChaseMode = ModeHome;
					ModeTime = 2;
				}
				
				Angle.Rotate(RotateSpeed * subTime);
				
				shapeFishQuat();
				
			//帰宅モード
			}else if(ChaseMode == ModeHome){
				// Home ends after 2 s or within 5 units of homePosX/homePosY and re-enters patrol
				// with ModeTime 1.5.
				ModeTime -= subTime;
				if(ModeTime <= 0){
					ChaseMode = ModePat;
					ModeTime = MeshScale;
				}
				
				//距離が一定以下なら帰還完了
				var distSq = Calcu.Squares2D(homePosX, homePosY, Pos.X, Pos.Y);
				if(distSq < (5*5)){
					ChaseMode = ModePat;
					ModeTime = MeshScale;
				}
				
				//ホームへ移動
				Angle.CloseTo(homePosX - Pos.X,
				              homePosY - Pos.Y,
				             0.628f*subTime);
				// Turning toward home is slower (0.628 rad/s) than in chase.
				Veloc.X = Angle.GetX() * ReduceSpeed;
				Veloc.Y = Angle.GetY() * ReduceSpeed;
				
			}
		}
		
		//---
		
		//キャラクターと接触したとき
		var hited = CheckCollvsColl (CoreData.PCraftRef);
		// Contact damage of 100 is applied on every frame the bodies overlap, not once per touch.
		if(hited){
			//ダメージを与える
			CoreData.PCraftRef.HitAttack (Damage, this,
			                              Pos.X, Pos.Y,
			                              Pos.X, Pos.Y);
		}
		
		//---
		
		//視界の光
		for(int i=0 ; i<3 ; i+=1){
			// Each fan wedge writes 12 floats, so the check requires room for all of them.
			if(CoreData.EnemyLitCount +12 <= CoreData.EnemyLitSpot.Count){
				// Three wedges, each spanning a third of π/3 (20 degrees). For i = 0, 1 and 2 the
				// edges run from -30 to -10, -10 to +10 and +10 to +30 degrees around the facing.
				var angleRad = Angle.Rad;
				var leftAngleRad  = angleRad - (float)Math.PI/6;
				// Both edges start at -π/6; the per-wedge offsets added below make the right edge
				// one step past the left edge.
				var rightAngleRad = angleRad - (float)Math.PI/6;
				var amariRad = (float)Math.PI/3f;
				
				leftAngleRad  += (float)i   /3f*amariRad;
				rightAngleRad += (float)(i+1) /3f*amariRad;
				
				// Each vertex takes four floats: position X, position Y, then two fixed values.
				// The first vertex is the enemy's position.
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount +  0] = Pos.X;
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount +  1] = Pos.Y;
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount +  2] = 304;
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount +  3] = 48;
				
				
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount +  4] = Pos.X + SightDistance*Rat.Angle.CalcuX(leftAngleRad);
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount +  5] = Pos.Y + SightDistance*Rat.Angle.CalcuY(leftAngleRad);
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount +  6] = 338; CoreData.EnemyLitSpot[CoreData.EnemyLitCount +7 ] = 42;
				
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount + 8 ] = Pos.X + SightDistance*Rat.Angle.CalcuX(rightAngleRad);
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount + 9 ] = Pos.Y + SightDistance*Rat.Angle.CalcuY(rightAngleRad);
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount + 10] = 338;
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount + 11] = 54;
				
				// The count only advances after a complete wedge is written, so a full buffer
				// simply drops the remaining wedges.
				CoreData.EnemyLitCount += 3*4;
			}
		}
		
		//有効射程の表示
		if(CoreData.EnemyLitCount +24 <= CoreData.EnemyLitSpot.Count){
			CoreData.EnemyLitSpot[CoreData.EnemyLitCount +  0] = Pos.X - EffectiveRangeMin;
			CoreData.EnemyLitSpot[CoreData.EnemyLitCount +  1] = Pos.Y - EffectiveRangeMin;
			CoreData.EnemyLitSpot[CoreData.EnemyLitCount +  2] = 285; CoreData.EnemyLitSpot[CoreData.EnemyLitCount +3]  = 97;
			
			CoreData.EnemyLitSpot[CoreData.EnemyLitCount +  4] = Pos.X + EffectiveRangeMin;
			CoreData.EnemyLitSpot[CoreData.EnemyLitCount +  5] = Pos.Y - EffectiveRangeMin;
			CoreData.EnemyLitSpot[CoreData.EnemyLitCount +  6] = 375; CoreData.EnemyLitSpot[CoreData.EnemyLitCount + 7] = 97;
			
			CoreData.EnemyLitSpot[CoreData.EnemyLitCount +  8] = Pos.X + EffectiveRangeMin;
			CoreData.EnemyLitSpot[CoreData.EnemyLitCount +  9] = Pos.Y + EffectiveRangeMin;
			CoreData.EnemyLitSpot[CoreData.EnemyLitCount + 10] = 375;
			CoreData.EnemyLitSpot[CoreData.EnemyLitCount + 11] = 7;
			
			// First triangle: bottom-left, bottom-right, top-right corners.
			CoreData.EnemyLitCount += 3*4;
			
			CoreData.EnemyLitSpot[CoreData.EnemyLitCount +  0] = Pos.X - EffectiveRangeMin;
			CoreData.EnemyLitSpot[CoreData.EnemyLitCount +  1] = Pos.Y - EffectiveRangeMin;
			CoreData.EnemyLitSpot[CoreData.EnemyLitCount +  2] = 285; CoreData.EnemyLitSpot[CoreData.EnemyLitCount +3]  = 97;
			
			CoreData.EnemyLitSpot[CoreData.EnemyLitCount +  4] = Pos.X + EffectiveRangeMin;
			CoreData.EnemyLitSpot[CoreData.EnemyLitCount +  5] = Pos.Y + EffectiveRangeMin;
			CoreData.EnemyLitSpot[CoreData.EnemyLitCount +  6] = 375; CoreData.EnemyLitSpot[CoreData.EnemyLitCount + 7] = 7;
			
			CoreData.EnemyLitSpot[CoreData.EnemyLitCount +  8] = Pos.X - EffectiveRangeMin;
			CoreData.EnemyLitSpot[CoreData.EnemyLitCount +  9] = Pos.Y + EffectiveRangeMin;
			CoreData.EnemyLitSpot[CoreData.EnemyLitCount + 10] = 285;
			CoreData.EnemyLitSpot[CoreData.EnemyLitCount + 11] = 7;
			
			// Second triangle: bottom-left, top-right, top-left corners, which completes the
			// square.
			CoreData.EnemyLitCount += 3*4;
		}
		
		//キャビテーション
		if((this.Veloc.X != 0 || this.Veloc.Y != 0)
		   && (int)(Math.Abs(Pos.X)*100 + Math.Abs(Pos.Y)*100)%4 != 0){
			var speed = (float)Math.Sqrt( Veloc.X*Veloc.X+Veloc.Y*Veloc.Y );
			
			var speed2 = speed;
			var lifeTime = InitialChargeTime;
			// Wake size scales with speed: at 30 units/s it is 8.0, at 15 it is 4.0.
			var lifeSceale = 8.0f*speed/30.0f;
			
			var px = (int)(Math.Abs(Pos.X)*100)%4;
			// px and py are each 0 to 3 and come from the position, so the wake angle and speed
			// vary without a random generator.
			var py = (int)(Math.Abs(Pos.Y)*100)%4;
			
			var bp = new BladeCavitation(lifeTime, lifeSceale);
			// Spawned 1.4 units behind the facing.
			bp.Pos.X = Pos.X - Angle.GetX()*1.4f;
			bp.Pos.Y = Pos.Y - Angle.GetY()*1.4f;
			bp.Pos.Z = 0;
			bp.Angle.SetXY(px-1, py-1);
			// Wake moves backward at 0.5 to 0.8 times the enemy's speed, depending on px and py.
			bp.Veloc.X = -speed2*Angle.GetX()*(0.5f+px*InitialChargeTime);
			bp.Veloc.Y = -speed2*Angle.GetY()*(0.5f+py*InitialChargeTime);
			
			CoreData.Effects.Add(bp);
		}
		
		
		//---
		
		//移動なので減速する
		reduceSpeed (ReduceSpeed * subTime);
		
		//--
		
		//表示状態を更新
		updateVisibility (subTime);
		//被弾演出を更新
		updateWoundEffect(subTime);
		//モーションを進行
		updateAnimation (subTime);
		//姿勢を更新
		shapeFishQuat();
		//当たり判定を更新
		updateHitCubes();
		//減速を進行
		UpdateSlow (subTime);
		
		//警戒時間を減らす
		if(alertTime > 0){
			// alertTime may drop slightly below zero; only its sign is used here.
			alertTime -= subTime;
		}
		
		//攻撃不能時間を減らす
		AttackIntervalLeft = Math.Max(0, AttackIntervalLeft - subTime*SlowRatio);
	}
	
	/// <summary>
	/// Replaces the base visibility logic: LitTime decays to a floor of 0 and the body is always
	/// shown.
	/// </summary>
	protected override void updateVisibility(float subTime){
		//発光時間を減らす
		LitTime -= subTime;
		if(LitTime < 0){
			LitTime = 0;
		}
		
		//オブジェクトは常時表示
		ShowBody = true;
		ShowShadowTime = 0;
		ShownByCQSonar = false;
	}
}

}
