/*
 * Draws one slower, longer-lived bubble. It lasts three seconds, moves only vertically by its
 * velocity, grows at a fixed rate and fades over its final second. Its key and frames match
 * BladeCavitation, so whichever class is built first fills the shared cache entry.
 */
using System.Collections.Generic;

namespace Marine.Actor
{
	public class Cavitation : World2DEffect
	{
		float spreadSpeed;
		
		public Cavitation(float initialScale, float newSpreadSpeed)
			: base()
		{
			spreadSpeed = newSpreadSpeed;
			LifeTime = 3.0f;
			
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

			// Only the Y velocity is applied, so any X velocity set on this effect has no effect
			// on its position.
			Pos.Y += Veloc.Y * subTime;

			Color.W = 0.9f;
			if (LifeTime < 1.0f)
			{
				// Alpha holds at 0.9 until less than 1.0 second remains, then scales with the
				// remaining time; LifeTime 0.25 gives 0.225.
				Color.W *= LifeTime / 1.0f;
			}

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
			// addUV shows the first frame whose time is at or after AnimTime, so the last frame
			// stays on screen from 0.4 seconds until removal.
			anim.Frames.Add(new SpriteAnimFrame(0.0f, 0.0f, 0.5f, 128, 128, 128, 128));

			return anim;
		}

		public override void GetSpriteWorldRect(ref List<float> posList, ref List<float> uvList, ref List<float> colorList, ref int count)
		{
			addPos(ref posList);
			addUV(ref uvList);
			addColor(ref colorList);

			count++;
		}
	}
}
