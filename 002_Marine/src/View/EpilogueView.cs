/*
 * Plays the ending: a full-screen picture chosen by the ending type, lines of text typed out one
 * at a time, and a black wipe over both. The wipe starts opaque and fades first; only once that
 * fade ends is the text unpaused and Enter read. When the lines run out, the wipe fades back to
 * black, and IsFinished turns true when that second fade ends.
 */
namespace Marine.View
{
	using Rat;
	using Rat.Scn;
	using Rat.Wnd;
	using Rat.Inp;
	using System.Collections.Generic;
	using System;

	public class EpilogueView : WindowBase
	{
		private class TalkView : TextView
		{
			private List<string> WordList = new List<string>();
			private float CurretTime;
			private bool IsWaitTrigger;
			private int WordIdx;

			public bool Pause;

			public TalkView(WindowBase mount_src, List<string> word_list)
			{
				this.WordList = word_list;
				this.Mount = mount_src;
			}
			protected override void updateImpl(float subTime)
			{
				if (this.Pause)
					return;
				if (this.WordList.Count <= this.WordIdx)
				{
					this.Text = " ";
					return;
				}

				this.CurretTime += subTime;
				string word = this.WordList[this.WordIdx];

				// Reveals ten characters per second, so 0.35 s gives 3 characters; reaching the
				// line length clamps the count and marks the line as waiting for Enter.
				int w = (int)(this.CurretTime * 10);
				if (w >= word.Length)
				{
					this.IsWaitTrigger = true;
					w = word.Length;
				}
				float wl = word.Length;

				if (Language.ID == LanguageID.English)
					wl *= 0.5f;

				// Centres the line on the 960-wide screen using an estimated width of
				// TextSize*ScaleX per character, halved for English.
				this.PosX = (960 - (this.TextSize * this.ScaleX * wl)) / 2;
				this.Text = word.Substring(0, w);

			}

			public void TriggerNext()
			{
				if (!this.IsWaitTrigger)
				{
					// A press while the line is still typing jumps the time to 100 s, so the next
					// update shows the whole line; a second press then advances.
					this.CurretTime = 100f;
					return;
				}

				this.IsWaitTrigger = false;
				this.CurretTime = 0;
				this.WordIdx++;
			}

			public bool IsFinish()
			{
				if (this.WordList.Count <= this.WordIdx)
				{
					return true;
				}
				return false;
			}

			public void debug()
			{
				this.WordIdx = 0;
				this.IsWaitTrigger = false;
				this.CurretTime = 0;
			}


		}

		private class WipeBlack : WindowBase
		{
			private readonly float WIPE_TIME = 2.5f;
			private float CurrentTime;
			private bool IsToBlack;


			public WipeBlack(WindowBase mount_src)
			{
				this.MeshName = "EpilogueSprite";
				this.HasSprite = true;
				this.SpriteU = VSDefs.Epilogue.Wipe.U;
				this.SpriteV = VSDefs.Epilogue.Wipe.V;
				this.UWidth = VSDefs.Epilogue.Wipe.W;
				this.VWidth = VSDefs.Epilogue.Wipe.H;
				// Extents of ±490 by ±282 around the screen centre 480,272 reach 10 past each edge
				// of a 960x544 screen.
				this.Left = -490;
				this.Right = 490;
				this.Top = 282;
				this.Bottom = -282;
				this.Mount = mount_src;
				this.PosX = 480;
				this.PosY = 272;
				this.ColorA = 1;

				this.CurrentTime = 0;
			}

			protected override void updateImpl(float subTime)
			{
				this.CurrentTime += subTime;
				float inc = 1;
				float tc = 0;

				if (this.IsToBlack)
				{
					inc = 0;
					tc = 1;
				}

				this.ColorA = VSDefs.Anim.linner(inc, tc, this.CurrentTime, this.WIPE_TIME);
			}

			public void ToBlack()
			{
				// Repeated calls are ignored, so calling this every frame does not restart the
				// fade.
				if (this.IsToBlack)
					return;
				this.IsToBlack = true;
				this.CurrentTime = 0;
			}
			public void ToClear()
			{
				if (!this.IsToBlack)
					return;
				this.IsToBlack = false;
				this.CurrentTime = 0;
			}

			public bool IsWipeEnd()
			{
				if (this.CurrentTime > WIPE_TIME)
					return true;
				return false;
			}

		}


		private bool IsTrueEnd;
		private bool ToFinish;

		private TalkView TalkWord;

		private WipeBlack Wipe;


		public EpilogueView(bool denouement)
		{
			this.IsTrueEnd = denouement;

			this.MeshName = "EpilogueSprite";
			this.Left = 0;
			this.Right = 960;
			this.Bottom = 0;
			this.Top = 544;
			this.HasSprite = true;
			this.SpriteU = VSDefs.Epilogue.Pict.U;
			if (this.IsTrueEnd)
				this.SpriteV = VSDefs.Epilogue.Pict.V;
			else
				this.SpriteV = VSDefs.Epilogue.Pict.V_Normal;
			this.UWidth = VSDefs.Epilogue.Pict.W;
			this.VWidth = VSDefs.Epilogue.Pict.H;
			this.ScaleX = 1f;
			this.ScaleY = 1f;
			this.AlignH = default(AlignH);
			this.AlignV = AlignV.Top;

			List<string> word_list = new List<string>();
			if (IsTrueEnd)
			{
				// Uses keys EpilogueT00 to EpilogueT10 for the true ending, or EpilogueN00 to
				// EpilogueN06 otherwise; {0:00} pads the index to two digits.
				for (int i = 0; i < 11; i++)
				{
					var w = Language.Words[string.Format("EpilogueT{0:00}", i)];
					word_list.Add(w);
				}
			}
			else
			{
				for (int i = 0; i < 7; i++)
				{
					var w = Language.Words[string.Format("EpilogueN{0:00}", i)];
					word_list.Add(w);
				}
			}


			this.TalkWord = new TalkView(this, word_list);
			this.TalkWord.PosY = 50;
			this.TalkWord.PosX = 0;
			this.TalkWord.ScaleX = TalkWord.ScaleY = 1.4F;



			// Held paused until the opening wipe ends.
			this.TalkWord.Pause = true;
			this.SubWindow.Add(this.TalkWord);


			this.Wipe = new WipeBlack(this);
			this.SubWindow.Add(this.Wipe);
		}

		protected override void updateImpl(float subTime)
		{
			// While either wipe is running, input and the talk-view unpause are skipped.
			if (!this.Wipe.IsWipeEnd())
				return;

			this.TalkWord.Pause = false;
			if (MarineInput.CheckTrigEnter())
				this.TalkWord.TriggerNext();

			if (this.TalkWord.IsFinish())
			{
				// Called on every frame once the lines are done; ToBlack's guard keeps the fade
				// from restarting.
				this.Wipe.ToBlack();
				this.ToFinish = true;
			}
		}

		public bool IsFinished()
		{
			if (this.ToFinish && this.Wipe.IsWipeEnd())
				return true;
			return false;
		}

	}
}
