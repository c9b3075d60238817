// Stand-in for the PlayStation Mobile runtime (Sce.PlayStation.Core.Environment): arguments of
// SystemEvents.OnRestored.

using System;

namespace Sce.PlayStation.Core.Environment
{
	public class RestoredEventArgs : EventArgs
	{
	}
}
