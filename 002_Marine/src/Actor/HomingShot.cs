/*
 * Implements a homing projectile that steers toward the player craft in steps every 0.5 s while
 * also slowing down continuously. Each frame it restores its PurpleBall light if removed, moves,
 * and checks for the edge of space and for its 3-second lifetime. It adds a steering impulse when
 * its chase counter fills, damages the craft once on contact and disappears, and then applies drag
 * and faces its velocity.
 */
namespace Marine.Actor {
using System;
using Sce.PlayStation.Core;
using Rat;
using Marine.Actor;

public class HomingShot : EnemyBase {
	public const string MeshFilePath = "Actor/uni_arm.txt";
	public const string MeshName = "uniarm@01_uniarm@1";
	
	public const float LifeTime = 3.0f;
	
	public const int BaseMaxHealth = 1;
	public const int Damage = 350;
	
	/// <summary>
	/// Seconds between steering impulses.
	/// </summary>
	public const float ChargeInterval = 0.5f;
	
	public const float ReduceSpeed = 30;
	
	public const float ShotSpeed = 90.0f;
	/// <summary>
	/// Steering speed 90 is passed with a cap of 60, the same as ArmedHoming's fastest launch
	/// speed.
	/// </summary>
	public const float MaxShotSpeed = 60.0f;
	
	//---
	
	private float lifeTime;
	private PurpleBall effectRef;
	
	/// <summary>
	/// Counts up to ChargeInterval; a nonzero start value from the launcher makes the first steer
	/// come sooner.
	/// </summary>
	private float chaseTime;
	
	//---
	
	protected void createHitSphere(){
		hitCubes.Add( new HitCube(2, 0,0,0, -1) );
	}
	
	public static void GetMeshPathes(ref System.Collections.Generic.HashSet<String> list){
		list.Add(MeshFilePath);
	}

	public HomingShot (float newPosX, float newPosY, float newAngleRad, float newChaseTime)
	: base (-1, newPosX, newPosY, newAngleRad, BaseMaxHealth, MeshFilePath, MeshName,
	        false, false) {
		lifeTime = LifeTime;
		chaseTime = newChaseTime;
		
		//---
		
		Scalse.X = 0;
		Scalse.Y = 0;
		Scalse.Z = 0;
		
		var effect = new PurpleBall(0.1f, 1, 0.6f);
		effect.Pos.X = Pos.X;
		effect.Pos.Y = Pos.Y;
		effect.Pos.Z = 0;
		effect.Angle.RotateDeg(30);
		
		CoreData.Effects.Add(effect);
		effectRef = effect;
		
		//---
		
		createHitSphere();
	}

	protected override void initializeImpl () {
	}
	
	protected override void updateImpl (float subTime){
		//---
		
		//エフェクトが消えていたら作り直す
		if(effectRef.RemoveMe){
			var effect = new PurpleBall(0.1f, 1, 0.6f);
			effect.Pos.X = Pos.X;
			effect.Pos.Y = Pos.Y;
			effect.Pos.Z = 0;
			effect.Angle.RotateDeg(30);
			
			CoreData.Effects.Add( effect );
			effectRef = effect;
		}
		
		//---
		
		var dead = moveInSpcae (Veloc.X * subTime,
		                        Veloc.Y * subTime);
		//画面外で消える
		if(dead){
			// Removal is only flagged, so the rest of the update still runs this frame.
			RemoveMe = true;
		}
		
		lifeTime -= subTime;
		if(lifeTime <= 0){
			RemoveMe = true;
		}
		
		//---
		
		//誘導
		chaseTime += subTime;
		// The >= test fires once per interval.
		if(chaseTime >= ChargeInterval){
			accelerateToWorldPos(
				CoreData.PCraftRef.Pos.X, CoreData.PCraftRef.Pos.Y,
				ShotSpeed, MaxShotSpeed);
			// Subtracting instead of zeroing keeps the leftover time, so steering stays on a 0.5 s
			// rhythm despite uneven frame times.
			chaseTime -= ChargeInterval;
		}
		
		//---
		
		//キャラクターと接触したとき
		var hited = CheckCollvsColl (CoreData.PCraftRef);
		if(hited){
			//ダメージを与える
			CoreData.PCraftRef.HitAttack (Damage, this,
			                              Pos.X, Pos.Y,
			                              homePosX, homePosY);
			
			// Unlike BurstShot, this shot disappears after one hit.
			RemoveMe = true;
		}

		//---
		
		effectRef.UpdateLightBall(subTime, Pos.X, Pos.Y);

		//---
		
		//表示状態を更新
		updateVisibility (subTime);
		
		//移動なので減速する
		reduceSpeed (ReduceSpeed * subTime);
		
		FaceTo(Veloc.X, Veloc.Y);
	}
	
}

}
