/*
 * Phases of the menu scene: main menu, manage, map and profile.
 */
namespace  Marine.Scene
{
	public enum MenuScenePhase
	{
		MainMenu,
		Manage,
		Map,
		Profile,
	}
}
