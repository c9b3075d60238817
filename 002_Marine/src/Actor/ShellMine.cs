/*
 * Stationary mine that tumbles in place. When its lifetime of 5 runs out or an enemy touches it,
 * it damages every active Beast-side character in the same blast radius as the explosive shell and
 * spawns the same large explosion. With zero velocity the base update skips movement, so travel
 * distance is never spent and no wall hit is reported. Lifetime and enemy contact are what end it.
 */
using Marine.View;
using Rat;
using Rat.Snd;
using Sce.PlayStation.Core;
using System;
using System.Collections.Generic;

namespace Marine.Actor
{
    public class ShellMine : Shell
    {
        public static void GetMeshPathes( ref HashSet<String> list )
        {
            list.Add(MeshFilePath);
        }

        /// <summary>
        /// The base speed of 30 only sets MaxSpeed; nothing here reads it because moveImpl is
        /// empty.
        /// </summary>
        public ShellMine(float newPosX, float newPosY, float newRad, Marine.Gear.Weapon weaponRef)
            : base(weaponRef, 200, 30f, 50f, 5f, newPosX, newPosY, newRad, "Actor/at02.txt", "at02@01_at02@1")
        {
            Veloc.X = 0f;
            Veloc.Y = 0f;
        }

        public const string MeshFilePath = "Actor/at02.txt";
        public const string MeshName = "at02@01_at02@1";

        /// <summary>
        /// Reports contact only; damage comes once from dealDamage in the end handler.
        /// </summary>
        protected override bool checkEnemyHit()
        {
            Character char_ref;
            bool isHit = CheckEnemyColl(out char_ref, Pos, HitDistance);
           
            return isHit;
        }

        protected override void solveExtionction()
        {
            dealDamage();
            createExplosion();
        }

        protected override void solveHitToWall()
        {
            dealDamage();
            createExplosion();
        }

        protected override void solveHitToEnemy()
        {
            dealDamage();
            createExplosion();
        }

        /// <summary>
        /// Checks every hit cube of each active Beast-side character and stops at the first one in
        /// reach, so no character takes more than one hit per blast.
        /// </summary>
        private void dealDamage()
        {
            foreach (var chara in CoreData.Chars)
            {
                if (chara.Active == false || chara.FriendSide != Side.Beast)
                {
                    continue;
                }
                foreach (var cube in chara.hitCubes)
                {
                    const float BOMB_SIZE = 20f;
                    // Reach is 20 plus the cube radius, tested first against the squared planar
                    // value and then against the height difference.
                    float max_dist = BOMB_SIZE + cube.radius;
                    if (Calcu.Squares2D(chara.Pos.X + cube.posX, chara.Pos.Y + cube.posY, Pos.X, Pos.Y) < max_dist * max_dist)
                    {
                        if (Math.Abs((chara.Pos.Z + cube.posZ) - Pos.Z) < max_dist)
                        {
                            chara.HitAttack(Damage, this, Pos.X, Pos.Y, homePosX, homePosY);

                            chara.SetSlow(this.SlowRatio, 4.0f);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same layout as the explosive shell: an impulse, two Explosion(3), four Explosion(2) at
        /// 15 units on the axes, then the sound.
        /// </summary>
        protected override void createExplosion()
        {
            Impulse newImp = new Impulse(40f);
            newImp.Pos.X = Pos.X;
            newImp.Pos.Y = Pos.Y;
            newImp.Pos.Z = 0f;
            CoreData.Effects.Add(newImp);

            Explosion newEffect = new Explosion(3f);
            newEffect.Pos.X = Pos.X + 0f;
            newEffect.Pos.Y = Pos.Y + 0f;
            newEffect.Pos.Z = 0f;
            newEffect.Angle.RotateDeg(0f);
            CoreData.Effects.Add(newEffect);

            newEffect = new Explosion(3f);
            newEffect.Pos.X = Pos.X + 8f;
            newEffect.Pos.Y = Pos.Y + 2f;
            newEffect.Pos.Z = 0f;
            newEffect.Angle.RotateDeg(-90f);
            CoreData.Effects.Add(newEffect);

            newEffect = new Explosion(2f);
            newEffect.Pos.X = Pos.X + 0f;
            newEffect.Pos.Y = Pos.Y + 15f;
            newEffect.Pos.Z = 0f;
            CoreData.Effects.Add(newEffect);

            newEffect = new Explosion(2f);
            newEffect.Pos.X = Pos.X + 15f;
            newEffect.Pos.Y = Pos.Y + 0f;
            newEffect.Pos.Z = 0f;
            CoreData.Effects.Add(newEffect);

            newEffect = new Explosion(2f);
            newEffect.Pos.X = Pos.X + 0f;
            newEffect.Pos.Y = Pos.Y - 15f;
            newEffect.Pos.Z = 0f;
            CoreData.Effects.Add(newEffect);

            newEffect = new Explosion(2f);
            newEffect.Pos.X = Pos.X - 15f;
            newEffect.Pos.Y = Pos.Y + 0f;
            newEffect.Pos.Z = 0f;
            CoreData.Effects.Add(newEffect);
            
            WorldSE.PlaySound(101, 1f, Pos.X, Pos.Y);

        }

        /// <summary>
        /// Rotation axis components, each drifted randomly every frame and kept within −1..1.
        /// </summary>
        private float rotateX = 1f;
        private float rotateY = 0f;
        private float rotateZ = 0f;

        /// <summary>
        /// Replaces facing the velocity, which stays zero for a mine, with a slow tumble around a
        /// wandering axis.
        /// </summary>
        protected override void updateDirection(float subTime)
        {
            // Each component drifts by (GetFloat() − 0.5) × 10 × subTime before clamping.
            rotateX += ( MarineRandom.GetFloat() - 0.5f ) * 10f * subTime;
            rotateY += ( MarineRandom.GetFloat() - 0.5f ) * 10f * subTime;
            rotateZ += ( MarineRandom.GetFloat() - 0.5f ) * 10f * subTime;

            rotateX = Math.Min( 1.0f, Math.Max( -1.0f, rotateX ) );
            rotateY = Math.Min( 1.0f, Math.Max( -1.0f, rotateY ) );
            rotateZ = Math.Min( 1.0f, Math.Max( -1.0f, rotateZ ) );
            // Keeps the axis away from the zero vector before Normalize. Only X is forced, so (0,
            // 0, 0) becomes (0.1, 0, 0).
            if ( 0.0f == rotateX )
            {
                rotateX = 0.1f;
            }

            // Rotates by π × subTime each frame, half a turn per unit of subTime.
            Quat = Quat * Quaternion.RotationAxis(new Vector3( rotateX, rotateY, rotateZ ).Normalize(), (float)Math.PI * subTime);
        }

        /// <summary>
        /// Leaves velocity at zero so the mine stays where it was placed.
        /// </summary>
        protected override void moveImpl(float subTime)
        {
        }
    }
}
