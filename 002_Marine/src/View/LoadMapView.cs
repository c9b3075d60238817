/*
 * Loading indicator made of twelve green bubbles, one every 30 degrees on a wobbling ellipse
 * around the screen centre, plus a "please wait" text with an optional percentage. Each bubble
 * starts its fade-and-shrink cycle 0.1 s after the previous one, so the pulse runs round the ring
 * while the parent moves them all each frame.
 */
namespace Marine.View
{
	using System.Collections.Generic;
	using Rat.Wnd;

	public class LoadMapView : WindowBase
	{
		public static readonly float TIME_SCALE = 0.5f;

		private float CurrentTime;

		private TextView TexPleasewait;

		private List<WindowBase> Bubbles = new List<WindowBase>();

		public LoadMapView()
		{

			this.MeshName = "ViewSprite";
			this.HasSprite = false;
			this.PosX = 480;
			this.PosY = 272;

			float delayTime = 0;
			for (int i = 0; i < 360; i += 30)
			{
				// The x and y passed here are overwritten by the parent on each update.
				Bubble t = new Bubble(this, 0, 0, delayTime);
				t.ColorB = t.ColorR = 0;
				t.ColorG = 1;

				this.SubWindow.Add(t);
				this.Bubbles.Add(t);
				delayTime += 0.2f * TIME_SCALE;
			}

			this.TexPleasewait = new TextView();
			this.TexPleasewait.ColorB = this.TexPleasewait.ColorR = 0;
			this.TexPleasewait.ColorG = 1;
			this.TexPleasewait.Text = "please wait";
			this.TexPleasewait.Mount = this;
			this.TexPleasewait.ScaleX = TexPleasewait.ScaleY = 1.6f;
			this.TexPleasewait.PosX = -70;
			this.TexPleasewait.PosY = -10;

			this.SubWindow.Add(this.TexPleasewait);

		}

		/// <summary>
		/// Shows how far loading has come, as a percentage after the wait text.
		/// </summary>
		public void SetProgress(int amount, int all)
		{
			// Integer percentage, truncated: 3 of 8 gives 300/8 = 37%. all must be non-zero.
			this.TexPleasewait.Text = "please wait " + (amount * 100 / all) + "%";
		}

		protected override void updateImpl(float subTime)
		{
			this.CurrentTime += subTime;
			float rad = VSDefs.Anim.linner(0, (float)(System.Math.PI * 2), this.CurrentTime, 2.4f);

			this.TexPleasewait.ColorA = System.Math.Min(1, VSDefs.Anim.linner(0.25f, 2.5f, this.CurrentTime, 2.4f));


			int count = 0;
			foreach (Bubble b in this.Bubbles)
			{
				// Bubble n sits at 270 - 30n degrees; x uses radius 32.5 (25 * 1.3), and y uses 25
				// with the angle shifted by sin(rad), so at rad 0 bubble 0 is at (0, -25).
				float baserad = (float)(System.Math.PI * (270 - count) / 180);
				float xv = 25 * (float)System.Math.Cos(baserad) * 1.3f;
				float yv = 25 * (float)System.Math.Sin(baserad - (float)System.Math.Sin(rad));

				b.PosX = xv;
				b.PosY = yv;

				count += 30;
			}

			// Wraps after 2.4 s, so the swing and the text fade repeat.
			if (this.CurrentTime > 2.4f)
				this.CurrentTime = 0;
		}

		public class Bubble : WindowBase
		{

			private float CurrentTime;
			private float DelayTime;

			public Bubble(WindowBase mout_src, float x, float y, float delay)
			{
				this.MeshName = "ViewSprite";
				this.HasSprite = true;
				this.SpriteU = VSDefs.LoadBuble.U;
				this.SpriteV = VSDefs.LoadBuble.V;
				this.UWidth = VSDefs.LoadBuble.W;
				this.VWidth = VSDefs.LoadBuble.H;
				this.Left = -this.UWidth / 2;
				this.Right = this.UWidth / 2;
				this.Top = this.VWidth / 2;
				this.Bottom = -this.VWidth / 2;
				this.Mount = mout_src;
				this.PosX = x;
				this.PosY = y;
				this.ColorA = 0;

				this.CurrentTime = 0;
				this.DelayTime = delay;

			}

			protected override void updateImpl(float subTime)
			{
				this.DelayTime -= subTime;
				// Stays at alpha 0 until its delay has run out.
				if (this.DelayTime > 0)
					return;
				this.CurrentTime += subTime;

				float a = VSDefs.Anim.sub(1.5f, 0, this.CurrentTime, 1.6f);
				float s = VSDefs.Anim.linner(1.2f, 0.175f, this.CurrentTime, 1.1f);

				this.ColorA = System.Math.Min(a, 1);
				this.ScaleX = this.ScaleY = System.Math.Min(s, 0.5f);

				// Repeats every 1.2 s (2.4 * TIME_SCALE).
				if (this.CurrentTime > 2.4f * TIME_SCALE)
					this.CurrentTime = 0;

			}
		}


	}
}
