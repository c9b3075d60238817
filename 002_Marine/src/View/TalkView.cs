/*
 * Shows dialogue in two panels: TalkView owns an upper LinesView for tier 0 and a lower one for
 * tier 1, and each panel mounts a mat, a portrait, text and a blinking next icon. SetNewLines
 * fills the panel for the given tier and dims the other. Each LinesView reveals its text at 30
 * characters per second while easing its scale open, and shows the next icon once all the text is
 * visible. Callers poll DoesShowingLinesEnd, may call ShowLinesToEnd to skip ahead, then call
 * BeginClosing and wait for IsClosed.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Rat;
using Rat.Wnd;
using Rat.Mot;
using Rat.Ble;
using Marine;
using Marine.Map;

namespace Marine.View
{
	public class PortraitView : WindowBase
	{
		/// <summary>
		/// The portrait is centred on its mount and sized and textured from VSDefs.FaceBase.
		/// </summary>
		public PortraitView(string mesh)
		{
			MeshName = mesh;

			//Set Pos

			this.Left = -VSDefs.FaceBase.W / 2;
			this.Right = VSDefs.FaceBase.W / 2;
			this.Bottom = -VSDefs.FaceBase.H / 2;
			this.Top = VSDefs.FaceBase.H / 2;

		//Set Sprite

			this.HasSprite = true;
			this.SpriteU = VSDefs.FaceBase.U;
			this.SpriteV = VSDefs.FaceBase.V;
			this.UWidth = VSDefs.FaceBase.W;
			this.VWidth = VSDefs.FaceBase.H;
		}
	}

	public class LinesView : WindowBase
	{
	//Declare
		TextView linesText = new TextView();
		string lines = "";

		PortraitView portrait;
		InventoryMatView Mat;

		bool opening = false;
		bool active = false;

		float showTime;
		int showCharCount;

		float OpenCloseTimer = 0;

		bool IsUpperWnd;

		NextIcon NextMark;

	//Construct
		public LinesView(string mesh, bool is_upper_wnd)
		{
			// Picks the layout: the upper panel puts the portrait on the left and the text to its
			// right, and the lower panel mirrors this.
			IsUpperWnd = is_upper_wnd;

			//Set Pos
			MeshName = "ViewSprite";
			this.Left = -10;
			this.Right = 10;
			this.Bottom = -10;
			this.Top = 10;

			//Set Sprite
			this.HasSprite = false;

			// The panel starts at zero scale, so it stays invisible until SetNewLines opens it.
			this.ScaleX = 0;
			this.ScaleY = 0;


			Mat = new InventoryMatView(this, InventoryMatView.MatType.TALK_MAT);

			portrait = new PortraitView(mesh);
			portrait.Mount = this;

			linesText.AlignH = AlignH.Left;
			linesText.AlignV = AlignV.Top;
			linesText.ScaleX = 1.8f;
			linesText.ScaleY = 1.8f;
			linesText.Mount = this;


			if (IsUpperWnd)
			{
				portrait.PosX = -250;
				portrait.PosY = 10;

				linesText.PosX = -165;
				linesText.PosY = 12;

				NextMark = new NextIcon(this, 0, -66);
			}
			else
			{
				portrait.PosX = 190;
				portrait.PosY = 10;

				linesText.PosX = -330;
				linesText.PosY = 12;

				NextMark = new NextIcon(this, -105, -66);
			}

			SubWindow.Add(Mat);
			SubWindow.Add(linesText);
			SubWindow.Add(portrait);
			SubWindow.Add(NextMark);

		}

	//Method
		protected override void updateImpl(float subTime)
		{
			if(opening)
			{
				if(OpenCloseTimer < 1)
				{
					OpenCloseTimer += subTime;
					if(OpenCloseTimer > 1)
						OpenCloseTimer = 1;
				}
				// Scale eases toward 1 while opening and toward 0 while closing, through
				// Calcu.GetCloseTo.
				ScaleX = Calcu.GetCloseTo(ScaleX, 1, 5 * subTime);
				ScaleY = Calcu.GetCloseTo(ScaleY, 1, 5 * subTime);
			}
			else
			{
				if(OpenCloseTimer < 1)
				{
					OpenCloseTimer += subTime;
					if(OpenCloseTimer > 1)
						OpenCloseTimer = 1;
				}
				ScaleX = Calcu.GetCloseTo(ScaleX, 0, 5 * subTime);
				ScaleY = Calcu.GetCloseTo(ScaleY, 0, 5 * subTime);
			}


			// Reveal speed is 30 characters per accumulated second, so after 0.5 s, 15 characters
			// show; the count is clamped to the length of the text.
			if(showCharCount < lines.Length)
			{
				showTime += subTime;
				showCharCount = (int)(showTime * 30);
				if(showCharCount > lines.Length)
					showCharCount = lines.Length;

				NextMark.Hide();
			}
			else
			{
				NextMark.Show();
			}

			linesText.Text = lines.Substring(0, showCharCount);


			// The inactive panel is drawn at half brightness with its next icon hidden.
			if(active)
			{
				this.ColorR = 1;
				this.ColorG = 1;
				this.ColorB = 1;
				portrait.ColorR = 1;
				portrait.ColorG = 1;
				portrait.ColorB = 1;
				Mat.SetAlpha(1);
				linesText.ColorR = 1;
				linesText.ColorG = 1;
				linesText.ColorB = 1;

			}
			else
			{
				this.ColorR = 0.5f;
				this.ColorG = 0.5f;
				this.ColorB = 0.5f;
				portrait.ColorR = 0.5f;
				portrait.ColorG = 0.5f;
				portrait.ColorB = 0.5f;
				Mat.SetAlpha(0.5f);
				linesText.ColorR = 0.5f;
				linesText.ColorG = 0.5f;
				linesText.ColorB = 0.5f;

				NextMark.Hide();
			}
		}

		public void SetNewLines(string newLines)
		{
			lines = newLines;
			showTime = 0;
			opening = true;
			// Resetting the count and the time restarts the reveal, and setting opening reopens a
			// closed panel.
			showCharCount = 0;
		}
		public void Activate(bool newActive)
		{
			active = newActive;
		}
		public void ShowLinesToEnd()
		{
			// Jumps to the full text; the reveal branch in updateImpl is skipped from then on
			// because the count already equals the length.
			showCharCount = lines.Length;
		}
		public bool DoesShowingLinesEnd()
		{
			if(showCharCount == lines.Length)
				return true;

			return false;
		}
		public void BeginClosing()
		{
			// Only the first call after opening resets the timer, so repeated calls are harmless.
			if(opening)
			{
				opening = false;
				OpenCloseTimer = 0;
			}
		}
		public bool IsClosed()
		{
			// The panel counts as closed only after BeginClosing and once its scale has shrunk to
			// 0 or below.
			if(opening == false && ScaleX <= 0)
				return true;

			return false;
		}
	}


	public class TalkView : WindowBase
	{
		int activeTier;
		List<LinesView> linesView = new List<LinesView>();

		public TalkView()
		{
			MeshName = "ViewSprite";
			this.Left = 0;
			this.Right = 960;
			this.Bottom = 0;
			this.Top = 960;

			//Set Sprite
			this.HasSprite = false;

			// Index 0 is the upper panel and index 1 the lower; tier is used as an index into this
			// list, so only 0 and 1 are valid.
			linesView.Add(new LinesView("PortraitSpriteA", true));
			linesView.Add(new LinesView("PortraitSpriteB", false));

			linesView[0].PosX = 480;
			linesView[0].PosY = 392;
			linesView[0].Mount = this;

			linesView[1].PosX = 552;
			linesView[1].PosY = 162;
			linesView[1].Mount = this;
			
			SubWindow.Add(linesView[0]);
			SubWindow.Add(linesView[1]);
		}

		protected override void updateImpl(float subTime)
		{

		}

		public void SetNewLines(string lines, int tier)
		{
			activeTier = tier;

			// Only the active panel gets new text; the other keeps its previous lines, shown
			// dimmed.
			linesView[activeTier].SetNewLines(lines);

			if(activeTier == 0)
			{
				linesView[0].Activate(true);
				linesView[1].Activate(false);
				
			}
			else
			{
				linesView[0].Activate(false);
				linesView[1].Activate(true);
			}
		}
		public void ShowLinesToEnd()
		{
			linesView[activeTier].ShowLinesToEnd();
		}
		public bool DoesShowingLinesEnd()
		{
			return linesView[activeTier].DoesShowingLinesEnd();
		}
		public void BeginClosing()
		{
			linesView[0].BeginClosing();
			linesView[1].BeginClosing();
		}
		public bool IsClosed()
		{
			// The view is closed only when both panels have finished closing.
			if(linesView[0].IsClosed() == false)
				return false;

			if(linesView[1].IsClosed() == false)
				return false;

			return true;
		}

	}

	class NextIcon : WindowBase
	{
		float CurrentTime = 0;

		public NextIcon(WindowBase mount_src, float x, float y)
		{
			float w = VSDefs.Talk.NextIcon.W;
			float h = VSDefs.Talk.NextIcon.H;

			MeshName = "ViewSprite";
			HasSprite = true;
			SpriteU = VSDefs.Talk.NextIcon.U;
			SpriteV = VSDefs.Talk.NextIcon.V;
			UWidth = VSDefs.Talk.NextIcon.W;
			VWidth = VSDefs.Talk.NextIcon.H;

			Left = -w / 2;
			Right = w / 2;
			Top = h / 2;
			Bottom = -h / 2;

			Mount = mount_src;
			PosX = x;
			PosY = y;

		}

		protected override void updateImpl(float subTime)
		{
			CurrentTime += subTime;

			// Blink cycle: hidden for the first 0.3 s, visible until 1.0 s, then the timer resets;
			// for example, at 0.5 s the icon is visible.
			if(CurrentTime < 0.3)
			{
				ColorA = 0;
			}
			else if(CurrentTime < 1.0f)
			{
				ColorA = 1;
			}
			else
				CurrentTime = 0;
		}
	}
}
