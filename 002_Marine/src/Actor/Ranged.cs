/*
 * A stationary-style enemy paired with a RangedStone actor, which it creates in its constructor
 * and repositions each frame through UpdateStone. The enemy checks for the craft with zero sight
 * distance and a 120-unit auditory range. When alerted, it turns toward the craft's last seen
 * position and tests six probe points ahead of it. The first probe close enough to the craft
 * triggers either a stone swing (stone modes 1 to 3) or a laser shot, followed by a 3.0 cooldown.
 * The stone stays alive only while it keeps receiving UpdateStone calls: each call resets its
 * one-unit lifeTime, and it dies once a full unit passes without one.
 */
using System;
using System.Collections.Generic;

using Sce.PlayStation.Core;

namespace Marine.Actor
{
	public class Ranged : EnemyBase
	{
		public const string MeshFilePath = "Actor/flowerCore.txt";
		public const string MeshName = "flwCore@01_flwCore@1";
		public const string MotionIDStay = "stay";
		public const float MeshScale = 2.0f;
		public const float ExclamationScale = MeshScale * 10.0f;
		
		public const int BaseMaxHealth = 1500;
		public const float SightDistance = 0.0f;
		public const float SightHalfAngleDeg = 60.0f;
		public const float AuditoryDistance = 60.0f*2;
		public const float DetectionSpeed = -1.0f;
		public const int Damage = 400;
		
		/// <summary>
		/// The only link to the companion stone. It is set once in the constructor and fed
		/// position, heading and mode during updates.
		/// </summary>
		RangedStone stoneRef;
		/// <summary>
		/// 0 means idle or laser; 1 to 3 select the stone's attack motions. The value is passed to
		/// the stone only while attackTime is running.
		/// </summary>
		int attackMode;
		float attackTime;
		/// <summary>
		/// Cooldown between attacks. It is set to 3.0 after an attack fires and reduced by subTime
		/// × SlowRatio, never going below 0.
		/// </summary>
		float attackIntervalLeft;
		
		protected void createHitSphere()
		{
			hitCubes.Add(new HitCube(   14.0f,  0.0f,  0.0f,   7.2f, 4));
		}
		
		public static void GetMeshPathes( ref HashSet<string> list )
		{
			list.Add(MeshFilePath);
		}
		
		public Ranged( float newPosX, float newPosY, float newAngleRad ) :
			base( 107,
			 newPosX, newPosY, newAngleRad, BaseMaxHealth, MeshFilePath, MeshName, false, false )
		{
			Scalse.X = MeshScale;
			Scalse.Y = MeshScale;
			Scalse.Z = MeshScale;
			initializeReward();
			createHitSphere();
			aleartDuration = 5.0f;
			
			// The stone starts at this actor's position and is added to CoreData.Chars so that it
			// updates itself. Its 30 degree rotation lasts only until the first UpdateStone call
			// overwrites Angle.Rad.
			RangedStone stone = new RangedStone(newPosX, newPosY, newAngleRad);
			stone.Pos.X = Pos.X;
			stone.Pos.Y = Pos.Y;
			stone.Pos.Z = 0.0f;
			stone.Angle.RotateDeg(30);
			CoreData.Chars.Add( stone );
			stoneRef = stone;
		}
		
		protected virtual void initializeReward()
		{
			createBossReward( 2, 1, -1, 1, 0 );
		}
		
		protected override void initializeImpl()
		{
		}
		
