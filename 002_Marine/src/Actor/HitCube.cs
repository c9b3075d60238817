/*
 * Holds a collision sphere made of a radius, a bone index, a read-only local offset and a writable
 * position. The position starts equal to the offset and is left for other code to overwrite.
 */
using Rat;

namespace Marine.Actor
{
    /// <summary>
    /// 当たり判定
    /// </summary>
    public class HitCube
    {
        public readonly float localPosX;
        public readonly float localPosY;
        public readonly float localPosZ;
        public readonly int BoneIndex;

        public float posX;
        public float posY;
        public float posZ;
        public float radius = 1f;
        public HitCube(float newRadius, float newPosX, float newPosY, float newPosZ, int newBoneIndex)
        {
            radius = newRadius;
            localPosX = newPosX;
            localPosY = newPosY;
            localPosZ = newPosZ;
            BoneIndex = newBoneIndex;

            // The position starts out equal to the local offset. It stays that way until other
            // code writes posX, posY and posZ.
            posX = newPosX;
            posY = newPosY;
            posZ = newPosZ;
        }
    }
}
