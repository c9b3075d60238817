/*
 * A HUD health indicator: a fixed background sprite with a child LED whose colour and alpha show
 * the health value. setValue stores the target value, and setEffectMode starts a one-shot heal (1)
 * or defence-up (2) animation. Either effect overrides the normal display until 1.5 seconds have
 * passed, then the mode returns to 0. In mode 0, each update picks a look by value band: hidden
 * below zero, a fade at zero, a fast blink under 25, a slower blink under 99, and steady blue
 * otherwise. One clock, CurrentTime, drives all of these looks.
 */
using System;
namespace Marine.View
{
	public class CraftHealth : Rat.Wnd.WindowBase
	{
		private class Led : Rat.Wnd.WindowBase
		{
			public Led()
			{
				MeshName = "ViewSprite";
				HasSprite = true;

				SpriteU = 461f;                          //テクスチャ元の左上位置
				SpriteV = 287f;
				UWidth =  28f;                          //切り取る幅
				VWidth =  36f;                          //切り取る高さ

				//基準は中心固定
				Left = -UWidth/2.0f;
				Right = UWidth/2.0f;
				Bottom = -VWidth/2.0f;
				Top = VWidth/2.0f;
			}
		};

		private Led Icon;
		/// <summary>
		/// Last value given to setValue; a negative value hides the LED.
		/// </summary>
		private int Target;
		/// <summary>
		/// Animation clock in seconds, shared by the effect modes and the value bands. Both setters
		/// can reset it.
		/// </summary>
		private float CurrentTime;
		/// <summary>
		/// 0 is the normal value display, 1 the heal flash, and 2 the defence-up pulse.
		/// </summary>
		private int EffectMode;

		public CraftHealth()
		{
			MeshName = "ViewSprite";
			HasSprite = true;
			SpriteU = 433f;
			SpriteV = 287f;
			UWidth = 28f;
			VWidth = 36f;
			Left = -UWidth/2.0f; Right  =  UWidth/2.0f;
			Bottom = -VWidth/2.0f; Top    =  VWidth/2.0f;

			Icon = new Led();
			Icon.Mount = this;
			SubWindow.Add(Icon);

			// Target already defaults to 0 here, so this call leaves CurrentTime at its default of
			// 0.
			setValue(0);
			EffectMode = 0;
		}
		public void setValue(int val)
		{
			// The clock restarts only when the value changes, so setting the same value every
			// frame keeps the blink phase running.
			if(Target!=val)
			{
				CurrentTime = 0;
			}
			Target = val;
		}
		public void setEffectMode(int val)
		{
			CurrentTime = 0;
			EffectMode = val;
		}
		public int getEffectMode()
		{
			return EffectMode;
		}
		protected void updateHealEffect(float subTime)
		{
			CurrentTime += subTime;
		    Icon.ColorA = 1.0f;
			// Each channel is capped at 1. The second arguments are the same blue used for the
			// steady display at 99 and above.
			Icon.ColorR = Math.Min(1.0f, VSDefs.Anim.linner(2.0f, 0.2901961f, CurrentTime, 1.5f));
			Icon.ColorG = Math.Min(1.0f, VSDefs.Anim.linner(2.0f, 0.6901961f, CurrentTime, 1.5f));
			Icon.ColorB = Math.Min(1.0f, VSDefs.Anim.linner(2.0f, 0.9372549f, CurrentTime, 1.5f));

			// The mode drops back to 0 without resetting CurrentTime, so the value bands resume
			// from the clock's current reading.
			if(CurrentTime>1.5f)
			{
				EffectMode = 0;
			}
		}
		protected void updateDeffenceUpEffect(float subTime)
		{
			CurrentTime += subTime;
			// Scale and alpha both run off the same clock; scale's duration argument is 0.3 and
			// alpha's is 1.5.
			Icon.ScaleX = Icon.ScaleY = VSDefs.Anim.add(3.5f, 1.0f, CurrentTime, 0.3f);
		    Icon.ColorA = Math.Min(1.0f, VSDefs.Anim.linner(2.0f, 0f, CurrentTime, 1.5f));
			Icon.ColorR = Icon.ColorG = Icon.ColorB = 1f;

			if(CurrentTime>1.5f)
			{
				EffectMode = 0;
			}

		}

		//表示更新　設定のみ
		protected override void updateImpl(float subTime)
		{
			// Modes 1 and 2 return early, so the value bands are skipped while an effect plays.
			// Any other mode number falls through to the bands.
			switch(EffectMode)
			{
				case 1:
					updateHealEffect(subTime);
					return;
				case 2:
					updateDeffenceUpEffect(subTime);
					return;
			}

			if(Target<0)
			{
				Icon.ColorA = 0f;
			}
			else if(Target==0)
			{
				// At zero the clock stops advancing past 1.5, so the fade holds its final state
				// instead of repeating.
				if(CurrentTime<1.5f) {CurrentTime += subTime;}
				Icon.ColorA = Math.Min(1.0f, VSDefs.Anim.linner(5.0f, 0f, CurrentTime, 1.5f));
			    Icon.ColorR = 1f;
			    Icon.ColorG = 0.21176471f;
			    Icon.ColorB = 0.47058824f;
			}
			else if(Target<25)
			{
				CurrentTime += subTime;
				// Under 25 the clock wraps every 0.5 seconds, giving a fixed-rate red blink.
				if(CurrentTime>0.5f){CurrentTime=0;}
				Icon.ColorA = VSDefs.Anim.linner(0.3f, 1f, CurrentTime, 0.4f);
			    Icon.ColorR = 0.9372549f;
			    Icon.ColorG = 0.2901961f;
			    Icon.ColorB = 0.74509805f;
			}
			else if(Target<99)
			{
				CurrentTime += subTime;
				// The blink cycle lengthens with the value: Target 50 wraps after about 1.005
				// seconds, and Target 98 after about 1.49 seconds.
				if(CurrentTime>0.5f+(Target/99f)){CurrentTime=0;}
				Icon.ColorA = VSDefs.Anim.linner(0.3f, 1f, CurrentTime, 0.5f);
			    Icon.ColorR = 0.2901961f;
			    Icon.ColorG = 0.6901961f;
			    Icon.ColorB = 0.9372549f;
			}
			else
			{
				// Values of 99 and above show a steady, fully opaque blue.
				Icon.ColorA = 1.0f;
			    Icon.ColorR = 0.2901961f;
			    Icon.ColorG = 0.6901961f;
			    Icon.ColorB = 0.9372549f;
			}
		}

	}
}
