// Stand-in for the PlayStation Mobile runtime (Sce.PlayStation.Core.Input): the touch screen.
// The stand-in has no touch screen, so no point is ever down.

using System.Collections.Generic;

namespace Sce.PlayStation.Core.Input
{
	public static class Touch
	{
		public static List<TouchData> GetData(int deviceIndex)
		{
			return new List<TouchData>();
		}
	}
}
