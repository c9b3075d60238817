/*
 * Results a main menu can return, from None through Exit.
 */
namespace Marine.View
{
	public enum MainMenuResult
	{
		None,
		Profile,
		Invent,
		Map,
		Exit,
	}
}
