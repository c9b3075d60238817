/*
 * A short-lived, centred square 2D effect sprite, sized by the constructor's scale. It fades as
 * its half-second life runs down and, when asked, appends one quad of position, UV and colour data
 * to the caller's shared lists.
 */
using System.Collections.Generic;

namespace Marine.Actor
{
	public class Impulse : World2DEffect
	{
		public Impulse(float newScale)
		{
			LifeTime = 0.5f;

			spriteWidth  = 1f * newScale;
			spriteHeight = 1f * newScale;
			centerX = 0.5f * newScale;
			centerY = 0.5f * newScale;
		}

		protected override void updateImpl(float subTime)
	    {
			updateEffect(subTime);
			// LifeTime starts at 0.5, so doubling it gives alpha 1 at spawn; with 0.25 left, alpha
			// is 0.5.
			Color.W = LifeTime*2.0f;
		}

		//アニメ
		protected override string getAnimName()
		{ 
			return "Impulse";
		}
		protected override SpriteAnim createAnim()
		{
			SpriteAnim anim = new SpriteAnim();
			anim.Loop = false;
			//節約
			anim.Frames.Add(new SpriteAnimFrame(0,0,  0.0f, 154f, 376f, 132f, 132f));
			// Both frames use the same texture rectangle, so the non-looping animation shows one
			// fixed image.
			anim.Frames.Add(new SpriteAnimFrame(0,0,  1.0f, 154f, 376f, 132f, 132f));
			return anim;
		}

	    public override void GetSpriteWorldRect(ref List<float> posList, ref List<float> uvList, ref List<float> colorList, ref int count)
	    {
			addPos(ref posList);
			addUV(ref uvList);
			addColor(ref colorList);
			// The caller's count is raised by one for each quad appended.
			count++;
	    }

	}
}
