/*
 * Short-lived bubble effect that spins, drifts along walls by its velocity and fades in then out
 * over a half-second LifeTime. It removes itself as soon as a move leaves its position unchanged,
 * and adds one quad to the shared sprite buffers per call.
 */
namespace Marine.Actor
{
	using System.Collections.Generic;
	using Sce.PlayStation.Core;

	public class CurrentBubble : World2DEffect
	{
		public CurrentBubble()
		{
			LifeTime = 0.5f;
			spriteWidth = 3;
			spriteHeight = 3;
			centerX = spriteWidth / 2.0f;
			centerY = spriteHeight / 2.0f;

			Scalse.X = 1.6f;
			Scalse.Y = 1.6f;
			// Starts invisible; updateImpl sets the real alpha each frame.
			Color.W = 0f;
		}

		protected override void updateImpl(float subTime)
		{
			this.updateEffect(subTime);
			var oldx = this.Pos.X;
			var oldy = this.Pos.Y;
			this.moveAlongWall(this.Veloc.X * subTime, this.Veloc.Y * subTime);
			// The comparison is exact, so a zero velocity, or a wall blocking both axes, removes
			// the bubble.
			if (this.Pos.X == oldx && this.Pos.Y == oldy)
				this.RemoveMe = true;

			this.Angle.Rotate(20f * subTime);

			// Alpha ramps up while LifeTime is between 0.5 and 0.25 and down below it: 0.4 gives
			// (0.5-0.4)/0.25 = 0.4, 0.1 gives 0.1/0.25 = 0.4, and exactly 0.25 keeps 1.
			this.Color.W = 1f;
			if (this.LifeTime > 0.25f)
				this.Color.W *= (0.5f - this.LifeTime) / 0.25f;
			if (this.LifeTime < 0.25f)
				this.Color.W *= this.LifeTime / 0.25f;

		}

		protected override string getAnimName()
		{
			return "CurrentBubble";
		}

		protected override SpriteAnim createAnim()
		{
			SpriteAnim anim = new SpriteAnim();
			anim.Loop = false;
			anim.Frames.Add(new SpriteAnimFrame(0, 0, 0f, 0, 0, 128, 128));
			anim.Frames.Add(new SpriteAnimFrame(0, 0, 0.6f, 128 * 1, 0 * 128, 128, 128));
			anim.Frames.Add(new SpriteAnimFrame(0, 0, 0.8f, 128 * 0, 1 * 128, 128, 128));
			anim.Frames.Add(new SpriteAnimFrame(0, 0, 1f, 128 * 1, 1 * 128, 128, 128));
			return anim;
		}

		public override void GetSpriteWorldRect(ref List<float> posList, ref List<float> uvList, ref List<float> colorList, ref int count)
		{
			this.addPos(ref posList);
			this.addUV(ref uvList);
			this.addColor(ref colorList);
			count++;
		}


	}
}
