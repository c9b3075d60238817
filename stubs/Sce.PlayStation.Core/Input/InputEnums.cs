// Stand-in for the PlayStation Mobile runtime (Sce.PlayStation.Core.Input): pad buttons and
// touch status.

using System;

namespace Sce.PlayStation.Core.Input
{
	[Flags]
	public enum GamePadButtons
	{
		Left = 1 << 0,
		Up = 1 << 1,
		Right = 1 << 2,
		Down = 1 << 3,
		Square = 1 << 4,
		Cross = 1 << 5,
		Circle = 1 << 6,
		Triangle = 1 << 7,
		L = 1 << 8,
		R = 1 << 9,
		Start = 1 << 10,
		Select = 1 << 11,
	}

	public enum TouchStatus
	{
		None,
		Down,
		Move,
	}
}
