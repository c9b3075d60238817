/*
 * Music selection carousel. Track icons sit on an ellipse and are turned with the analog stick or
 * left and right; the icon at the lowest point is enlarged in front, with its title, credit and
 * URL shown below. UpdateSelection drives everything each frame: opening, confirming and
 * cancelling, the IN, STAY and OUT scale animation, and the rotation. MusicIcons keeps the ring
 * order and is rotated so the front icon is index 0 whenever turning stops, while SortIcons
 * rebuilds the container's children so icons nearest the front are added last.
 */
namespace Marine.View
{
	using System.Collections.Generic;
	using Rat;
	using Rat.Inp;
	using Rat.Scn;
	using Rat.Wnd;

	public class MusicSelectView : WindowBase
	{
		private enum PHASE
		{
			IN,
			STAY,
			OUT
		}

		private PHASE Phase;
		private IconContainor Containor;
		private List<Icon> MusicIcons = new List<Icon>();
		private float BaseRad, MoveRad;
		private int CurrentFrontID;
		private Bg Info;

		private float CurrentTime;

		private bool IsSelect, IsCancel;

		public MusicSelectView()
		{
			this.Phase = PHASE.OUT;
			this.PosX = 480f;
			this.PosY = 272f;
			this.Containor = new IconContainor(this);
			this.SubWindow.Add(this.Containor);

			this.Info = new Bg(this, 0, -120, 275, 80);
			this.SubWindow.Add(this.Info);

			// The second -1 call finds the first -1 icon and only marks it active, so the carousel
			// starts with 11 icons: -1, which is active, and 1 to 10, which are not.
			this.AddAvailableMusicID(-1);
			this.AddAvailableMusicID(-1);

			for (int i = 1; i < 11; i++)
				this.AddAvailableMusicID(i);

			this.ScaleX = this.ScaleY = 0;
			this.Hide();

		}

		protected override void updateImpl(float subTime)
		{
		}



		/// <summary>
		/// Activates the icon for src if present. Otherwise it creates one, inactive, and inserts
		/// it before the first icon with a larger MusicNo so the list stays ascending; adding 5 to
		/// [-1, 1, 2, 7] gives [-1, 1, 2, 5, 7]. Even numbers use mode 0 and the rest mode 1.
		/// </summary>
		public void AddAvailableMusicID(int src)
		{
			// 既存かどうかをチェックして、既存ならActiveにして抜ける
			foreach (var icon in this.MusicIcons)
			{
				if (icon.MusicNo == src)
				{
					icon.IsActive = true;
					return;
				}
			}
			// didn't exist

			int mode_id = 1;
			if (src % 2 == 0)
				mode_id = 0;

			var newIcon = new Icon(this.Containor, src, mode_id);
			this.Containor.SubWindow.Add(newIcon);

			// sort
			bool flg = true;
			List<Icon> tmp = new List<Icon>();
			foreach (var icon in this.MusicIcons)
			{
				if (flg && icon.MusicNo > src)
				{
					// srcから大きい
					tmp.Add(newIcon);
					flg = false;
				}
				tmp.Add(icon);
			}
			if (flg)
				tmp.Add(newIcon);

			this.MusicIcons.Clear();
			foreach (var icon in tmp)
			{
				this.MusicIcons.Add(icon);
			}
			tmp.Clear();
		}

		public bool IsSelecting()
		{
			return this.IsSelect;
		}
		public bool IsCanceld()
		{
			return this.IsCancel;
		}

		public void UpdateSelection(float subTime, float stickX, float stickY, bool buttonTrig, bool buttonDwon, int playingId)
		{

			if (buttonTrig && !this.IsSelect)
			{
				// open
				this.BaseRad = -1001f;
				this.CurrentFrontID = -1;
				this.Phase = PHASE.IN;
				this.CurrentTime = 0;
				this.IsSelect = true;
				this.IsCancel = false;
				this.Show();

			}
			else if (this.IsSelect)
			{
				if (MarineInput.CheckTrigEnter())
				{
					// Enter confirms and leaves IsCancel false. The timer restarts only if not
					// already shrinking, so a second close doesn't restart the OUT animation.
					if (this.Phase != PHASE.OUT)
						this.CurrentTime = 0f;
					this.Phase = PHASE.OUT;
					this.IsSelect = false;
				}
				else if (buttonTrig || MarineInput.CheckTrigCancel())
				{
					Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.BackID, 0.7f);
					if (this.Phase != PHASE.OUT)
						this.CurrentTime = 0f;
					this.Phase = PHASE.OUT;
					this.IsSelect = false;
					this.IsCancel = true;
				}
			}

