/*
 * Keeps a static queue of error messages behind one shared lock; Peek and Dequeue return null
 * instead of throwing when the queue is empty.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core.Environment;

namespace Rat.Err
{
	public static class ErrorManager
	{
		private static object syncObj = new object(); // マルチスレッド用
		private static Queue<string> errors = new Queue<string>();
		private const int MaxQueueCount = 10;

		public static void Enqueue(string newMessage)
		{
			lock (syncObj)
			{
				// queueが満杯であれば、最も古いデータを削除。
				if (errors.Count > MaxQueueCount)
				{
					// The check runs before adding, so with 11 messages queued the oldest is
					// dropped and the count goes back to 11.
					errors.Dequeue();
				}
				errors.Enqueue(newMessage);
			}
		}

		public static string Peek()
		{
			lock (syncObj)
			{
				if (errors.Count == 0)
				{
					return null;
				}

				return errors.Peek();
			}
		}

		public static string Dequeue()
		{
			lock (syncObj)
			{
				if (errors.Count == 0)
				{
					return null;
				}

				return errors.Dequeue();
			}
		}
	}
}
