// Stand-in for the PlayStation Mobile runtime (Sce.PlayStation.Core): 2D vector, plain data.

namespace Sce.PlayStation.Core
{
	public struct Vector2
	{
		public float X;
		public float Y;

		public Vector2(float x, float y)
		{
			X = x;
			Y = y;
		}
	}
}
