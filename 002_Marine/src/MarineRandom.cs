/*
 * A shared random source. GetInt returns 0 to max-1, and GetFloat returns multiples of 0.00001
 * from 0 to 0.99999.
 */
namespace Marine
{
    public static class MarineRandom
	{
		public static System.Random random = new System.Random();
	    public static int GetInt(int max){return (int)random.Next(max);}
		public static float GetFloat(){return (float)random.Next(0,100000) * 0.00001f;}        //０から0.9999の値が取れる
	}
}
