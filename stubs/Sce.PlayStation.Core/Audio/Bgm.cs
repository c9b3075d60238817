// Stand-in for the PlayStation Mobile runtime (Sce.PlayStation.Core.Audio): a piece of music.
// The file must exist (FileNotFoundException otherwise); it is not decoded.

using System;

namespace Sce.PlayStation.Core.Audio
{
	public class Bgm : IDisposable
	{
		private readonly string fileName;

		public Bgm(string fileName)
		{
			StandInFile.Open(fileName);
			this.fileName = fileName;
		}

		public BgmPlayer CreatePlayer()
		{
			return new BgmPlayer(fileName);
		}

		public void Dispose()
		{
		}
	}
}
