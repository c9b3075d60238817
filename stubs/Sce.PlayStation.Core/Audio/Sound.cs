// Stand-in for the PlayStation Mobile runtime (Sce.PlayStation.Core.Audio): a sound effect.
// The file must exist (FileNotFoundException otherwise); it is not decoded.

using System;

namespace Sce.PlayStation.Core.Audio
{
	public class Sound : IDisposable
	{
		private readonly string fileName;

		public Sound(string fileName)
		{
			StandInFile.Open(fileName);
			this.fileName = fileName;
		}

		public SoundPlayer CreatePlayer()
		{
			return new SoundPlayer(fileName);
		}

		public void Dispose()
		{
		}
	}
}