			if (this.Phase != PHASE.STAY)
			{
				// OUT plays the same curve reversed, and IN switches to STAY once 0.25 s has
				// passed; the timer advances after the scale is set.
				float scale = VSDefs.Anim.sub(0, 1, this.CurrentTime, 0.25f);
				if (this.Phase == PHASE.OUT)
					scale = 1 - scale;
				this.ScaleX = this.ScaleY = scale;


				if (this.CurrentTime > 0.25f && this.Phase == PHASE.IN)
					this.Phase = PHASE.STAY;


				this.CurrentTime += subTime;
			}


			// Stick deflection below 0.8 (0.8² = 0.64) counts as released.
			bool needStop = (stickX * stickX + stickY * stickY) < 0.64;
			// スライド中は車にし続ける
			if (this.Phase == PHASE.OUT)
				needStop = true;

			if (needStop)
			{
				// On release, the ring is rotated so the front icon becomes index 0; with MoveRad
				// reset to 0 it again gets angle π/2, the lowest point, so nothing jumps. With 11
				// icons and front 3, the list becomes [3..10, 0, 1, 2].
				if (this.BaseRad > -1000 && this.CurrentFrontID >= 0)
				{
					List<Icon> tmp = new List<Icon>();
					for (int i = this.CurrentFrontID; i < this.MusicIcons.Count; i++)
						tmp.Add(this.MusicIcons[i]);
					foreach (var t in tmp)
						this.MusicIcons.Remove(t);
					tmp.AddRange(this.MusicIcons);
					this.MusicIcons.Clear();
					this.MusicIcons = tmp;
				}

				this.BaseRad = -1001;
				this.MoveRad = 0;
			}
			else if (this.BaseRad < -1000)
			{
				// A fresh push anchors at the stick's current angle, and turning is measured from
				// here.
				this.BaseRad = (float)System.Math.Atan2(stickY, stickX);
				this.MoveRad = 0;
			}

			double addRad = 0;
			// 実際の処理
			if (this.IsSelect)
			{
				if (this.BaseRad > -1000)
				{
					addRad = System.Math.Atan2(stickY, stickX) - this.BaseRad;
				}

				if (GPad.Instance().CheckRepeatLeft() || GPad.Instance().CheckTrigLeft())
				{
					// With 11 icons and the stick idle, a press adds π/5, which is halved to π/10
					// ≈ 0.31 rad. That is more than half the 2π/11 ≈ 0.57 spacing, so the front
					// moves to the neighbouring icon.
					addRad += System.Math.PI / 5;
				}
				else if (GPad.Instance().CheckRepeatRight() || GPad.Instance().CheckTrigRight())
				{
					addRad -= System.Math.PI / 5;
				}
				if (addRad != 0)
				{
					// The change is converted to degrees, wrapped to (-180, 180] and halved. A
					// stick swinging from 170° to -170° gives -340°, which wraps to 20° and
					// becomes a 10° turn rather than nearly a full circle the other way.
					addRad = (addRad / System.Math.PI) * 180;
					// 360に正規化
					addRad -= System.Math.Floor(addRad / 360) * 360;
					if (addRad > 180)
						addRad -= 360;

					addRad = (addRad / 180) * System.Math.PI;

					this.MoveRad += (float)addRad * 0.5f;
					// Re-anchors so the next frame only adds the new change.
					this.BaseRad = (float)System.Math.Atan2(stickY, stickX);
				}
			}

			int lastFront = this.CurrentFrontID;

			float fmax = 0;

			int count = 0;
			float rad;
			foreach (var icon in this.MusicIcons)
			{
				// Icon i sits at 2πi/N + π/2 + MoveRad, and its y is -sin of that times 35, so at
				// MoveRad 0 icon 0 is at y -35. The most negative value becomes the front, and
				// scale runs from 1 at the front down to the 0.45 floor at the back.
				rad = (float)(((float)(360 * count) * System.Math.PI / (180 * this.MusicIcons.Count)) + (System.Math.PI / 2)) + MoveRad;
				float sr = (float)System.Math.Sin(-rad);
				icon.PosX = (float)System.Math.Cos(-rad) * 80;
				icon.PosY = sr * 35;
				icon.ScaleX = icon.ScaleY = System.Math.Max(0.45f, 0.5f - (sr / 2));

				if (fmax > sr)
				{
					this.CurrentFrontID = count;
					fmax = sr;
				}

				count++;
			}

