// Stand-in for the PlayStation Mobile runtime (Sce.PlayStation.Core.Graphics): the graphics
// context. Nothing is drawn; the render state calls are accepted and dropped. SwapBuffers paces
// the caller at the display's 60 Hz.

using System;
using System.Diagnostics;
using System.Threading;

namespace Sce.PlayStation.Core.Graphics
{
	public class GraphicsContext : IDisposable
	{
		private const int RefreshRate = 60;

		private readonly FrameBuffer screen;
		private readonly Stopwatch clock = Stopwatch.StartNew();

		public GraphicsContext(int width, int height, PixelFormat colorFormat, PixelFormat depthFormat, MultiSampleMode multiSampleMode)
		{
			screen = new FrameBuffer(width, height);
		}

		/// <summary>The screen's frame buffer, as large as the context.</summary>
		public FrameBuffer GetFrameBuffer()
		{
			return screen;
		}

		/// <summary>
		/// Waits for the next 1/60 s tick of the display clock. A late frame simply waits for the
		/// tick after it; missed ticks are not made up.
		/// </summary>
		public void SwapBuffers()
		{
			long period = Stopwatch.Frequency / RefreshRate;
			long next = (clock.ElapsedTicks / period + 1) * period;
			long remaining;
			// Sleep is whole milliseconds, so it rounds up and checks again until the tick is passed.
			while ((remaining = next - clock.ElapsedTicks) > 0)
			{
				Thread.Sleep((int)Math.Ceiling(remaining * 1000.0 / Stopwatch.Frequency));
			}
		}

		public void SetFrameBuffer(FrameBuffer buffer)
		{
		}

		public void SetViewport(int x, int y, int w, int h)
		{
		}

		public void SetShaderProgram(ShaderProgram program)
		{
		}

		public void SetVertexBuffer(int index, VertexBuffer buffer)
		{
		}

		public void SetTexture(int index, Texture texture)
		{
		}

		public void Enable(EnableMode mode)
		{
		}

		public void Disable(EnableMode mode)
		{
		}

		public void SetBlendFunc(BlendFuncMode mode, BlendFuncFactor src, BlendFuncFactor dst)
		{
		}

		public void SetCullFace(CullFaceMode mode, CullFaceDirection frontFace)
		{
		}

		public void SetDepthFunc(DepthFuncMode mode, bool writeMask)
		{
		}

		public void SetClearColor(Vector4 color)
		{
		}

		public void SetClearDepth(float depth)
		{
		}

		/// <summary>Clears colour and depth.</summary>
		public void Clear()
		{
			Clear(ClearMask.Color | ClearMask.Depth);
		}

		public void Clear(ClearMask mask)
		{
		}

		public void DrawArrays(DrawMode mode, int first, int count)
		{
		}

		public void Dispose()
		{
		}
	}
}