		protected override void updateImpl( float subTime )
		{
			// A point 14.4 units ahead along the facing direction. It anchors the exclamation mark
			// and is the origin of the laser.
			float posXD = Pos.X+7.2f*2*Angle.GetX();
			float posYD = Pos.Y+7.2f*2*Angle.GetY();
			
			moveAlongWall( Veloc.X*subTime*SlowRatio, Veloc.Y*subTime*SlowRatio );
			setMotion(MotionIDStay, 0.0f, false, true);
			
			checkSight(
				SightDistance, SightHalfAngleDeg,
				AuditoryDistance, DetectionSpeed );
			
			float exclmationPosX = posXD;
			float exclmationPosY = posYD + ExclamationScale;
			updateExclamation( isInAlert(), exclmationPosX, exclmationPosY, ExclamationScale, subTime );
			
			// Attacks and stone updates happen only when updateReturning returns false.
			if( false==updateReturning( subTime ) )
			{
				if( attackTime>0 ) //攻撃中
				{
					attackTime -= subTime;
					// Fires the sound on the single frame in which attackTime falls through 0.5. A
					// laser attack starts at 0.5, so it never plays this sound.
					if( attackTime>0.5f && attackTime<=0.5f+subTime )
					{
						WorldSE.PlaySound(1001, 1.0f, Pos.X, Pos.Y);
					}
					stoneRef.UpdateStone(Pos.X, Pos.Y, Angle.Rad, attackMode);
				}
				else
				{
					// Attacks while alert, or while alert time remains and the cooldown is over.
					// Either way, the enemy turns toward the last seen craft position at 0.9 ×
					// subTime.
					if( isInAlert() || (alertTime>0 && attackIntervalLeft<=0) )
					{
						Angle.CloseTo(
							LastCraftPosX-Pos.X,
							LastCraftPosY-Pos.Y,
							0.9f*subTime );
						
						if( attackIntervalLeft<=0 )
						{
							// Probes 0 to 5 sit 36, 48, 60, 72, 84 and 110 units ahead, using the
							// value held in attackAngle as a distance, with radii 7, 7, 7, 10, 10
							// and 40. The loop breaks on the first hit, so nearer probes win. For
							// example, a craft 50 units straight ahead is 14 from probe 0 and 2
							// from probe 1, so probe 1 triggers stone mode 2.
							for(int attackCount=0; attackCount<6; attackCount++)
							{
								float attackAngle = SightHalfAngleDeg;
								float attackDist = 7.0f;
								if(attackCount==0)
								{
									attackAngle = 36;
								}
								if(attackCount==1)
								{
									attackAngle = 48;
								}
								if(attackCount==2)
								{
									attackAngle = SightHalfAngleDeg;
								}
								if(attackCount==3)
								{
									attackAngle = 72;
								}
								if(attackCount==4)
								{
									attackAngle = 84;
								}
								if(attackCount==5)
								{
									attackAngle = 110;
								}
								if(attackCount==3)
								{
									attackDist = 10.0f;
								}
								if(attackCount==4)
								{
									attackDist = 10.0f;
								}
								if(attackCount==5)
								{
									attackDist = 40.0f;
								}
								float distOriginX = Pos.X + attackAngle*Angle.GetX();
								float distOriginY = Pos.Y + attackAngle*Angle.GetY();
								// Squares2D is compared against the squared radius, so the radius
								// itself needs no square root.
								if(Rat.Calcu.Squares2D( distOriginX, distOriginY, CoreData.PCraftRef.Pos.X, CoreData.PCraftRef.Pos.Y )<attackDist*attackDist)
								{
									if(attackCount>=0 && attackCount<=2)
									{
										// The three near probes start stone swings lasting 2.0.
										// The farther probes fire a laser at speed 300 along the
										// facing direction and lock for 0.5.
										attackMode = attackCount + 1;
										attackTime = 2.0f;
									}
									else
									{
										attackMode = 0;
										attackTime = 0.5f;
										LaserShot shot = new LaserShot( posXD, posYD, Angle.Rad, 4 );
										shot.Veloc.X = Angle.GetX()*300;
										shot.Veloc.Y = Angle.GetY()*300;
										CoreData.Chars.Add( shot );
										WorldSE.PlaySound(1003, 1.0f, Pos.X, Pos.Y);
									}
									attackIntervalLeft = 3.0f;
									break;
								}
							}
						}
					}
					// Outside an attack the stone is reset to mode 0 every frame, which also keeps
					// its lifeTime from running out.
					stoneRef.UpdateStone(Pos.X, Pos.Y, Angle.Rad, 0);
				}
			}
			
			bool c = CheckCollvsColl( CoreData.PCraftRef );
			if( c )
			{
				CoreData.PCraftRef.HitAttack( Damage, this, Pos.X, Pos.Y, Pos.X, Pos.Y );
			}
			
			makingNoise = true;
			
			updateVisibility( subTime );
			updateWoundEffect( subTime );
			updateAnimation( subTime );
			// The orientation is rebuilt from scratch each frame. Because of the multiplication
			// order, the mesh first gets a −90 degree turn about Y and then is turned about Z by
			// the heading plus π.
			Quat = Sce.PlayStation.Core.Quaternion.RotationAxis( new Sce.PlayStation.Core.Vector3(0, 1, 0), -(FMath.PI / 2) );
			Quat = Sce.PlayStation.Core.Quaternion.RotationAxis( new Sce.PlayStation.Core.Vector3(0, 0, 1), Angle.Rad+FMath.PI )*Quat;
			updateHitCubes();
			UpdateSlow(subTime);
			if( alertTime>0 )
			{
				alertTime -= subTime;
			}
			attackIntervalLeft = Math.Max(0, attackIntervalLeft-subTime*SlowRatio);
		}
		
		/// <summary>
		/// Unlike Melee, this sets Named1Slayed. The stone is not removed here; it dies once
		/// UpdateStone calls stop.
		/// </summary>
		protected override void die()
		{
			Health = 0;
			RemoveMe = true;
			dropReward();
			CoreData.Named1Slayed = true;
			if( DefRef!=null )
			{
				Vanishing effect = new Vanishing( DefName, MeshInfo.MeshName, DefRef, Quat.X, Quat.Y, Quat.Z, Quat.W, MotPosture, Scalse.X );
				effect.Pos.X = Pos.X;
				effect.Pos.Y = Pos.Y;
				effect.Pos.Z = 0.0f;
				CoreData.Effects.Add( effect );
			}
		}
	}
	
