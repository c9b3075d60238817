/*
 * Implements an accelerating projectile that explodes on a wall or on contact with the player
 * craft, hurting the craft only if it lies within HitDistance of the blast. Drawing and effect
 * handling match the other shots: a zero-scale mesh plus a PurpleBall that is recreated if
 * removed. The overridden die builds the explosion visuals and sound and then flags the shot for
 * removal. Running out of its 3-second life removes it without an explosion.
 */
namespace Marine.Actor {
using System;
using Sce.PlayStation.Core;
using Rat;
using Marine.Actor;

public class ExplosiveShot : EnemyBase {
	public const string MeshFilePath = "Actor/uni_arm.txt";
	public const string MeshName = "uniarm@01_uniarm@1";
	
	public const float LifeTime = 3.0f;
	
	public const int BaseMaxHealth = 1;
	public const int Damage = 700;
	
	/// <summary>
	/// Blast radius passed to checkSight in die.
	/// </summary>
	public const float HitDistance = 40.0f;
	
	/// <summary>
	/// Forward acceleration in units/s² and also the angle argument given to checkSight in die.
	/// </summary>
	public const float Acceration = 180.0f;
	public const float MaxShotSpeed = 240.0f;
	
	//---
	
	private float lifeTime;
	/// <summary>
	/// Light effect that represents this shot; recreated in updateImpl when removed.
	/// </summary>
	private PurpleBall effectRef;
	
	//---
	
	protected void createHitSphere(){
		hitCubes.Add( new HitCube(2, 0,0,0, -1) );
	}
	
	public static void GetMeshPathes(ref System.Collections.Generic.HashSet<String> list){
		list.Add(MeshFilePath);
	}

	public ExplosiveShot (float newPosX, float newPosY, float newAngleRad)
	: base (-1, newPosX, newPosY, newAngleRad, BaseMaxHealth, MeshFilePath, MeshName,
	        false, false) {
		lifeTime = LifeTime;
		
		//---
		
		Angle.Rad = newAngleRad;
		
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
		//壁に当たったら爆発
		if(dead){
			//爆発
			die();
		}
		
		lifeTime -= subTime;
		if(lifeTime <= 0){
			// Expiry removes the shot without calling die, so there is no blast, damage or reward
			// drop.
			RemoveMe = true;
		}
		
		//加速
		accelerateForward(Acceration*subTime, MaxShotSpeed);
		
		//---
		
		//キャラクターと接触したとき
		var hited = CheckCollvsColl (CoreData.PCraftRef);
		// The !dead guard stops a second die call when the shot already exploded on a wall this
		// frame.
		if(hited && !dead){
			//爆発
			die();
		}

		//---
		
		effectRef.UpdateLightBall(subTime, Pos.X, Pos.Y);

		//---
		
		//表示状態を更新
		updateVisibility (subTime);
		
		FaceTo(Veloc.X, Veloc.Y);
	}
	
	/// <summary>
	/// Blast damage depends on distance from the explosion point, not on the contact that triggered
	/// it.
	/// </summary>
	protected override void die(){
		//PCへダメージ
		var hited = checkSight(HitDistance, Acceration, 
		          0, -1);
		if(hited){
			//ダメージを与える
			CoreData.PCraftRef.HitAttack (Damage, this,
			                              Pos.X, Pos.Y,
			                              homePosX, homePosY);
		}
		
		//演出
		Explosion ep;
		// Two size-6 bursts at the center and offset (16, 4), then four size-4 bursts 30 units out
		// along +Y, +X, -Y and -X.
		ep = new Explosion(6);
		ep.Pos.X = Pos.X +0;
		ep.Pos.Y = Pos.Y +0;
		ep.Pos.Z = 0;
		ep.Angle.RotateDeg(0);
		CoreData.Effects.Add( ep );
		
		ep = new Explosion(6);
		ep.Pos.X = Pos.X +16;
		ep.Pos.Y = Pos.Y +4;
		ep.Pos.Z = 0;
		ep.Angle.RotateDeg(-90);
		CoreData.Effects.Add( ep );
		
		ep = new Explosion(4);
		ep.Pos.X = Pos.X +0;
		ep.Pos.Y = Pos.Y +30;
		ep.Pos.Z = 0;
		CoreData.Effects.Add( ep );
		
		ep = new Explosion(4);
		ep.Pos.X = Pos.X +30;
		ep.Pos.Y = Pos.Y +0;
		ep.Pos.Z = 0;
		CoreData.Effects.Add( ep );
		
		ep = new Explosion(4);
		ep.Pos.X = Pos.X +0;
		ep.Pos.Y = Pos.Y -30;
		ep.Pos.Z = 0;
		CoreData.Effects.Add( ep );
		
		ep = new Explosion(4);
		ep.Pos.X = Pos.X -30;
		ep.Pos.Y = Pos.Y +0;
		ep.Pos.Z = 0;
		CoreData.Effects.Add( ep );
		
		Impulse ip;
		// Impulse of size 80 at the blast center.
		ip = new Impulse(80);
		ip.Pos.X = Pos.X;
		ip.Pos.Y = Pos.Y;
		ip.Pos.Z = 0;
		CoreData.Effects.Add( ip );
		
		WorldSE.PlaySound(MarineSE.ExplostionID, 1.0f,
		                  Pos.X, Pos.Y);
		
		//---
		
		//死亡して消える
		Health = 0;
		RemoveMe = true;
		
		//報酬を落とす
		dropReward();
	}

}

}
