/*
 * Runs a floating enemy that wanders randomly until alerted, then homes on the player craft's last
 * known position and periodically dashes at ten times its speed. StingBase holds all behavior and
 * timers; Sting and TinySting set scale, health, speed, hit sphere and reward. Each update moves,
 * checks sight, and steers with either the alert or the wander logic. It then applies contact
 * damage, spawns a trailing cavitation effect while moving, decays velocity toward zero and turns
 * to face the velocity. The wander logic reads that facing back as its heading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Marine;
using Sce.PlayStation.Core;
using Marine.Gear;

namespace Marine
{
	namespace Actor
	{
		public abstract class StingBase : EnemyBase
		{
			public const string MeshFilePath = "Actor/bit.txt";
			public const string MeshName = "bit@01_bit@1";
			public const string MotionIDStay = "stay";
			public const float SightDistance = 40.0f;
			public const float SightHalfAngleDeg = 30.0f;
			public const float AuditoryDistance = 30.0f;
			public const float DetectionSpeed = 15.0f;
			public const float HitRadius = 5.0f;
			public const int Damage = 550;
			public const float HitDistance = 2.0f;
			public const float AttackTime = 1.0f;
			public const float AttackIntervalTime = 3.0f;
			public const float ReduceSpeed = 15.0f;
			public const float WanderingRadius = 80.0f;
			float exclamationScale;
			/// <summary>
			/// Cruise speed from the subclass; dash speed, wandering speed and the trail rate all
			/// derive from it.
			/// </summary>
			float chargeSpeed;
			float attackTime;
			float attackIntervalLeft;
			/// <summary>
			/// Wander phase timer. It is set to 4.0 for a new random heading, and to twice
			/// AttackTime (2.0) when an attack starts.
			/// </summary>
			float wanderingTime;
			
			protected abstract void initializeReward();
			protected abstract void createHitSphere();
			public static void GetMeshPathes(ref HashSet<string> list)
			{
				list.Add(MeshFilePath);
			}
			
			public StingBase(float newPosX, float newPosY, float newAngleRad, int newMaxHealth, float newChargeSpeed, float newScale, float newExclamationScale)
				: base((int)CharID.BIT_PLANT1, newPosX, newPosY, newAngleRad, newMaxHealth, StingBase.MeshFilePath, StingBase.MeshName, false, false)
			{
				Scalse.X = newScale;
				Scalse.Y = newScale;
				Scalse.Z = newScale;
				
				this.exclamationScale = newExclamationScale;
				
				this.chargeSpeed = newChargeSpeed;
				
				this.initializeReward();
				this.createHitSphere();
			}
			protected override void initializeImpl()
			{
			}
			
			protected override void updateImpl(float subTime)
			{
				bool isOutWall = moveInSpcae(this.Veloc.X * subTime * SlowRatio, this.Veloc.Y * subTime * SlowRatio);
				// BitPlant may be not stopped by wall. They are mobs which are floating on the air.
				
				setMotion(StingBase.MotionIDStay, 0.0f, false, true);
				
				// updateEnemyAI
				
				this.checkSight(StingBase.SightDistance, StingBase.SightHalfAngleDeg, StingBase.AuditoryDistance, StingBase.DetectionSpeed);
				
				float iconPosX = Pos.X;
				float iconPosY = Pos.Y + HitRadius * Scalse.Y;
				this.updateExclamation(this.isInAlert(), iconPosX, iconPosY, this.exclamationScale, subTime);
				
				if (! this.updateReturning(subTime))
				{
					if (this.isInAlert())
					{
						float attackDirection = Rat.Angle.CalcuRad(this.LastCraftPosX - Pos.X, this.LastCraftPosY - Pos.Y);
						
						// Velocity is reset toward the craft on every alerted frame at cruise
						// speed, before any dash boost.
						Veloc.X = Rat.Angle.CalcuX(attackDirection) * this.chargeSpeed;
						Veloc.Y = Rat.Angle.CalcuY(attackDirection) * this.chargeSpeed;
						// Starts an attack once the cooldown is spent: a 1.0 attack window and a
						// 3.0 cooldown.
						if (this.attackIntervalLeft <= 0)
						{
							this.attackTime = AttackTime;
							this.attackIntervalLeft = AttackIntervalTime;
							this.wanderingTime = 2.0f * AttackTime;
						}
						if (this.attackTime > 0)
						{
							this.attackTime -= subTime;
							// In the second half of the attack window, the velocity is multiplied
							// by ten; for Sting that takes 20 up to 200.
							if (this.attackTime <= AttackTime * 0.5f)
							{
								Veloc.X *= 10.0f;
								Veloc.Y *= 10.0f;
							}
						}
					}
					else
					{
						// Wandering runs in cycles of 4.0. It picks a random heading, then holds
						// cruise speed along the facing while wanderingTime is at least 3.0, then
						// lets the velocity decay. With ReduceSpeed 15, a speed of 20 reaches zero
						// in about 1.33.
						if (this.wanderingTime <= 0)
						{
							// Wandering
							float dirX = MarineRandom.GetFloat() * 2.0f - 1.0f;
							float dirY = MarineRandom.GetFloat() * 2.0f - 1.0f;
							float random = Rat.Angle.CalcuRad(dirX, dirY);
							this.Veloc.X = Rat.Angle.CalcuX(random) * this.chargeSpeed;
							this.Veloc.Y = Rat.Angle.CalcuY(random) * this.chargeSpeed;
							this.wanderingTime = 4.0f;
						}
						else
						{
							if (this.wanderingTime >= 3.0f)
							{
								// Angle follows the velocity through FaceTo at the end of each
								// update, so this keeps moving along the chosen random heading.
								Veloc.X = Angle.GetX() * this.chargeSpeed;
								Veloc.Y = Angle.GetY() * this.chargeSpeed;
							}
							this.wanderingTime -= subTime;
						}
					}
				}
				
				// Check Hit
				bool isHit = this.CheckCollvsColl(CoreData.PCraftRef);
				if (isHit)
				{
					CoreData.PCraftRef.HitAttack(StingBase.Damage, this, Pos.X, Pos.Y, Pos.X, Pos.Y);
				}

				
				// Embellish
				if ((Veloc.X != 0) || (Veloc.Y != 0))
				{
					// Uses hundredths of the position as a cheap pseudo-random test: positions
					// whose combined value is a multiple of 4 spawn no trail that frame.
					if (((int)(Math.Abs(Pos.X) * 100.0f + Math.Abs(Pos.Y) * 100.0f) % 4) != 0)
					{
						float speed = (float)Math.Sqrt(this.Veloc.X * this.Veloc.X + this.Veloc.Y * this.Veloc.Y);
						float newSize = speed;
						float newTime = 0.1f;
						// Trail rate scales with the current speed relative to three times cruise
						// speed. For Sting at 200 it is 8·200/60 ≈ 26.7; at 20 it is about 2.7.
						float newRate = 8.0f * speed / (this.chargeSpeed * 3.0f);
	
						// The rdm values run from 0 to 3. They give the effect an angle offset
						// from -1 to 2 and a backward speed of 0.5 to 0.8 times the current speed.
						float rdmX = (int)(Math.Abs(Pos.X) * 100.0f) % 4;
						float rdmY = (int)(Math.Abs(Pos.Y) * 100.0f) % 4;
	
						BladeCavitation newEffect = new BladeCavitation(newTime, newRate);
						// The effect spawns 1.4 units behind the body along its facing.
						newEffect.Pos.X = this.Pos.X - this.Angle.GetX() * 1.4f;
						newEffect.Pos.Y = this.Pos.Y - this.Angle.GetY() * 1.4f;
						newEffect.Pos.Z = 0.0f;
						newEffect.Angle.SetXY(rdmX - 1.0f, rdmY - 1.0f);
						newEffect.Veloc.X = - newSize * this.Angle.GetX() * (0.5f + rdmX * 0.1f);
						newEffect.Veloc.Y = - newSize * this.Angle.GetY() * (0.5f + rdmY * 0.1f);
						CoreData.Effects.Add(newEffect);
	                }
				}
				
				// Reduce Speed
				Veloc.X = Rat.Calcu.GetCloseTo(Veloc.X, 0.0f, StingBase.ReduceSpeed * subTime);
				Veloc.Y = Rat.Calcu.GetCloseTo(Veloc.Y, 0.0f, StingBase.ReduceSpeed * subTime);
				
				this.updateVisibility(subTime);
				this.updateWoundEffect(subTime);
				this.updateAnimation(subTime);
				
				this.FaceTo(Veloc.X, Veloc.Y);
                
                this.UpdateSlow(subTime);
                
                if (this.alertTime > 0)
                {
                	this.alertTime -= subTime;
                }
                
                this.updateHitCubes();
                // Both timers clamp at zero; the attack timer ignores SlowRatio, while the
                // cooldown uses it.
                this.attackTime = Math.Max(0.0f, this.attackTime - subTime);
				this.attackIntervalLeft = Math.Max(0.0f, this.attackIntervalLeft - subTime * SlowRatio);
			}
		}
		
		public class Sting : StingBase
		{
			public const float MeshScale = 1.2f;
			public const float ExclamationScale = 5.0f;
			public const int BaseMaxHealth = 220;
			public const float ChargeSpeed = 20.0f;

			protected override void createHitSphere()
			{
				this.hitCubes.Add(new HitCube(7.0f, 0.0f, 0.15f, 0.0f, 0));
			}

			public Sting(float newPosX, float newPosY, float newAngleRad)
				: base(newPosX, newPosY, newAngleRad, Sting.BaseMaxHealth, Sting.ChargeSpeed, Sting.MeshScale, Sting.ExclamationScale)
			{
			}
			
			protected override void initializeReward()
			{
				this.createMobReward(2, 0, WeaponType.Spread);
			}
		}
		
		public class TinySting : StingBase
		{
			/// <summary>
			/// Works out to scale 0.6, icon scale 3.0 and cruise speed 15.
			/// </summary>
			public const float MeshScale = ((float)Sting.MeshScale * 0.5f);
			public const float ExclamationScale = ((float)Sting.ExclamationScale * 0.6f);
			public const int BaseMaxHealth = 50;
			public const float ChargeSpeed = ((float)Sting.ChargeSpeed * 0.75f);

			protected override void createHitSphere()
			{
				this.hitCubes.Add(new HitCube(3.5f, 0.0f, 0.15f, 0.0f, 0));
			}

			public TinySting(float newPosX, float newPosY, float newAngleRad)
				: base(newPosX, newPosY, newAngleRad, TinySting.BaseMaxHealth, TinySting.ChargeSpeed, TinySting.MeshScale, TinySting.ExclamationScale)
			{
			}
			
			protected override void initializeReward()
			{
				this.createTinyMobReward(0, 0, WeaponType.Spread);
			}
			
		}
	} // namespace Actor
} // namespace Marine
