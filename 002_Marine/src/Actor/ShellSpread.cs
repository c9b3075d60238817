/*
 * Spread shot: the public constructor makes a centre shell and registers two side shells angled 10
 * degrees either way. Each side shell computes its own stats from the same weapon.
 */
using Marine.View;
using Rat;
using Rat.Snd;
using Sce.PlayStation.Core;
using System;
using System.Collections.Generic;

namespace Marine.Actor
{
    public class ShellSpread : Shell
    {
        public static void GetMeshPathes( ref HashSet<String> list )
        {
            list.Add(MeshFilePath);
        }

        public ShellSpread(float newPosX, float newPosY, float newRad, Marine.Gear.Weapon weaponRef)
            : base(weaponRef, 50, 70f, 35f, 12, newPosX, newPosY, newRad, "Actor/at01.txt", "Plane.001@01_Plane.001@1")
        {
            Veloc.X = Angle.GetX() * MaxSpeed;
            Veloc.Y = Angle.GetY() * MaxSpeed;

            // Side shells use the private constructor, which spawns nothing further, so one call
            // yields three shells without recursion.
            var newShell = new ShellSpread(Pos.X, Pos.Y, Angle.Rad, 10f, weaponRef);
            // The private constructor already set this position; these lines set it again along
            // with Z.
            newShell.Pos.X = Pos.X;
            newShell.Pos.Y = Pos.Y;
            newShell.Pos.Z = 0f;
            CoreData.Shells.Add(newShell);

            newShell = new ShellSpread(Pos.X, Pos.Y, Angle.Rad, -10f, weaponRef);
            newShell.Pos.X = Pos.X;
            newShell.Pos.Y = Pos.Y;
            newShell.Pos.Z = 0f;
            CoreData.Shells.Add(newShell);
        }

        /// <summary>
        /// Turns the launch angle by subAngleDeg before deriving velocity, so a heading of 0 with
        /// +10 gives a shell 10 degrees off.
        /// </summary>
        private ShellSpread(float newPosX, float newPosY, float newRad, float subAngleDeg, Marine.Gear.Weapon weaponRef)
            : base(weaponRef, 50, 70f, 35f, 12, newPosX, newPosY, newRad, "Actor/at01.txt", "Plane.001@01_Plane.001@1")
        {
            Angle.RotateDeg(subAngleDeg);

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
