/*
 * Enumerations for weapon special modifiers, whether gear is generic or unique, and weapon
 * categories.
 */
using Marine.Gear;

namespace Marine.Gear
{
    //マジックナンバー撲滅
	//特殊効果
	public enum Modifier
	{
		None,
		HighRate,
		LongRange,
		HighSpeed,
		Tranquil,
		WeightSaved,
	}
	//オリジン
	public enum Origin
	{
		Generic,
		Unique,
	}
	//カテゴリ
	public enum WeaponType
	{
		Burst,
		Spread,
		Homing,
		Explosive,
		Mine,
	}
}
