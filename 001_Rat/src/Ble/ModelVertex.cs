/*
 * One vertex stored as flat fields: a position, four bone indices with four matching weights, a UV
 * pair and an RGBA colour.
 */
namespace Rat.Ble
{
	public struct ModelVertex
	{
		public float PosX;
		public float PosY;
		public float PosZ;

		// Bone
		public int Bone0;
		public int Bone1;
		public int Bone2;
		public int Bone3;
		public float Weights0;
		public float Weights1;
		public float Weights2;
		public float Weights3;

		public float U;
		public float V;

		public float ColorR;
		public float ColorG;
		public float ColorB;
		public float ColorA;
	}
}
