using Marine.Gear;
using Rat;
using Rat.Wnd;

namespace Marine.View
{
	// アイテム切り替え機能の管理（アセンブリ用）
	public class AssemblyItemStacksView : ItemStacksViewContainor
	{
		//################################
		//	ItemStacksView2 を管理するコンテナビュー.
		//################################

		public AssemblyItemStacksView(Gear.Inventory inventory, int colSize, int rowSize)
		{
			// Passing true builds the assembly layout.
			this.Core = new ItemStacksView2(inventory, colSize, rowSize, true);
			this.Core.Mount = this;
			this.SubWindow.Add(Core);
		}
		
	} // end of class AssemblyItemStacksView
}// end of namespace Marine.View
