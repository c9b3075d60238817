/*
 * A material defaults to opaque white, with an empty name and no texture path.
 */
namespace Rat.Mdl
{
	public class Material
	{
		public string Name = "";
		public float ColorR = 1.0f;
		public float ColorG = 1.0f;
		public float ColorB = 1.0f;
		public float ColorA = 1.0f;
		public string TexPath = "";
	}
}
