/*
 * An enemy actor that wanders until it sees the player craft in a sight cone, turns toward it
 * while aiming, and then lunges with a left or right attack motion. Each frame, updateImpl moves
 * the actor with wall handling and refreshes sight and alert state. It then runs exactly one
 * branch, checked in this order: attacking, returning home, or seeking and strolling. After that
 * it applies contact damage, damps speed and advances the animation. The timers attackTime,
 * aimingTime, strollTime, returningTime and alertTime carry the behaviour from one frame to the
 * next. Death sets CoreData.Named0Slayed and can spawn a vanishing effect.
 */
using System.Collections.Generic;

using Sce.PlayStation.Core;

namespace Marine.Actor
{
	public class Melee : EnemyBase
	{
		public const string MeshFilePath = "Actor/wani.txt";
		public const string MeshName = "wani@01_wani@1";
		public const int HeadBoneCubeIndex = 0;
		public const string MotionIDAttackL = "at1L";
		public const string MotionIDAttackR = "at1R";
		public const string MotionIDWalk = "walk";
		public const float MeshScale = 4.0f;
		/// <summary>
		/// Works out to 20; it is also used at 104 as the vertical offset of the exclamation mark
		/// above the head cube.
		/// </summary>
		public const float ExclamationScale = MeshScale * 5.0f;
		
		public const int BaseMaxHealth = 1200;
		public const float SightDistance = 100.0f;
		public const float SightHalfAngleDeg = 60.0f;
		public const int Damage = 1000;
		
		public const float AimingTime = 2.0f;
		public const float AttackTime = 2.0f;
		public const float AttackSpeed = 80.0f;
		public const float MaxMoveSpeed = 25.0f;
		public const float ReduceSpeed = 100.0f;
		public const float RotateSpeed = 0.3f;
		public const float RotateSpeedBeforeCharge = 1.0f;
		public const float Acceleration = 200.0f;
		public const float StrollInterval = 40.0f;
			
		/// <summary>
		/// Once Pos.Y drops below this value in the seeking branch, returningTime is set to
		/// MaxReturningTIme and the actor heads back to its home position.
		/// </summary>
		public const float PositionLimitMinY = -1645.0f;
		public const float MaxReturningTIme = 20.0f;
		
		/// <summary>
		/// strollTime starts at 0, so the first stroll call turns clockwise and then resets it to
		/// StrollInterval.
		/// </summary>
		float strollTime;
		/// <summary>
		/// aimingTime adds up only while the craft is in sight. It is cleared only when an attack
		/// starts, so aiming can resume after a short loss of sight.
		/// </summary>
		float aimingTime;
		float attackTime;
		bool attackLeft;
		
		/// <summary>
		/// The cube order matters: index 0 must stay the head cube, because HeadBoneCubeIndex
		/// anchors the exclamation mark and the cavitation effects on it.
		/// </summary>
		protected void createHitSphere()
		{
			hitCubes.Add(new HitCube(   10.0f,  0.0f,  2.3f,  13.0f, 4));
			hitCubes.Add(new HitCube(    4.0f,  0.0f,  2.0f,  14.0f, 4));
			hitCubes.Add(new HitCube(    3.2f,  0.0f,  2.3f,  16.0f, 4));
			hitCubes.Add(new HitCube(   16.0f,  0.0f,  1.2f,   1.5f, 0));
			hitCubes.Add(new HitCube(   20.0f,  0.0f,  1.2f,   4.8f, 0));
			hitCubes.Add(new HitCube(   16.0f,  0.0f,  1.2f,  -3.2f, 0));
			hitCubes.Add(new HitCube(   12.0f,  0.0f,  2.0f,   8.0f, 2));
			hitCubes.Add(new HitCube(    2.4f,  0.0f, -0.24f,  14.0f, 3));
			hitCubes.Add(new HitCube(    3.2f,  0.0f,  0.08f,  12.0f, 3));
			hitCubes.Add(new HitCube(    2.4f,  0.0f,  3.7f, -13.0f, 10));
			hitCubes.Add(new HitCube(    4.8f,  0.0f,  2.2f, -10.0f, 10));
			hitCubes.Add(new HitCube(    6.0f,  0.0f,  1.9f,  -6.7f, 10));
		}
		
		/// <summary>
		/// Adds this actor's mesh file to the caller's set; adding it again has no effect because
		/// the set is a HashSet.
		/// </summary>
		public static void GetMeshPathes( ref HashSet<string> list )
		{
			list.Add(MeshFilePath);
		}
		
		/// <summary>
		/// The scale is set before the hit cubes are created, and aleartDuration is set last, after
		/// reward setup.
		/// </summary>
		public Melee( float newPosX, float newPosY, float newAngleRad ) :
			base( 104,
			 newPosX, newPosY, newAngleRad, BaseMaxHealth, MeshFilePath, MeshName, false, false )
		{
			Scalse.X = MeshScale;
			Scalse.Y = MeshScale;
			Scalse.Z = MeshScale;
			initializeReward();
			createHitSphere();
			aleartDuration = 5.0f;
		}
		
