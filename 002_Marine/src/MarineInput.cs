/*
 * Maps the enter and cancel actions to the gamepad's circle and cross buttons. CircleIsEnter
 * decides which button is enter, cancel is always the other one, and Toggle swaps the two.
 */
namespace Marine
{
	public static class MarineInput
	{
		public static bool CircleIsEnter = true;
		public static void Toggle(){if(CircleIsEnter){CircleIsEnter=false;return;}CircleIsEnter=true;}
		public static bool CheckTrigEnter() { if(CircleIsEnter){return Rat.Inp.GPad.Instance().CheckTrigCircle();} return Rat.Inp.GPad.Instance().CheckTrigCross();}
		public static bool CheckTrigCancel(){ if(CircleIsEnter){return Rat.Inp.GPad.Instance().CheckTrigCross();}  return Rat.Inp.GPad.Instance().CheckTrigCircle();}
	}
}
