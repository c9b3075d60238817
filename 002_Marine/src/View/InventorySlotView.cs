using Rat;
namespace Marine.View
{
    /// <summary>
    /// The frame of one inventory slot: the ItemBase sprite, tinted by whoever holds it.
    /// </summary>
    public class InventorySlotView : Rat.Wnd.WindowBase
    {
        public InventorySlotView()
        {
            // ビュー設定.
            this.MeshName = "ViewSprite";
            this.HasSprite = true;
            this.Left   = -VSDefs.ItemBase.W / 2;
            this.Right  =  VSDefs.ItemBase.W / 2;
            this.Bottom = -VSDefs.ItemBase.H / 2;
            this.Top    =  VSDefs.ItemBase.H / 2;
            this.SpriteU = VSDefs.ItemBase.U;
            this.SpriteV = VSDefs.ItemBase.V;
            this.UWidth  = VSDefs.ItemBase.W;
            this.VWidth  = VSDefs.ItemBase.H;
        }
    }
}