		/// <summary>
		/// Virtual, so a derived enemy can replace the boss reward without changing the
		/// constructor.
		/// </summary>
		protected virtual void initializeReward()
		{
			createBossReward( 1, 1, -1, 1, 0 );
		}
		
		protected override void initializeImpl()
		{
		}

		protected override void updateImpl( float subTime )
		{
			// Velocity is scaled by both the frame time and SlowRatio, so any slow effect also
			// slows movement.
			moveAlongWall( Veloc.X*subTime*SlowRatio, Veloc.Y*subTime*SlowRatio );
			
			float floatPosX = Pos.X;
			float floatPosY = Pos.Y;
			// The sight cone reaches 100 units with a 60 degree half-angle, so it is 120 degrees
			// wide in total.
			isCraftInSight = isActorInSight( CoreData.PCraftRef, floatPosX, floatPosY, SightDistance, SightHalfAngleDeg );
			if( isCraftInSight )
			{
				alertTime = aleartDuration;
				// The last seen craft position is kept for the alert chase at 196, after the craft
				// leaves sight.
				LastCraftPosX = CoreData.PCraftRef.Pos.X;
				LastCraftPosY = CoreData.PCraftRef.Pos.Y;
			}
			if( isCraftInSight )
			{
				//とどめの意味で自機視角でも
				alertTime = 5.0f;
			}
			
			float exclmationPosX = Pos.X + hitCubes[HeadBoneCubeIndex].posX;
			float exclmationPosY = Pos.Y + hitCubes[HeadBoneCubeIndex].posY + ExclamationScale;
			updateExclamation( isInAlert(), exclmationPosX, exclmationPosY, ExclamationScale, subTime );
			
			// Attack phase: attackTime runs down from 2.0. While it is between 1.5 and 0.7, one
			// cavitation effect is spawned at the head every frame. With a SlowRatio of 1, that
			// window lasts 0.8 time units.
			if( attackTime>0 ) //攻撃中
			{
				if( attackLeft )
				{
					setMotion( MotionIDAttackL, 0.0f, false, false );
				}
				else
				{
					setMotion( MotionIDAttackR, 0.0f, false, false );
				}
				attackTime -= subTime*SlowRatio;
				if( attackTime<1.5f && attackTime>0.7f )
				{
					for( int i=0; i<1; i++ )
					{
						Cavitation wheel = new Cavitation( 4.0f, 2.0f );
						wheel.Pos.X = Pos.X + hitCubes[HeadBoneCubeIndex].posX;
						wheel.Pos.Y = Pos.Y + hitCubes[HeadBoneCubeIndex].posY;
						// Each effect is scattered by up to ±5 units on both axes around the head
						// cube.
						wheel.Pos.X += -5.0f+10.0f*MarineRandom.GetFloat();
						wheel.Pos.Y += -5.0f+10.0f*MarineRandom.GetFloat();
						wheel.Pos.Z = 0.0f;
						wheel.Angle.Rad = -19.468f * MarineRandom.GetFloat();
						wheel.Veloc.X = 0.0f;
						wheel.Veloc.Y = 4.0f;
						CoreData.Effects.Add( wheel );
					}
				}
			}
			else if( returningTime>0 ) //帰り中
			{
				// The return timer runs on plain subTime, not SlowRatio. The return also ends
				// early once Squares2D to home falls below MaxMoveSpeed.
				returningTime -= subTime;
				if( returningTime<0 )
				{
					returningTime = 0;
				}
				setMotion(MotionIDWalk, 0.0f, false, true);
				FaceTo( homePosX-Pos.X, homePosY-Pos.Y );
				accelerateForward( Acceleration*subTime, MaxMoveSpeed );
				if( Rat.Calcu.Squares2D( homePosX, homePosY, Pos.X, Pos.Y)<MaxMoveSpeed )
				{
					returningTime = 0;
				}
			}
			else //それ以外の時
			{
				// Seeking: the actor turns gradually toward the craft and walks forward. After
				// AimingTime (2.0) of accumulated sight, it launches an attack.
				if( isCraftInSight )
				{
					setMotion(MotionIDWalk, 0.0f, false, true);
					float tX = CoreData.PCraftRef.Pos.X - Pos.X;
					float tY = CoreData.PCraftRef.Pos.Y - Pos.Y;
					FaceToGradually( tX, tY, RotateSpeedBeforeCharge*subTime );
					accelerateForward( Acceleration*subTime, MaxMoveSpeed );
					aimingTime += subTime;
					if( aimingTime>=AimingTime )
					{
						// subRad is the signed difference between the heading to the craft and the
						// current heading. Its sign, combined with the sign of Angle.GetY(), picks
						// the motion. For example, subRad > 0 with GetY() > 0 gives the right
						// attack, and the same subRad with GetY() ≤ 0 gives the left one.
						float subRad = Rat.Angle.GetSubRad(Rat.Angle.CalcuRad( CoreData.PCraftRef.Pos.X-Pos.X, CoreData.PCraftRef.Pos.Y-Pos.Y ),Angle.Rad);
						if(subRad>0)
						{
							if(Angle.GetY()>0)
							{
								attackLeft = false;
							}
							else
							{
								attackLeft = true;
							}
						}
						else
						{
							if(Angle.GetY()>0)
							{
								attackLeft = true;
							}
							else
							{
								attackLeft = false;
							}
						}
						aimingTime = 0;
						attackTime = AttackTime;
						// A single burst of AttackSpeed, not scaled by subTime, drives the lunge.
						// reduceSpeed at 226 then decays it frame by frame.
						accelerateForward( AttackSpeed, AttackSpeed );
						WorldSE.PlaySound(1007, 1.0f, Pos.X, Pos.Y);
					}
				}
				else //攻撃していない時
				{
					setMotion(MotionIDWalk, 0.0f, false, true);
					// Alerted but the craft is out of sight. The actor speeds up to 2.5 ×
					// MaxMoveSpeed (62.5) when Squares2D to the last seen spot exceeds 1600, or
					// when fewer than 3.0 units of alert time remain. It turns toward the craft's
					// current position either way.
					if( alertTime>0 )
					{
						float distL = Rat.Calcu.Squares2D(Pos.X, Pos.Y, LastCraftPosX, LastCraftPosY);
						if( (distL>1600) || alertTime<3.0f )
						{
							accelerateForward( Acceleration*subTime, MaxMoveSpeed*2.5f );
						}
						float tX = CoreData.PCraftRef.Pos.X - Pos.X;
						float tY = CoreData.PCraftRef.Pos.Y - Pos.Y;
						FaceToGradually( tX, tY, RotateSpeedBeforeCharge*subTime );
					}
					else
					{
						stroll( Acceleration, MaxMoveSpeed, RotateSpeed, subTime );
					}
				}
				if( Pos.Y<PositionLimitMinY )
				{
					returningTime = MaxReturningTIme;
				}
				if( alertTime>0 )
				{
					alertTime -= subTime;
				}
			}
			
			// Contact damage is applied on every frame in which the actor's collision overlaps the
			// craft, in every phase.
			bool c = CheckCollvsColl( CoreData.PCraftRef );
			if( c )
			{
				CoreData.PCraftRef.HitAttack( Damage, this, Pos.X, Pos.Y, Pos.X, Pos.Y );
			}
			
			reduceSpeed( ReduceSpeed*subTime );
			updateVisibility( subTime );
			updateWoundEffect( subTime );
			// Animation runs at half speed while attacking, at RotateSpeed (0.3) when calm, and at
			// full speed when alerted, each scaled by SlowRatio.
			if( attackTime>0 )
			{
				updateAnimation( subTime*0.5f*SlowRatio );
			}
			else if( false==isInAlert() )
			{
				updateAnimation( subTime*RotateSpeed*SlowRatio );
			}
			else
			{
				updateAnimation( subTime*SlowRatio );
			}
			shapeFishQuat();
			updateHitCubes();
			UpdateSlow(subTime);
			if( alertTime>0 )
			{
				alertTime -= subTime;
			}
		}
		
