/*
 * Tracks whether the app is running: the flag starts true, OnMinimized clears it and OnRestored
 * sets it again, with every access under one lock.
 */
using System;

namespace Rat.Sys
{
	public static class DeviceStatus
	{
		static Object syncObj = new Object();
		static bool isRunning = true;

		public static void OnRestored()
		{
			lock (syncObj)
			{
				isRunning = true;	// 実行中
			}
		}

		public static void OnMinimized()
		{
			lock (syncObj)
			{
				isRunning = false;	// 停止中
			}
		}

		public static bool IsRunning()
		{
			lock (syncObj)
			{
				return isRunning;
			}
		}
	}
}
