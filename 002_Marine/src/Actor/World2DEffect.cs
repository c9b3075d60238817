/*
 * Base class for flat sprite effects. It shares one cached SpriteAnim per name across all
 * instances and advances life and animation time. It writes each sprite as one quad into the
 * caller's position, UV and color lists.
 */
using System.Collections.Generic;

namespace Marine.Actor
{
	public abstract class World2DEffect : WorldEffect
	{
		public float AnimTime = 0.0f;
		protected SpriteAnim animRef;

		protected float spriteWidth = 1.0f;
		protected float spriteHeight = 1.0f;

		protected float centerX = 0.5f;
		protected float centerY = 0.5f;

		/// <summary>
		/// Static and keyed only by getAnimName, so classes returning the same name share whichever
		/// animation was created first.
		/// </summary>
		public static Dictionary<string, SpriteAnim> Anims = new Dictionary<string, SpriteAnim>();

		public World2DEffect()
			: base("", "", false, false)
		{
			MeshInfo.IsSprite = true;

			// This runs inside the base constructor, before the subclass constructor body, so
			// getAnimName and createAnim must not rely on fields set there.
			animRef = getAnim();
		}

		protected abstract string getAnimName();
		protected abstract SpriteAnim createAnim();
		
		protected SpriteAnim getAnim()
		{
			string key = getAnimName();

			if (!Anims.ContainsKey(key))
			{
				Anims.Add(key, createAnim());
			}
	
			return Anims[key];
		}

		protected virtual void updateEffect(float timeChange)
		{
			if (LifeTime > 0)
			{
				LifeTime -= timeChange;
			}
			else
			{
				// RemoveMe is set on the first update after LifeTime has reached zero or below,
				// not on the update that crosses zero.
				RemoveMe = true;
			}

			AnimTime += timeChange;

			if (animRef.Loop && AnimTime > animRef.EndTime)
			{
				// Looping wraps by keeping the overshoot: EndTime 1, RestartTime 0.2 and AnimTime
				// 1.1 give 0.3.
				AnimTime = animRef.RestartTime + (AnimTime - animRef.EndTime);
			}
		}

		protected void addPos(ref List<float> posList)
		{
			// The corners go in order: offset, +width, +width and +height, +height. Each is
			// rotated, then scaled, then moved to Pos.
			for (int i = 0; i < 4; i++)
			{
				float x = -1.0f * centerX;
				float y = -1.0f * centerY;

				if (i == 1)
				{
					x += spriteWidth;
				}
				if (i == 2)
				{
					x += spriteWidth;
				}
				if (i == 2)
				{
					y += spriteHeight;
				}
				if (i == 3)
				{
					y += spriteHeight;
				}

				if (Angle.Rad != 0)
				{
					Angle.TransPoint(ref x, ref y, x, y);
				}

				x *= Scalse.X;
				y *= Scalse.Y;

				posList.Add(Pos.X + x);
				posList.Add(Pos.Y + y);
				
			}
		}

		protected void addUV(ref List<float> uvList)
		{
			int animFrameIndex = 0;

			// Calc animation frame ////
			int i;
			for (i = 0; i < animRef.Frames.Count; i++)
			{
				animFrameIndex = i;
				
				// The first frame whose Time is at or after AnimTime is chosen, or the last frame
				// if none is. With frames at 0, 0.3, 0.4 and 0.5, an AnimTime of 0.35 shows the
				// 0.4 frame.
				if (animRef.Frames[i].Time >= AnimTime)
				{
					break;
				}
			}
			//////////////////////////////

			SpriteAnimFrame frame = animRef.Frames[animFrameIndex];
			// UVs follow the same corner order as addPos, with the first two corners taking the
			// frame's bottom edge (Top + Height).
			uvList.Add(frame.Left);
			uvList.Add(frame.Top + frame.Height);

			uvList.Add(frame.Left + frame.Width);
			uvList.Add(frame.Top + frame.Height);

			uvList.Add(frame.Left + frame.Width);
			uvList.Add(frame.Top);

			uvList.Add(frame.Left);
			uvList.Add(frame.Top);
		}

		protected void addColor(ref List<float> colorList)
		{
			// A single color is added per sprite, not one per corner.
			colorList.Add(Color.X);
			colorList.Add(Color.Y);
			colorList.Add(Color.Z);
			colorList.Add(Color.W);
		}

	}

}
