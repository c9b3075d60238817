/*
 * Pop-up hint panel with a mat, a body text and a "Hint" label. SetNewLines sets the text, snaps
 * the scale to 0 and shows the panel. Update then eases the scale toward 1, or toward 0 after
 * BeginClosing, and IsClosed reports true once closing has brought ScaleX to 0.
 */
namespace Marine.View
{
	using Rat;
	using Rat.Wnd;

	/// <summary>
	/// Tipsで使う
	/// </summary>
	public class TipsView : WindowBase
	{
		private TextView linesText;

		private InventoryMatView Mat;
		// 開くか閉じるか
		// true:openning
		// false:closing
		private bool opening;
		private float OpenCloseTimer;

		public TipsView()
		{

			this.MeshName = "ViewSprite";
			this.Left = -480;
			this.Right = 480;
			this.Bottom = -272;
			this.Top = 272;
			this.HasSprite = false;
			this.PosX = 480;
			this.PosY = 272;

			this.Mat = new InventoryMatView(this, InventoryMatView.MatType.TIPS);
			this.linesText = new TextView();
			this.linesText.AlignH = AlignH.Left;
			this.linesText.AlignV = AlignV.Top;
			this.linesText.ScaleX = 1.4f;
			this.linesText.ScaleY = 1.4f;
			this.linesText.Mount = this;
			this.linesText.PosX = -200;
			this.linesText.PosY = 20;

			this.ColorR = 1;
			this.ColorG = 1;
			this.ColorB = 1;

			this.Mat.SetAlpha(1f);

			this.SubWindow.Add(this.Mat);
			this.SubWindow.Add(this.linesText);

			TextView HintText = new TextView();
			HintText.Text = "Hint";
			HintText.Mount = this;
			HintText.PosX = -20;
			HintText.PosY = 48;
			HintText.ScaleX = HintText.ScaleY = 1.4f;
			this.SubWindow.Add(HintText);


			this.Hide();
		}

		protected override void updateImpl(float subTime)
		{
			if (this.opening)
			{
				if (this.OpenCloseTimer < 1)
				{
					this.OpenCloseTimer += subTime;
					if (this.OpenCloseTimer > 1)
						this.OpenCloseTimer = 1;

				}

				// The step is 5*subTime per frame, about 0.083 at 1/60 s.
				this.ScaleX = Calcu.GetCloseTo(this.ScaleX, 1, 5 * subTime);
				this.ScaleY = Calcu.GetCloseTo(this.ScaleY, 1, 5 * subTime);
			}
			else
			{
				if (this.OpenCloseTimer < 1)
				{
					this.OpenCloseTimer += subTime;
					if (this.OpenCloseTimer > 1)
						this.OpenCloseTimer = 1;

				}

				this.ScaleX = Calcu.GetCloseTo(this.ScaleX, 0, 5 * subTime);
				this.ScaleY = Calcu.GetCloseTo(this.ScaleY, 0, 5 * subTime);
			}
		}

		public void SetNewLines(string newLines)
		{
			this.opening = true;
			this.linesText.Text = newLines;
			this.OpenCloseTimer = 0;
			// Reopening always starts from scale 0, even if a previous open was mid-animation.
			this.ScaleX = this.ScaleY = 0;
			this.Show();
		}

		public void BeginClosing()
		{
			// Ignored unless opening, so repeated calls don't reset anything.
			if (this.opening)
			{
				this.opening = false;
				this.OpenCloseTimer = 0;
			}
		}

		public bool IsClosed()
		{
			// Needs both closing and a scale at or below 0; a panel that is still opening returns
			// false at any scale.
			if (!this.opening && this.ScaleX <= 0)
			{
				return true;
			}
			return false;
		}
	}
}
