/*
 * Caches sound effects by integer ID and plays each on a new player, so one effect can overlap
 * itself. Players stay in a list until Update finds them stopped, disposes them and removes them.
 * All members lock the same object, and because the lock is re-entrant, Update calling
 * CheckAndDisposeSoundPlayer inside its own lock does not block.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core.Audio;
using System.IO;

namespace Rat.Snd
{
	public static class SoundEffecter
	{
		static Object syncObject = new Object();
		static DisposableDict<int, Sound> sounds = new DisposableDict<int, Sound>();
		static List<SoundPlayer> soundPlayers = new List<SoundPlayer>();

		// 解放
		public static void Dispose()
		{
			lock (syncObject)
			{
			}
		}

		// 定期更新
		public static void Update()
		{
			lock (syncObject)
			{
				soundPlayers.RemoveAll(CheckAndDisposeSoundPlayer);
			}
		}
		public static bool CheckAndDisposeSoundPlayer(SoundPlayer player)
		{
			lock (syncObject)
			{
				if (player.Status == SoundStatus.Stopped)
				{
					player.Dispose();
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		// サウンドをロードする
		public static void LoadSound(int iD, string filePath)
		{
			// An ID that is already loaded keeps its first sound, even if another path is passed.
			lock (syncObject)
			{
				// もうロードしていたらリターン
				if (!sounds.ContainsKey(iD))
				{
					// ロード
					sounds.Add(iD, new Sound(Path.Combine("/Application/Data/", filePath)));
				}
			}
		}

		// ロードされているか
		public static bool IsLoaded(int iD)
		{
			lock (syncObject)
			{
				// もうロードしていたらOK
				if (sounds.ContainsKey(iD))
				{
					return true;
				}

				return false;
			}
		}

		// ロードしたサウンドを再生する
		public static void PlaySound(int iD, float volume)
		{
			lock (syncObject)
			{
				// Expects iD to have been loaded by LoadSound, and the new player is kept until
				// Update sees it stopped.
				SoundPlayer player = sounds[iD].CreatePlayer();
				player.Volume = volume;
				player.Play();
				soundPlayers.Add(player);
			}
		}
	}
}
