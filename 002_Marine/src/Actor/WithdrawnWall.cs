/*
 * An additively blended 40 by 40 sprite effect with a one-second LifeTime. Its colour is
 * recomputed from LifeTime after updateEffect runs, using the square of LifeTime, so the colour
 * falls off faster as LifeTime approaches zero.
 */
namespace Marine.Actor {
	using System.Collections.Generic;

	using Sce.PlayStation.Core;
	using Rat;

	public class WithdrawnWall : World2DEffect {
		public WithdrawnWall() {
			LifeTime = 1.0f;
			spriteWidth = 40f;
			spriteHeight = 40f;
			centerX = 20f;
			centerY = 20f;
			Blend = AlphaBlend.Add;
		}
		protected override void updateImpl (float subTime) {
			updateEffect(subTime);
			// With LifeTime 0.5 the factor is 0.25, which gives an RGB of 0.525, 0.3 and 0.75; at
			// LifeTime 1.0 the channels are 2.1, 1.2 and 3.0.
			Color.X = 2.1f * LifeTime * LifeTime;
			Color.Y = 1.2f * LifeTime * LifeTime;
			Color.Z = 3.0f * LifeTime * LifeTime;
			Color.W = 1.0f;
		}
		protected override string getAnimName() {
			return "WithdrawnWall";
		}
		protected override SpriteAnim createAnim() {
			SpriteAnim anim = new SpriteAnim();
			anim.Loop = false;
			anim.Frames.Add(new SpriteAnimFrame(0f, 0f, 0f,
				297f, 429f, 82f, 82f));
			anim.Frames.Add(new SpriteAnimFrame(0f, 0f, 1f,
				297f, 429f, 82f, 82f));
			return anim;
		}

		public override void GetSpriteWorldRect (
			ref List<float> posList,
			ref List<float> uvList,
			ref List<float> colorList,
			ref int count
		) {
			addPos(ref posList);
			addUV(ref uvList);
			addColor(ref colorList);
			++count;
		}
	}
}
