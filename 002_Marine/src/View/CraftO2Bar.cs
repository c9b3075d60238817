/*
 * An oxygen gauge built from three copies of one bar sprite plus a three-digit number. setValue
 * clamps the value to 0 to 400 and sizes each bar as a fraction of the 178-unit width. A blue bar
 * shows the current value, a red bar trails behind it when the value falls, and a dark blue bar
 * covers the part beyond the limit. At 32 and below, each change of value restarts a half-second
 * number pop that updateImpl plays, and some steps also play a warning sound. The red bar only
 * moves when setValue is called, so the trail needs a call every frame.
 */
namespace Marine.View
{
	public class CraftO2Bar : Rat.Wnd.WindowBase
	{
		public class Led : Rat.Wnd.WindowBase
		{
			public Led()
			{
				MeshName = "ViewSprite";
				HasSprite = true;

				SpriteU = 0f;                          //テクスチャ元の左上位置
				SpriteV = 222f;
				UWidth = 178f;                          //切り取る幅
				VWidth = 30f;                          //切り取る高さ

				//基準は左固定
				Left   = 0;
				Right  = UWidth;
				Bottom = -VWidth/2.0f;
				Top    =  VWidth/2.0f;
			}
		};

		protected class Containor : Rat.Wnd.WindowBase
		{
			public Containor(Rat.Wnd.WindowBase mount_src)
			{
			    HasSprite = false;
			    Mount = mount_src;
			}
		};

		protected ItemNumberView Num;
		/// <summary>
		/// -1 means no pop is running; 0 or more is the elapsed time of the current pop.
		/// </summary>
		protected float NumberEffectTime;
		protected Containor NumContainor;

		/// <summary>
		/// Clamped value from the previous setValue call. It is used to detect changes and to
		/// choose the pop's size.
		/// </summary>
		protected int OldVal;

		protected Led GageBlue;
		protected Led GageRed;
		protected Led GageLimit;

		/// <summary>
		/// Level of the red trailing bar, lowered by 0.4 on each setValue call.
		/// </summary>
		protected float CurrentValue;

		public CraftO2Bar()
		{
			MeshName = "ViewSprite";
			HasSprite = true;
			SpriteU = 0f;
			SpriteV = 253f;
			UWidth  = 178f;
			VWidth  = 30f;
			Left = 0; Right  = UWidth;
			Bottom = -VWidth/2.0f; Top    =  VWidth/2.0f;


			GageLimit = new Led();
			GageLimit.Mount  = this;
			SubWindow.Add(GageLimit);
			VSDefs.Color.SetCol(GageLimit, VSDefs.Color.COL_ID.DARK_BLUE);

			GageRed = new Led();
			GageRed.Mount  = this;
			SubWindow.Add(GageRed);
			VSDefs.Color.SetCol(GageRed, VSDefs.Color.COL_ID.RED);

			GageBlue = new Led();
			GageBlue.Mount  = this;
			SubWindow.Add(GageBlue);
			VSDefs.Color.SetCol(GageBlue, VSDefs.Color.COL_ID.LITE_BLUE);

		    // The number sits inside a container so the pop can move and scale the container
		    // without changing Num's own layout.
		    NumContainor = new Containor(this);
		    NumContainor.PosX = 25f;
		    NumContainor.PosY = 7f;

		    SubWindow.Add(NumContainor);

			Num = new ItemNumberView(3, false, false);
			Num.SetColor3(0);    // ColA
			Num.ScaleX = 0.45f;
			Num.ScaleY = 0.5f;
			Num.ColumnSpan = -3f;
			Num.Mount = NumContainor;

			NumContainor.SubWindow.Add(Num);

			NumberEffectTime = -1;
			OldVal = 0;
			CurrentValue = 0;
		}
		/// <summary>
		/// With the trail at 0, the next setValue call snaps the red bar to just below the blue
		/// one.
		/// </summary>
		public void clearRedValue()
		{
			CurrentValue=0;
		}
		public void setValue(int val, int limit_val)
		{
			var max = 400;
			if(val>max)
			{
				val = max;
			}
			else if(val<0)
			{
				val = 0;
			}

			// Example: with the trail at 200 and val 150, the trail becomes 199.6 and keeps
			// shrinking by 0.4 per call, about 125 calls until it catches up. With val 250
			// instead, the next line sets the trail to 249.
			CurrentValue-=0.4f;
			//増えるときは即座に
			if(CurrentValue<=val){CurrentValue=val-1;}
			if(CurrentValue<=0){CurrentValue = 0;}//警告防止

			// For example, a trail of 200 gives 200/400 × 178 = 89 units of width.
			var rate_val = (CurrentValue)/(float)max;
			var pos_val = rate_val * UWidth;
			GageRed.UWidth = pos_val;
			GageRed.Right = GageRed.UWidth;


			rate_val = (val)/(float)max;
			pos_val = rate_val * UWidth;
			GageBlue.UWidth = pos_val;
			GageBlue.Right = GageBlue.UWidth;

			rate_val = (limit_val)/(float)max;
			pos_val = rate_val * UWidth;
			// With limit 300, pos_val is 133.5. The overlay starts there and covers the remaining
			// 44.5 units, and SpriteU shifts by the same amount so the texture stays aligned.
			GageLimit.SpriteU = SpriteU + pos_val;
			GageLimit.UWidth = UWidth - pos_val;
			GageLimit.Left = pos_val;

			// Right-aligns the value to three characters, so 42 shows as " 42".
			Num.SetNumber(string.Format("{0,3}",val));

		    // The sound and the pop restart only when the value changes. At 10 and below the sound
		    // plays on even values; from 11 to 32 it plays on multiples of 4.
		    if(val<=10)
			{
				if(OldVal != val)
				{
					NumberEffectTime = 0;
					if(val%2==0){ Rat.Snd.SoundEffecter.PlaySound(MarineSE.O2LimitID, 0.7f);}
				}
			}
			else if(val<=32)
			{
				if(OldVal != val)
				{
					NumberEffectTime = 0;
					if(val%4==0){ Rat.Snd.SoundEffecter.PlaySound(MarineSE.O2LimitID, 0.7f);}
				}
			}
			else
			{
				// Above 32, any running pop is cancelled and the number's colour, scale and
				// position are restored.
				NumberEffectTime = -1;
			    Num.SetColor3(0);    // ColA
			    NumContainor.ScaleX = NumContainor.ScaleY = 1.0f;
			    NumContainor.PosX = 25f;
			}
			OldVal = val;
		}

		//個別オブジェクトの更新
		protected override void updateImpl(float subTime)
		{
		    if(NumberEffectTime>=0)
		    {
				var current_size = 3f;
				var current_pos  = -15f;
				// Below 10 the pop starts larger (6 instead of 3) and further left (-110 instead
				// of -15).
				if(OldVal<10)
				{
					current_size = 6f;
					current_pos  = -110f;
				}

				NumberEffectTime += subTime;
				NumContainor.PosX = VSDefs.Anim.add(current_pos, 25f, NumberEffectTime, 0.5f);
				NumContainor.ScaleX = NumContainor.ScaleY = VSDefs.Anim.add(current_size, 1f, NumberEffectTime, 0.5f);
				Num.SetColor3(6);    // white
				
				// After half a second the pop ends and the number returns to its normal colour.
				if(NumberEffectTime>0.5f)
				{
					NumberEffectTime = -1;
			        Num.SetColor3(0);    // ColA
				}
			}
		}
	}
}
