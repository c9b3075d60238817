// Stand-in for the PlayStation Mobile runtime (Sce.PlayStation.Core): float math constants.

namespace Sce.PlayStation.Core
{
	public static class FMath
	{
		public const float PI = (float)System.Math.PI;
	}
}
