// Stand-in for the PlayStation Mobile runtime (Sce.PlayStation.Core.Graphics): frame buffer.
// The screen's buffer has the graphics context's size; a created one takes the size of its
// colour target's texture.

using System;

namespace Sce.PlayStation.Core.Graphics
{
	public class FrameBuffer : IDisposable
	{
		private int width;
		private int height;

		public FrameBuffer()
		{
		}

		internal FrameBuffer(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public int Width
		{
			get { return width; }
		}

		public int Height
		{
			get { return height; }
		}

		public void SetColorTarget(RenderTarget target)
		{
			width = target != null && target.texture != null ? target.texture.width : 0;
			height = target != null && target.texture != null ? target.texture.height : 0;
		}

		public void Dispose()
		{
		}
	}
}
