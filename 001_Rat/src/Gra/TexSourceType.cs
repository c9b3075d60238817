/*
 * Two source kinds, File and Generated; File is zero, so it is the default.
 */
namespace Rat.Gra
{
	public enum TexSourceType
	{
		File,
		Generated
	}
}
