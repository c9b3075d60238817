/*
 * Wraps an EquipItemCore for one equipment slot in an invisible frame and passes itself as the
 * core's mount. It forwards selection and the color mode to the core. The core's RefInventory
 * still has to be assigned through the public Core field.
 */
namespace Marine.View
{
	// ################################
	// アセンブリ画面用（パーツ1個分）
	// ################################
    public class EquipItemView : DelayLinnerView
    {
        public EquipItemCore Core;

        public EquipItemView(int eq_idx)
        {
            // スプライトは描画しない.
            this.MeshName = "ViewSprite";
            this.Left   = 0;
            this.Right  = 200;
            this.Bottom = -200;
            this.Top    = 0;
            this.HasSprite = false;
            this.ScaleX = 1;
            this.ScaleY = 1;
            this.AlignH = Rat.AlignH.Left;
            this.AlignV = Rat.AlignV.Top;

            this.Core = new EquipItemCore(this, eq_idx);
            this.SubWindow.Add(this.Core);
        }


        public void DoSelect()
        {
            // Starts the core's in-motion; DoDeselect starts its out-motion.
            Core.goInMotion();
        }

        public void DoDeselect()
        {
            Core.goOutMotion();
        }

        /// <param name="index">0:normal 1:move 2:counter</param>
        public void SetActive(int index)
        {
            Core.SetActive(index);
        }

		protected override void updateImpl(float subTime)
        {
			this.updateDelayLinner(subTime);
        }
    } // end of class EquipItemView
} // end of namespace Marine.View
