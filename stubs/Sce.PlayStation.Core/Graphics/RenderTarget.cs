// Stand-in for the PlayStation Mobile runtime (Sce.PlayStation.Core.Graphics): a texture level
// used as a frame buffer's colour target.

namespace Sce.PlayStation.Core.Graphics
{
	public class RenderTarget
	{
		internal readonly Texture2D texture;

		public RenderTarget(Texture2D texture, int level)
		{
			this.texture = texture;
		}
	}
}
