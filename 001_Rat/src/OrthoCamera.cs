/*
 * Holds only a public texture file path field and an empty constructor.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace Rat
{
	public class OrthoCamera
	{
		public string TexFilePath;
		
		public OrthoCamera()
		{
			
		}
	}

}