	public class RangedStone : EnemyBase
	{
		public const string MeshFilePath = "Actor/flowerBlock.txt";
		public const string MeshName = "flwBlock@01_flwBlock@1";
		public const string MotionIDStay = "stay";
		public const string MotionIDAttack1 = "at1";
		public const string MotionIDAttack2 = "at2";
		public const string MotionIDAttack3 = "at3";
		public const float MeshScale = 2.0f;
		public const int Damage = 400;
		
		/// <summary>
		/// Selects the motion played in updateImpl. Values other than 0 to 3 leave the current
		/// motion unchanged.
		/// </summary>
		int mode;
		
		protected void createHitSphere()
		{
			// Six cubes in pairs mirrored at ±7 on one axis, at depths 18, 24 and 30 along the
			// other.
			hitCubes.Add(new HitCube( 7.0f, 0.0f,  7.0f, 18.0f, 1 ));
			hitCubes.Add(new HitCube( 7.0f, 0.0f, -7.0f, 18.0f, 1 ));
			hitCubes.Add(new HitCube( 7.0f, 0.0f,  7.0f, 24.0f, 2 ));
			hitCubes.Add(new HitCube( 7.0f, 0.0f, -7.0f, 24.0f, 2 ));
			hitCubes.Add(new HitCube( 7.0f, 0.0f,  7.0f, 30.0f, 3 ));
			hitCubes.Add(new HitCube( 7.0f, 0.0f, -7.0f, 30.0f, 3 ));
		}
		
		/// <summary>
		/// Reset to 1.0 by every UpdateStone call, so the stone survives only while Ranged keeps
		/// updating it.
		/// </summary>
		float lifeTime = 1.0f;
		public RangedStone( float newPosX, float newPosY, float newAngleRad ) :
			base( 107,
			 newPosX, newPosY, newAngleRad, 1, MeshFilePath, MeshName, false, false )
		{
			Scalse.X = MeshScale;
			Scalse.Y = MeshScale;
			Scalse.Z = MeshScale;
			createHitSphere();
		}
		
		protected override void initializeImpl()
		{
		}
		
		public void UpdateStone( float newX, float newY, float newRad, int newMode )
		{
			lifeTime = 1.0f;
			Pos.X = newX;
			Pos.Y = newY;
			Angle.Rad = newRad;
			mode = newMode;
		}
		
		protected override void updateImpl( float subTime )
		{
			lifeTime -= subTime;
			// Calls die() when lifeTime runs out, but the rest of the frame, including contact
			// damage, still runs afterwards.
			if( lifeTime<=0 )
			{
				die();
			}
			if( mode==0 )
			{
				setMotion(MotionIDStay, 0.0f, false, false);
			}
			if( mode==1 )
			{
				setMotion(MotionIDAttack1, 0.0f, false, false);
			}
			if( mode==2 )
			{
				setMotion(MotionIDAttack2, 0.0f, false, false);
			}
			if( mode==3 )
			{
				setMotion(MotionIDAttack3, 0.0f, false, false);
			}
			
			bool c = CheckCollvsColl( CoreData.PCraftRef );
			if( c )
			{
				// Passes the home position as the attack origin, where Ranged passes its own
				// position.
				CoreData.PCraftRef.HitAttack( Damage, this, Pos.X, Pos.Y, homePosX, homePosY );
			}
			
			makingNoise = true;
			
			updateVisibility( subTime );
			updateAnimation( subTime*0.5f );
			Quat = Sce.PlayStation.Core.Quaternion.RotationAxis( new Sce.PlayStation.Core.Vector3(0, 1, 0), -(FMath.PI / 2) );
			Quat = Sce.PlayStation.Core.Quaternion.RotationAxis( new Sce.PlayStation.Core.Vector3(0, 0, 1), Angle.Rad+FMath.PI )*Quat;
			updateHitCubes();
		}
		
		/// <summary>
		/// Empty on purpose in effect: the stone ignores every incoming hit.
		/// </summary>
		public override void HitAttack( int damage, WorldActor attackerRef, float srcPosX, float srcPosY, float originX, float originY )
		{
		}
		
		/// <summary>
		/// Same rule as the other actors: LitTime is clamped at 0 and the body is always drawn,
		/// with no sonar marking.
		/// </summary>
		protected override void updateVisibility( float subTime )
		{
			LitTime -= subTime;
			if( LitTime<0 )
			{
				LitTime = 0;
			}
			ShowBody = true;
			ShowShadowTime = 0;
			ShownByCQSonar = false;
		}
	}
}
