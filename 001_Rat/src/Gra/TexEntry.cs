/*
 * Wraps one texture, which is either loaded from a path under /Application/Data/ or handed in
 * directly. File-backed textures unload when idle: Update accumulates elapsed time, UsingThis
 * resets it, and once it exceeds 3 seconds the texture is disposed. GetTexRef then reloads it
 * lazily. Generated textures are never unloaded by Update and cannot be reloaded.
 */
using System;
using System.IO;


using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace Rat.Gra
{
	public class TexEntry : IDisposable
	{
		private TexSourceType sourceType;
		private string srcPath = "";
		private Texture2D texture2D;
		
		private float time = 0.0f;
		
		public TexEntry ()
		{
		}
		
		~TexEntry()
		{
			this.Dispose();
		}
		
		public void Dispose()
		{
			if( texture2D != null)
			{
				texture2D.Dispose();
				texture2D = null;
			}
		}
		
		public void SetFromFile( string path)
		{
			sourceType = TexSourceType.File;
			srcPath = path;
			this.loadFromFile();
		}
		
		public void SetTexture( Texture2D newTex)
		{
			sourceType = TexSourceType.Generated;
			srcPath = "";
			texture2D = newTex;
		}
		
		public Texture2D GetTexRef()
		{
			if( texture2D == null)
			{
				this.loadFromFile();
			}
			return( texture2D);
		}
		
		public void UsingThis()
		{
			time = 0.0f;
		}
		public void Update( float subTime)
		{
			if( sourceType == TexSourceType.File)
			{
				// The check runs before time is added, so disposal happens on the first Update
				// after the limit is crossed.
				if( time > 3.0f)	// 3.0 seconds passed without using
				{
					this.Dispose();
					return;
				}
				time += subTime;
			}
		}
		
		private void loadFromFile()
		{
			if( sourceType == TexSourceType.File)
			{
				// Any previous texture is released before loading, so a reload does not leak it.
				this.Dispose();
				string path = Path.Combine( "/Application/Data/", srcPath);
				texture2D = new Texture2D( path, false);
				texture2D.SetWrap( TextureWrapMode.Repeat);
			}
		}
	}
}
