/*
 * Straight-flying shell that starts at full speed along its launch heading and keeps being pushed
 * forward, capped at MaxSpeed.
 */
using Marine.View;
using Rat;
using Rat.Snd;
using Sce.PlayStation.Core;
using System;
using System.Collections.Generic;

namespace Marine.Actor
{
    public class ShellBurst : Shell
    {
        /// <summary>
        /// Several shells share this mesh file, and the HashSet keeps the path listed once.
        /// </summary>
        public static void GetMeshPathes( ref HashSet<String> list )
        {
            list.Add(MeshFilePath);
        }

        public ShellBurst(float newPosX, float newPosY, float newRad, Marine.Gear.Weapon weaponRef)
            : base(weaponRef, 35, 80f, 60f, 12, newPosX, newPosY, newRad, "Actor/at01.txt", "Plane.001@01_Plane.001@1")
        {
            // Full speed from the first frame, unlike the shells that start at rest.
            Veloc.X = Angle.GetX() * MaxSpeed;
            Veloc.Y = Angle.GetY() * MaxSpeed;
        }

        public const string MeshFilePath = "Actor/at01.txt";
        public const string MeshName = "Plane.001@01_Plane.001@1";


        protected override void moveImpl(float subTime)
        {
            accelerateForward(MaxSpeed * subTime, MaxSpeed);
        }
    }
}
