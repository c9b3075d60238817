/*
 * Runs a boss enemy that falls until a wall is found just below it, watches for the player craft
 * within a fixed radius of a point above its body, and cycles through timed actions. Each frame
 * updateImpl either counts down the current action or, when the craft is seen or the alert is
 * still running with the attack interval spent, picks a new one: a four-shot HybridShot volley
 * when the craft is above, a charge toward the craft's side otherwise, or a one-second walk toward
 * it while the interval cools down. The frame then applies contact damage, writes light spot
 * entries into the shared CoreData buffer and runs the base animation, visibility and hit cube
 * updates. die marks the boss slain in CoreData and spawns a Vanishing effect.
 */
using System;
using System.Collections.Generic;
using Rat;
using Rat.Snd;
using Sce.PlayStation.Core;

namespace Marine.Actor
{
	public class Hybrid : EnemyBase
	{

		public const string MeshFilePath = "Actor/spider.txt"; 
		public const string MeshName = "spider@01_spider@1";
		/// <summary>
		/// Index into hitCubes; it is the second cube added in createHitSphere, and updateImpl also
		/// reads hitCubes[1] directly for the exclamation mark.
		/// </summary>
		public const int HeadBoneCubeIndex = 1;

		/// <summary>
		/// Motion names passed to setMotion; each action below selects one of these every frame it
		/// runs.
		/// </summary>
		public const string MotionIDStay = "stay";
		public const string MotionIDMove = "dash";
		public const string MotionIDRangedAttack = "pre_at";
		public const string MotionIDRangedAttackPost = "aft_at";
		public const string MotionIDChargeL = "at2left";
		public const string MotionIDChargeR = "at2right";


		public const float MeshScale = 4.0f;
		public const float ExclamationScale = 20.0f;

		public const int BaseMaxHealth = 3500;
		public const float SightDistance = 45.0f;
		public const int Damage = 800;

		public const float AttackTime = 3.0f;
		/// <summary>
		/// Both timers are set together when an attack starts and both count down at once, so after
		/// a 3 second attack about 2 seconds of interval remain, filled by walking if the craft
		/// stays in sight.
		/// </summary>
		public const float AttackIntervalTime = 5.0f;

		public const float FallingAccel = 35.0f;
		public const float FallingSpeed = 20.0f;
		public const float ChargeSpeed = 200.0f;

		/// <summary>
		/// Used both as the deceleration rate given to reduceSpeed and as the 30 unit height offset
		/// for the head point, the shot origin and the craft-above test.
		/// </summary>
		public const float ReduceSpeed = 30.0f;

		/// <summary>
		/// Action selector: 0 ranged volley, 1 charge left, 2 charge right, 3 walk left, 4 walk
		/// right.
		/// </summary>
		private int attackMode;
		private float attackTime;

		private float attackIntervalLeft;

		/// <summary>
		/// Shots already fired in the current volley, 0 to 4; reset only when a volley is chosen.
		/// </summary>
		private int shotCount;

		/// <summary>
		/// Time since the last walking footstep sound; cleared whenever a new action is chosen.
		/// </summary>
		private float stepTime;

