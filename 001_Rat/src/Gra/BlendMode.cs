/*
 * Five blend modes; None is zero and so is the enum's default value.
 */
namespace Rat.Gra
{
	public enum BlendMode
	{
		None,
		Alpha,
		Add,
		Sub,
		And
	}
}
