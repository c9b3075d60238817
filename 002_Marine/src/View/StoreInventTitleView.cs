/*
 * Shows the title banner of the store screens: a background mat and one large localized title
 * whose text the mode picks at construction. The title is fixed once built; a different mode needs
 * a new view.
 */
namespace Marine.View
{
	// 購買系のタイトル画像を扱う
    public class StoreInventTitleView : DelayLinnerView
    {
        public enum MODE
        {
        	ASSEMBLY,		// 装備
        	MANAGE,			// 武器管理
        	PROFILE ,			// プロフィール
            MAP ,
        };
       
        public StoreInventTitleView(MODE mode)
        {
        	
            this.MeshName = "ViewSprite";
            this.Left   = 0.0F ;
            this.Right  = 200.0F;
            this.Bottom = -200.0F;
            this.Top    = 0.0F ;
            this.HasSprite = false;
            this.ScaleX = 1.0F;
            this.ScaleY = 1.0F;
            this.AlignH = Rat.AlignH.Center;
            this.AlignV = Rat.AlignV.Bottom;

        	
        	// 操作説明のヘルプ部品
        	SubWindow.Add( new View.InventoryMatView(this , InventoryMatView.MatType.TITLE ) );
            
            TextView title = new TextView();
            title.MeshName = "ViewSprite";
            title.Mount = this;
            // A mode not listed here leaves the title text unset.
            switch (mode)
            {
                case MODE.ASSEMBLY: title.Text = Language.Words["ソウビ"]; break;
                case MODE.MANAGE: title.Text = Language.Words["ブキカンリ"]; break;
                case MODE.PROFILE: title.Text = Language.Words["アチーブメント"]; break;
                case MODE.MAP: title.Text = Language.Words["マップ"]; break;
            }
            
            // Drawn at twice the normal size, at x -360 and y 130 from this view's origin.
            title.ScaleX = 2.0f;
            title.ScaleY = 2.0f;
            title.PosX   = -360;
            title.PosY   = 130;
            this.SubWindow.Add(title);
        }
        
        
        /// <summary>
        /// Passes the frame time to the base class's updateDelayLinner.
        /// </summary>
        protected override void updateImpl(float subTime)
        {
        	updateDelayLinner(subTime);
        	       
        }
    }
}
