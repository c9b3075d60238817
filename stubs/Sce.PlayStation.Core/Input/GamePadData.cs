// Stand-in for the PlayStation Mobile runtime (Sce.PlayStation.Core.Input): one frame of pad state.

namespace Sce.PlayStation.Core.Input
{
	public struct GamePadData
	{
		/// <summary>Buttons held this frame.</summary>
		public GamePadButtons Buttons;
		/// <summary>Buttons held this frame and not in the previous one.</summary>
		public GamePadButtons ButtonsDown;
		/// <summary>Buttons held in the previous frame and not in this one.</summary>
		public GamePadButtons ButtonsUp;
		public float AnalogLeftX;
		public float AnalogLeftY;
		public float AnalogRightX;
		public float AnalogRightY;
	}
}
