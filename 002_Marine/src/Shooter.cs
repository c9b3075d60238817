/*
 * Defines two concrete shooter enemies on top of ShooterBase. Each supplies its own hit sphere,
 * mesh and icon scale, health and reward. The named variant also replaces the attack routine with
 * a four-shot burst of LaserShot bolts. An alert with the interval elapsed arms the first shot.
 * Each expiry of AttackTime then fires one bolt and schedules the next, until the fourth shot sets
 * a long interval instead.
 */
using Marine;
using Sce.PlayStation.Core;
using Marine.Gear;

namespace Marine
{
	namespace Actor
	{
		
		public class Shooter : ShooterBase
		{
			public const float MeshScale = 15.0f;
			public const float ExclamationScale = 8.0f;
			public const int BaseMaxHealth = 220;
			
			protected override void createHitSphere()
			{
				this.hitCubes.Add(new HitCube(5.0f, 0.0f, 0.25f, 0.0f, 0));
			}
			
			public Shooter(float newPosX, float newPosY, float newAngleRad)
				: base(newPosX, newPosY, newAngleRad, Shooter.BaseMaxHealth, Shooter.MeshScale, Shooter.ExclamationScale)
			{
			}
			
			protected override void initializeReward()
			{
				this.createMobReward(1, 0, WeaponType.Burst);
			}
			
		}
		
		
		public class NamedShooter : ShooterBase
		{
			/// <summary>
			/// Works out to 45, three times the plain shooter.
			/// </summary>
			public const float MeshScale = (Shooter.MeshScale * 3.0f);
			public const float ExclamationScale = 20.0f;
			public const int BaseMaxHealth = 600;
			
			int attackPhase;
			
			protected override void createHitSphere()
			{
				this.hitCubes.Add(new HitCube(10.0f, 0.0f, 0.25f, 0.0f, 0));
			}
			
			public NamedShooter(float newPosX, float newPosY, float newAngleRad)
				: base(newPosX, newPosY, newAngleRad, NamedShooter.BaseMaxHealth, NamedShooter.MeshScale, NamedShooter.ExclamationScale)
			{
			}
			
			protected override void initializeReward()
			{
				// The named variant drops a boss reward rather than a mob reward.
				this.createBossReward(1, 0, -1, 1, -1);
			}
			
			protected override void updateAttack(float subTime)
			{
				// AttackTime counts down scaled by SlowRatio, and one bolt fires each time it
				// reaches zero. Phases 0 to 2 re-arm it after 0.3, 0.3 and 0.5, so the shots leave
				// 0.5, 0.8, 1.1 and 1.6 after arming. Phase 3 leaves AttackTime at or below zero
				// and sets a 4.0 interval, which returns control to the arming branch.
				if (0.0f < this.AttackTime)
				{
					this.AttackTime -= subTime * this.SlowRatio;
					if (this.AttackTime <= 0.0f)
					{
						// The fourth shot (phase 3) is four times larger, and its aim leans more
						// on the previous direction.
						float size = 1.0f;
						if (this.attackPhase == 3)
						{
							size = 4.0f;
						}
						float accurate = 0.1f;
						if (this.attackPhase == 3)
						{
							accurate = 0.3f;
						}
						
						float attackDirectionX = LastCraftPosX - Pos.X;
						// Aim is measured from a point 0.28 mesh heights above the origin; the
						// bolt also spawns relative to that raised point.
						float attackDirectionY = LastCraftPosY - (Pos.Y + 0.28f * Scalse.Y);
						float subRad = Rat.Angle.CalcuRad(AttackDirectionX, AttackDirectionY);
						float newRad = Rat.Angle.CalcuRad(attackDirectionX, attackDirectionY);
						// The new aim is the fresh angle plus accurate times the GetSubRad
						// difference from the previously stored direction. So each bolt only
						// partly follows the craft's latest known position, by 0.1 normally and
						// 0.3 on the last shot.
						subRad = newRad + accurate * Rat.Angle.GetSubRad(newRad, subRad);
						
						// The bolt starts 0.3 mesh scales out along the aim, which is 4.5 units
						// for the named shooter's scale of 45.
						float newPosX = Pos.X + Rat.Angle.CalcuX(subRad) * 0.3f * Scalse.X;
						float newPosY = Pos.Y + Rat.Angle.CalcuY(subRad) * 0.3f * Scalse.Y + 0.28f * Scalse.Y;
						
						LaserShot newLaserShot = new LaserShot(newPosX, newPosY, subRad, size);
						newLaserShot.Veloc.X = Rat.Angle.CalcuX(subRad) * LaserSpeed;
						newLaserShot.Veloc.Y = Rat.Angle.CalcuY(subRad) * LaserSpeed;
						CoreData.Chars.Add(newLaserShot);
						
						if (this.attackPhase == 0)
						{
							this.AttackTime = 0.30f;
						}
						
						if (this.attackPhase == 1)
						{
							this.AttackTime = 0.30f;
						}
						
						if (this.attackPhase == 2)
						{
							this.AttackTime = 0.50f;
						}
						
						if (this.attackPhase == 3)
						{
							this.AttackIntervalLeft = 4.0f;
						}
						this.attackPhase ++;
						
						// Stored after firing, so the next shot in the burst blends against this
						// one.
						AttackDirectionX = attackDirectionX;
						AttackDirectionY = attackDirectionY;
						
						WorldSE.PlaySound(MarineSE.LaserID, 1.0f, Pos.X, Pos.Y);
					}
				}
				else
				{
					if (isInAlert() && this.AttackIntervalLeft <= 0.0f)
					{
						// Arming seeds the stored direction with the craft's current offset, so
						// the first shot has a fresh reference to blend against.
						AttackDirectionX = LastCraftPosX - Pos.X;
						AttackDirectionY = LastCraftPosY - (Pos.Y + 0.28f * Scalse.Y);
						this.AttackTime = 0.5f;
						this.attackPhase = 0;
					}
				}
			}
		}

	} // namespace Actor
} // namespace Marine
