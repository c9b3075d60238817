/*
 * An interface for main menu entries, each providing a DoStart method.
 */
namespace Marine.View
{
	public interface IMainMenuItem
	{
		void DoStart();
	}
}
