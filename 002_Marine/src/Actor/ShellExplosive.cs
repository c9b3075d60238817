/*
 * Explosive shell that accelerates from rest along its heading. Whenever its flight ends, whether
 * by lifetime, travel distance, a wall or enemy contact, it damages every active Beast-side
 * character inside a blast radius and spawns a large explosion. Contact detection is split from
 * damage: checkEnemyHit only reports contact, and the area damage is applied once by whichever end
 * handler runs.
 */
using Marine.View;
using Rat;
using Rat.Snd;
using Sce.PlayStation.Core;
using System;
using System.Collections.Generic;

namespace Marine.Actor
{
    public class ShellExplosive : Shell
    {
        public static void GetMeshPathes( ref HashSet<String> list )
        {
            list.Add(MeshFilePath);
        }

        public ShellExplosive(float newPosX, float newPosY, float newRad, Marine.Gear.Weapon weaponRef)
            : base(weaponRef, 200, 50f, 50f, 12, newPosX, newPosY, newRad, "Actor/at01.txt", "Plane.001@01_Plane.001@1")
        {
            // Starts at rest; moveImpl builds speed each frame.
            Veloc.X = 0f;
            Veloc.Y = 0f;
        }

        public const string MeshFilePath = "Actor/at01.txt";
        public const string MeshName = "Plane.001@01_Plane.001@1";

        /// <summary>
        /// Detects contact only. Unlike the base check, it applies no damage and does not pass over
        /// low-health targets, leaving all damage to dealDamage.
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
        /// Each character is hit at most once per blast: the first hit cube within reach deals
        /// damage and slow, then break moves on to the next character.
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
                    // Reach grows with the cube's own size. For a cube of radius 5, max_dist is
                    // 25, so the Squares2D result is compared against 625 and the height
                    // difference against 25.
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
        /// An impulse at the centre, two Explosion(3) bursts near it and four Explosion(2) bursts
        /// 15 units out along each axis, then the impact sound.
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
        /// Adds 60 × AccelRatio × subTime each frame up to MaxSpeed. With one HighSpeed level, that
        /// is 96 × subTime toward a cap of 80.
        /// </summary>
        protected override void moveImpl(float subTime)
        {
            accelerateForward(60f * AccelRatio * subTime, MaxSpeed);
        }
    }
}
