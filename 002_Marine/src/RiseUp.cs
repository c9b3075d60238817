/*
 * Runs a stationary enemy that watches a wedge in front of its mouth. When the player craft enters
 * the wedge, it plays an attack motion for a fixed time. It damages the craft on contact at any
 * time. The constructor snaps the facing to left or right, scales the mesh and builds hit spheres;
 * the first sphere is read as the head position for the alert icon. Each update tests the wedge,
 * updates the alert icon and runs the attack timer. It then checks collision, advances visibility,
 * animation, slow and alert timers, and refreshes the hit spheres.
 */
using System;
using System.Collections.Generic;
using Marine;
using Sce.PlayStation.Core;
using Marine.Gear;

namespace Marine
{
	namespace Actor
	{
		public class RiseUp : EnemyBase
		{
			public const string MeshFilePath = "Actor/surarin.txt";
			public const string MeshName = "surarin@01_surarin@1";
			public const int HeadBoneCubeIndex = 0;
			public const string MotionIDStay = "stay";
			public const string MotionIDAttack1 = "at";
			public const float MeshScale = 4.0f;
			public const float ExclamationScale = 10.0f;
			public const int BaseMaxHealth = 1000;
			public const float SightDistance = 60.0f;
			public const float SightHalfAngleDeg = 15.0f;
			public const float HitRadius = 10.0f;
			public const int Damage = 600;
			public const float AttackTime = 3.0f;
			
			float attackTime = 0.0f;
			
			protected void createHitSphere()
			{
				// Head
				this.hitCubes.Add(new HitCube(3.0f, 0.0f, 6.0f, 1.0f, 1));
				this.hitCubes.Add(new HitCube(5.0f, 0.0f, 4.5f, 0.8f, 1));
				this.hitCubes.Add(new HitCube(6.0f, 0.0f, 2.0f, 0.5f, 1));
				
				// Body
				this.hitCubes.Add(new HitCube(6.0f, 0.0f, 0.0f, 0.0f, 0));
				this.hitCubes.Add(new HitCube(4.5f, 0.0f, 0.0f, -2.5f, 0));
				this.hitCubes.Add(new HitCube(3.0f, 0.0f, 0.0f, -4.0f, 0));
				this.hitCubes.Add(new HitCube(4.5f, 0.0f, 0.0f, 2.5f, 0));
				this.hitCubes.Add(new HitCube(3.0f, 0.0f, 0.0f, 4.0f, 0));
			}
			
			public static void GetMeshPathes(ref HashSet<string> list)
			{
				list.Add(MeshFilePath);
			}
			
			public RiseUp(float newPosX, float newPosY, float newAngleRad)
				: base((int)CharID.RDS, newPosX, newPosY, newAngleRad, RiseUp.BaseMaxHealth, RiseUp.MeshFilePath, RiseUp.MeshName, false, false)
			{
				// Any spawn angle is snapped to 0 or π by the sign of its cosine, so the body only
				// ever faces one of two sides.
				if (Math.Cos(newAngleRad) < 0)
				{
					this.Angle.Rad = (float)Math.PI;
				}
				else
				{
					this.Angle.Rad = 0.0f;
				}
				this.shapeFishQuat();
				
				this.Scalse.X = RiseUp.MeshScale;
				this.Scalse.Y = RiseUp.MeshScale;
				this.Scalse.Z = RiseUp.MeshScale;
				
				this.createHitSphere();
				setMotion(RiseUp.MotionIDStay, 0.0f, false, true);
				
				this.createMobReward(2, 0, WeaponType.Mine);
			}
				
			protected override void initializeImpl()
			{
			}
			
			protected override void updateImpl(float subTime)
			{
				float posX = Pos.X;
				float posY = Pos.Y;
				
				// updateEnemyAI
				bool isSighted = this.isCraftOnMouth();
				
				
				float iconPosX = Pos.X + this.hitCubes[HeadBoneCubeIndex].posX;
				// The icon sits one HitRadius (10) above the head cube's current position.
				float iconPosY = Pos.Y + this.hitCubes[HeadBoneCubeIndex].posY + HitRadius;
				this.updateExclamation(isSighted, iconPosX, iconPosY, HitRadius, subTime);

			
				// While the timer runs, the attack motion plays and the timer counts down scaled
				// by SlowRatio, so the 3.0 lasts longer while slowed. A new attack, with its
				// single alert sound, can start only after the timer has run out.
				if (0.0f < this.attackTime)
				{
					this.setMotion(RiseUp.MotionIDAttack1, 0.0f, false, false);
					this.attackTime -= subTime * this.SlowRatio;
				}
				else
				{
					this.setMotion(RiseUp.MotionIDStay, 0.0f, false, true);
					
					if (isSighted)
					{
						this.attackTime = RiseUp.AttackTime;
						WorldSE.PlaySound(MarineSE.AlertBID, 1.0f, Pos.X, Pos.Y);
					}
				}

				// 弾き飛ばし
				bool isHit = this.CheckCollvsColl(CoreData.PCraftRef);
				if (isHit)
				{
					CoreData.PCraftRef.HitAttack(Damage, this, iconPosX, iconPosY, Pos.X, Pos.Y);
				}
				
				this.updateVisibility(subTime);
				this.updateWoundEffect(subTime);
				// Animation is advanced by slowed time, matching the attack countdown.
				this.updateAnimation(subTime * this.SlowRatio);
                
                this.UpdateSlow(subTime);
                
                if (this.alertTime > 0)
                {
                	this.alertTime -= subTime;
                }
                
                this.updateHitCubes();
			}
			
			protected bool isCraftOnMouth()
			{
				// A squared distance above 900 means the craft is more than 30 units away.
				float dist = Rat.Calcu.Squares2D(Pos.X, Pos.Y, CoreData.PCraftRef.Pos.X, CoreData.PCraftRef.Pos.Y);
				if (900.0f < dist)
				{
					return false; // too far
				}
				float craftAngle = Rat.Angle.CalcuRad(CoreData.PCraftRef.Pos.X - Pos.X, CoreData.PCraftRef.Pos.Y - Pos.Y);
				// 前右向( baseAngle == 0 )の時、口は /)) になるので、その左端を基準とすればよい。
				float subAngle = Rat.Angle.GetSubRad(this.Angle.Rad - (float) Math.PI * 0.25f, craftAngle);
				if (Math.Abs(subAngle) > Math.PI * 0.25f)
				{
					return false;
				}
				return true;
			}
			
			/// <summary>
			/// Replaces the base visibility handling: it only counts the lit time down, clamped at
			/// zero, and keeps the body always shown and never flagged by the CQ sonar.
			/// </summary>
			protected override void updateVisibility(float subTime)
			{
				this.LitTime -= subTime;
				if (LitTime < 0.0f)
				{
					LitTime = 0.0f;
				}
				this.ShowBody = true;
				this.ShowShadowTime = 0.0f;
				this.ShownByCQSonar = false;
			}
		}
	} // namespace Actor
} // namespace Marine
