/*
 * Defines an enemy that fires three HomingShots in a tight fan toward the player craft. The shots
 * differ in launch speed and homing start time, so they spread out along their path. Armed times
 * the charge, the 1-second wait set here and the 4-second cooldown.
 */
namespace Marine.Actor {
using System;
using Sce.PlayStation.Core;
using Rat;
using Marine.Actor;
using Marine.Gear;

public class ArmedHoming : Armed {
	public const string MeshFilePath = "Actor/miniroboRocket.txt";
	public const string MeshName = "miniroboR@01_miniroboR@1";
	
	public const int  BaseMaxHealth = 300;
	
	public const float InitialShotSpeed = 60.0f;
	
	public const float AttackIntervalTime = 4;
	
	public static void GetMeshPathes(ref System.Collections.Generic.HashSet<String> list){
		list.Add(MeshFilePath);
	}
	
	//---

	public ArmedHoming (float newPosX, float newPosY, float newAngleRad)
	: base (16, newPosX, newPosY, newAngleRad, BaseMaxHealth, MeshFilePath, MeshName, AttackIntervalTime) {
	}
	
	protected override void initializeReward (){
		createMobReward(2,0, WeaponType.Homing);
	}
	
	protected override void fireImpl (){
		//---
		
		//自機への方向
		var dx = CoreData.PCraftRef.Pos.X - Pos.X;
		var dy = CoreData.PCraftRef.Pos.Y - Pos.Y;
		
		var rad = Rat.Angle.CalcuRad(dx, dy);
		
		//---
		
		//指定した方向へ撃つ
		for(int i=0 ; i<3 ; i+=1){
			// Fan of rad-0.02, rad and rad+0.02 radians.
			var angleRad = rad - 0.02f + 0.02f*i;
			
			//時間差を付けたオート誘導
			var chaseTime = 0.2f*i;
			//ショットを生成
			var shot = new HomingShot(Pos.X, Pos.Y, angleRad, chaseTime);
			
			//弾ごとに速度を変える
			shot.Veloc.X = Rat.Angle.CalcuX(angleRad) *60*(1-0.3f*i);
			// Launch speeds are 60, 42 and 24 units/s for i = 0, 1 and 2.
			shot.Veloc.Y = Rat.Angle.CalcuY(angleRad) *60*(1-0.3f*i);
			CoreData.Chars.Add(shot);
		}
		
		//射撃後の時間をセットしておく
		PostAttackTime = 1;
		
		//反動
		Veloc.X = Rat.Angle.CalcuX(rad) * -1 *ReduceSpeed;
		Veloc.Y = Rat.Angle.CalcuY(rad) * -1 *ReduceSpeed;
		
		//音
		WorldSE.PlaySound(MarineSE.LightShotID, 1.0f, Pos.X, Pos.Y);
	}
	
}

}
