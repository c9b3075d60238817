using Rat.Math;
using Rat.Mot;
using Rat.MyLinq;
using Rat.Obj;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;

namespace Marine.Actor
{
	public enum DropType
	{
		Weapon,
		Ammo,
		O2,
	}
	/// <summary>
	/// Sets how long a dropped item stays.
	/// </summary>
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
