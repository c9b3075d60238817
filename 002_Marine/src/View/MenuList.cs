/*
 * Phase enumerations for an equipment assembly flow and for inventory management.
 */
using Rat.Wnd;
namespace Marine.View
{
	public enum AssemblyPhase
	{
		SelectEquip,	//パワーパックセレクト
		LoadAmmo,
		SelectWeapon,
		Close,	//デッキから帰還できます
		ValidateDel,
	}
	public enum InventManagePhase
	{
		SelectWeapon,
		ValidateDel,
		Close,	//デッキから帰還できます
	}
}
