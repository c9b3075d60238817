/*
 * Defines a burst-firing enemy whose attack spreads three fast shots around the direction to the
 * player craft. It plugs its mesh, enemy id, reward and a 1-second cooldown into Armed, which
 * calls fireImpl when a charge completes.
 */
namespace Marine.Actor {
using System;
using Sce.PlayStation.Core;
using Rat;
using Marine.Actor;
using Marine.Gear;

public class ArmedBurst : Armed {
	public const string MeshFilePath = "Actor/miniroboMgun.txt";
	public const string MeshName = "miniroboM@01_miniroboM@1";
	
	public const int  BaseMaxHealth = 300;
	
	public const float InitialShotSpeed = 150.0f;
	
	public const float AttackIntervalTime = 1;
	
	/// <summary>
	/// Adds the mesh path to the shared set; adding the same path again leaves the set unchanged.
	/// </summary>
	public static void GetMeshPathes(ref System.Collections.Generic.HashSet<String> list){
		list.Add(MeshFilePath);
	}

	public ArmedBurst (float newPosX, float newPosY, float newAngleRad)
	: base (15, newPosX, newPosY, newAngleRad, BaseMaxHealth, MeshFilePath, MeshName, AttackIntervalTime) {
	}
	
	protected override void initializeReward (){
		createMobReward(2,0, WeaponType.Burst);
	}
	
	/// <summary>
	/// Aims at the craft's current position at fire time, not at the last seen position.
	/// </summary>
	protected override void fireImpl (){
		//---
		
		//自機への方向
		var dx = CoreData.PCraftRef.Pos.X - Pos.X;
		var dy = CoreData.PCraftRef.Pos.Y - Pos.Y;
		
		var rad = Rat.Angle.CalcuRad(dx, dy);
		
		//---
		
		//指定した方向へ撃つ
		for(int i=0 ; i<3 ; i+=1){
			// InitialChargeTime (0.1) serves here as the angle step, giving shots at rad-0.1, rad
			// and rad+0.1 radians.
			var angleRad = rad - InitialChargeTime + (InitialChargeTime*i);
			
			//ショットを生成
			var shot = new BurstShot(Pos.X, Pos.Y, angleRad);
			shot.Veloc.X = Rat.Angle.CalcuX(angleRad)*InitialShotSpeed;
			shot.Veloc.Y = Rat.Angle.CalcuY(angleRad)*InitialShotSpeed;
			CoreData.Chars.Add(shot);
		}
		
		//射撃後の時間をセットしておく
		PostAttackTime = AttackIntervalTime;
		
		//反動
		Veloc.X = Rat.Angle.CalcuX(rad) * -1 *ReduceSpeed;
		// Recoil pushes the enemy directly away from the craft at ReduceSpeed.
		Veloc.Y = Rat.Angle.CalcuY(rad) * -1 *ReduceSpeed;
		
		//音
		WorldSE.PlaySound(MarineSE.LightShotID, 1.0f, Pos.X, Pos.Y);
	}
	
}

}
