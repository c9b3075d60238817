/*
 * A range of a model's index list, given as start and count, with its own Material instance.
 */
namespace Rat.Mdl
{
	public class Part
	{
		public int BeginIndex = 0;
		public int IndexCount = 0;
		public Material Material = new Material();
	}
}
