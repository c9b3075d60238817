/*
 * A radar HUD placed at (963, 547), made of a base sprite, a pulsing White ring with a line child,
 * and a frame. SetDistance turns a nearness value between 0 and 1 into a pulse period of 0.5 to
 * 2.5 seconds, or turns the pulse off at 1 and above. Each update animates the ring's scale and
 * alpha from the time elapsed in the current period. At the end of each period, the update loads
 * the latest period and plays the stored beep. After the radar has been off, the first period end
 * stays silent.
 */
using System;
namespace Marine.View
{
	public class RadarView : Rat.Wnd.WindowBase
	{
		/************************************
		 * Base
		 ***********************************/
		public class Base : Rat.Wnd.WindowBase
		{
			public Base(Rat.Wnd.WindowBase mount_src)
			{
			    MeshName = "ViewSprite";
			    HasSprite = true;

			    SpriteU = VSDefs.Rader.Base.U;                          //テクスチャ元の左上位置
			    SpriteV = VSDefs.Rader.Base.V;
			    UWidth = VSDefs.Rader.Base.W;                           //切り取る幅
			    VWidth = VSDefs.Rader.Base.H;                           //切り取る高さ

			    // The rectangle extends by negative width and height from the position. All radar
			    // parts share this corner as their anchor.
			    Left = -UWidth;
			    Right = 0;
			    Top = 0;
			    Bottom = -VWidth;

			    Mount = mount_src;
			}
		};

		/************************************
		 * White
		 ***********************************/
		public class White : Rat.Wnd.WindowBase
		{
			public White(Rat.Wnd.WindowBase mount_src)
			{
			    MeshName = "ViewSprite";
			    HasSprite = true;

			    SpriteU = VSDefs.Rader.White.U;                          //テクスチャ元の左上位置
			    SpriteV = VSDefs.Rader.White.V;
			    UWidth = VSDefs.Rader.White.W;                           //切り取る幅
			    VWidth = VSDefs.Rader.White.H;                           //切り取る高さ

			    Left = -UWidth;
			    Right = 0;
			    Top = 0;
			    Bottom = -VWidth;

			    Mount = mount_src;

				// The line is a child of the ring, enlarged 1.7 times relative to it.
				var line = new WhiteLine(this);
				line.ScaleX = line.ScaleY = 1.7f;
				SubWindow.Add (line);
			}
			protected override void updateImpl(float subTime)
			{
				// SubWindow[0] is the line added in the constructor. Copying the ring's colour
				// onto it each update makes any tint on Power apply to the line too.
				SubWindow[0].ColorA = ColorA;
				SubWindow[0].ColorR = ColorR;
				SubWindow[0].ColorG = ColorG;
				SubWindow[0].ColorB = ColorB;
			}
		};

		/************************************
		 * WhiteLine
		 ***********************************/
		public class WhiteLine : Rat.Wnd.WindowBase
		{
			public WhiteLine(Rat.Wnd.WindowBase mount_src)
			{
			    MeshName = "ViewSprite";
			    HasSprite = true;

			    SpriteU = VSDefs.Rader.WhiteLine.U;                          //テクスチャ元の左上位置
			    SpriteV = VSDefs.Rader.WhiteLine.V;
			    UWidth = VSDefs.Rader.WhiteLine.W;                           //切り取る幅
			    VWidth = VSDefs.Rader.WhiteLine.H;                           //切り取る高さ

			    Left = -UWidth;
			    Right = 0;
			    Top = 0;
			    Bottom = -VWidth;

			    Mount = mount_src;
			}
		};

		/************************************
		 * Waku
		 ***********************************/
		public class Waku : Rat.Wnd.WindowBase
		{
			public Waku(Rat.Wnd.WindowBase mount_src)
			{
			    MeshName = "ViewSprite";
			    HasSprite = true;

			    SpriteU = VSDefs.Rader.Curber.U;                          //テクスチャ元の左上位置
			    SpriteV = VSDefs.Rader.Curber.V;
			    UWidth = VSDefs.Rader.Curber.W;                           //切り取る幅
			    VWidth = VSDefs.Rader.Curber.H;                           //切り取る高さ

			    Left = -UWidth;
			    Right = 0;
			    Top = 0;
			    Bottom = -VWidth;

			    Mount = mount_src;
			}
		};

		private RadarView.White Power;
		/// <summary>
		/// Time elapsed in the current pulse period.
		/// </summary>
		private float CurrentTime;
		/// <summary>
		/// Length of the current period; 0 means no pulse is running.
		/// </summary>
		private float NextTime;
		/// <summary>
		/// Period to load at the next period end; 0 when the radar is off.
		/// </summary>
		private float NearValue;
		private int SoundID;
		/// <summary>
		/// Number of period ends still to pass without a beep.
		/// </summary>
		private int SilentCnt;

		public RadarView(Rat.Wnd.WindowBase mount_src)
		{
		    MeshName = "ViewSprite";
		    HasSprite = false;

		    //基準
		    PosX = 963f;
		    PosY = 547f;

			//ベース
			var rader_base = new Base(this);
			SubWindow.Add(rader_base);
			rader_base.ScaleX = rader_base.ScaleY = 1.3f;

			Power = new White(this);
			SubWindow.Add(Power);

			//外枠
			var curber = new Waku(this);
			SubWindow.Add(curber);

			//サイレントカウンタ
			SilentCnt=1;
			NextTime=0;
			NearValue=0;
			SoundID=MarineSE.DetectXID;
		}
		protected override void updateImpl(float subTime)
		{
			Power.ScaleX = Power.ScaleY = VSDefs.Anim.sub(0,1.4f, CurrentTime, NextTime);
			// Alpha uses the same clock as scale, but its duration argument is never below 1.5.
			Power.ColorA = VSDefs.Anim.sub(1,0.0f, CurrentTime, Math.Max(NextTime,1.5f));

			var col = 1f;
			// Periods shorter than 1 second occur only for nearness values under 0.25. They drop
			// green and blue to 0.5 and leave red unchanged.
			if(NextTime>0 && NextTime<1)
			{
				col = 0.5f;
			}
			Power.ColorB = Power.ColorG = col;

			CurrentTime += subTime;
			// While the radar is off, NextTime is 0, so any positive step ends the period.
			// NearValue is then re-read every update, and a new detection takes effect at once.
			if(CurrentTime>NextTime)
			{
				CurrentTime=0;
				NextTime=NearValue;
				// The beep plays only while pulsing. The first period end after switching on uses
				// up SilentCnt instead of beeping.
				if(NearValue!=0)
				{
					if(SilentCnt<=0)
					{
						Rat.Snd.SoundEffecter.PlaySound(SoundID,1);
					}
					if(SilentCnt>0)
					{
						SilentCnt--;
					}
				}
			}
		}

		public void SetDistance(float val, int sound_id)
		{
			// A negative sound_id keeps the previously stored beep.
			if(sound_id>=0)
			{
				SoundID=sound_id;
			}

			if(val<0)
			{
				val=0;
			}
			// A value of 1 or more stops the pulse and re-arms the silent first period for the
			// next detection.
			if(val>=1)
			{
				NearValue=0;
				SilentCnt=1;
				return;
			}
			// For example, 0.4 gives a period of 1.3 seconds and 0.99 gives 2.48 seconds; the
			// values allowed here give 0.5 to under 2.5 seconds.
			NearValue=0.5f+(val*2f);
		}
	}
}
