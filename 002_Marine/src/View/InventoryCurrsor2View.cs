/*
 * Draws the grid cursor and eases it toward a target position. SetTarget records the current
 * position as the start and restarts the timer. updateImpl then interpolates both axes with
 * VSDefs.Anim.sub for 0.5 seconds and pulses the scale on every frame. In Equip mode no sprite is
 * drawn, leaving only the motion and the scale pulse.
 */
using Rat;
namespace Marine.View
{
    public class InventoryCurrsor2View : Rat.Wnd.WindowBase
    {
        const float SPANTIME = 0.5f;
        private MODE Mode;
        public enum MODE {
            Normal, Equip,
        }
        /// <summary>
        /// The start is captured when SetTarget is called, so retargeting mid-move continues from
        /// the position reached so far.
        /// </summary>
        private float TargetX;
        private float TargetY;
        private float StartX;
        private float StartY;
        private float CurrentTime;

        public InventoryCurrsor2View(MODE mode = MODE.Normal )
        {
            this.Mode = mode;
            // ビュー設定.
            this.MeshName = "ViewSprite";
            this.HasSprite = true;
            switch (this.Mode)
            {
                case MODE.Normal:
                    this.Left   = -VSDefs.ItemBase.W / 2;
                    this.Right  =  VSDefs.ItemBase.W / 2;
                    this.Bottom = -VSDefs.ItemBase.H / 2;
                    this.Top    =  VSDefs.ItemBase.H / 2;
                    this.SpriteU = VSDefs.ItemBase.U;
                    this.SpriteV = VSDefs.ItemBase.V;
                    this.UWidth  = VSDefs.ItemBase.W;
                    this.VWidth  = VSDefs.ItemBase.H;

                    // Alpha is not set here; only R, G and B take the cursor color.
                    this.ColorR = VSDefs.SIView.ColCursor.R;
                    this.ColorG = VSDefs.SIView.ColCursor.G;
                    this.ColorB = VSDefs.SIView.ColCursor.B;
                    break;
                case MODE.Equip:
                    this.HasSprite = false;
                    break;
            }

            // A two-second repeating effect period, used as the divisor for the scale pulse.
            this.InitialEffectTime = 2f;
            this.RepeatEffet = true;
        }

		public void SetTarget(float x, float y)
        {
            this.CurrentTime = 0f;
            this.TargetX = x;
            this.TargetY = y;
            this.StartX = this.PosX;
            this.StartY = this.PosY;
        }

        protected override void updateImpl( float subTime )
        {
            // After 0.5 seconds the position is no longer written, so it stays where the last
            // interpolation left it.
            if (this.CurrentTime < SPANTIME)
            {
                this.CurrentTime += subTime;
                this.PosX = VSDefs.Anim.sub( this.StartX, this.TargetX, this.CurrentTime, SPANTIME);
                this.PosY = VSDefs.Anim.sub( this.StartY, this.TargetY, this.CurrentTime, SPANTIME);
            }

            // Scale stays between 0.85 and 1.05 around 0.95, with the same factor on both axes.
            this.ScaleX = 0.95f + 0.1f * RatMath.Sin2Pi(this.EffectTime / this.InitialEffectTime);
            this.ScaleY = 0.95f + 0.1f * RatMath.Sin2Pi(this.EffectTime / this.InitialEffectTime);
        }
    } // end of InventoryCurrsor2View
}
