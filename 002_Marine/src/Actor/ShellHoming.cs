/*
 * Homing shell that starts at rest, turns toward a Beast-side character found by seekCharInSight
 * and accelerates forward.
 */
using Marine.View;
using Rat;
using Rat.Snd;
using Sce.PlayStation.Core;
using System;
using System.Collections.Generic;

namespace Marine.Actor
{
    public class ShellHoming : Shell
    {
        public static void GetMeshPathes( ref HashSet<String> list )
        {
            list.Add(MeshFilePath);
        }

        public ShellHoming(float newPosX, float newPosY, float newRad, Marine.Gear.Weapon weaponRef)
            : base(weaponRef, 100, 50f, 55f, 12, newPosX, newPosY, newRad, "Actor/at01.txt", "Plane.001@01_Plane.001@1")
        {
            Veloc.X = 0f;
            Veloc.Y = 0f;
        }

        public const string MeshFilePath = "Actor/at01.txt";
        public const string MeshName = "Plane.001@01_Plane.001@1";


        protected override void moveImpl(float subTime)
        {
            // The value passed second grows with AccelRatio: 50 with no HighSpeed level, 80 with
            // one.
            var target_ref = seekCharInSight(Side.Beast, 50f * AccelRatio, 80f, true);
            if (target_ref != null)
            {
                float dx = (target_ref.Pos.X - Pos.X);
                float dy = (target_ref.Pos.Y - Pos.Y);
                // The turn step is 2π × subTime, about 0.1 radians at a 0.016 step.
                const float rotate_speed = (float)System.Math.PI * 2f;
                FaceToGradually(dx, dy, rotate_speed * subTime);
            }
            // AccelRatio is applied twice here. One HighSpeed level gives 50 × 2.56 = 128 per unit
            // of subTime.
            accelerateForward(50f * AccelRatio * AccelRatio * subTime, MaxSpeed);
        }
    }
}
