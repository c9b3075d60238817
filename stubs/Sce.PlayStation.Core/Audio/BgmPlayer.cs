// Stand-in for the PlayStation Mobile runtime (Sce.PlayStation.Core.Audio): plays a Bgm.
// No audio is made: Play writes "bgm: <path>" to standard error. Status follows the calls:
// Stopped, Playing after Play, Paused after Pause, Playing after Resume, Stopped after Dispose.

using System;

namespace Sce.PlayStation.Core.Audio
{
	public class BgmPlayer : IDisposable
	{
		private readonly string fileName;
		private BgmStatus status = BgmStatus.Stopped;

		internal BgmPlayer(string fileName)
		{
			this.fileName = fileName;
			Volume = 1.0f;
			PlaybackRate = 1.0f;
		}

		public float Volume { get; set; }

		public float PlaybackRate { get; set; }

		public bool Loop { get; set; }

		public BgmStatus Status
		{
			get { return status; }
		}

		public void Play()
		{
			Console.Error.WriteLine("bgm: " + fileName);
			status = BgmStatus.Playing;
		}

		public void Pause()
		{
			if (status == BgmStatus.Playing)
			{
				status = BgmStatus.Paused;
			}
		}

		public void Resume()
		{
			if (status == BgmStatus.Paused)
			{
				status = BgmStatus.Playing;
			}
		}

		public void Dispose()
		{
			status = BgmStatus.Stopped;
		}
	}
}
