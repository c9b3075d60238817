/*
 * TipsView with no-op line display; DoesShowingLinesEnd always returns true.
 */
namespace Marine.View
{
	using Rat.Wnd;

	public class MessageView : TipsView
	{
		public MessageView()
		{
		}

		public void ShowLinesToEnd()
		{
		}

		public bool DoesShowingLinesEnd()
		{
			return true;
		}
	}
}
