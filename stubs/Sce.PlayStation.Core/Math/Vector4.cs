// Stand-in for the PlayStation Mobile runtime (Sce.PlayStation.Core): 4D vector (also colours), plain data.

namespace Sce.PlayStation.Core
{
	public struct Vector4
	{
		public float X;
		public float Y;
		public float Z;
		public float W;

		public Vector4(float x, float y, float z, float w)
		{
			X = x;
			Y = y;
			Z = z;
			W = w;
		}
	}
}
