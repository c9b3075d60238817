// Stand-in for the PlayStation Mobile runtime (Sce.PlayStation.Core.Input): one touch point.
// The stand-in has no touch screen, so Touch.GetData returns none.

namespace Sce.PlayStation.Core.Input
{
	public struct TouchData
	{
		public TouchStatus Status;
		public float X;
		public float Y;
	}
}
