/*
 * Defines an enemy that fires one ExplosiveShot straight at the player craft and then recoils. The
 * shot starts almost at rest (speed 1) and accelerates itself; Armed handles the charge, the
 * 1-second post-fire wait set here and the 2-second cooldown.
 */
namespace Marine.Actor {
using System;
using Sce.PlayStation.Core;
using Rat;
using Marine.Actor;
using Marine.Gear;

public class ArmedExplosive : Armed {
	public const string MeshFilePath = "Actor/miniroboBuzzca.txt";
	public const string MeshName = "miniroboB@01_miniroboB@1";
	
	public const int  BaseMaxHealth = 300;
	
	/// <summary>
	/// Very low launch speed; ExplosiveShot accelerates forward at 180 units/s² up to 240.
	/// </summary>
	public const float InitialShotSpeed = 1.0f;
	
	public const float AttackIntervalTime = 2;
	
	public static void GetMeshPathes(ref System.Collections.Generic.HashSet<String> list){
		list.Add(MeshFilePath);
	}

	public ArmedExplosive (float newPosX, float newPosY, float newAngleRad)
	: base (17, newPosX, newPosY, newAngleRad, BaseMaxHealth, MeshFilePath, MeshName, AttackIntervalTime) {
	}
	
	protected override void initializeReward (){
		// Reward arguments are passed unchanged to the base helper.
		createMobReward(2,0, WeaponType.Explosive);
	}
	
	protected override void fireImpl (){
		//---
		
		//自機への方向
		var dx = CoreData.PCraftRef.Pos.X - Pos.X;
		var dy = CoreData.PCraftRef.Pos.Y - Pos.Y;
		
		var rad = Rat.Angle.CalcuRad(dx, dy);
		
		//---
		
		//指定した方向へ撃つ
		var angleRad = rad;
		
		//ショットを生成
		var shot = new ExplosiveShot(Pos.X, Pos.Y, angleRad);
		shot.Veloc.X = Rat.Angle.CalcuX(angleRad)*InitialShotSpeed;
		shot.Veloc.Y = Rat.Angle.CalcuY(angleRad)*InitialShotSpeed;
		CoreData.Chars.Add(shot);
		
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
