// Stand-in for the PlayStation Mobile runtime (Sce.PlayStation.Core.Graphics): depth buffer.
// The code only holds and disposes one.

using System;

namespace Sce.PlayStation.Core.Graphics
{
	public class DepthBuffer : IDisposable
	{
		public void Dispose()
		{
		}
	}
}
