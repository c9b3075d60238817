/*
 * Moves a laser bolt in a straight line and damages the player craft when the bolt's path since
 * the previous frame passes near it. It also keeps a Laser effect lined up with the bolt. The
 * constructor spawns the Laser and LaserRoot effects and records the starting point. Each update
 * moves the bolt, sweeps for a hit, stores the new point for the next sweep, then faces the
 * velocity and passes the position and angle on to the laser effect.
 */
using System.Collections.Generic;
using Marine;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace Marine
{
	namespace Actor
	{
		public class LaserShot : EnemyBase
		{
			public const string MeshFilePath = "Actor/uni_arm.txt";
			public const string MeshName = "uniarm@01_uniarm@1";
			public const int BaseMaxHealth = 1;
			public const int Damage = 400;
			public const float HitRadius = 0.5f;
			Laser effectRef;
			float lastPosX;
			float lastPosY;

			public static void GetMeshPathes(ref HashSet<string> list)
			{
				list.Add(MeshFilePath);
			}
			
			float laserScale = 1.0f;
			
			public LaserShot(float newPosX, float newPosY, float newAngleRad, float scale)
				: base(-1, newPosX, newPosY, newAngleRad, LaserShot.BaseMaxHealth, LaserShot.MeshFilePath, LaserShot.MeshName, false, false)
			{
				// The mesh is shrunk to zero size, so what shows of the bolt is the effects added
				// below.
				this.Scalse.X = 0.0f;
				this.Scalse.Y = 0.0f;
				this.Scalse.Z = 0.0f;
				this.laserScale = scale;
				
				Laser effect = new Laser(scale);
				effect.Pos.X = Pos.X;
				effect.Pos.Y = Pos.Y;
				effect.Pos.Z = 0.0f;
				effect.Angle.RotateDeg(30.0f);
				CoreData.Effects.Add(effect);
				this.effectRef = effect;
				
				LaserRoot root = new LaserRoot(scale);
				root.Pos.X = Pos.X;
				root.Pos.Y = Pos.Y;
				root.Pos.Z = 0.0f;
				CoreData.Effects.Add(root);
				
				// Seeds the previous point, so the first sweep starts at the spawn position.
				this.lastPosX = newPosX;
				this.lastPosY = newPosY;
			}
			
			protected override void initializeImpl()
			{
				this.hitCubes.Add(new HitCube(LaserShot.HitRadius, 0.0f, 0.0f, 0.0f, 0));
			}
			
			protected override void updateImpl(float subTime)
			{
				// The bolt is flagged for removal as soon as the move reports it has gone outside
				// the walls.
				bool isOutWall = moveInSpcae(this.Veloc.X * subTime, this.Veloc.Y * subTime);
				if (isOutWall)
				{
					RemoveMe = true;
				}

				// Hit to Me
				float rad = 1.0f + 0.5f * laserScale;
				bool isHit = false;
				// Samples five points on the segment from the last position to the current one, at
				// fractions 0, 0.2, 0.4, 0.6 and 0.8, so a fast bolt cannot jump past the craft.
				// The current point becomes sample 0 on the next frame.
				for (int i = 0; i < 5; ++i)
				{
					float length = Rat.Calcu.Squares2D(this.lastPosX + (this.Pos.X - this.lastPosX) * i / 5.0f, this.lastPosY + (this.Pos.Y - this.lastPosY) * i / 5.0f, CoreData.PCraftRef.Pos.X, CoreData.PCraftRef.Pos.Y);
					if (length < rad * rad)
					{
						isHit = true;
						break;
					}
				}
				if (isHit)
				{
					CoreData.PCraftRef.HitAttack(LaserShot.Damage, this, this.lastPosX, this.lastPosY, Pos.X, Pos.Y);
				}
				this.lastPosX = Pos.X;
				this.lastPosY = Pos.Y;
				
				
				this.updateVisibility(subTime); // 可視時間カウントは必須
				this.updateWoundEffect(subTime);
				
				this.FaceTo(Veloc.X, Veloc.Y);
				this.effectRef.UpdateLaser(subTime, Pos.X, Pos.Y, Angle.Rad);
			}
		}
	} // namespace Actor
} // namespace Marine
