// Stand-in for the PlayStation Mobile runtime (Sce.PlayStation.Core.Graphics): 2D texture.
// A file-backed texture must exist (FileNotFoundException otherwise, as on the device); the
// file's content is not decoded, so a blank placeholder will do.

namespace Sce.PlayStation.Core.Graphics
{
	public class Texture2D : Texture
	{
		// Size of a created (render target) texture; a frame buffer using it as colour target
		// reports this size. File-backed textures are not decoded and report 0.
		internal readonly int width;
		internal readonly int height;

		public Texture2D(int width, int height, bool mipmap, PixelFormat format, PixelBufferOption option)
		{
			this.width = width;
			this.height = height;
		}

		public Texture2D(string fileName, bool mipmap)
		{
			StandInFile.Open(fileName);
		}
	}
}
