/*
 * Runs a hovering enemy that keeps a middle distance from the player craft and fires spike shots
 * at it in a charge, fire and recover cycle. SilentBase holds the mesh, the behavior and the
 * timers. Silent and NamedSilent only choose scale, health, hit spheres and reward, and
 * NamedSilent fires a three-way spread. Each update moves by velocity, runs the sight check and
 * the alert icon, then advances one of three states: charging, recovering or idle. It finishes
 * with contact damage, velocity decay, turning toward the craft and timer countdowns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Marine;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core;
using Marine.Actor;
using Marine.Gear;

namespace Marine
{
	namespace Actor
	{
		public abstract class SilentBase : EnemyBase
		{
			public const string MeshFilePath = "Actor/tobisura.txt";
			public const string MeshName = "tobisura@01_tobisura@1";
			public const string MotionIDStay = "stay";
			public const string MotionIDAttack1 = "at";

			public const float SightDistance = 30.0f;
			public const float SightHalfAngleDeg = 30.0f;
			public const float AuditoryDistance = 80.0f;
			public const float DetectionSpeed = 0.0f;
			public const int Damage = 300;
			public const float SpikeSpeed = 5.0f;
			public const float AttackIntervalTime = 1.0f;
			public const float ReduceSpeed = 1.0f;
			public const float ChargeSpeed = 5.0f;
			float exclamationScale;
			/// <summary>
			/// Cooldown before the next charge can start. It is set when recovery ends and is
			/// counted down at the end of every update, scaled by SlowRatio.
			/// </summary>
			public float AttackIntervalLeft;
			/// <summary>
			/// Time left before firing; while positive, the attack motion plays.
			/// </summary>
			public float ChargeTime;
			/// <summary>
			/// Recovery time after a shot. It is counted without SlowRatio, unlike the charge.
			/// </summary>
			public float PostAttackTime;
			
			protected abstract void initializeReward();
			protected abstract void createHitSphere();
			public static void GetMeshPathes(ref HashSet<string> list)
			{
				list.Add(MeshFilePath);
				// Spike meshes are added as well, so they are included when this enemy's meshes
				// are collected.
				Spike.GetMeshPathes(ref list);
			}
			
			public SilentBase(float newPosX, float newPosY, float newAngleRad, int newMaxHealth, float newScale, float newExclamationScale)
				: base((int)CharID.BIT_PLANT1, newPosX, newPosY, newAngleRad, newMaxHealth, SilentBase.MeshFilePath, SilentBase.MeshName, false, false)
			{
				Scalse.X = newScale;
				Scalse.Y = newScale;
				Scalse.Z = newScale;
				
				this.exclamationScale = newExclamationScale;
				
				// Reward and hit spheres come from the subclass through these abstract calls in
				// the constructor, so the overrides run before the subclass constructor body.
				this.initializeReward();
				this.createHitSphere();
				setMotion(SilentBase.MotionIDStay, 0.0f, false, true);
				
				// Turns the mesh a quarter turn about the vertical axis. The update later swaps
				// between plus and minus a quarter turn, depending on which side the craft is on.
				this.Quat = Quaternion.RotationAxis(new Vector3(0, 1, 0), -(float)Math.PI / 2.0f);
			}
			
			protected override void initializeImpl()
			{
			}
			
			protected override void updateImpl(float subTime)
			{
				moveInSpcae(this.Veloc.X * subTime * SlowRatio, this.Veloc.Y * subTime * SlowRatio);

				// updateEnemyAI
				
				this.checkSight(SilentBase.SightDistance, SilentBase.SightHalfAngleDeg, SilentBase.AuditoryDistance, SilentBase.DetectionSpeed);
				
				float iconPosX = Pos.X;
				float iconPosY = Pos.Y + 10.0f * Scalse.Y;
				// The icon sits 10 mesh scales above the center.
				this.updateExclamation(this.isInAlert(), iconPosX, iconPosY, this.exclamationScale, subTime);
			
				// The charge takes priority over recovery, and movement decisions happen only when
				// neither timer is active. With these constants, a full cycle is a 1.0 charge, a
				// 1.0 recovery and a 1.0 cooldown.
				if (0.0f < this.ChargeTime)
				{
					this.setMotion(SilentBase.MotionIDAttack1, 0.0f, false, false);
					this.ChargeTime -= subTime * SlowRatio;
					if (this.ChargeTime <= 0.0f)
					{
						this.fire(subTime);
					}
				}
				else if (0.0f < this.PostAttackTime)
				{
					this.setMotion(SilentBase.MotionIDAttack1, 0.0f, false, false);
					this.PostAttackTime -= subTime;
					if (this.PostAttackTime <= 0.0f)
					{
						this.AttackIntervalLeft = SilentBase.AttackIntervalTime;
					}
				}
				else
				{
					this.setMotion(SilentBase.MotionIDStay, 0.0f, false, true);
					
					// When updateReturning returns true, the alert steering below is skipped for
					// this frame.
					if (! this.updateReturning(subTime))
					{
						if (this.isInAlert())
						{
							if (this.AttackIntervalLeft <= 0.0f)
							{
								// The charge length reuses AttackIntervalTime, 1.0.
								this.ChargeTime = SilentBase.AttackIntervalTime;
							}
							
							float attackDirection = Rat.Angle.CalcuRad(this.LastCraftPosX - Pos.X, this.LastCraftPosY - Pos.Y);
							
							float distance = Rat.Calcu.Squares2D(this.LastCraftPosX, this.LastCraftPosY, Pos.X, Pos.Y);
							// Squared distance is compared against 40² and 60². Closer than 40
							// sets flight away from the craft, and farther than 60 sets flight
							// toward it. In between, the velocity is left to decay, so the enemy
							// settles inside that band.
							if (distance < 40.0f * 40.0f)
							{
								// Evacuate
								this.Veloc.X = -1.0f * Rat.Angle.CalcuX(attackDirection) * SilentBase.ChargeSpeed;
								this.Veloc.Y = -1.0f * Rat.Angle.CalcuY(attackDirection) * SilentBase.ChargeSpeed;
							}
							
							if (60.0f * 60.0f < distance)
							{
								this.Veloc.X = Rat.Angle.CalcuX(attackDirection) * SilentBase.ChargeSpeed;
								this.Veloc.Y = Rat.Angle.CalcuY(attackDirection) * SilentBase.ChargeSpeed;
							}
						}
					}
				}
				
				// Check Hit
				bool isHit = this.CheckCollvsColl(CoreData.PCraftRef);
				if (isHit)
				{
					// Contact damage uses the center for both position arguments.
					CoreData.PCraftRef.HitAttack(SilentBase.Damage, this, Pos.X, Pos.Y, Pos.X, Pos.Y);
				}
				
				// Reduce Speed
				this.reduceSpeed(SilentBase.ReduceSpeed * subTime);
				
				this.updateVisibility(subTime);
				this.updateWoundEffect(subTime);
				this.updateAnimation(subTime);

                // Faces the side the craft's last known X lies on. When not alerted, the last
                // orientation is kept.
                if (this.isInAlert())
                {
                	if (this.LastCraftPosX < Pos.X)
					{
                		this.Quat = Quaternion.RotationAxis(new Vector3(0, 1, 0), -(float)Math.PI / 2.0f);
					}
                	else
					{
                		this.Quat = Quaternion.RotationAxis(new Vector3(0, 1, 0), +(float)Math.PI / 2.0f);
					}
                }
                
                this.updateHitCubes();
                this.UpdateSlow(subTime);
                
                if (this.alertTime > 0)
                {
                	this.alertTime -= subTime;
                }
                
                // Clamped at zero, so a long frame cannot push the cooldown negative.
                this.AttackIntervalLeft = Math.Max(0.0f, this.AttackIntervalLeft - subTime * SlowRatio);
			}
			
			protected virtual void fire(float subTime)
			{
				float attackDirectionX = LastCraftPosX - Pos.X;
				float attackDirectionY = LastCraftPosY - Pos.Y;
				float attackDirection = Rat.Angle.CalcuRad(attackDirectionX, attackDirectionY);
				
				// The spawn point is 3 mesh scales above the center. If that point is inside a
				// wall, it moves down 6, ending 3 below the center.
				float posY = Pos.Y + 3.0f * Scalse.Y;
				float posX = Pos.X;
				if (this.CheckWallCollision(posX, posY))
				{
					posY -= 6.0f * Scalse.Y;
				}
				SilentShot newBullet = new SilentShot(posX, posY, attackDirection);
				newBullet.Veloc.X = Rat.Angle.CalcuX(attackDirection) * SilentBase.SpikeSpeed;
				newBullet.Veloc.Y = Rat.Angle.CalcuY(attackDirection) * SilentBase.SpikeSpeed;
				CoreData.Chars.Add(newBullet);
				
				// Starts recovery. ChargeTime is already at or below zero here, so the next update
				// enters the recovery branch.
				PostAttackTime = SilentBase.AttackIntervalTime;
				WorldSE.PlaySound(MarineSE.LightShotID, 1.0f, Pos.X, Pos.Y);
			}
		}
		
		public class Silent : SilentBase
		{
			public const float MeshScale = 1.0f;
			public const float ExclamationScale = 5.0f;
			public const int BaseMaxHealth = 200;

			protected override void createHitSphere()
			{
				this.hitCubes.Add(new HitCube(5.0f, 0.0f, 3.0f, 0.0f, -1));
				this.hitCubes.Add(new HitCube(3.0f, 0.0f, -5.0f, 0.0f, -1));
			}

			public Silent(float newPosX, float newPosY, float newAngleRad)
				: base(newPosX, newPosY, newAngleRad, Silent.BaseMaxHealth, Silent.MeshScale, Silent.ExclamationScale)
			{
			}
			
			protected override void initializeReward()
			{
				this.createMobReward(2, 0, WeaponType.Homing);
			}
		}
		
		public class NamedSilent : SilentBase
		{
			/// <summary>
			/// Works out to scale 3.0 and health 800.
			/// </summary>
			public const float MeshScale = Silent.MeshScale * 3.0f;
			public const float ExclamationScale = 10.0f;
			public const int BaseMaxHealth = Silent.BaseMaxHealth * 4;

			protected override void createHitSphere()
			{
				this.hitCubes.Add(new HitCube(8.0f, 0.0f, 17.0f, 0.0f, -1));
				this.hitCubes.Add(new HitCube(12.0f, 0.0f, 6.0f, 0.0f, -1));
				this.hitCubes.Add(new HitCube(8.0f, 0.0f, -4.0f, 0.0f, -1));
				this.hitCubes.Add(new HitCube(8.0f, 0.0f, -14.0f, 0.0f, -1));
			}
			
			public NamedSilent(float newPosX, float newPosY, float newAngleRad)
				: base(newPosX, newPosY, newAngleRad, NamedSilent.BaseMaxHealth, NamedSilent.MeshScale, NamedSilent.ExclamationScale)
			{
			}
			
			protected override void initializeReward()
			{
				this.createBossReward(2, 0, -1, 1, -1);
			}
			
			protected override void fire(float subTime)
			{
				float attackDirectionX = LastCraftPosX - Pos.X;
				float attackDirectionY = LastCraftPosY - Pos.Y;
				float attackDirection = Rat.Angle.CalcuRad(attackDirectionX, attackDirectionY);
				
				SilentShot newBullet = new SilentShot(Pos.X, Pos.Y + 3.0f * Scalse.Y, attackDirection);
				newBullet.Veloc.X = Rat.Angle.CalcuX(attackDirection) * SpikeSpeed;
				newBullet.Veloc.Y = Rat.Angle.CalcuY(attackDirection) * SpikeSpeed;
				CoreData.Chars.Add(newBullet);
				
				// Adds shots 0.7 radians either side of the aimed one: +0.7 first, then -1.4 from
				// there gives -0.7. These shots always spawn 3 mesh scales above the center, with
				// no wall check.
				attackDirection += 0.7f;
				newBullet = new SilentShot(Pos.X, Pos.Y + 3.0f * Scalse.Y, attackDirection);
				newBullet.Veloc.X = Rat.Angle.CalcuX(attackDirection) * SpikeSpeed;
				newBullet.Veloc.Y = Rat.Angle.CalcuY(attackDirection) * SpikeSpeed;
				CoreData.Chars.Add(newBullet);
				
				attackDirection -= 1.4f;
				newBullet = new SilentShot(Pos.X, Pos.Y + 3.0f * Scalse.Y, attackDirection);
				newBullet.Veloc.X = Rat.Angle.CalcuX(attackDirection) * SpikeSpeed;
				newBullet.Veloc.Y = Rat.Angle.CalcuY(attackDirection) * SpikeSpeed;
				CoreData.Chars.Add(newBullet);
				
				this.PostAttackTime = SilentBase.AttackIntervalTime;
				WorldSE.PlaySound(MarineSE.LightShotID, 1.0f, Pos.X, Pos.Y);
				
			}
		}
	} // namespace Actor
} // namespace Marine
