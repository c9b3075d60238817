/*
 * Base class for the containers that hold one ItemStacksView2. It sets up an empty, spriteless 10
 * by 10 frame at the origin and advances the delayed motion each frame. Subclasses create Core,
 * mount it and add it to SubWindow.
 */
using Marine.Gear;
using Rat;
using Rat.Wnd;

namespace Marine.View
{
	// アイテム切り替え機能の管理.
	public class ItemStacksViewContainor : DelayLinnerView
    {
		//################################
		//	ItemStacksView2 を管理するコンテナビュー.
		//################################
        public ItemStacksView2 Core;

        public ItemStacksViewContainor()
        {
            this.MeshName = "ViewSprite";
            this.Left = 0f;
            this.Right = 10f;
            this.Bottom = 0f;
            this.Top = 10f;
            this.HasSprite = false;
            this.SpriteU = 0f;
            this.SpriteV = 0f;
            this.UWidth = 0f;
            this.VWidth = 0f;
            this.PosX = 0f;
            this.PosY = 0f;
        }

		protected override void updateImpl(float subTime)
        {
			this.updateDelayLinner(subTime);
        }
    } // end of class ItemStacksViewContainor
}// end of namespace Marine.View