		/// <summary>
		/// Adds 16 collision cubes in a fixed order; the order matters because index 1 is read back
		/// in updateImpl. The left and right groups are mirror images that differ only in the sign
		/// of the second argument.
		/// </summary>
		protected void createHitSphere ()
		{

			hitCubes.Add (new HitCube (12.0f, 0.0f, 7.84f, 0.0f, 1));

			hitCubes.Add (new HitCube (4.0f, 0.0f, 6.30f, 7.5f, 2));

			hitCubes.Add (new HitCube (2.0f, 3.30f, 5.6f, 1.6f, 5));
			hitCubes.Add (new HitCube (2.0f, 5.66f, 9.48f, 2.61f, 6));
			hitCubes.Add (new HitCube (3.0f, 5.8f, 8.0f, 2.61f, 6));
			hitCubes.Add (new HitCube (4.0f, 5.95f, 6.5f, 2.6f, 6));
			hitCubes.Add (new HitCube (4.0f, 5.26f, 4.16f, 2.61f, 6));
			hitCubes.Add (new HitCube (3.0f, 4.79f, 2.52f, 2.61f, 6));
			hitCubes.Add (new HitCube (2.0f, 4.24f, 0.74f, 2.64f, 6));
			hitCubes.Add (new HitCube (2.0f, -3.30f, 5.6f, 1.6f, 7));
			hitCubes.Add (new HitCube (2.0f, -5.66f, 9.48f, 2.61f, 8));
			hitCubes.Add (new HitCube (3.0f, -5.8f, 8.0f, 2.61f, 8));
			hitCubes.Add (new HitCube (4.0f, -5.95f, 6.5f, 2.6f, 8));
			hitCubes.Add (new HitCube (4.0f, -5.26f, 4.16f, 2.61f, 8));
			hitCubes.Add (new HitCube (3.0f, -4.79f, 2.52f, 2.61f, 8));
			hitCubes.Add (new HitCube (2.0f, -4.24f, 0.74f, 2.64f, 8));

		}

		// This function is used by preload flow.
		public static void GetMeshPathes(ref HashSet<string> list )
		{
			// Adds the mesh path to the preload set; a set ignores a path that is already present.
			list.Add(Hybrid.MeshFilePath);
		}

		/// <summary>
		/// Hit cubes are built here because initializeImpl is left empty for this class.
		/// </summary>
		public Hybrid( float newPosX, float newPosY, float newAngleRad)
		: base( 108, newPosX, newPosY, newAngleRad, BaseMaxHealth,
		        Hybrid.MeshFilePath, Hybrid.MeshName, false, false)
		{

			this.Scalse.X = Hybrid.MeshScale;
			this.Scalse.Y = Hybrid.MeshScale;
			this.Scalse.Z = Hybrid.MeshScale;
			initializeReward();
			this.createHitSphere ();

			// checkSightHybrid copies this into alertTime on every frame the craft is seen, so the
			// alert runs 5 seconds past the last sighting.
			aleartDuration = 5.0f;
		}

		
		protected virtual void initializeReward()
		{
			createBossReward(2,1,0,1,1);
		}
		
