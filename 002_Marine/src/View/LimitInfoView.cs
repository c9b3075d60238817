/*
 * Shows the oxygen weight and the load limit, with labels, on two mats. UpdateStatus clamps and
 * prints the oxygen value. updateImpl keeps the number steady while it is positive; otherwise it
 * recolors the number and pulses it in a two-phase cycle. The load limit is set once in the
 * constructor and is not changed again here.
 */
using Rat;
using Marine.Gear;

namespace Marine.View
{
	// ############################
	// 積載量 / 酸素リミット 等の機能.
	// ############################
    public class LimitInfoView : DelayLinnerView
	{
		/// <summary>
		/// Last clamped value; updateImpl reads it each frame to choose between the steady and the
		/// pulsing display.
		/// </summary>
		private int O2Val;

		private ItemNumberView O2Weight = new ItemNumberView(5, true, false );
		private ItemNumberView WeightLimit = new ItemNumberView(5, true, false );

		/// <summary>
		/// Blink state, where 0 waits and 1 animates. Together with CurrentTime it keeps its value
		/// while the oxygen is positive, so the cycle resumes where it stopped.
		/// </summary>
		private int Phase;
		private float CurrentTime;

		public LimitInfoView()
        {
			this.MeshName = "ViewSprite";
			this.Top = 0;
			this.Left = 0;
			this.Right = 200;
			this.Bottom = -200;
			this.HasSprite = false;
			this.ScaleX = 1f;
			this.ScaleY = 1f;

			// 枠
			var base_alpha = new InventoryMatView(this, InventoryMatView.MatType.O2_WEIGHT);
			this.SubWindow.Add(base_alpha);
			var base_beta = new InventoryMatView(this, InventoryMatView.MatType.WEIGHT_LIMIT);
			this.SubWindow.Add(base_beta);
			
			//「酸素重量」「積載限界」
			var text01 = new TextView();
			// The label text is looked up in Language.Words by key.
			text01.Text = Language.Words["酸素重量"];
			text01.PosX = -475;
			text01.PosY = -170;
			text01.ScaleX = 1f;
			text01.ScaleY = 1f;
			text01.Mount = this;
			this.SubWindow.Add(text01);
			var text02 = new TextView();
			text02.Text = Language.Words["積載限界"];
			text02.PosX = -475;
			text02.PosY = -225;
			text02.ScaleX = 1f;
			text02.ScaleY = 1f;
			text02.Mount = this;
			this.SubWindow.Add(text02);			
			
			// 酸素重量 / 積載限界
			O2Weight.PosX = -300;
			O2Weight.PosY = -195;
			O2Weight.ScaleX = 0.9f;
			O2Weight.ScaleY = 0.9f;
			O2Weight.ColumnSpan = -8f;
			O2Weight.SetNumber("999g");
			O2Weight.Mount = this;
			this.SubWindow.Add(O2Weight);

			WeightLimit.PosX = -300;
			WeightLimit.PosY = -250;
			WeightLimit.ScaleX = 0.9f;
			WeightLimit.ScaleY = 0.9f;
			WeightLimit.ColumnSpan = -8f;
			// Prints 400 right-aligned in four characters, giving " 400g".
			WeightLimit.SetNumber(string.Format("{0,4}g", 400));
			WeightLimit.Mount = this;
			this.SubWindow.Add(WeightLimit);

		} // end of LimitInfoView()

		public void UpdateStatus(int o2val)
        {
			// Clamping keeps the number within four characters before "g". Example: 1500 gives "
			// 999g", -2000 gives "-999g" and 42 gives "  42g".
			if (o2val < -999){ 
				o2val = -999;
			}
			else if (o2val > 999){
				o2val = 999;
			}
			this.O2Val = o2val;
			// 酸素重量
			O2Weight.SetNumber(string.Format("{0,4}g", o2val));			
		} // end of UpdateStatus()


		protected override void updateImpl(float subTime)
        {
			this.updateDelayLinner(subTime);
			// Positive oxygen resets alpha, color 6 and scale 1 on every frame and skips the
			// timer.
			if (this.O2Val > 0){
				O2Weight.SetAlpha(1f);
				O2Weight.SetColor3(6);
				O2Weight.ScaleX = 1f;
				O2Weight.ScaleY = 1f;
				return;
			}
			O2Weight.SetColor3(5);
			this.CurrentTime += subTime;
			switch (Phase){
				default : break;
				case 0 : // 明るい状態
					// Phase 0 only waits for 0.3 seconds.
					if (this.CurrentTime > 0.3f){ // 低下
						this.CurrentTime = 0f;
						Phase++;
					}
					break;
				case 1 : // 暗め状態への移行
					var a = 1.2f;
					var b = 1.0f;
					// Scale is driven by VSDefs.Anim.add between 1.2 and 1.0, and alpha by
					// VSDefs.Anim.linner between 0 and 1, both over a 0.15-second span. The phase
					// then holds until 0.3 seconds before returning to 0.
					O2Weight.ScaleX =
					O2Weight.ScaleY = VSDefs.Anim.add(a , b, this.CurrentTime, 0.15f);
					O2Weight.SetAlpha( VSDefs.Anim.linner(0.0f , 1f , this.CurrentTime, 0.15f ));
					if (this.CurrentTime > 0.3f)
					{
						this.CurrentTime = 0f;
						Phase = 0; // 明るい状態
					}
					break;
			}
		} // end of updateImpl()
	} // end of LimitInfoView
}
