/*
 * Bundles a render target with its frame and depth buffers. Dispose releases Buffer and Deapth and
 * nulls them so a second call does nothing, while Target is not disposed here; FrameBuffEntry owns
 * one FrameBuff and releases it from Dispose or from its finalizer.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Environment;

namespace Rat.Gra
{
	public class FrameBuff : IDisposable
	{
		public int Width;
		public int Height;
		public RenderTarget Target;
		public FrameBuffer Buffer;
		public DepthBuffer Deapth;
		
		public string TexID = "";

		public void Dispose ()
		{
			if(Buffer != null)
			{
				Buffer.Dispose();
				Buffer = null;
			}
			if(Deapth != null)
			{
				Deapth.Dispose();
				Deapth = null;
			}
		}
	}

	public class FrameBuffEntry : IDisposable
	{
		public string Name;
		public FrameBuff Buffs = null;
		
		~FrameBuffEntry()
		{
			Dispose();
		}

		public void Dispose()
		{
			if (Buffs != null)
			{
				Buffs.Dispose();
				Buffs = null;
			}
		}

		public FrameBuff GetBuffRef()
		{
			return Buffs;
		}
	}
}
