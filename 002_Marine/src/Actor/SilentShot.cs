/*
 * Implements a slow wall-following projectile whose light is invisible unless the shot itself is
 * visible, and which starts homing in stages partway through its 8-second life. It is drawn only
 * through a PurpleBall, since its mesh is scaled to zero. Each frame it restores the light, steers
 * if its remaining life falls inside the homing windows, and moves with moveAlongWall. It
 * disappears if that move leaves it exactly in place, when its life ends, or when it hits the
 * craft. The light's alpha is then set from the inherited visibility flags.
 */
namespace Marine.Actor {
using System;
using Sce.PlayStation.Core;
using Rat;
using Marine.Actor;

public class SilentShot : EnemyBase {
	public const string MeshFilePath = "Actor/uni_arm.txt";
	public const string MeshName = "uniarm@01_uniarm@1";
	
	/// <summary>
	/// The homing windows below are measured against this countdown, so a shot first flies on its
	/// launch velocity for 4 s.
	/// </summary>
	public const float LifeTime = 8.0f;
	
	public const int BaseMaxHealth = 1;
	public const int Damage = 480;
	
	public const float ChargeSpeed = 5.0f;
	public const float Acceleration = 5.0f;
	
	//---
	
	private float lifeTime;
	/// <summary>
	/// Light effect for this shot; its ColorAlphaBase is driven by visibility each frame.
	/// </summary>
	private PurpleBall effectRef;
	
	//---
	
	protected void createHitSphere(){
		hitCubes.Add( new HitCube(2, 0,0,0, -1) );
	}
	
	public static void GetMeshPathes(ref System.Collections.Generic.HashSet<String> list){
		list.Add(MeshFilePath);
	}

	public SilentShot (float newPosX, float newPosY, float newAngleRad)
	: base (-1, newPosX, newPosY, newAngleRad, BaseMaxHealth, MeshFilePath, MeshName,
	        false, false) {
		lifeTime = LifeTime;
		
		//---
		
		Scalse.X = 0;
		Scalse.Y = 0;
		Scalse.Z = 0;
		
		var effect = new PurpleBall(1, 0.2f, 0.95f);
		effect.Pos.X = Pos.X;
		effect.Pos.Y = Pos.Y;
		effect.Pos.Z = 0;
		effect.Angle.RotateDeg(30);
		// Alpha starts at 0, so the light stays hidden until the shot becomes visible.
		effect.ColorAlphaBase = 0;
		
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
			var effect = new PurpleBall(1, 0.2f, 0.95f);
			effect.Pos.X = Pos.X;
			effect.Pos.Y = Pos.Y;
			effect.Pos.Z = 0;
			effect.Angle.RotateDeg(30);
			// A recreated light also starts hidden and follows the same alpha logic below.
			effect.ColorAlphaBase = 0;
			
			CoreData.Effects.Add( effect );
			effectRef = effect;
		}
		
		//---
		if(lifeTime <= 4.0f){
			// Remaining life 4 to 3 s: steer with strength 10.5 (10.5 × subTime per frame).
			if(lifeTime > 3.0f){
				accelerateToWorldPos(
				    CoreData.PCraftRef.Pos.X, CoreData.PCraftRef.Pos.Y,
				    10.5f*subTime, 10.5f);
			}else if(lifeTime > 2.0f){
				// Remaining life 3 to 2 s: strength 25. Remaining life 2 to 1.5 s: strength 40.
				// Below 1.5 s it no longer steers.
				accelerateToWorldPos(
				    CoreData.PCraftRef.Pos.X, CoreData.PCraftRef.Pos.Y,
				    Acceleration*5*subTime, Acceleration*5);
			}else if(lifeTime > 1.5f){
				accelerateToWorldPos(
				    CoreData.PCraftRef.Pos.X, CoreData.PCraftRef.Pos.Y,
				    Acceleration*8*subTime, Acceleration*8);
			}
		}
		
		{
			// The position is saved so that a move that changes nothing can be detected.
			var posX = Pos.X;
			var posY = Pos.Y;
			
			moveAlongWall(Veloc.X * subTime,
			              Veloc.Y * subTime);
			
			// If moveAlongWall leaves the position exactly unchanged, the shot is removed; this
			// also happens on any frame when velocity is zero.
			if(Pos.X == posX && Pos.Y == posY){
				RemoveMe = true;
			}
		}
		lifeTime -= subTime;
		if(lifeTime <= 0){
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
			
			// Removed after one hit, with damage 480.
			RemoveMe = true;
		}
		
		//---
		
		effectRef.UpdateLightBall(subTime, Pos.X, Pos.Y);

		//---
		
		//表示状態を更新
		updateVisibility (subTime);
		
		//---
		
		if(ShowBody || ShowShadowTime > 0 || ShownByCQSonar){
			// Any form of visibility shows the light at full alpha at once.
			effectRef.ColorAlphaBase = 1;
		}else{
			// When not visible, alpha fades at 1 per second, so a fully lit shot disappears from
			// view 1 s after it stops being visible.
			effectRef.ColorAlphaBase -= 1*subTime;
			if(effectRef.ColorAlphaBase < 0){
				effectRef.ColorAlphaBase = 0;
			}
		}
		
		FaceTo(Veloc.X, Veloc.Y);
	}
	
}

}
