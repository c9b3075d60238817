/*
 * Runs a bomb enemy that starts a short fuse once it senses the player craft, shakes, and then
 * explodes. Each update moves, runs the sight check and updates the alert icon. It then either
 * counts the fuse down or arms it, applies contact damage, decays velocity and keeps the mesh
 * unrotated. The overridden die performs the blast: a range check for damage, a ring of explosion
 * effects, an impulse, a sound, removal and the reward drop.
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
		public class Suicide : EnemyBase
		{
			public const string MeshFilePath = "Actor/bombox.txt";
			public const string MeshName = "bombox@01_bombox@1";
			public const string MotionIDStay = "stay";
			public const float MeshScale = 2.0f;
			public const float ExclamationScale = 5.0f;
			public const int BaseMaxHealth = 10;
			public const float AuditoryDistance = 20.0f;
			public const float DetectionSpeed = 15.0f;
			public const int Damage = 1000;
			public const float HitDistance = 40.0f;
			public const float AttackTime = 1.0f;
			public const float ReduceSpeed = 1.0f;
			public const float ChargeSpeed = 5.0f;
			float attackTime = 0.0f;
			
			protected void createHitSphere()
			{
				// Head
				this.hitCubes.Add(new HitCube(5.0f, 0.0f, 0.0f, 0.0f, -1));
			}
			
			public static void GetMeshPathes(ref HashSet<string> list)
			{
				list.Add(MeshFilePath);
			}
			
			public Suicide(float newPosX, float newPosY, float newAngleRad)
				: base((int)CharID.BBX, newPosX, newPosY, newAngleRad, Suicide.BaseMaxHealth, Suicide.MeshFilePath, Suicide.MeshName, false, false)
			{
				this.Scalse.X = Suicide.MeshScale;
				this.Scalse.Y = Suicide.MeshScale;
				this.Scalse.Z = Suicide.MeshScale;
				
				this.createHitSphere();
				setMotion(Suicide.MotionIDStay, 0.0f, false, true);
				
				this.createMobReward(2, 0, WeaponType.Explosive);
			}
				
			protected override void initializeImpl()
			{
			}
			
			protected override void updateImpl(float subTime)
			{
				this.moveInSpcae(this.Veloc.X * subTime, this.Veloc.Y * subTime);
				
				// updateEnemyAI
				
				this.checkSight(0.0f, 180.0f, Suicide.AuditoryDistance, Suicide.DetectionSpeed);
				
				float iconPosX = Pos.X;
				// The icon sits 2.5 mesh scales (5 units) above the center.
				float iconPosY = Pos.Y + (float) Suicide.MeshScale * 2.5f;
				this.updateExclamation(this.isInAlert(), iconPosX, iconPosY, Suicide.ExclamationScale, subTime);
			
				// The fuse lasts AttackTime 1.0, scaled by SlowRatio. It is armed only once,
				// because the arming branch is skipped while the fuse runs.
				if (0.0f < this.attackTime)
				{
					this.attackTime -= subTime * this.SlowRatio;
					// Adds a jitter of up to 1 unit per axis each frame to shake the body. The two
					// frequencies differ, so the shake is not a straight line.
					Pos.X += 1.0f * (float) Math.Sin((double)(this.attackTime * 11.1f));
					Pos.Y += 1.0f * (float) Math.Cos((double)(this.attackTime * 77.7f));
					if (this.attackTime <= 0)
					{
						this.die();
					}
				}
				else
				{
					if (this.isCraftInSight)
					{
						this.attackTime = Suicide.AttackTime;
						// The arming sound plays once, when the fuse starts.
						WorldSE.PlaySound(MarineSE.ExplostionBigID, 1.0f, Pos.X, Pos.Y);
					}
				}
				
				this.setMotion(Suicide.MotionIDStay, 0.0f, false, false);
				
				
				// Check Hit
				bool isHit = this.CheckCollvsColl(CoreData.PCraftRef);
				if (isHit)
				{
					// Contact damage is 1000, the same as the blast.
					CoreData.PCraftRef.HitAttack(Suicide.Damage, this, Pos.X, Pos.Y, Pos.X, Pos.Y);
				}
				
				// Reduce Speed
				Veloc.X = Rat.Calcu.GetCloseTo(Veloc.X, 0.0f, Suicide.ReduceSpeed * subTime);
				Veloc.Y = Rat.Calcu.GetCloseTo(Veloc.Y, 0.0f, Suicide.ReduceSpeed * subTime);
				
				this.updateVisibility(subTime);
				this.updateWoundEffect(subTime);
				this.updateAnimation(subTime);
				
				// Identity rotation every frame keeps the box unturned.
				this.Quat = Quaternion.Identity;
                
                this.updateHitCubes();
                this.UpdateSlow(subTime);
                
                if (this.alertTime > 0)
                {
                	this.alertTime -= subTime;
                }
			}
			
			protected override void die()
			{
				// Reuses checkSight as the blast test, with a 40 range in all directions and no
				// hearing range. A true result deals 1000 damage.
				bool isHit = checkSight(Suicide.HitDistance, 180.0f, 0.0f, -1.0f);
				if (isHit)
				{
					CoreData.PCraftRef.HitAttack(Suicide.Damage, this, Pos.X, Pos.Y, Pos.X, Pos.Y);
				}
				
				// Two large explosions (rate 6), at the center and at (+16, +4). Then four smaller
				// ones (rate 4), 30 units out along each axis.
				float effectRate = 6.0f;
				Explosion explosion2 = new Explosion(effectRate);
				explosion2.Pos.X = Pos.X + 0.0f;
				explosion2.Pos.Y = Pos.Y + 0.0f;
				explosion2.Pos.Z = 0.0f;
				explosion2.Angle.RotateDeg(0.0f);
				CoreData.Effects.Add(explosion2);
				
				explosion2 = new Explosion(effectRate);
				explosion2.Pos.X = Pos.X + 16.0f;
				explosion2.Pos.Y = Pos.Y + 4.0f;
				explosion2.Pos.Z = 0.0f;
				explosion2.Angle.RotateDeg(-90.0f);
				CoreData.Effects.Add(explosion2);
				
				effectRate = 4.0f;
				explosion2 = new Explosion(effectRate);
				explosion2.Pos.X = Pos.X + 0.0f;
				explosion2.Pos.Y = Pos.Y + 30.0f;
				explosion2.Pos.Z = 0.0f;
				CoreData.Effects.Add(explosion2);
				
				explosion2 = new Explosion(effectRate);
				explosion2.Pos.X = Pos.X + 30.0f;
				explosion2.Pos.Y = Pos.Y + 0.0f;
				explosion2.Pos.Z = 0.0f;
				CoreData.Effects.Add(explosion2);
				
				explosion2 = new Explosion(effectRate);
				explosion2.Pos.X = Pos.X + 0.0f;
				explosion2.Pos.Y = Pos.Y + -30.0f;
				explosion2.Pos.Z = 0.0f;
				CoreData.Effects.Add(explosion2);
				
				explosion2 = new Explosion(effectRate);
				explosion2.Pos.X = Pos.X + -30.0f;
				explosion2.Pos.Y = Pos.Y + 0.0f;
				explosion2.Pos.Z = 0.0f;
				CoreData.Effects.Add(explosion2);
				
				// A single impulse effect of strength 80 at the center accompanies the explosions.
				Impulse impulse = new Impulse(80.0f);
				impulse.Pos.X = Pos.X;
				impulse.Pos.Y = Pos.Y;
				impulse.Pos.Z = 0.0f;
				CoreData.Effects.Add(impulse);
				
				WorldSE.PlaySound(MarineSE.ExplostionID, 1.0f, Pos.X, Pos.Y);
				// Sets health to zero and flags removal, then drops the reward.
				this.Health = 0;
				this.RemoveMe = true;
				this.dropReward();
			}
		}

	} // namespace Actor
} // namespace Marine
