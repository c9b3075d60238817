/*
 * Plays a sound effect whose volume falls with distance from the player craft stored in
 * CoreData.PCraftRef. PCraftRef must be set before this is called.
 */
using System;

namespace Marine
{
    /// <summary>
    /// ワールドに鳴り響く音
    /// </summary>
    public static class WorldSE
    {

        /// <summary>
        /// 移動可能な効果音が必要な時
        /// </summary>
        public static void PlaySound(int id, float baseVolume, float posX, float posY)
        {
            float DistSqr = Rat.Calcu.Squares2D(posX, posY, CoreData.PCraftRef.Pos.X, CoreData.PCraftRef.Pos.Y);
            float Decay = baseVolume;
            float Far = 100f;
            // The distance is square-rooted and scaled linearly: a distance of 50 gives a factor
            // of 1 - 0.8*0.5 = 0.6, and 100 gives 0.2. Anything beyond 100 stays at 0.2, so the
            // volume never drops below a fifth of baseVolume.
            if (DistSqr > (Far * Far))
                Decay *= 0.2f;
            else if (DistSqr == 0f)
                Decay *= 1f;
            else
                Decay *= 1f - 0.8f * (float)System.Math.Sqrt(DistSqr) / Far;
            Rat.Snd.SoundEffecter.PlaySound(id, Decay);
        }

    }
}
