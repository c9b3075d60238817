/*
 * Implements a straight-flying enemy projectile that is drawn only through a PurpleBall light
 * effect, since its mesh is scaled to zero. Each frame it restores the effect if it was removed,
 * moves, and is removed when moveInSpcae reports true. It damages the craft on contact, then moves
 * the light to its position and faces along its velocity.
 */
namespace Marine.Actor {
using System;
using Sce.PlayStation.Core;
using Rat;
using Marine.Actor;

public class BurstShot : EnemyBase {
	public const string MeshFilePath = "Actor/uni_arm.txt";
	public const string MeshName = "uniarm@01_uniarm@1";
	
	public const int BaseMaxHealth = 1;
	public const int Damage = 550;
	
	//---
	
	private PurpleBall effectRef;
	
	//---
	
	protected void createHitSphere(){
		// Hit radius 2, smaller than the Armed body's 5.
		hitCubes.Add( new HitCube(2, 0,0,0, -1) );
	}
	
	public static void GetMeshPathes(ref System.Collections.Generic.HashSet<String> list){
		list.Add(MeshFilePath);
	}

	public BurstShot (float newPosX, float newPosY, float newAngleRad)
	: base (-1, newPosX, newPosY, newAngleRad, BaseMaxHealth, MeshFilePath, MeshName,
	        false, false) {
		// Zero scale hides the mesh; only the PurpleBall is visible.
		Scalse.X = 0;
		Scalse.Y = 0;
		Scalse.Z = 0;
		
		var effect = new PurpleBall(1, 0.65f, 0.2f);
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
			// Same parameters as in the constructor, so the replacement looks identical.
			var effect = new PurpleBall(1, 0.65f, 0.2f);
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
			// Removal is a flag; actual removal is left to whatever processes RemoveMe.
			RemoveMe = true;
		}
		
		//---
		
		//キャラクターと接触したとき
		var hited = CheckCollvsColl (CoreData.PCraftRef);
		if(hited){
			//ダメージを与える
			CoreData.PCraftRef.HitAttack (Damage, this,
			                              Pos.X, Pos.Y,
			                              homePosX, homePosY);
		}
		
		//---
		
		effectRef.UpdateLightBall(subTime, Pos.X, Pos.Y);

		//---
		
		//表示状態を更新
		updateVisibility (subTime);
		
		// Facing follows velocity, which is set by the firing enemy and never changed here.
		FaceTo(Veloc.X, Veloc.Y);
	}
	
}

}
