/*
 * Draws one explosion sprite that lasts one second and fades as it ages. Its size is set by
 * scaling the sprite rectangle in the constructor, not through Scalse.
 */
using System.Collections.Generic;

namespace Marine.Actor
{
	public class Explosion : World2DEffect
	{
		public Explosion()
			:base()
		{
			LifeTime = 1.0f;
			spriteWidth = 10.0f;
			spriteHeight = 10.0f;
			centerX = 5.0f;
			centerY = 5.0f;
		}

		/// <summary>
		/// Width, height and pivot are all multiplied by newScale so the sprite stays centred;
		/// newScale 2 gives a 20 by 20 sprite pivoted at 10, 10.
		/// </summary>
		public Explosion(float newScale)
			: base()
		{
			LifeTime = 1.0f;
			spriteWidth = 10.0f * newScale;
			spriteHeight = 10.0f * newScale;
			centerX = 5.0f * newScale;
			centerY = 5.0f * newScale;
		}

		protected override void updateImpl(float subTime)
		{
			updateEffect(subTime);


			// Alpha equals the remaining life, so it goes from 1 to 0 over the one-second
			// lifetime.
			Color.W = LifeTime;
		}

		protected override string getAnimName()
		{
			return "Explosion";
		}

		protected override SpriteAnim createAnim()
		{
			SpriteAnim anim = new SpriteAnim();
			anim.Loop = false;
			
			anim.Frames.Add(new SpriteAnimFrame(256.0f, 0.0f, 0.0f, 0, 0, 106, 118));
			anim.Frames.Add(new SpriteAnimFrame(256.0f, 0.0f, 0.25f, 106, 0, 106, 118));
			anim.Frames.Add(new SpriteAnimFrame(256.0f, 0.0f, 0.5f, 0, 118, 106, 118));
			// Frames change every 0.25 seconds, and the non-looping animation holds the last frame
			// to the end.
			anim.Frames.Add(new SpriteAnimFrame(256.0f, 0.0f, 0.75f, 106, 118, 106, 118));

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
