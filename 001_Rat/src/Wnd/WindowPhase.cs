/*
 * Three window phases in declaration order; Appear is zero, so it is the default.
 */
namespace Rat.Wnd
{
	public enum WindowPhase
	{
		Appear,
		Stay,
		Disappear
	}
}
