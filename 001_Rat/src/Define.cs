/*
 * Horizontal and vertical alignment choices, each starting with an Origin value.
 */
namespace Rat
{
	public enum AlignH
	{
		Origin,
		Left,
		Center,
		Right,
	}

	public enum AlignV
	{
		Origin,
		Top,
		Center,
		Bottom,
	}
}