		protected override void initializeImpl()
		{	

		}
		protected override void updateImpl(float subTime)
		{
			// ----- Calcule where is the head ------
			float headX=this.Pos.X+2.0f*(hitCubes[HeadBoneCubeIndex].posX-0.0f);
			// The head point sits ReduceSpeed (30) units above the origin and at twice cube 1's X
			// offset; it is the centre for sight and for the light spots.
			float headY=this.Pos.Y+Hybrid.ReduceSpeed;

			// ----- Falling ------
			if (CheckWallCollision (this.Pos.X, this.Pos.Y - 10.0f) == false)
			{
				// Only while no wall lies 10 units below: Veloc.Y is moved toward -FallingSpeed by
				// FallingAccel*subTime, about 1.17 per frame at 1/30 s.
				Veloc.Y=Calcu.GetCloseTo(Veloc.Y, -1.0f * Hybrid.FallingSpeed,
				                         Hybrid.FallingAccel * subTime);	
			}
			else
			{
				Veloc.Y = 0.0f;
			}


			// Displacement is scaled by SlowRatio, so slow effects also slow falling, charging and
			// walking.
			moveAlongWall(this.Veloc.X*subTime*this.SlowRatio, this.Veloc.Y*subTime*this.SlowRatio);

			//  ----- Sight  -----
			checkSightHybrid(headX, headY, Hybrid.SightDistance);

			// ----- Alert display -----

			float exclamationX=Pos.X+hitCubes[1].posX;
			float exclamationY=Pos.Y+hitCubes[1].posY+Hybrid.ExclamationScale;
			// The mark is placed ExclamationScale above cube 1 and shown while isInAlert() is
			// true.
			updateExclamation(isInAlert(),exclamationX,exclamationY,
			                  Hybrid.ExclamationScale,subTime);

			// ------ Attack ------
			float redR=1.0f;

			// Three states: an action in progress counts down, a new action is chosen, or the boss
			// idles. redR is the animation speed factor given to updateAnimation at the end, so 2
			// doubles it and 0.5 halves it.
			if (attackTime>0.0f)
			{
				// Attack started
				attackTime=attackTime-subTime;


				if (attackMode==0)
				{

					// A volley spends attackTime 3.0 to 0.5 in the wind-up motion while firing,
					// then the last 0.5 s in the follow-through motion.
					if (attackTime>0.5f)
					{

						setMotion (Hybrid.MotionIDRangedAttack,0.0f, false,false);
						redR=1.0f;
						// shot the bullet
						int toShot=-1;
						// Each test needs a different shotCount, so at most one shot fires per
						// frame. Shots go out in the order 2, 0, 1, 3 as attackTime drops below
						// 3.0, 2.8, 2.6 and 2.4; shot 2 fires on the first frame because
						// attackTime is already 3 minus subTime.
						if (attackTime<2.4f && shotCount==3){toShot = 3;}
						if (attackTime<2.6f && shotCount==2){toShot = 1;}
						if (attackTime<2.8f && shotCount==1){toShot = 0;}
						if (attackTime<3.0f && shotCount==0){toShot = 2;}
						if (toShot>=0)
						{						

							int shot=toShot;
							float shootAngleRad=0.0f;
							// The four shots mirror each other: 0 and 3 use ±0.5 and a ±5 X
							// offset, while 1 and 2 use ±0.2, a ±2 offset and start 5 units
							// higher.
							if (shot==0){shootAngleRad=Rat.Angle.CalcuRad(0.5f,1.0f);}
							if (shot==1){shootAngleRad=Rat.Angle.CalcuRad(0.2f,1.0f);}
							if (shot==2){shootAngleRad=Rat.Angle.CalcuRad(-0.2f,1.0f);}
							if (shot==3){shootAngleRad=Rat.Angle.CalcuRad(-0.5f,1.0f);}
							float shootPosX=this.Pos.X;
							if (shot==0){shootPosX=shootPosX+5.0f;}
							if (shot==1){shootPosX=shootPosX+2.0f;}
							if (shot==2){shootPosX=shootPosX-2.0f;}
							if (shot==3){shootPosX=shootPosX-5.0f;}
							float shootPosY=Pos.Y+Hybrid.ReduceSpeed;
							if (shot==1){shootPosY=shootPosY+5.0f;}
							if (shot==2){shootPosY=shootPosY+5.0f;}
							HybridShot newShot=new HybridShot(shootPosX, shootPosY, shootAngleRad);
							// Each shot is launched at speed 15 along its own angle.
							newShot.Veloc.X=Rat.Angle.CalcuX(shootAngleRad)*15.0f;
							newShot.Veloc.Y=Rat.Angle.CalcuY(shootAngleRad)*15.0f;

							// HybridShot spins by InitialRatateSubRad during its first second,
							// then homes on the craft shifted by TargetOffset: shot 0 to the
							// right, shot 3 to the left, shot 1 above, shot 2 below.
							if (shot==0){newShot.InitialRatateSubRad=-6;}
							if (shot==1){newShot.InitialRatateSubRad=-4;}
							if (shot==2){newShot.InitialRatateSubRad=4;}
							if (shot==3){newShot.InitialRatateSubRad=6;}
							if (shot==0){newShot.TargetOffsetX=10.0f;}
							if (shot==1){newShot.TargetOffsetY=10.0f;}
							if (shot==2){newShot.TargetOffsetY=-10.0f;}
							if (shot==3){newShot.TargetOffsetX=-10.0f;}
							// Added to the shared character list so it updates as its own actor
							// from the next pass.
							CoreData.Chars.Add(newShot);

							// spray
							for (int i=0; i<2;i++)
							{
								// The second bubble of each pair is pushed outward on the shot's
								// side, by 10 for the outer shots and 3 for the inner ones.
								Cavitation newBubble=new Cavitation(2.0f,2.0f*(i+1));
								newBubble.Pos.X=newShot.Pos.X;
								newBubble.Pos.Y=newShot.Pos.Y;
								if (i==1 && shot==0){newBubble.Pos.X=newBubble.Pos.X+10.0f;}
								if (i==1 && shot==1){newBubble.Pos.X=newBubble.Pos.X+3.0f;}
								if (i==1 && shot==2){newBubble.Pos.X=newBubble.Pos.X-3.0f;}
								if (i==1 && shot==3){newBubble.Pos.X=newBubble.Pos.X-10.0f;}
								newBubble.Pos.Z=0.0f;
								newBubble.Angle.Rad=-19.468f*MarineRandom.GetFloat();
								newBubble.Veloc.X=0.0f;
								newBubble.Veloc.Y=4.0f;
								CoreData.Effects.Add(newBubble);
							}

							SoundEffecter.PlaySound(1004, 1.0f);

							// Advancing the count arms the next shot's time threshold.
							shotCount=shotCount+1;
						}

					}
					else
					{
						setMotion (Hybrid.MotionIDRangedAttackPost,0.0f, false,false);
						redR=1.0f;
					}
				}
				// Charge left: from 3.0 to 2.5 the wind-up plays at double speed; from 2.5 to 2.4
				// Veloc.X drops 2000 per second, capped at -ChargeSpeed*SlowRatio (at 1/30 s,
				// about 66.7 per frame, reaching -200 in three frames); after that it returns
				// toward 0 by ChargeSpeed*subTime.
				if (attackMode==1)
				{
					setMotion (Hybrid.MotionIDChargeL,0.0f, false,false);
					if (attackTime>2.5f)
					{
						redR=2.0f;
					}
					else if (attackTime>2.4f)
					{
						Veloc.X=Veloc.X-2000.0f*subTime * this.SlowRatio;
						if (this.Veloc.X<-1.0f*Hybrid.ChargeSpeed*SlowRatio){Veloc.X=-1.0f*Hybrid.ChargeSpeed*SlowRatio;}
					}
					else
					{
						Veloc.X=Calcu.GetCloseTo(Veloc.X, 0.0f,Hybrid.ChargeSpeed*subTime);
						redR=1.0f;
					}

					// Step Sound
					if (attackTime>2.4f && attackTime<=2.4f+subTime)
					{
						// Fires on the single frame whose attackTime is within one subTime above
						// 2.4, so once per charge.
						SoundEffecter.PlaySound(1015, 1.0f);
					}

				}
				// Mirror of the left charge, pushing Veloc.X toward +ChargeSpeed.
				if (attackMode==2)
				{
					setMotion (Hybrid.MotionIDChargeR,0.0f,false,false); 
					if (attackTime>2.5f)
					{
						redR=2.0f;
					}
					else if (attackTime>2.4f)
					{
						Veloc.X=Veloc.X+2000.0f*subTime * this.SlowRatio;
						if (this.Veloc.X>Hybrid.ChargeSpeed*SlowRatio){Veloc.X=Hybrid.ChargeSpeed*SlowRatio;}
					}
					else
					{
						Veloc.X=Calcu.GetCloseTo(Veloc.X, 0.0f,Hybrid.ChargeSpeed*subTime);
						redR=1.0f;
					}

					// Step Sound
					if (attackTime>2.4f && attackTime<=2.4f+subTime)
					{
						SoundEffecter.PlaySound(1015, 1.0f);
					}

				}
				// Walk left: velocity capped at 30 without SlowRatio here, though moveAlongWall
				// still applies it; a quieter footstep plays every 0.3 s.
				if (attackMode==3)
				{
					setMotion (Hybrid.MotionIDMove,0.0f,false,true); 
					Veloc.X=Veloc.X-2000.0f*subTime;
					if (this.Veloc.X<-1.0f*30.0f){Veloc.X=-1.0f*30.0f;}
					redR=1.0f;

					// Step Sound
					stepTime=stepTime+subTime;
					if (stepTime>0.3f)
					{
						SoundEffecter.PlaySound(1015, 0.7f);	
						stepTime=0.0f;
					}
				}
				// Mirror of the left walk.
				if (attackMode==4)
				{
					setMotion (Hybrid.MotionIDMove,0.0f,false,true); 
					Veloc.X=Veloc.X+2000.0f*subTime;
					if (this.Veloc.X>30.0f){Veloc.X=30.0f;}
					redR=1.0f;

					// Step Sound
					stepTime=stepTime+subTime;
					if (stepTime>0.3f)
					{
						SoundEffecter.PlaySound(1015, 0.7f);	
						stepTime=0.0f;
					}
				}


			}
			else if (isCraftInSight || (alertTime>0.0f && attackIntervalLeft<=0.0f))
			{
				
				// Decide Attack
				if (attackIntervalLeft<=0.0f)
				{
					// The craft counts as above once it is more than 30 units over the origin;
					// otherwise the charge heads toward its side.
					if (CoreData.PCraftRef.Pos.Y>Pos.Y+Hybrid.ReduceSpeed){
						attackMode=0;
						shotCount=0;
					}
					else if (CoreData.PCraftRef.Pos.X<Pos.X){
						attackMode=1;
					}
					else
					{
						attackMode=2;
					}
					attackTime=Hybrid.AttackTime;
					attackIntervalLeft=Hybrid.AttackIntervalTime;
					SoundEffecter.PlaySound(1015,0.7f);
				}
				else
				{
					// This branch only runs while the craft is in sight, because the outer
					// condition otherwise needs the interval spent; the boss then walks toward it
					// one second at a time.
					if (CoreData.PCraftRef.Pos.X<Pos.X){
						attackMode=3;
					}
					else
					{
						attackMode=4;
					}
					attackTime=1.0f;// Back up
				}
				redR=1.0f;
				stepTime=0.0f;	

			}
			else if (alertTime>0.0f)
			{
				// Alert with the craft lost and the interval still running: the boss holds still
				// with the animation at double speed.
				setMotion (Hybrid.MotionIDStay,0.0f, false,true); 
				redR=2.0f;
			}
			else
			{
				// Idle with no alert: the stay motion plays at half speed.
				setMotion (Hybrid.MotionIDStay,0.0f, false,true); 
				redR=0.5f;
			}
			


			// ----- Damage to Player -----
			bool returnCollision=this.CheckCollvsColl(CoreData.PCraftRef);
			if (returnCollision)
			{
				// Contact damage is applied on every frame the collisions overlap.
				CoreData.PCraftRef.HitAttack(Hybrid.Damage ,this, this.Pos.X,
				                             this.Pos.Y,this.Pos.X,this.Pos.Y);
			}


			// ----- Set Light Spots by Enemy -----
			if (CoreData.EnemyLitCount+24<=CoreData.EnemyLitSpot.Count)
			{
				// Writes 24 floats: six entries of four values, the first two being corners of a
				// 100 by 100 square around the head, forming two triangles over it. The third and
				// fourth values follow the corner (272 or 408 by X side, 250 or 114 by Y side).
				// Nothing is written when fewer than 24 slots remain.
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount    ]=headX-50.0f;
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount+1]=headY-50.0f;
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount+2]=272.0f;
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount+3]=250.0f;
				
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount + 4]=headX+50.0f;
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount + 5]=headY-50.0f;
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount + 6]=408.0f;
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount + 7]=250.0f;
				
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount + 8]=headX+50.0f;
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount + 9]=headY+50.0f;
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount + 10]=408.0f;
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount + 11]=114.0f;
				
				CoreData.EnemyLitCount=CoreData.EnemyLitCount+12;
				
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount    ]=headX-50.0f;
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount+1]=headY-50.0f;
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount+2]=272.0f;
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount+3]=250.0f;
				
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount + 4]=headX+50.0f;
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount + 5]=headY+50.0f;
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount + 6]=408.0f;
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount + 7]=114.0f;
				
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount + 8]=headX-50.0f;
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount + 9]=headY+50.0f;
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount + 10]=272.0f;
				CoreData.EnemyLitSpot[CoreData.EnemyLitCount + 11]=114.0f;
				
				CoreData.EnemyLitCount=CoreData.EnemyLitCount+12;
			}

			// ----- Motion -----
			reduceSpeed(Hybrid.ReduceSpeed * subTime);

			// ----- Update -----
			updateVisibility(subTime);
			updateWoundEffect(subTime);
			// redR scales only the animation step, not movement.
			updateAnimation(redR*subTime);

			// Reset the quaternion
			this.Quat = Quaternion.Identity;

			updateHitCubes();
			this.UpdateSlow(subTime);

			// ----- Alert schema -----
			if (alertTime>0.0f){alertTime=alertTime-subTime;}
			// The interval is clamped at 0; alertTime may end slightly negative, which the
			// greater-than-zero tests tolerate.
			attackIntervalLeft=Math.Max(0.0f,attackIntervalLeft-subTime);
		}
		
		protected override void die()
		{
			// Remove object
			Health=0;
			RemoveMe=true;
			// Health is set to 0 and the actor flagged for removal before rewards drop.
			dropReward();
			
			// Tell scene that named2 (Hybrid) is slayed.
			CoreData.Named2Slayed=true;

			// Set vanishing effects
			if (this.DefRef!=null)
			{
				// The vanishing effect is only created when DefRef is set, reusing the current
				// pose, rotation and scale.
				Vanishing newEffect
				= new Vanishing(this.DefName, this.MeshInfo.MeshName, 
				                this.DefRef, 
				                this.Quat.X,this.Quat.Y,this.Quat.Z,this.Quat.W,
				                this.MotPosture,this.Scalse.X);
				newEffect.Pos.X=this.Pos.X;
				newEffect.Pos.Y=this.Pos.Y;
				newEffect.Pos.Z=0.0f;
				
				CoreData.Effects.Add(newEffect);
			}
		}
		
		/// <summary>
		/// Tests distance only, not walls: the value from Squares2D is compared against maxDistance
		/// squared (2025 for 45). Each sighting refreshes alertTime and records the craft's last
		/// position.
		/// </summary>
		protected bool checkSightHybrid(float centerX, float centerY, float maxDistance)
		{


			bool isInSight=false;
			float distance=Rat.Calcu.Squares2D(centerX,centerY,
			                                   CoreData.PCraftRef.Pos.X,CoreData.PCraftRef.Pos.Y);
			
			// Distance check
			if (distance<=maxDistance*maxDistance)
			{
				isInSight=true;
			}
			
			
			if (isInSight)
			{
				// Set the condition.
				isCraftInSight=true;
				alertTime=aleartDuration;
				
				LastCraftPosX=CoreData.PCraftRef.Pos.X;
				LastCraftPosY=CoreData.PCraftRef.Pos.Y;	
			}
			else
			{
				isCraftInSight=false;
			}

			return isCraftInSight;
		}
		
		/// <summary>
		/// LitTime decays to no less than 0; the body is always shown and never revealed by sonar.
		/// </summary>
		protected override void updateVisibility(float subTime)
		{
			//------ Shadow -----
			this.LitTime=this.LitTime-subTime;
			if (this.LitTime<0.0f)
			{
				LitTime=0.0f;
			}

			ShowBody=true;
			ShowShadowTime=0.0f;
			ShownByCQSonar=false;
		}
		
	}
	

}
