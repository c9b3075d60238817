/*
 * A 3D mesh effect that copies a given rotation, posture, definition and uniform scale. It tints
 * itself blue and fades over a two-second life, then flags itself for removal.
 */
using Sce.PlayStation.Core;
namespace Marine.Actor
{
    public class Vanishing : World3DEffect
    {
        //引数オブジェクトからのコンストラクタ
        public Vanishing(string newMeshFilePath, string newMeshName,
			   MarineObjDef defRef, float newQuatX, float newQuatY, float newQuatZ, float newQuatW,
		       Rat.Mot.Posture postureRef,
		       float newScale)
			:base(newMeshFilePath, newMeshName, false, false)
        {
            DefRef = defRef;

            Quat.X = newQuatX;
            Quat.Y = newQuatY;
            Quat.Z = newQuatZ;
            Quat.W = newQuatW;

            MotPosture = postureRef;

            Scalse.X = newScale;
            Scalse.Y = newScale;
            Scalse.Z = newScale;

            LifeTime = 2f;
        }

        protected override void updateImpl(float subTime)
        {
			Color.X = 0.2f;
			Color.Y = 0.3f;
			Color.Z = 0.5f;
			// Alpha follows the remaining life: 1 at LifeTime 2, and 0.25 with 0.5 seconds left.
			Color.W = LifeTime/2.0f;

            if(LifeTime>0)
			{
				LifeTime -= subTime;
				return;
			}
			// Reached only after LifeTime is no longer positive, so removal is flagged on the
			// update after the countdown ends.
			RemoveMe = true;
		}
	}
}
