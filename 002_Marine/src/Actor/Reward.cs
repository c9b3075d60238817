/*
 * Holds the data for one reward: a weapon type and base level, DropRatio, an optional specific
 * weapon, a reward type and two mod levels that default to -1.
 */
using Marine.Gear;

namespace Marine.Actor
{
	public class Reward
	{
		public Marine.Gear.WeaponType WType = WeaponType.Burst;
		public int BaseLevel;

		public float DropRatio = 1.0f;

		public Marine.Gear.Weapon SpecificWeapon = null;

		public RewardType RType = RewardType.SpecificAmmo;
		public int ModLevelA = -1;
		public int ModLevelB = -1;
	}

}
