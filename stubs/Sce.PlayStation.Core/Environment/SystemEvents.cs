// Stand-in for the PlayStation Mobile runtime (Sce.PlayStation.Core.Environment): system events.
// The stand-in is never minimised or restored, so the events are never raised.

using System;

namespace Sce.PlayStation.Core.Environment
{
	public static class SystemEvents
	{
#pragma warning disable CS0067 // never raised here
		public static event EventHandler<MinimizedEventArgs> OnMinimized;
		public static event EventHandler<RestoredEventArgs> OnRestored;
#pragma warning restore CS0067

		/// <summary>Processes pending system events (there are none); true while the app runs.</summary>
		public static bool CheckEvents()
		{
			return true;
		}
	}
}
