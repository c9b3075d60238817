/*
 * Enumerations for what an item drop gives, how long it stays, and sprite alpha blending.
 */
using Rat.Mot;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace Marine.Actor
{
	public enum DropType
	{
		Weapon,
		Ammo,
		O2,
	}
	public enum DropStayType
	{
		Infinit,
		TillDeath,
		Temporary,
	}
	public enum AlphaBlend
	{
		Normal,
		Add,
	}
}
