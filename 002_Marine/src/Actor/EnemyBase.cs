/*
 * Enemy behaviour, pickups that fall to the ground, and a fixed map marker. Derived enemies use
 * the protected helpers of EnemyBase each frame. checkSight and HitAttack set the alert state and
 * the craft's last known position, updateVisibility and updateExclamation decide how the enemy is
 * shown, updateWoundEffect tints it, and updateReturning pulls it back home. On death, die rolls
 * every entry in Reward and places the resulting Drop objects in a ring in CoreData.Drops. Each
 * Drop then falls, stacks on other drops, and spins until it is captured. Shared state lives in
 * CoreData: the player craft reference and the Drops, Effects, Exclamations and BiologistStat
 * collections.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Audio;
using Rat;
using Marine;
using Marine.Actor;
using Marine.View;
using Marine.Gear;
using System;
using System.Collections.Generic;

namespace Marine.Actor
{
	public abstract class EnemyBase : Character
	{
		protected int enemyID;
		public float homePosX;
		public float homePosY;
		/// <summary>
		/// Seconds left on the current trip home. updateReturning sets it to 4 whenever the enemy
		/// is more than 160 units from home.
		/// </summary>
		protected float returningTime;
		
		/// <summary>
		/// Possible drops, each rolled on its own at death, so one kill can yield several items.
		/// Each create*Reward method clears this list and refills it.
		/// </summary>
		public List<Reward> Reward = new List<Reward>();
		
		/// <summary>
		/// When true, updateVisibility shows the red shadow even if the enemy is standing still.
		/// </summary>
		public bool makingNoise = false;
		
		public Exclamation exclamation;
		
		/// <summary>
		/// alertTime is reset to this many seconds when the craft is detected or the enemy is hit.
		/// isInAlert stays true while alertTime is above zero.
		/// </summary>
		protected float aleartDuration = 1f;
		protected float alertTime = 0;
		protected bool isCraftInSight = false;
		/// <summary>
		/// The craft's last known position. checkSight updates it on detection, and HitAttack sets
		/// it to the shot's origin when the craft is not in sight.
		/// </summary>
		public float LastCraftPosX = 0;
		public float LastCraftPosY = 0;
		
		/// <summary>
		/// One generator shared by all enemies, used for drop rolls and random weapon stats.
		/// </summary>
		protected static Random random = new Random();
		
		public EnemyBase(int newEnemyID, float newPosX, float newPosY, float newAngleRad, int newMaxHealth, 
			string defName, string objDefName,
			bool texAlpha, bool verAlpha)
		: base (Side.Beast, newPosX, newPosY,
			 newAngleRad, newMaxHealth, defName, objDefName, texAlpha, verAlpha)
		{
			this.enemyID = newEnemyID;
			this.homePosX = newPosX;
			this.homePosY = newPosY;
			// Enemies start hidden. Only updateVisibility decides when the body or shadow is
			// shown.
			this.ShowBody = false;
		}
		
		/// <summary>
		/// Standard mob table with five independent rolls: a 5% weapon with mod level A, a 10%
		/// plain weapon (both mod levels -1), a 50% O2 supply, and two 90% ammo drops. The
		/// RandomAmmo entry's wType is replaced by a random type in dropReward.
		/// </summary>
		protected virtual void createMobReward(int baseLevel, int modLevel, WeaponType wType)
		{
			Reward.Clear();
			Reward r;
			
			r = new Reward();
			r.DropRatio = 0.05f;
			r.RType = RewardType.RandomWeapon;
			r.BaseLevel = baseLevel;
			r.ModLevelA = modLevel;
			r.ModLevelB = -1;
			Reward.Add(r);
			
			r = new Reward();
			r.DropRatio = 0.10f;
			r.RType = RewardType.RandomWeapon;
			r.BaseLevel = baseLevel;
			r.ModLevelA = -1;
			r.ModLevelB = -1;
			Reward.Add(r);
			
			r = new Reward();
			r.DropRatio = 0.5f;
			r.RType = RewardType.O2Supply;
			Reward.Add(r);
			
			r = new Reward();
			r.DropRatio = 0.9f;
			r.RType = RewardType.RandomAmmo;
			r.WType = wType;
			Reward.Add(r);
			
			r = new Reward();
			r.DropRatio = 0.9f;
			r.RType = RewardType.SpecificAmmo;
			r.WType = wType;
			Reward.Add(r);
		}
		
		/// <summary>
		/// Small mob table: a 5% plain weapon, a 60% O2 supply, and two random ammo rolls at 90%
		/// and 10%.
		/// </summary>
		protected virtual void createTinyMobReward(int baseLevel, int modLevel, WeaponType wType)
		{
			Reward.Clear();
			Reward r;
			
			r = new Reward();
			r.DropRatio = 0.05f;
			r.RType = RewardType.RandomWeapon;
			r.BaseLevel = baseLevel;
			r.ModLevelA = -1;
			r.ModLevelB = -1;
			Reward.Add(r);
			
			r = new Reward();
			r.DropRatio = 0.60f;
			r.RType = RewardType.O2Supply;
			Reward.Add(r);
			
			r = new Reward();
			r.DropRatio = 0.9f;
			r.RType = RewardType.RandomAmmo;
			r.WType = wType;
			Reward.Add(r);
			
			r = new Reward();
			r.DropRatio = 0.1f;
			r.RType = RewardType.RandomAmmo;
			r.WType = wType;
			Reward.Add(r);
		}
		
		/// <summary>
		/// Boss table: one guaranteed common weapon (ratio 1.00), a 25% rare weapon, two 90% O2
		/// supplies, and three 90% random-ammo rolls. The Burst type set on the ammo entries is
		/// overridden by the random pick in dropReward.
		/// </summary>
		protected virtual void createBossReward(int baseLevel,
			int modALevelCommon, int modBLevelCommon, 
			int modALevelRare, int modBLevelRare)
		{
			Reward.Clear();
			Reward r;
			
			r = new Reward();
			r.DropRatio = 0.25f;
			r.RType = RewardType.RandomWeapon;
			r.BaseLevel = baseLevel;
			r.ModLevelA = modALevelRare;
			r.ModLevelB = modBLevelRare;
			Reward.Add(r);
			
			r = new Reward();
			r.DropRatio = 1.00f;
			r.RType = RewardType.RandomWeapon;
			r.BaseLevel = baseLevel;
			r.ModLevelA = modALevelCommon;
			r.ModLevelB = modBLevelCommon;
			Reward.Add(r);
			
			r = new Reward();
			r.DropRatio = 0.9f;
			r.RType = RewardType.O2Supply;
			Reward.Add(r);
			
			r = new Reward();
			r.DropRatio = 0.9f;
			r.RType = RewardType.O2Supply;
			Reward.Add(r);
			
			r = new Reward();
			r.DropRatio = 0.9f;
			r.RType = RewardType.RandomAmmo;
			r.WType = WeaponType.Burst;
			Reward.Add(r);
			
			r = new Reward();
			r.DropRatio = 0.9f;
			r.RType = RewardType.RandomAmmo;
			r.WType = WeaponType.Burst;
			Reward.Add(r);
			
			r = new Reward();
			r.DropRatio = 0.9f;
			r.RType = RewardType.RandomAmmo;
			r.WType = WeaponType.Burst;
			Reward.Add(r);
		}
		
		/// <summary>
		/// Detection has two triggers. Hearing fires when the craft is within auditoryDistance and
		/// its combined movement and velocity exceed detectionSpeed. Sight fires when the craft is
		/// within maxDistance and inside a cone of ±halfAngleDeg around the facing. Passing 0 for a
		/// range disables that trigger. For example, halfAngleDeg 45 gives a cone limit of π/4,
		/// about 0.785 rad. A wall between the two positions cancels either trigger.
		/// </summary>
		protected bool checkSight(float maxDistance, float halfAngleDeg, float auditoryDistance, float detectionSpeed){
			
			bool inCombatmode = false;
			
			// This is a squared distance, so every range below is squared before comparing and no
			// square root is taken.
			float dist = Calcu.Squares2D(Pos.X,Pos.Y,CoreData.PCraftRef.Pos.X,CoreData.PCraftRef.Pos.Y);
			
			if(auditoryDistance>0 && dist<=auditoryDistance*auditoryDistance){
				float maxVelocity = Calcu.Squares2D(
					CoreData.PCraftRef.MoovingX + CoreData.PCraftRef.Veloc.X,
					CoreData.PCraftRef.MoovingY + CoreData.PCraftRef.Veloc.Y,
					0,0);
				if(maxVelocity>detectionSpeed*detectionSpeed){
					inCombatmode = true;
				}
			}
			
			// The cone test is skipped when hearing has already detected the craft.
			if(maxDistance>0 && halfAngleDeg>0
				&& inCombatmode==false && dist<= maxDistance*maxDistance)
			{
				float angleRad = Angle.CalcuRad(CoreData.PCraftRef.Pos.X-Pos.X,CoreData.PCraftRef.Pos.Y-Pos.Y);
				float deltaRad = Angle.GetSubRad(this.Angle.Rad,angleRad);
				if(Math.Abs(deltaRad)<=(float)Math.PI*halfAngleDeg/180f){
					inCombatmode = true;
				}
			}
			
			if(inCombatmode){
				Vector3 outHitPos;
				// The wall check runs only on a positive result, so the line trace is paid only
				// when something was detected.
				bool hitWall = CheckWallCollLine(out outHitPos, 
					this.Pos.X,this.Pos.Y,
					CoreData.PCraftRef.Pos.X,CoreData.PCraftRef.Pos.Y);
				if(hitWall){
					inCombatmode = false;
					this.isCraftInSight = false;
				}
			}
			
			// A detection refreshes the full alert duration and stores the craft's position for
			// derived search behaviour.
			if(inCombatmode){
				this.isCraftInSight = true;
				this.alertTime = aleartDuration;
				this.LastCraftPosX = CoreData.PCraftRef.Pos.X;
				this.LastCraftPosY = CoreData.PCraftRef.Pos.Y;
			}else{
				this.isCraftInSight = false;
			}
			
			return this.isCraftInSight;
		}
		
		/// <summary>
		/// Keeps the body fully visible for 0.05 s through updateVisibility. For a non-negative
		/// enemyID it records the ID in BiologistStat with value 1, adding the key first if it is
		/// absent. Negative IDs are not recorded.
		/// </summary>
		public override void SetLit ()
		{
			this.LitTime = 0.05f;
			
			if(enemyID>=0){
				if(CoreData.BiologistStat.ContainsKey(enemyID)==false){
					CoreData.BiologistStat.Add(enemyID,1);
				}
				CoreData.BiologistStat[enemyID] = 1;
			}
		}

		/// <summary>
		/// Damage is applied only while health is positive, so die runs once even if more hits
		/// arrive that frame. Alert and wound timing are refreshed on every hit. When the craft is
		/// visible, the seen position is kept over the shot origin.
		/// </summary>
		public override void HitAttack (int damage, WorldActor attackerRef, float srcPosX, float srcPosY, float originX, float originY)
		{
			if(this.Health>0){
				this.Health -= damage;
				if(this.Health<=0){
					this.die();
				}
			}
			alertTime = aleartDuration;
			if(!isCraftInSight){
				this.LastCraftPosX = originX;
				this.LastCraftPosY = originY;
			}
			// 0.2 s drives the two-phase flash in updateWoundEffect.
			this.WoundTime = 0.2f;
		}
		
		protected bool isInAlert(){
			if(isCraftInSight) return true;
			if(alertTime>0) return true;
			return false;
		}
		
		/// <summary>
		/// The exclamation is tied to whether the player can currently see the enemy in any form:
		/// body, shadow or sonar. When the enemy gains sight, a new Exclamation is created and
		/// registered if there is none or the old one was flagged RemoveMe. The existing one keeps
		/// updating after sight is lost.
		/// </summary>
		protected void updateExclamation(bool inSight, float posX, float posY, float normalScale, float subTime){
			bool cattleDetectedMe = false;
			if(this.ShowBody){
				cattleDetectedMe = true;
			}
			if(this.ShowShadowTime>0){
				cattleDetectedMe = true;
			}
			if(this.ShownByCQSonar){
				cattleDetectedMe = true;
			}
			
			if(inSight){
				if(exclamation==null){
					exclamation = new Exclamation(normalScale);
					CoreData.Exclamations.Add(exclamation);
				}
				if(exclamation.RemoveMe){
					exclamation = new Exclamation(normalScale);
					CoreData.Exclamations.Add(exclamation);
				}
			}
			
			if(exclamation!=null){
				exclamation.UpdateExclamation(subTime, inSight, cattleDetectedMe, posX, posY);
			}
		}
		
		/// <summary>
		/// Visibility follows a fixed priority, and each step returns early. While lit, the full
		/// body is shown. Noise or speed of at least 10 gives a full red shadow. Passing CheckColl
		/// against the craft position gives a green sonar shadow. A body that was shown last frame
		/// turns into a full red shadow. Otherwise the shadow fades out.
		/// </summary>
		protected virtual void updateVisibility(float subTime){
			
			LitTime -= subTime;
			if(LitTime<0) LitTime = 0;
			if(LitTime>0){
				ShowBody = true;
				ShowShadowTime = 0;
				ShownByCQSonar = false;
				return;
			}
			
			bool someoneDetectedMe = makingNoise;
			
			float velocityP = Calcu.Squares2D(Veloc.X,Veloc.Y,0,0);
			// velocityP is squared, so 100 means a speed of 10.
			if(velocityP>=100){
				someoneDetectedMe = true;
			}
			
			if(someoneDetectedMe){
				this.ShowBody = false;
				ShowShadowTime = 1;
				ShadowColorR = 0.8f;
				ShadowColorG = 0.2f;
				ShadowColorB = 0.2f;
				ShadowColorA = 0.5f;
				ShownByCQSonar = false;
				return;
			}

				
			// ShownByCQSonar is set only on this branch, and updateExclamation treats it as
			// detection.
			bool inSonar = CheckColl(CoreData.PCraftRef.Pos.X, CoreData.PCraftRef.Pos.Y, 0, 10);
			
			if(inSonar){
				this.ShowBody = false;
				ShowShadowTime = 1;
				ShadowColorR = 0.2f;
				ShadowColorG = 0.8f;
				ShadowColorB = 0.2f;
				ShadowColorA = 0.5f;
				ShownByCQSonar = true;
				return;
			}
			
			// When lighting ends, the body turns into a full shadow instead of vanishing at once.
			if(this.ShowBody){
				this.ShowBody = false;
				ShowShadowTime = 1;
				ShadowColorR = 0.8f;
				ShadowColorG = 0.2f;
				ShadowColorB = 0.2f;
				ShadowColorA = 0.5f;
				ShownByCQSonar = false;
				return;
			}
			
			this.ShowBody = false;
			// The fade runs over one second. For example, with ShowShadowTime at 0.75 after 0.25
			// s, rate is 0.25 and alpha is 0.5 × 0.75 = 0.375. At 0 the shadow is fully
			// transparent.
			ShowShadowTime = Math.Max(0f, ShowShadowTime - subTime);
			float rate = (1-ShowShadowTime)/1f;
			ShadowColorR = 0.8f;
			ShadowColorG = 0.2f;
			ShadowColorB = 0.2f;
			ShadowColorA = 0.5f * (1-rate);
			ShownByCQSonar = false;
			return;
		}
		
		/// <summary>
		/// The 0.2 s wound time is split in two phases: dark (0.1) while more than 0.1 s remains,
		/// then bright (3) for the last 0.1 s. When there is no wound but an active slow with a
		/// ratio below 1, the tint is magenta (1.2, 0, 1.2). Otherwise the colour is neutral.
		/// </summary>
		protected void updateWoundEffect(float subTime){
			this.WoundTime -= subTime;
			if(this.WoundTime<0) WoundTime = 0;
			if(this.WoundTime>0){
				if(WoundTime>0.1f){
					Color.X = 0.1f;
					Color.Y = 0.1f;
					Color.Z = 0.1f;
				}else{
					Color.X = 3f;
					Color.Y = 3f;
					Color.Z = 3f;
				}
			}else if(SlowTime>0 && SlowRatio<1){
				Color.X = 1.2f;
				Color.Y = 0f;
				Color.Z = 1.2f;
			}else{
				Color.X = 1f;
				Color.Y = 1f;
				Color.Z = 1f;
			}
		}
		
		/// <summary>
		/// Returns true while a trip home is in progress. Beyond 160 units the 4-second timer
		/// restarts every frame, so it only counts down once the enemy is inside that ring. Within
		/// 10 units (squared distance 100) the enemy stops. Farther than 100 units (squared 10000)
		/// it accelerates at 100 instead of 30. With under 2 s left, Pos is also advanced by
		/// velocity. When the timer passes zero, the enemy snaps to home.
		/// </summary>
		protected virtual bool updateReturning(float subTime){
			if(Calcu.Squares2D(this.Pos.X, this.Pos.Y, this.homePosX, this.homePosY)>160*160){
				returningTime = 4;
			}
			if(returningTime>0){
				returningTime -= subTime;
				
				float dist = Calcu.Squares2D(this.homePosX,this.homePosY, this.Pos.X,this.Pos.Y);
				if(dist<100){
					returningTime = 0;
					this.Veloc.X = 0;
					this.Veloc.Y = 0;
				}else{
					FaceTo(homePosX-this.Pos.X, homePosY-this.Pos.Y);
					float accel = 30f;
					if(dist>10000){
						accel = 100;
					}
					accelerateForward(accel*subTime, accel);
					if(returningTime<0){
						Pos.X = homePosX;
						Pos.Y = homePosY;
						returningTime = 0;
					}else if(returningTime<2){
						Pos.X += Veloc.X * subTime;
						Pos.Y += Veloc.Y * subTime;
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Marks the enemy dead and removable, and rolls its rewards at the current position. When
		/// a definition is loaded, a Vanishing effect copies the current mesh, rotation, posture
		/// and X scale so the body fades out in place.
		/// </summary>
		protected override void die ()
		{
			this.Health = 0;
			this.RemoveMe = true;
			this.dropReward();
			if(DefRef!=null){
				Vanishing vanish = new Vanishing(
					this.DefName,this.MeshInfo.MeshName,this.DefRef,
					this.Quat.X,this.Quat.Y,this.Quat.Z,this.Quat.W,
					this.MotPosture,
					this.Scalse.X);
				vanish.Pos.X = Pos.X;
				vanish.Pos.Y = Pos.Y;
				vanish.Pos.Z = 0;
				CoreData.Effects.Add(vanish);
			}
		}
		
		/// <summary>
		/// Works in two passes. The first pass rolls every entry and counts the hits, because the
		/// ring layout needs the final count before any drop is placed. The second pass builds and
		/// positions only the rolled drops.
		/// </summary>
		protected void dropReward(){
			int cntSumDrop = 0;
			bool[] isDropped = new bool[Reward.Count];
			Marine.Gear.WeaponType[] dropedWType = new Marine.Gear.WeaponType[Reward.Count];
			for(int i=0;i<Reward.Count;i++){
				Reward r = Reward[i];
				// odds is 0 to 999 and a drop needs odds ≤ ratio × 1000. A ratio of 0.05 therefore
				// succeeds on 0 to 50, which is 51 in 1000, and 1.00 always succeeds.
				int odds = random.Next(0,1000);
				isDropped[i] = false;
				if(odds<=r.DropRatio*1000){
					if(r.RType==RewardType.RandomAmmo){
						// atype % 5 picks one of the five ammo types, each with 200 of the 1000
						// values.
						int atype = random.Next(0,1000);
						if(atype%5==0) dropedWType[i] = Marine.Gear.WeaponType.Burst;
						if(atype%5==1) dropedWType[i] = Marine.Gear.WeaponType.Spread;
						if(atype%5==2) dropedWType[i] = Marine.Gear.WeaponType.Homing;
						if(atype%5==3) dropedWType[i] = Marine.Gear.WeaponType.Explosive;
						if(atype%5==4) dropedWType[i] = Marine.Gear.WeaponType.Mine;
					}
					isDropped[i] = true;
					cntSumDrop++;
				}
			}
			int id = 0;
			for(int i=0;i<Reward.Count;i++){
				Reward r = Reward[i];
				if(isDropped[i]==false) continue;
				Drop drop = null;
				if(r.RType==RewardType.RandomAmmo){
					drop = new Drop(Marine.Actor.DropStayType.Temporary, dropedWType[i]);
				}
				if(r.RType==RewardType.SpecificAmmo){
					drop = new Drop(Marine.Actor.DropStayType.Temporary, r.WType);
				}
				if(r.RType==RewardType.SpecificWeapon){
					// The SpecificWeapon entry reads r.SpecificWeapon, which none of the
					// create*Reward tables above set.
					drop = new DropWeapon(0, Marine.Actor.DropStayType.Temporary, r.SpecificWeapon);
				}
				if(r.RType==RewardType.RandomWeapon){
					// A fresh weapon is built from the entry's levels and four random values from
					// 0 to 999.
					Marine.Gear.Weapon weapon = new Weapon(
						r.BaseLevel, r.ModLevelA, r.ModLevelB,
						false, true,
						random.Next(0, 1000),random.Next(0, 1000),random.Next(0, 1000),random.Next(0, 1000));
					drop = new DropWeapon(0, Marine.Actor.DropStayType.Temporary, weapon);
				}
				if(r.RType==RewardType.O2Supply){
					drop = new Drop(Marine.Actor.DropStayType.Temporary);
				}
				if(drop!=null){
					drop.Pos.X = this.Pos.X;
					drop.Pos.Y = this.Pos.Y;
					drop.Pos.Z = 0;
					// Drops spread on a circle whose radius grows with the count. For example, 4
					// drops give a radius of 10 and angles of 0, 90, 180 and 270 degrees. A single
					// drop gets a radius of 2.5 at angle 0.
					float dist = 2.5f*cntSumDrop;
					float angleUnit = (float)Math.PI*2/cntSumDrop;
					float angleDrop = id*angleUnit;
					float deltaX = dist*Angle.CalcuX(angleDrop);
					float deltaY = dist*Angle.CalcuY(angleDrop);
					drop.moveInSpcae(deltaX,deltaY);
					CoreData.Drops.Add(drop);
					id++;
				}
			}
		}
	}
	
	/// <summary>
	/// A pickup that lives in CoreData.Drops. There are three constructors: ammo of a given weapon
	/// type, a weapon, and O2. After spawning it falls, lands or stacks, and spins until it is
	/// captured.
	/// </summary>
	public class Drop : WorldActor{
		
		public const string MeshFilePathW0 = "Actor/bullet01.txt";
		public const string MeshFilePathW1 = "Actor/bullet01.txt";
		public const string MeshFilePathW2 = "Actor/bullet01.txt";
		public const string MeshFilePathW3 = "Actor/bullet01.txt";
		public const string MeshFilePathW4 = "Actor/bullet01.txt";
		
		public const string MeshNameW0 = "bullet@01_bullet@1";
		public const string MeshNameW1 = "bullet@01_bullet@1";
		public const string MeshNameW2 = "bullet@01_bullet@1";
		public const string MeshNameW3 = "bullet@01_bullet@1";
		public const string MeshNameW4 = "bullet@01_bullet@1";
		
		
		/// <summary>
		/// The A paths and names give each ammo type its own bullet mesh. GetMeshPathes adds them
		/// all to a HashSet, so the repeated W paths are stored once.
		/// </summary>
		public const string MeshFilePathA0 = "Actor/bullet01.txt";
		public const string MeshFilePathA1 = "Actor/bullet02.txt";
		public const string MeshFilePathA2 = "Actor/bullet03.txt";
		public const string MeshFilePathA3 = "Actor/bullet04.txt";
		public const string MeshFilePathA4 = "Actor/bullet05.txt";
		
		public const string MeshNameA0 = "bullet@01_bullet@1";
		public const string MeshNameA1 = "bullet@02_bullet@1";
		public const string MeshNameA2 = "bullet@03_bullet@1";
		public const string MeshNameA3 = "bullet@04_bullet@1";
		public const string MeshNameA4 = "bullet@05_bullet@1";
		
		public DropStayType StayType = DropStayType.Temporary;
		
		public const string MeshFilePathO = "Actor/o2obj.txt";
		public const string MeshNameO = "o2obj.001@02_o2obj.001@1";
		
		public const float FallingAccel = 5f;
		public const float FallingSpeed = 10f;
		public const float CollToOtherDrop = 5f;
		
		public DropType DType = DropType.Ammo;
		public Marine.Gear.WeaponType WType;
		public Marine.Gear.Weapon WeaponRef;
		
		public int ID;
		
		public bool Captured = false;
		
		public bool landed = false;
		
		protected bool IsO2Action;
		protected bool IsBulletAction;
		protected float EffectTime;
		
		public static void GetMeshPathes(ref HashSet<string> list){
			list.Add(MeshFilePathW0);
			list.Add(MeshFilePathW1);
			list.Add(MeshFilePathW2);
			list.Add(MeshFilePathW3);
			list.Add(MeshFilePathW4);
			list.Add(MeshFilePathA0);
			list.Add(MeshFilePathA1);
			list.Add(MeshFilePathA2);
			list.Add(MeshFilePathA3);
			list.Add(MeshFilePathA4);
			list.Add(MeshFilePathO);
		}
		
		public static string TypeToPathA(Marine.Gear.WeaponType wType){
			if(wType==Marine.Gear.WeaponType.Burst) 			return MeshFilePathA0;
			if(wType==Marine.Gear.WeaponType.Spread) 		return MeshFilePathA1;
			if(wType==Marine.Gear.WeaponType.Homing) 		return MeshFilePathA2;
			if(wType==Marine.Gear.WeaponType.Explosive) 		return MeshFilePathA3;
			if(wType==Marine.Gear.WeaponType.Mine) 			return MeshFilePathA4;
			return "";
		}
		
		public static string TypeToMeshNameA(Marine.Gear.WeaponType wType){
			if(wType==Marine.Gear.WeaponType.Burst) 			return MeshNameA0;
			if(wType==Marine.Gear.WeaponType.Spread) 		return MeshNameA1;
			if(wType==Marine.Gear.WeaponType.Homing) 		return MeshNameA2;
			if(wType==Marine.Gear.WeaponType.Explosive) 		return MeshNameA3;
			if(wType==Marine.Gear.WeaponType.Mine) 			return MeshNameA4;
			return "";
		}
		
		public Drop(DropStayType stayType, Marine.Gear.WeaponType wType)
			: base(Side.None, TypeToPathA(wType), TypeToMeshNameA(wType), false, false)
		{
			this.ID = 0;
			this.StayType = stayType;
			this.DType = DropType.Ammo;
			this.WType = wType;
			Scalse.X = 1.4f;
			Scalse.Y = 1.4f;
			Scalse.Z = 1.4f;
			this.IsBulletAction = true;
			// EffectTime starts between 0 and -0.9 s, from Next(0,10) divided by 10, so drops
			// spawned together begin spinning at different times.
			this.EffectTime = -Marine.View.VSDefs.Rand.Next(0,10)/FallingSpeed;
		}
		
		public Drop(int newID, DropStayType stayType, Marine.Gear.Weapon newWeaponRef)
			: base(Side.None, "", "", false, false)
		{
			this.ID = newID;
			this.WeaponRef = newWeaponRef;
			Marine.Gear.WeaponType wt = newWeaponRef.WType;
			int rare = newWeaponRef.GetRarity();
			
			this.StayType = stayType;
			this.DType = DropType.Weapon;
			this.WType = wt;
		}
		
		public Drop(DropStayType stayType)
			: base(Side.None, "", "", false, false)
		{
			this.ID = 0;
			this.StayType = stayType;
			this.DType = DropType.O2;
			this.WType = Marine.Gear.WeaponType.Burst;
			this.DefName = MeshFilePathO;
			this.ObjDefName = MeshNameO;
			this.MeshInfo.MeshName = MeshNameO;
			Scalse.X = 2f;
			Scalse.Y = 2f;
			Scalse.Z = 2f;
			this.IsO2Action = true;
			this.EffectTime = -Marine.View.VSDefs.Rand.Next(0,10)/FallingSpeed;
		}
		
		/// <summary>
		/// Falling is handled first, then the spin. A negative EffectTime is clamped to 0, which
		/// holds the start pose during the random delay. O2 drops rotate on X and Y on a 32 s
		/// cycle, and ammo rotates on Y, restarting after 3 s. A captured drop is flagged for
		/// removal on its next update.
		/// </summary>
		protected override void updateImpl (float subTime){
			
			this.BasicLanding(subTime);
			float angle = 0f;
			this.EffectTime += subTime;
			float et = this.EffectTime;
			if(et<0) et = 0;
			
			if(this.IsO2Action){
				angle = Marine.View.VSDefs.Anim.sub(0,2f*(float)Math.PI,et,32);
				if(et>32){
					this.EffectTime = 0;
				}
				Sce.PlayStation.Core.Vector3 vec = new
					Sce.PlayStation.Core.Vector3(angle, angle, 0);
				this.Quat = Sce.PlayStation.Core.Quaternion.RotationXyz(vec);
			}
			
			if(this.IsBulletAction){
				angle = Marine.View.VSDefs.Anim.add(0,4f*(float)Math.PI,et,2);
				if(et>3){
					this.EffectTime = 0;
				}
				Sce.PlayStation.Core.Vector3 vec = new
					Sce.PlayStation.Core.Vector3(0, angle, 0);
				this.Quat = Sce.PlayStation.Core.Quaternion.RotationXyz(vec);
			}
			
			if(Captured){
				this.RemoveMe = true;
			}
		}
		
		/// <summary>
		/// While in the air, vertical velocity approaches -10 by 5 per second. If the predicted
		/// position comes within 5 units on both axes of another drop, both velocity components are
		/// zeroed, and the loop also marks this drop landed if that drop has landed. In every case,
		/// landed then takes the return value of moveInSpcae.
		/// </summary>
		protected void BasicLanding(float subTime){
			if(landed==false){
				Veloc.Y = Calcu.GetCloseTo(Veloc.Y, -FallingSpeed, FallingAccel*subTime);
				float newPosX = this.Pos.X + Veloc.X * subTime;
				float newPosY = this.Pos.Y + Veloc.Y * subTime;
				for(int i=0;i<CoreData.Drops.Count;i++){
					// A drop at exactly the same position, including this drop itself, is skipped.
					if(this.Pos.X != CoreData.Drops[i].Pos.X || this.Pos.Y != CoreData.Drops[i].Pos.Y){
						if(Math.Abs(newPosX-CoreData.Drops[i].Pos.X)<CollToOtherDrop &&
							Math.Abs(newPosY-CoreData.Drops[i].Pos.Y)<CollToOtherDrop)
						{
							Veloc.X = 0;
							Veloc.Y = 0;
							if(CoreData.Drops[i].landed==false){
								break;
							}else{
								landed = true;
								break;
							}
						}
					}
				}
				landed = moveInSpcae(Veloc.X * subTime, Veloc.Y * subTime);
			}
		}
	}
	
	/// <summary>
	/// A static map actor drawn with the save mesh and identified by ID. It has no update logic
	/// here.
	/// </summary>
	public class Camp : WorldActor
	{
		public const string MeshFilePath = "Actor/save.txt";
		public const string MeshName = "Plane@01_Plane@1";
		
		public int ID;
		
		public static void GetMeshPathes(ref HashSet<string> list){
			list.Add(MeshFilePath);
		}
		
		public Camp(int newID) : base(Side.None, MeshFilePath, MeshName, false, false)
		{
			this.ID = newID;
		}
	}
}
