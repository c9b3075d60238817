/*
 * Two additive sprite effects for an enemy laser. Laser is the beam: UpdateLaser lengthens it,
 * refreshes its life and aims it each frame, while updateImpl shrinks its length, thins its width
 * down to a floor of 1, and ties its alpha to LifeTime. LaserRoot is a glow at the beam's base
 * whose scale is proportional to its remaining LifeTime.
 */
namespace Marine.Actor {
	using System.Collections.Generic;

	using Sce.PlayStation.Core;

	/// <summary>
	/// エネミーのレーザー。
	/// </summary>
	public class Laser : World2DEffect {
		float widthScale = 1.0f;

		public Laser(float newWidthScale) {
			LifeTime = 0.5f;
			// The beam starts with zero length; with centerX at 0, its length extends from the
			// position outward.
			spriteWidth = 0f;
			spriteHeight = 5f * newWidthScale;
			centerX = 0f;
			centerY = 0.5f;
			Blend = AlphaBlend.Add;
			Color.X = 1f;
			Color.Y = 1f;
			Color.Z = 1f;
			Color.W = 0.5f;

			widthScale = newWidthScale;
		}

		protected override void updateImpl (float subTime) {
			// If UpdateLaser and this method run with the same subTime, the net growth is 250 - 50
			// = 200 units per second; after the calls stop, the beam retracts at 50 per second and
			// is clamped at 0.
			spriteWidth -= 50f * subTime;
			if (spriteWidth < 0) {
				spriteWidth = 0f;
			}

			// Alpha equals the remaining LifeTime, so it starts at 0.5 and fades out after
			// UpdateLaser calls stop.
			Color.W = LifeTime * 1f;

			// With a width scale of 1, the height falls from 5 to its floor of 1 after 0.4 s;
			// centerY is then reset so the beam stays centred on its axis.
			spriteHeight -= 10f * widthScale * subTime;
			if (spriteHeight < 1) {
				spriteHeight = 1;
			}
			centerY = spriteHeight * 0.5f;
			updateEffect(subTime);
		}

		protected override string getAnimName() {
			return "Laser";
		}
		protected override SpriteAnim createAnim() {
			SpriteAnim anim = new SpriteAnim();
			anim.Loop = true;
			anim.Frames.Add(new SpriteAnimFrame(0f, 0f, 0f,
				19f, 424f, 111f, 19.0f));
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

		public void UpdateLaser (float subTime, float posX, float posY, float rad) {
			spriteWidth += 250f * subTime;
			LifeTime = 0.5f;

			Pos.X = posX;
			Pos.Y = posY;
			// The added pi points the sprite in the opposite direction to rad.
			Angle.Rad = rad + (float)System.Math.PI;
		}
	}

	/// <summary>
	/// エネミーのレーザー根元。
	/// </summary>
	public class LaserRoot : World2DEffect {
		float initialScale = 1.0f;

		public LaserRoot(float scale) {
			LifeTime = 0.1f;
			this.spriteWidth = 10f;
			this.spriteHeight = 10f;
			this.centerX = 5f;
			this.centerY = 5f;
			this.Blend = AlphaBlend.Add;
			this.Color.X = 1f;
			this.Color.Y = 1f;
			this.Color.Z = 1f;
			this.Color.W = 1f;

			initialScale = scale;
		}

		protected override void updateImpl (float subTime) {
			// At the initial LifeTime of 0.1 this gives 10 × scale × 0.1, which is exactly the
			// given scale; it then shrinks in step with LifeTime.
			Scalse.X = 10f * initialScale * LifeTime;
			Scalse.Y = 10f * initialScale * LifeTime;
			updateEffect(subTime);
		}

		protected override string getAnimName() {
			return "LaserRoot";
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
	}
}
