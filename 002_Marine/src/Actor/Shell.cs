/*
 * Player-side projectile base: the constructor scales a subclass's base damage, speed and travel
 * distance by the weapon's level and modifier levels. Each update first lets the subclass steer
 * through moveImpl, then moves by velocity, spends lifetime and travel distance, and ends the
 * shell through one of four handlers: extinction, wall or enemy. Subclasses reshape behaviour by
 * overriding moveImpl, the solve handlers, checkEnemyHit, createExplosion and updateDirection. The
 * base versions damage only on direct contact and show a small four-burst explosion.
 */
using System;
using Rat;

namespace Marine.Actor
{
    public abstract class Shell : WorldActor
    {
        public const float HitDistance = 5f;

        public int Damage;
        public float MaxSpeed;
        public float LifeTime;
        public float TravelDistance;

        public float AccelRatio = 1.0f;
        public float SlowRatio = 1.0f;

        public float TranquilPower;

        /// <summary>
        /// Stats compound per level rather than add. With BaseLevel 2 and base damage 35, damage is
        /// 35 × 1.4 × 1.4 = 68.6, stored as 68 by the int cast. One HighSpeed level turns speed 80
        /// into 128. One Tranquil level gives TranquilPower 0.4 and SlowRatio 0.6. Zero or negative
        /// levels leave the base values.
        /// </summary>
        public Shell(Marine.Gear.Weapon weaponRef, int damageBase, float maxSpeedBase, float travelDistBase, float newLifeTime, float newPosX, float newPosY, float newRad, string newMeshFilePath, string newMeshName)
            : base(Side.Player, newMeshFilePath, newMeshName, false, false)
        {
            homePosX = newPosX;
            homePosY = newPosY;

            float damage = damageBase;
            float maxSpeed = maxSpeedBase;
            float travelDist = travelDistBase;
            float tranquilpow = 1.0f;
            float slowRatio = 1.0f;

            for (int i = 0; i < weaponRef.BaseLevel; i++)
            {
                damage *= 1.4f;
            }

            for (int i = 0; i < weaponRef.GetModTotalLevel(Marine.Gear.Modifier.HighSpeed); i++)
            {
                maxSpeed *= 1.6f;
                AccelRatio *= 1.6f;
            }

            for (int i = 0; i < weaponRef.GetModTotalLevel(Marine.Gear.Modifier.LongRange); i++)
            {
                travelDist *= 1.4f;
            }

            for (int i = 0; i < weaponRef.GetModTotalLevel(Marine.Gear.Modifier.Tranquil); i++)
            {
                tranquilpow *= 1.4f;
            }

            for (int i = 0; i < weaponRef.GetModTotalLevel(Marine.Gear.Modifier.Tranquil); i++)
            {
                slowRatio *= 0.6f;
            }

            Damage = (int)damage;
            MaxSpeed = maxSpeed;
            TravelDistance = travelDist;
            LifeTime = newLifeTime;
            TranquilPower = tranquilpow - 1.0f;
            SlowRatio = slowRatio;

            // Position and heading are set here, before any subclass constructor body runs, so
            // subclasses can read Angle and MaxSpeed to build their first velocity.
            Pos.X = newPosX;
            Pos.Y = newPosY;
            Pos.Z = 0f;
            Angle.Rad = newRad;
            Scalse.X = 3f;
            Scalse.Y = 3f;
            Scalse.Z = 3f;
        }

        protected float homePosX;
        protected float homePosY;

        protected abstract void moveImpl(float subTime);

