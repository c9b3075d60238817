/*
 * Drives a homing projectile from Hybrid's volley. Each frame attackTime picks a phase setting
 * acceleration, top speed and turn rate; the shot spins by InitialRatateSubRad for the first
 * second, then steers toward the craft shifted by TargetOffset. It is removed when it hits a wall,
 * strikes the craft (dealing Damage), or its 5 second lifetime runs out.
 */
using Rat;
using Sce.PlayStation.Core;
using Rat.Snd;
using System.Collections.Generic;
using Marine.Gear;

namespace Marine.Actor
{
	public class HybridShot : EnemyBase
	{

		public const string MeshFilePath = "Actor/at01mono.txt";
		public const string MeshName = "Plane.001@01_Plane.001@1mono";

		public const float MeshScale = 2.0f;

		public const int BaseMaxHealth = 10;
		public const int Damage= 500;
		public const float HitDistance = 2.0f;
		public const float HitRadius = 5.0f;

		/// <summary>
		/// Counts down to removal, while attackTime counts up from 0 to select the flight phase.
		/// </summary>
		private float lifeTime = 5.0f;
		/// <summary>
		/// Set by the spawner right after construction, before the first update reads them.
		/// </summary>
		public float InitialRatateSubRad;
		public float TargetOffsetX;
		public float TargetOffsetY;
		private float attackTime;




		public static void GetMeshPathes(ref HashSet<string> list )
		{
			list.Add(HybridShot.MeshFilePath);
		}
		
		public HybridShot( float newPosX, float newPosY, float newAngleRad)
		: base( -1, newPosX, newPosY, newAngleRad, BaseMaxHealth,
		        HybridShot.MeshFilePath, HybridShot.MeshName,
		        false, false)
		{
			
			this.Scalse.X = HybridShot.MeshScale;
			this.Scalse.Y = HybridShot.MeshScale;
			// The Z scale is tripled, stretching the mesh along Z.
			this.Scalse.Z = HybridShot.MeshScale*3.0f;
			initializeReward();
		}
		
		
		protected virtual void initializeReward()
		{
			createTinyMobReward(0,0, WeaponType.Homing);
		}
		
		protected override void initializeImpl()
		{

			// Two small cubes 0.5 apart along the last offset, added in initializeImpl rather than
			// the constructor.
			hitCubes.Add(new HitCube(0.5f, 0.0f, 0.0f, -0.25f, 0));
			hitCubes.Add(new HitCube(0.5f, 0.0f, 0.0f, 0.25f, 0));

		}
		
		protected override void updateImpl(float subTime)
		{

			attackTime=attackTime+subTime;
			float maxSpeed=30.0f;
			float accel=30.0f;
			float turnRate=6.2f;
			// Phases: under 1 s it flies fast with no homing; 1 to 2 s it turns sharply at 8; 2 to
			// 3 s at 4; after 3 s its speed rises to 180 with a weak turn of 1.
			if (attackTime<1.0f)
			{
				maxSpeed=120.0f;
				accel=120.0f;
				turnRate=0.0f;
			}
			else if (attackTime<2.0f)
			{
				maxSpeed=120.0f;
				accel=180.0f;
				turnRate=8.0f;
			}
			else if (attackTime<3.0f)
			{
				maxSpeed=120.0f;
				accel=120.0f;
				turnRate=4.0f;
			}
			else
			{
				maxSpeed=180.0f;
				accel=240.0f;
				turnRate=1.0f;
			}
			

			this.accelerateForward(accel*subTime,maxSpeed);
			// Always look at y-axis of the craft.
			if (attackTime<1.0f)
			{
				Angle.Rotate(InitialRatateSubRad*subTime);// fly off!
			}else{
				// Aims at the craft plus TargetOffset, so the four shots of a volley converge on
				// different points around it.
				Angle.CloseTo(CoreData.PCraftRef.Pos.X+TargetOffsetX-this.Pos.X, CoreData.PCraftRef.Pos.Y+TargetOffsetY-this.Pos.Y, turnRate*subTime);
			}


			// A true result is treated as hitting a wall and flags the shot for removal below.
			bool returnHit=this.moveInSpcae(this.Veloc.X*subTime, this.Veloc.Y*subTime);

			// Spray
			if (MarineRandom.GetInt(3)==0)
			{
				BladeCavitation newBubble=new BladeCavitation(0.5f,1.5f);
				newBubble.Pos.X=Pos.X;
				newBubble.Pos.Y=Pos.Y;
				newBubble.Pos.Z=0.0f;
				CoreData.Effects.Add(newBubble);
				

			}

			
			// Leave when hit
			if (returnHit==true)
			{
				this.RemoveMe=true;
			}
			

			
			
			// Remove if timeout.
			lifeTime=lifeTime-subTime;
			if (lifeTime<0.0f)
			{
				this.RemoveMe=true;
			}


			
			// ---- Collision with player ----
			bool returnCollision=this.CheckCollvsColl(CoreData.PCraftRef);
			if (returnCollision==true)
			{
				// Attack Player
				CoreData.PCraftRef.HitAttack(Damage , this, 
				                             this.Pos.X,this.Pos.Y,this.homePosX,this.homePosY);

				// A shot is removed after damaging the craft once.
				this.RemoveMe=true;
			}
			
			updateVisibility(subTime);
			
			// Adjust the rotation.
			this.shapeFishQuat();
			
			// Adjust the collisions.
			updateHitCubes();
		}
		
		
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
