// Stand-in for the PlayStation Mobile runtime (Sce.PlayStation.Core.Audio): plays a Sound.
// No audio is made: Play writes "sound: <path>" to standard error and the playback is over at
// once, so Status is Stopped right after Play and a finished player can be disposed
// (R:Snd/SoundEffecter.cs drops players when they report Stopped).

using System;

namespace Sce.PlayStation.Core.Audio
{
	public class SoundPlayer : IDisposable
	{
		private readonly string fileName;

		internal SoundPlayer(string fileName)
		{
			this.fileName = fileName;
			Volume = 1.0f;
		}

		public float Volume { get; set; }

		public SoundStatus Status
		{
			get { return SoundStatus.Stopped; }
		}

		public void Play()
		{
			Console.Error.WriteLine("sound: " + fileName);
		}

		public void Dispose()
		{
		}
	}
}