			if (lastFront != this.CurrentFrontID)
			{
				// No sound plays when the front changes without turning, as on the opening frame,
				// where CurrentFrontID goes from -1 to a real index.
				if (this.MoveRad != 0f)
					Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.SelectID, 0.7f);
			}

			Icon frontIcon = this.MusicIcons[this.CurrentFrontID];

			frontIcon.PosX = 0;
			frontIcon.PosY = -45;
			frontIcon.ScaleX = frontIcon.ScaleY = 1.4f;

			// Inactive icons show "???" and full-width blanks instead of track details.
			string title = "???";
			string owner = "　";
			string url = "　";

			if (frontIcon.IsActive)
			{
				title = Language.Words[MarineBGM.GetBGMNameKey(frontIcon.MusicNo)];
				owner = Language.Words[MarineBGM.GetBGMCreditKey(frontIcon.MusicNo)];
				url = MarineBGM.GetBGMURL(frontIcon.MusicNo);
			}

			this.Info.SetInfo(title, owner, url);

			this.SortIcons(this.CurrentFrontID);
		}

		private void SortIcons(int current)
		{
			List<Icon> tmp = new List<Icon>();
			int next = 0;

			for (int i = 0; i < this.MusicIcons.Count; i++)
			{
				// Order is current, +1, -1, +2, -2 and so on. With 5 icons and current 0 that is
				// 0, 1, 4, 2, 3, which is added reversed as 3, 2, 4, 1, 0, so the front icon is
				// added last.
				int t = this.GetSafeIndex(current + next);
				tmp.Add(this.MusicIcons[t]);
				if (next == 0)
				{
					next = 1;
				}
				else if (next > 0)
				{
					next = -next;
				}
				else
				{
					next = -next;
					next++;
				}
			}

			this.Containor.SubWindow.Clear();

			int count = tmp.Count - 1;
			for (int i = 0; i < tmp.Count; i++)
			{
				this.Containor.SubWindow.Add(tmp[count]);
				count--;
			}

			tmp.Clear();

		}
		/// <summary>
		/// Wraps an index into 0..Count-1, repeating for several laps: with 11 icons, -1 becomes 10
		/// and 12 becomes 1.
		/// </summary>
		private int GetSafeIndex(int idx)
		{
			int max = this.MusicIcons.Count;
			while (true)
			{
				if (idx < 0)
					idx = max + idx;
				else if (idx >= max)
					idx -= max;
				else
					break;
			}
			return idx;
		}

		public int GetSelectedID()
		{
			// Returns -1 when nothing is in front or the front icon is inactive; the -1 icon
			// itself also reports -1.
			if (this.CurrentFrontID >= 0
				&& this.MusicIcons.Count > this.CurrentFrontID
				&& this.MusicIcons[this.CurrentFrontID].IsActive)
				return this.MusicIcons[this.CurrentFrontID].MusicNo;
			return -1;
		}

		public bool IsVisible()
		{
			// Treated as hidden only when ScaleX is exactly 0, as after construction.
			if (this.ScaleX == 0) return false;
			return true;
		}




		private class Icon : WindowBase
		{
			private int _MusicNo;
			public int MusicNo { get { return this._MusicNo; } }

			public bool IsActive;

			public Bg Mask;

			protected override void updateImpl(float subTime)
			{
				float a = 0f;
				// Inactive icons are dimmed by raising the black mask to 0.75 alpha; active ones
				// clear it.
				if (!this.IsActive)
					a = 0.75f;

				this.Mask.ColorA = a;

			}

			public Icon(WindowBase mount_src, int music_no, int mode_id)
			{
				this._MusicNo = music_no;

				// Negative numbers use mode 2, and each mode step shifts SpriteU left by 50.
				if (music_no < 0)
					mode_id = 2;

				this.MeshName = "ViewSprite";
				this.HasSprite = true;
				this.SpriteU = VSDefs.MusicIcon.U + mode_id * -50;
				this.SpriteV = VSDefs.MusicIcon.V;
				this.UWidth = VSDefs.MusicIcon.W;
				this.VWidth = VSDefs.MusicIcon.H;
				this.Left = -this.UWidth / 2;
				this.Right = this.UWidth / 2;
				this.Top = this.VWidth / 2;
				this.Bottom = -this.VWidth / 2;
				this.Mount = mount_src;

				// Only positive numbers get a number label; two-digit numbers get tighter spacing
				// and a smaller scale.
				if (music_no > 0)
				{
					ItemNumberView num = new ItemNumberView(2, false, false);
					num.Mount = this;
					num.SetNumber(music_no.ToString());
					if (mode_id == 0)
					{
						if (music_no < 10)
						{
							num.ColumnSpan = 0;
							num.PosX = 10;
							num.PosY = 0;
							num.ScaleX = 0.75f;
							num.ScaleY = 0.95f;
						}
						else
						{
							num.ColumnSpan = -5;
							num.PosX = 3;
							num.PosY = 0;
							num.ScaleX = 0.45f;
							num.ScaleY = 0.45f;
						}
						num.SetColor3(9);
					}
					else if (mode_id == 1)
					{
						if (music_no < 10)
						{
							num.ColumnSpan = 0;
							num.PosX = 0;
							num.PosY = 10;
							num.ScaleX = 0.95f;
							num.ScaleY = 0.75f;
						}
						else
						{
							num.ColumnSpan = -7;
							num.PosX = -20;
							num.PosY = 10;
							num.ScaleX = 0.75f;
							num.ScaleY = 0.7f;
						}
						num.SetColor3(1);
					}

					this.SubWindow.Add(num);
				}

				// The mask is built with use_word false, so it has no text views and SetInfo must
				// not be called on it.
				this.Mask = new Bg(this, 0, 0, 48, 48, false);
				this.SubWindow.Add(this.Mask);
			}
		}


		private class IconContainor : WindowBase
		{
			public IconContainor(WindowBase mount_src)
			{
				this.HasSprite = false;
				this.Mount = mount_src;
			}
		}

		private class Bg : WindowBase
		{
			private TextView Title, Owner, Url;

			public Bg(WindowBase mount_src, int x, int y, int w, int h, bool use_word = true)
			{
				this.MeshName = "ViewSprite";
				this.HasSprite = true;
				this.SpriteU = VSDefs.Blank.U;
				this.SpriteV = VSDefs.Blank.V;
				this.UWidth = VSDefs.Blank.W;
				this.VWidth = VSDefs.Blank.H;
				this.Left = -w / 2f;
				this.Right = w / 2f;
				this.Top = h / 2;
				this.Bottom = -h / 2;
				this.Mount = mount_src;
				this.PosX = x;
				this.PosY = y;

				this.ColorR = this.ColorG = this.ColorB = 0f;
				this.ColorA = 0.5f;

				if (use_word)
				{

					this.Title = new TextView();
					this.Title.Text = "n/a";
					this.Title.Mount = this;
					this.Title.ScaleX = this.Title.ScaleY = 1.6f;
					this.Title.PosX = 0;
					this.Title.PosY = 10;
					this.Title.AlignH = AlignH.Center;
					this.SubWindow.Add(this.Title);

					this.Owner = new TextView();
					this.Owner.Text = "anonymous";
					this.Owner.Mount = this;
					this.Owner.ScaleX = this.Owner.ScaleY = 1.1f;
					this.Owner.PosX = 0;
					this.Owner.PosY = -17;
					this.Owner.AlignH = AlignH.Center;
					this.SubWindow.Add(this.Owner);

					this.Url = new TextView();
					this.Url.Text = "url";
					this.Url.Mount = this;
					this.Url.ScaleX = this.Url.ScaleY = 0.9f;
					this.Url.PosX = 0;
					this.Url.PosY = -30;
					this.Url.AlignH = AlignH.Center;
					this.SubWindow.Add(this.Url);

				}
			}

			/// <summary>
			/// Estimates width in half-character units: ASCII digits, letters, space and - ( ) .
			/// count 1, and anything else counts 2. "Ab 1" counts 4 and returns TextSize*ScaleX*2.
			/// </summary>
			protected float GetWidth(TextView tv)
			{
				int count = 0;
				char c;
				string s = tv.Text;
				for (int i = 0; i < s.Length; i++)
				{
					c = s[i];
					if (c >= '0' && c <= '9')
						count++;
					else if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || c == '-' || c == ' ' || c == '(' || c == ')' || c == '.')
						count++;
					else
						count += 2;
				}

				return tv.TextSize * tv.ScaleX * count * 0.5f;
			}

			public void SetInfo(string title, string owner, string url)
			{
				this.Title.Text = title;
				this.Owner.Text = owner;
				this.Url.Text = url;

				float w = this.GetWidth(this.Title);
				float tmp = this.GetWidth(this.Owner);
				if (w < tmp)
					w = tmp;
				tmp = this.GetWidth(this.Url);
				if (w < tmp)
					w = tmp;
				// Width is the widest of the three lines plus 40 padding, never below the 275 the
				// panel was built with.
				w += 40;

				if (w < 275)
					w = 275;

				this.Left = -w / 2;
				this.Right = w / 2;
			}
		}
	}
}