		/// <summary>
		/// Alternates turning direction every half interval. Starting from 40, it turns
		/// counter-clockwise while strollTime is above 20, clockwise from 20 down to 0, then resets
		/// to 40.
		/// </summary>
		private void stroll( float accell, float maxSpeed, float rotateSpeed, float subTime )
		{
			setMotion(MotionIDWalk, 0.0f, false, true);
			if(strollTime>StrollInterval/2) //反時計
			{
				Angle.Rotate(rotateSpeed*subTime);
			}
			else //正時計
			{
				Angle.Rotate(-1.0f*rotateSpeed*subTime);
			}
			accelerateForward( accell*subTime, maxSpeed );
			strollTime -= subTime;
			if( strollTime<0 )
			{
				strollTime = StrollInterval;
			}
		}
		
		/// <summary>
		/// Sets the shared slayed flag. The vanishing effect is spawned only when DefRef is not
		/// null.
		/// </summary>
		protected override void die()
		{
			Health = 0;
			RemoveMe = true;
			dropReward();
			CoreData.Named0Slayed = true;
			if( DefRef!=null )
			{
				Vanishing effect = new Vanishing( DefName, MeshInfo.MeshName, DefRef, Quat.X, Quat.Y, Quat.Z, Quat.W, MotPosture, Scalse.X );
				effect.Pos.X = Pos.X;
				effect.Pos.Y = Pos.Y;
				effect.Pos.Z = 0.0f;
				CoreData.Effects.Add( effect );
			}
		}
		
		/// <summary>
		/// Counts LitTime down to a floor of 0. The body is always shown and is never marked by the
		/// sonar, whatever the lighting.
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
