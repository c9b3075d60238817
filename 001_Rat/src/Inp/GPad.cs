/*
 * Polls one game pad and the first touch point once per frame and answers queries about them.
 * Update must run each frame before any query: it stores this frame's pad state, keeps the
 * previous touch for deltas, and advances the per-direction hold timers that drive key repeat.
 * Scan queries report held buttons, Trig queries report buttons pressed this frame, Release
 * reports a button let go, and Repeat reports auto-repeat. Queries without the Debug suffix return
 * false while debug console mode is set, and the Debug variants read the same data regardless.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Rat;

namespace Rat.Inp
{
	public class GPad
	{
		private static GPad instance = null;
		private GamePadData	lastPadData = new GamePadData();
		/// <summary>
		/// Index of the device read by both GamePad.GetData and Touch.GetData.
		/// </summary>
		private int deviceIndex;
		/// <summary>
		/// Refreshed by Update from the first touch point; holds the initial value when no touch
		/// is present.
		/// </summary>
		private TouchData lastTouchData = new TouchData();
		/// <summary>
		/// The touch stored by the previous Update, which GetTouchSubPos subtracts from the current
		/// one.
		/// </summary>
		private TouchData oldTouchData = new TouchData();
		/// <summary>
		/// Hold time, in the same units as Update's subTime, after which a held direction starts
		/// repeating, and the time taken off on each repeat; both are 0 until Initialize runs.
		/// </summary>
		private float repeatStartTime;
		private float repeatInterval;
		/// <summary>
		/// Accumulated hold time of each direction, reset to 0 on any frame that direction is not
		/// held.
		/// </summary>
		private float pressTimeUp;
		private float pressTimeDown;
		private float pressTimeLeft;
		private float pressTimeRight;
		private bool debugConsole;
		private GPad() { }
		public static GPad Instance(){
			if(instance == null){
				instance = new GPad();
			}
			return instance;
		}
		/// <summary>
		/// Without this call both values are 0, so a direction held for one Update already has a
		/// hold time above 0 and reports a repeat every frame.
		/// </summary>
		public void Initialize(float newRepeatStartTime, float newRepeatInterval){
			repeatStartTime = newRepeatStartTime;
			repeatInterval = newRepeatInterval;
		}
		public bool Update(float subTime){
			lastPadData = GamePad.GetData(deviceIndex);
			oldTouchData = lastTouchData;
			var touches = Touch.GetData(deviceIndex);
			lastTouchData = (touches.Count > 0) ? touches[0] : new TouchData();
			
			// Pulling a timer back by one interval before adding this frame's time makes a repeat
			// fire once per interval. With start 0.5, interval 0.1 and subTime 1/60, a timer at
			// 0.517 drops to 0.417 and rises to 0.433, and it reads false until it passes 0.5
			// again about six frames later. This spacing holds only while the interval is larger
			// than subTime.
			if( pressTimeUp > repeatStartTime )
				pressTimeUp -= repeatInterval;
			if( pressTimeDown > repeatStartTime )
				pressTimeDown -= repeatInterval;
			if( pressTimeLeft > repeatStartTime )
				pressTimeLeft -= repeatInterval;
			if( pressTimeRight > repeatStartTime )
				pressTimeRight -= repeatInterval;
			
			// The timers use the Debug scan checks, so they keep counting while debug console mode
			// hides input from the normal queries.
			if( CheckScanUpDebug() )
				pressTimeUp += subTime;
			else
				pressTimeUp = 0;
			if( CheckScanDownDebug() )
				pressTimeDown += subTime;
			else
				pressTimeDown = 0;
			if( CheckScanLeftDebug() )
				pressTimeLeft += subTime;
			else
				pressTimeLeft = 0;
			if( CheckScanRightDebug() )
				pressTimeRight += subTime;
			else
				pressTimeRight = 0;
			
			return true;
		}
		public void GetTouchingPos(out bool valid, out float posX, out float posY){
			valid = false;
			posX = 0;
			posY = 0;
			// Down and Move count as touching; any other status leaves valid false and the
			// position at 0, 0.
			if( lastTouchData.Status == TouchStatus.Down 
			  || lastTouchData.Status == TouchStatus.Move ){
				valid = true;
				posX = lastTouchData.X;
				posY = lastTouchData.Y;
			}
		}
		public void GetTouchSubPos(out bool valid, out float posX, out float posY){
			valid = false;
			posX = 0;
			posY = 0;
			// A delta needs a moving touch now and a previous touch whose status is not None:
			// moving from 100, 50 to 103, 48 gives 3, -2.
			if( lastTouchData.Status == TouchStatus.Move 
			&& oldTouchData.Status != TouchStatus.None ){
				valid = true;
				posX = (float)(lastTouchData.X - oldTouchData.X);
				posY = (float)(lastTouchData.Y - oldTouchData.Y);
			}
		}
		
		/// <summary>
		/// Analog values are returned as read by the last Update, with no dead zone applied here.
		/// </summary>
		public float GetAnalogLX(){
			return lastPadData.AnalogLeftX;
		}
		public float GetAnalogLY(){
			return lastPadData.AnalogLeftY;
		}	
		public float GetAnalogRX(){
			return lastPadData.AnalogRightX;
		}
		public float GetAnalogRY(){
			return lastPadData.AnalogRightY;
		}
		/// <summary>
		/// Scan checks test Buttons, the set of buttons held at the last Update, so they stay true
		/// for as long as the button is held.
		/// </summary>
		public bool CheckScanUp(){
			if(debugConsole) return false;
			if( ((lastPadData.Buttons & GamePadButtons.Up) != 0) ) return true;
			else return false;
		}
		public bool CheckScanDown(){
			if(debugConsole) return false;
			if( ((lastPadData.Buttons & GamePadButtons.Down) != 0) ) return true;
			else return false;
		}
		public bool CheckScanLeft(){
			if(debugConsole) return false;
			if( ((lastPadData.Buttons & GamePadButtons.Left) != 0) ) return true;
			else return false;
		}
		public bool CheckScanRight(){
			if(debugConsole) return false;
			if( ((lastPadData.Buttons & GamePadButtons.Right) != 0) ) return true;
			else return false;
		}	
		public bool CheckScanL(){
			if(debugConsole) return false;
			if( ((lastPadData.Buttons & GamePadButtons.L) != 0) ) return true;
			else return false;
		}	
		public bool CheckScanR(){
			if(debugConsole) return false;
			if( ((lastPadData.Buttons & GamePadButtons.R) != 0) ) return true;
			else return false;
		}	
		
		public bool CheckScanCircle(){
			if(debugConsole) return false;
			if( ((lastPadData.Buttons & GamePadButtons.Circle) != 0) ) return true;
			else return false;
		}	
		public bool CheckScanCross(){
			if(debugConsole) return false;
			if( ((lastPadData.Buttons & GamePadButtons.Cross) != 0) ) return true;
			else return false;
		}	
		public bool CheckScanSquare(){
			if(debugConsole) return false;
			if( ((lastPadData.Buttons & GamePadButtons.Square) != 0) ) return true;
			else return false;
		}	
		public bool CheckScanTriangle(){
			if(debugConsole) return false;
			if( ((lastPadData.Buttons & GamePadButtons.Triangle) != 0) ) return true;
			else return false;
		}	
		
		public bool CheckScanSelect(){
			if(debugConsole) return false;
			if( ((lastPadData.Buttons & GamePadButtons.Select) != 0) ) return true;
			else return false;
		}	
		public bool CheckScanStart(){
			if(debugConsole) return false;
			if( ((lastPadData.Buttons & GamePadButtons.Start) != 0) ) return true;
			else return false;
		}	
		
		/// <summary>
		/// Trig checks test ButtonsDown, so they are true only on the Update where the button went
		/// from up to down.
		/// </summary>
		public bool CheckTrigUp(){
			if(debugConsole) return false;
			if( ((lastPadData.ButtonsDown & GamePadButtons.Up) != 0) ) return true;
			else return false;
		}
		public bool CheckTrigDown(){
			if(debugConsole) return false;
			if( ((lastPadData.ButtonsDown & GamePadButtons.Down) != 0) ) return true;
			else return false;
		}
		public bool CheckTrigLeft(){
			if(debugConsole) return false;
			if( ((lastPadData.ButtonsDown & GamePadButtons.Left) != 0) ) return true;
			else return false;
		}
		public bool CheckTrigRight(){
			if(debugConsole) return false;
			if( ((lastPadData.ButtonsDown & GamePadButtons.Right) != 0) ) return true;
			else return false;
		}	
		
		public bool CheckTrigL(){
			if(debugConsole) return false;
			if( ((lastPadData.ButtonsDown & GamePadButtons.L) != 0) ) return true;
			else return false;
		}	
		public bool CheckTrigR(){
			if(debugConsole) return false;
			if( ((lastPadData.ButtonsDown & GamePadButtons.R) != 0) ) return true;
			else return false;
		}	
		
		public bool CheckTrigCircle(){
			if(debugConsole) return false;
			if( ((lastPadData.ButtonsDown & GamePadButtons.Circle) != 0) ) return true;
			else return false;
		}	
		public bool CheckTrigCross(){
			if(debugConsole) return false;
			if( ((lastPadData.ButtonsDown & GamePadButtons.Cross) != 0) ) return true;
			else return false;
		}	
		public bool CheckTrigSquare(){
			if(debugConsole) return false;
			if( ((lastPadData.ButtonsDown & GamePadButtons.Square) != 0) ) return true;
			else return false;
		}	
		public bool CheckTrigTriangle(){
			if(debugConsole) return false;
			if( ((lastPadData.ButtonsDown & GamePadButtons.Triangle) != 0) ) return true;
			else return false;
		}	
		
		public bool CheckTrigStart(){
			if(debugConsole) return false;
			if( ((lastPadData.ButtonsDown & GamePadButtons.Start) != 0) ) return true;
			else return false;
		}	
		public bool CheckTrigSelect(){
			if(debugConsole) return false;
			if( ((lastPadData.ButtonsDown & GamePadButtons.Select) != 0) ) return true;
			else return false;
		}	
		/// <summary>
		/// Tests ButtonsUp, so it is true only on the Update where Select was let go.
		/// </summary>
		public bool CheckReleaseSelect(){
			if(debugConsole) return false;
			if( ((lastPadData.ButtonsUp & GamePadButtons.Select) != 0) ) return true;
			else return false;
		}	
		
		/// <summary>
		/// True while the timer that Update manages sits above repeatStartTime; with an interval
		/// larger than subTime, that lasts a single frame per repeat.
		/// </summary>
		public bool CheckRepeatUp(){
			if(debugConsole) return false;
			if( pressTimeUp > repeatStartTime ) return true;
			else return false;
		}
		public bool CheckRepeatDown(){
			if(debugConsole) return false;
			if( pressTimeDown > repeatStartTime ) return true;
			else return false;
		}
		public bool CheckRepeatLeft(){
			if(debugConsole) return false;
			if( pressTimeLeft > repeatStartTime ) return true;
			else return false;
		}
		public bool CheckRepeatRight(){
			if(debugConsole) return false;
			if( pressTimeRight > repeatStartTime ) return true;
			else return false;
		}
		
		/// <summary>
		/// While set, every query without the Debug suffix returns false, while Update and the hold
		/// timers keep running.
		/// </summary>
		public void SetDebugConsoleMode(bool src){
			debugConsole = src;
		}
		
		/// <summary>
		/// The Debug variants skip the debugConsole test and read the same pad data as the normal
		/// ones.
		/// </summary>
		public bool CheckTrigUpDebug(){
			if( ((lastPadData.ButtonsDown & GamePadButtons.Up) != 0) ) return true;
			else return false;
		}
		public bool CheckTrigDownDebug(){
			if( ((lastPadData.ButtonsDown & GamePadButtons.Down) != 0) ) return true;
			else return false;
		}
		public bool CheckTrigLeftDebug(){
			if( ((lastPadData.ButtonsDown & GamePadButtons.Left) != 0) ) return true;
			else return false;
		}
		public bool CheckTrigRightDebug(){
			if( ((lastPadData.ButtonsDown & GamePadButtons.Right) != 0) ) return true;
			else return false;
		}	
		public bool CheckTrigStartDebug(){
			if( ((lastPadData.ButtonsDown & GamePadButtons.Start) != 0) ) return true;
			else return false;
		}	
		
		public bool CheckScanUpDebug(){
			if( ((lastPadData.Buttons & GamePadButtons.Up) != 0) ) return true;
			else return false;
		}
		public bool CheckScanDownDebug(){
			if( ((lastPadData.Buttons & GamePadButtons.Down) != 0) ) return true;
			else return false;
		}
		public bool CheckScanLeftDebug(){
			if( ((lastPadData.Buttons & GamePadButtons.Left) != 0) ) return true;
			else return false;
		}
		public bool CheckScanRightDebug(){
			if( ((lastPadData.Buttons & GamePadButtons.Right) != 0) ) return true;
			else return false;
		}
		public bool CheckScanSelectDebug(){
			if( ((lastPadData.Buttons & GamePadButtons.Select) != 0) ) return true;
			else return false;
		}
		
		/// <summary>
		/// Same repeat test as CheckRepeatLeft and CheckRepeatRight, without the debugConsole test.
		/// </summary>
		public bool CheckRepeatLeftDebug(){
			if( pressTimeLeft > repeatStartTime ) return true;
			else return false;
		}
		public bool CheckRepeatRightDebug(){
			if( pressTimeRight > repeatStartTime ) return true;
			else return false;
		}
		
	}
}
