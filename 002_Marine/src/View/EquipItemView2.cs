/*
 * Wraps an EquipItemCore2 in an invisible frame and ties selection to its phases. DoSelect starts
 * the in-motion and ENABLE. DoDeselect starts the out-motion and TO_DISABLE, which fades the slot
 * with CurrentSelect cleared.
 */
namespace Marine.View
{
    public class EquipItemView2 : DelayLinnerView
    {
        public EquipItemCore2 Core;

        public EquipItemView2(int eq_idx)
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

            this.Core = new EquipItemCore2(this, eq_idx);
            this.SubWindow.Add(this.Core);
        }


        public void DoSelect()
        {
            Core.goInMotion();

            this.Core.CurrentTime2Hide = 0;
            this.Core.SetPhase( EquipItemCore2.PHASE.ENABLE );
        }

        public void DoDeselect()
        {
            Core.goOutMotion();

            // From ENABLE or DISABLE alike, the fade restarts at alpha 0.5 because SetPhase resets
            // the timer.
            this.Core.SetPhase( EquipItemCore2.PHASE.TO_DISABLE );
        }

		protected override void updateImpl(float subTime)
        {
			this.updateDelayLinner(subTime);
        }
    } // end of class EquipItemView2
} // end of namespace Marine.View
