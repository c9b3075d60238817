/*
 * Draws a sprite arrow mounted on a parent window that bobs up and down around a fixed point.
 * Switch flips it to point the other way by swapping its texture region. updateImpl turns the
 * elapsed time into a vertical offset from VSDefs.Anim.sub. Its timer restarts every cycle.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;

using Rat.Wnd;

namespace Marine.View
{
	public class InfoArrowView : WindowBase
	{

		private static float SpanTime = 0.5f;
		private float CurrentTime = 0f;
		private bool Invers = false;
		private float PX = 380;
		private float PY = 122;

		public InfoArrowView(WindowBase mount_src)
		{
			MeshName = "ViewSprite";
			
			PosX = this.PX;
			PosY = this.PY;
			Left = -(VSDefs.Arrow.W/2);
			Right = (VSDefs.Arrow.W/2);
			Bottom = -(VSDefs.Arrow.H/2);
			Top = (VSDefs.Arrow.H/2);
			
			HasSprite = true;
			SpriteU = VSDefs.Arrow.U;
			SpriteV = VSDefs.Arrow.V;
			UWidth = VSDefs.Arrow.W; 
			VWidth = VSDefs.Arrow.H;
			
			this.Mount = mount_src;

			this.ScaleX = 1f;
			this.ScaleY = 1f;
		}

		public void Switch()
		{
			this.Invers = !this.Invers;
			if (!this.Invers)
			{
				SpriteU = VSDefs.Arrow.U;
				SpriteV = VSDefs.Arrow.V;
				UWidth = VSDefs.Arrow.W; 
				VWidth = VSDefs.Arrow.H;
			}
			else
			{
				// Starting at the far corner with negative widths reads the region backwards in
				// both U and V, so the same art is mirrored on both axes.
				SpriteU = VSDefs.Arrow.U + VSDefs.Arrow.W;
				SpriteV = VSDefs.Arrow.V + VSDefs.Arrow.H;
				UWidth = -VSDefs.Arrow.W; 
				VWidth = -VSDefs.Arrow.H;
			}
		}

		protected override void updateImpl(float subTime)
		{
			// The bob direction follows the orientation: the inverted arrow moves by +15 and the
			// normal one by -15.
			var d = this.Invers ? 1f : -1f;
			this.CurrentTime += subTime;
			var o = VSDefs.Anim.sub(d * 15.0f, 0f, this.CurrentTime, SpanTime);
			this.PosY = this.PY + o;
			// The timer wraps once it passes 2.0 s (0.5 + 1.5), so the offset is recomputed from
			// time zero every two seconds.
			if (this.CurrentTime > (SpanTime + 1.5f))
			{
				this.CurrentTime = 0f;
			}
		}
	}
}
