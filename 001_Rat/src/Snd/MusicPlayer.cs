/*
 * Plays one looping background track at a time from files under /Application/Data/ and remembers
 * its relative path. PlayBGM ignores a request for the path already recorded. Otherwise it
 * disposes the current track and player and starts the new one, while Dispose clears the path so
 * the same file can be loaded again. The pause, resume and volume calls do nothing when no player
 * exists, and IsPlaying compares only the path, so it stays true while the track is paused.
 */
using Sce.PlayStation.Core.Audio;
using System.IO;

namespace Rat.Snd
{
	public static class MusicPlayer
	{
		static string playingPath = "";
		static Bgm bgm = null;
		static BgmPlayer mainPlayer = null;

		// 解放
		public static void Dispose()
		{
			if (mainPlayer != null)
			{
				mainPlayer.Dispose();
			}
			if (bgm != null)
			{
				bgm.Dispose();
			}
			mainPlayer = null;
			bgm = null;
			playingPath = "";
		}

		// 定期更新
		public static void Update()
		{
		}

		// BGMを再生する
		public static void PlayBGM(string filePath, float vol)
		{

			// 指定したアセットが再生中だったら何もしない
			if (playingPath == filePath)
			{
				return;
			}

			// 既に再生中のBGMを解放しておく
			Dispose();

			bgm = new Bgm(Path.Combine("/Application/Data/", filePath));
			mainPlayer = bgm.CreatePlayer();
			mainPlayer.PlaybackRate = 1.0f;
			mainPlayer.Volume = vol;
			mainPlayer.Loop = true;
			mainPlayer.Play();

			playingPath = filePath;
		}

		// 再生中かどうかを調べる
		public static bool IsPlaying(string filePath)
		{

			// 指定したアセットが再生中ならOK
			if (playingPath == filePath)
			{
				return true;
			}

			// 再生されていない
			return false;
		}

		// 一時停止
		public static void PauseBGM()
		{

			// 何も再生していなかったらやめる
			if (mainPlayer == null)
			{
				return;
			}

			// Pausing only from Playing leaves a stopped or already paused track unchanged.
			if (mainPlayer.Status == BgmStatus.Playing)
			{
				mainPlayer.Pause();
			}
		}

		public static void ResumeBGM()
		{

			// 何も再生していなかったらやめる
			if (mainPlayer == null)
			{
				return;
			}

			if (mainPlayer.Status == BgmStatus.Paused)
			{
				mainPlayer.Resume();
			}
		}

		public static string GetPlayingFilePath()
		{
			return playingPath;
		}

		public static void SetBGMVolume(float src)
		{

			// 何も再生していなかったらリターン
			if (mainPlayer == null)
			{
				return;
			}

			// 既に指定のボリュームの設定がされていたらなにもしない
			if (mainPlayer.Volume == src)
			{
				return;
			}

			// ボリューム変更
			mainPlayer.Volume = src;
		}

		public static float GetBGMVolume()
		{
			if (mainPlayer == null)
			{
				return 1.0f;
			}

			return mainPlayer.Volume;
		}

		public static bool IsBGMStopped()
		{
			if (mainPlayer == null)
			{
				// Having no player counts as stopped, so this is true before the first PlayBGM
				// call and after Dispose.
				return true;
			}

			if (mainPlayer.Status == BgmStatus.Stopped)
			{
				return true;
			}

			return false;
		}
	}
}
