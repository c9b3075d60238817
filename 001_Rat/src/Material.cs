/*
 * Carries the texture file path for a model part; the constructor sets nothing.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace Rat
{
	public class Material
	{
		public string TexFilePath;
		
		public Material()
		{
			
		}
	}
}
