/*
 * A small additively blended glow sprite that stays alive only while its owner keeps calling
 * UpdateLightBall, since each call resets LifeTime to 0.1 and moves the sprite. On each update,
 * the scale and alpha feed into one another through sine terms, which makes the glow flicker.
 */
namespace Marine.Actor {
	using System.Collections.Generic;

	using Sce.PlayStation.Core;

	/// <summary>
	/// プレイヤーの周りに光る玉。
	/// </summary>
	public class PurpleBall : World2DEffect {
		public PurpleBall(float newColorR, float newColorG, float newColorB) {
			LifeTime = 0.1f;
			spriteWidth = 5f;
			spriteHeight = 5f;
			centerX = 2.5f;
			centerY = 2.5f;
			Blend = AlphaBlend.Add;
			Color.X = newColorR;
			Color.Y = newColorG;
			Color.Z = newColorB;
			Color.W = 0.5f;
		}
		protected override void updateImpl (float subTime) {
			// Each line reads a value another line wrote: X uses last frame's Y, Y uses last
			// frame's alpha, and alpha uses the new X. This keeps scale within 0.6 to 1.0 and
			// alpha within 0.2 to 1.0 before scaling.
			Scalse.X = 0.8f + 0.2f * (float)System.Math.Sin(Scalse.Y * 77.7);
			Scalse.Y = 0.8f + 0.2f * (float)System.Math.Sin(Color.W * 17.7);
			Color.W = 0.6f + 0.4f * (float)System.Math.Sin(Scalse.X * 17.7);
			// Lets the owner dim the whole flicker; at the default of 1 the range above is
			// unchanged.
			Color.W *= ColorAlphaBase;
			updateEffect(subTime);
		}

		protected override string getAnimName() {
			return "PurpleBall";
		}
		protected override SpriteAnim createAnim() {
			SpriteAnim anim = new SpriteAnim();
			anim.Loop = true;
			anim.Frames.Add(new SpriteAnimFrame(0f, 0f, 0f,
				0f, 354f, 64f, 64f));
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

		public void UpdateLightBall (float subTime, float posX, float posY) {
			// Refreshing LifeTime on every call is what keeps the glow from expiring.
			LifeTime = 0.1f;

			Pos.X = posX;
			Pos.Y = posY;
		}

		public float ColorAlphaBase = 1.0f;
	}
}