        /// <summary>
        /// Order matters here: the subclass adjusts velocity first, then the shell moves, then end
        /// conditions are tested as lifetime, distance, wall, enemy. Each later test requires
        /// RemoveMe still false, so only the first matching handler plays in a frame.
        /// </summary>
        protected override void updateImpl(float subTime)
        {
            moveImpl(subTime);

            bool is_hit = false;

            if (Veloc.X != 0f || Veloc.Y != 0f)
            {
                float orix = Pos.X;
                float oriy = Pos.Y;
                // moveInSpcae returns whether the move met a wall. Distance is charged from the
                // actual change in Pos, not from the requested step.
                is_hit = moveInSpcae(Veloc.X * subTime, Veloc.Y * subTime);
                float dx = Pos.X - orix;
                float dy = Pos.Y - oriy;
                TravelDistance -= (float)Math.Sqrt(dx * dx + dy * dy);


                // Randomly leaves a cavitation effect near the shell, offset on each axis by
                // GetFloat() × 2 − 1.
                if (
                     MarineRandom.GetInt(1) == 0
                    )
                {
                    float kx = (-1f + (MarineRandom.GetFloat() * 2f)) * 1.0f;
                    float ky = (-1f + (MarineRandom.GetFloat() * 2f)) * 1.0f;


                    Cavitation newCav = new Cavitation(0.5f, 1.5f);
                    newCav.Pos.X = this.Pos.X + kx;
                    newCav.Pos.Y = this.Pos.Y + ky;
                    newCav.Pos.Z = 0f;
                    newCav.Angle.SetXY(kx - 1f, ky - 1f);
                    newCav.Veloc.X = 0f;
                    newCav.Veloc.Y = 1f;
                    CoreData.Effects.Add(newCav);
                }
            }

            // When lifetime or distance runs out, the extinction handler runs before removal.
            if (LifeTime > 0f)
            {
                // LifeTime can drop below zero here, and the extinction branch runs only on the
                // next update. For example, 0.01 left with a 0.016 step leaves −0.006, and the
                // shell ends one frame later.
                LifeTime -= subTime;
            }
            else
            {
                solveExtionction();
                RemoveMe = true;
            }

            if (TravelDistance <= 0 && RemoveMe == false)
            {
                solveExtionction();
                RemoveMe = true;
            }

            if (is_hit && RemoveMe == false)
            {
                solveHitToWall();
                RemoveMe = true;
            }

            // In the base class the check itself applies damage and slow, so solveHitToEnemy only
            // adds the visual.
            bool isHit = checkEnemyHit();
            if (isHit && RemoveMe == false)
            {
                solveHitToEnemy();

                RemoveMe = true;
            }

            updateDirection( subTime );

        }
        protected virtual void solveExtionction() { }
        protected virtual void solveHitToWall() { }
        protected virtual void solveHitToEnemy()
        {
            createExplosion();
        }
        /// <summary>
        /// Characters with MaxHealth of 1 or less take no damage or slow and count as no hit, so
        /// they do not remove the shell.
        /// </summary>
        protected virtual bool checkEnemyHit()
        {
            Character char_ref;
            bool isHit = CheckEnemyColl(out char_ref, Pos, HitDistance);
            if (isHit)
            {
                if (char_ref.MaxHealth <= 1)
                {
                    return false;
                }
                char_ref.HitAttack(Damage, this, Pos.X, Pos.Y, homePosX, homePosY);

                char_ref.SetSlow(this.SlowRatio, 4.0f);
            }
            return isHit;
        }
        /// <summary>
        /// Four small bursts around the impact point at different rotations, then the impact sound
        /// at the same position.
        /// </summary>
        protected virtual void createExplosion()
        {
            Explosion newEffect = new Explosion(0.5f);
            newEffect.Pos.X = this.Pos.X + 2.5f;
            newEffect.Pos.Y = this.Pos.Y + 0.5f;
            newEffect.Pos.Z = 0f;
            newEffect.Angle.RotateDeg(30f);
            CoreData.Effects.Add(newEffect);

            newEffect = new Explosion(0.5f);
            newEffect.Pos.X = this.Pos.X - 0.5f;
            newEffect.Pos.Y = this.Pos.Y + 2.5f;
            newEffect.Pos.Z = 0f;
            newEffect.Angle.RotateDeg(-30f);
            CoreData.Effects.Add(newEffect);

            newEffect = new Explosion(0.5f);
            newEffect.Pos.X = this.Pos.X - 2.5f;
            newEffect.Pos.Y = this.Pos.Y + 0.5f;
            newEffect.Pos.Z = 0f;
            newEffect.Angle.RotateDeg(60f);
            CoreData.Effects.Add(newEffect);

            newEffect = new Explosion(0.5f);
            newEffect.Pos.X = this.Pos.X + 0.5f;
            newEffect.Pos.Y = this.Pos.Y - 1.5f;
            newEffect.Pos.Z = 0f;
            newEffect.Angle.RotateDeg(-60f);
            CoreData.Effects.Add(newEffect);

            WorldSE.PlaySound(101, 1f, Pos.X, Pos.Y);
        }

        protected virtual void updateDirection( float subTime )
        {
            FaceTo(Veloc.X, Veloc.Y);
        }
    }
}
