// Stand-in for the PlayStation Mobile runtime (Sce.PlayStation.Core.Graphics): texture base class.
// Nothing is uploaded or sampled, so the wrap mode has no effect.

using System;

namespace Sce.PlayStation.Core.Graphics
{
	public abstract class Texture : IDisposable
	{
		protected Texture()
		{
		}

		public void SetWrap(TextureWrapMode mode)
		{
		}

		public virtual void Dispose()
		{
		}
	}
}
