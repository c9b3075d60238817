using Marine.Gear;
using Rat;
using Rat.Wnd;

namespace Marine.View
{
	// アイテム切り替え機能の管理（配置替え用）
	public class InventManageItemStacksView : ItemStacksViewContainor
	{
		//################################
		//	ItemStacksView2 を管理するコンテナビュー.
		//################################

		public InventManageItemStacksView(Gear.Inventory inventory, int colSize, int rowSize)
		{
			// Passing false builds the item management layout.
			this.Core = new ItemStacksView2(inventory, colSize, rowSize, false);
			this.Core.Mount = this;
			this.SubWindow.Add(Core);
		}
        
    } // end of class InventManageItemStacksView
}// end of namespace Marine.View
