/*
 * Draws one short-lived sprite bubble. It drifts by its velocity, grows by a fixed spread rate
 * each second and fades out over its last 0.2 seconds. It returns the same animation key as
 * Cavitation, so both classes share one cached animation.
 */
using System.Collections.Generic;

namespace Marine.Actor
{
	public class BladeCavitation : World2DEffect
	{
		float spreadSpeed;
		
		public BladeCavitation(float initialScale, float newSpreadSpeed)
			: base()
		{
			spreadSpeed = newSpreadSpeed;
			// The half-second life also bounds how far the bubble drifts and how much it grows.
			LifeTime = 0.5f;
			
			spriteWidth = 3.0f;
			spriteHeight = 3.0f;
			centerX = 1.5f;
			centerY = 1.5f;
			Scalse.X = initialScale;
			Scalse.Y = initialScale;
		}

		protected override void updateImpl(float subTime)
		{
			updateEffect(subTime);

			Color.W = 0.9f;
			if (LifeTime < 0.2f)
			{
				// Alpha stays at 0.9 until less than 0.2 seconds remain, then falls linearly; with
				// LifeTime 0.1 it is 0.9 * 0.5 = 0.45.
				Color.W *= LifeTime / 0.2f;
			}

			Pos.X += Veloc.X * subTime;
			Pos.Y += Veloc.Y * subTime;

			// Growth is linear in time; for example, spreadSpeed 4 adds about 2.0 to the scale
			// over the whole 0.5-second life.
			Scalse.X += spreadSpeed * subTime;
			Scalse.Y += spreadSpeed * subTime;
		}
		protected override string getAnimName()
		{
			return "Cavitation";
		}

		protected override SpriteAnim createAnim()
		{
			SpriteAnim anim = new SpriteAnim();
			anim.Loop = false;

			anim.Frames.Add(new SpriteAnimFrame(0.0f, 0.0f, 0.0f, 0, 0, 128, 128));
			anim.Frames.Add(new SpriteAnimFrame(0.0f, 0.0f, 0.3f, 128, 0, 128, 128));
			anim.Frames.Add(new SpriteAnimFrame(0.0f, 0.0f, 0.4f, 0, 128, 128, 128));
			anim.Frames.Add(new SpriteAnimFrame(0.0f, 0.0f, 0.5f, 128, 128, 128, 128));

			return anim;
		}

		public override void GetSpriteWorldRect(ref List<float> posList, ref List<float> uvList, ref List<float> colorList, ref int count)
		{
			addPos(ref posList);
			addUV(ref uvList);
			addColor(ref colorList);

			// One call adds one quad: eight position floats, eight UV floats and four color
			// floats.
			count++;
		}
	}
}
