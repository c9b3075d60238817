// Stand-in for the PlayStation Mobile runtime (Sce.PlayStation.Core.Audio): player states.

namespace Sce.PlayStation.Core.Audio
{
	public enum SoundStatus
	{
		Stopped,
	}

	public enum BgmStatus
	{
		Stopped,
		Playing,
		Paused,
	}
}
