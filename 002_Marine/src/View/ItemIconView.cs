/*
 * Shows a 50x50 item icon taken from a 10-column grid in the sprite atlas. The icon stays hidden
 * until SetIconIndex gets a non-negative index. The constructor arguments decide which overlays
 * are created: a level counter with a limit, a bullet counter with rank stars, and "new"/"E"
 * badges. Setters that touch an overlay do nothing when that overlay was not built. A linked slot
 * view takes on the icon's rank colour, and Hide resets it to rank 0.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;

using Rat.Wnd;

namespace Marine.View
{
	public class ItemIconView : WindowBase
	{
		//////////////////
		
		private class NewIcon : WindowBase
		{
			private int Phase = 0;
			private float CurrentTime = 0;
			
			public NewIcon(WindowBase mout_src, float x, float y)  
			{
				MeshName = "ViewSprite";
				
				HasSprite = true;
				
				Left = (-VSDefs.NewIcon.W/2);
				Right = (VSDefs.NewIcon.W/2);
				Top = (VSDefs.NewIcon.H/2);
				Bottom =  (-VSDefs.NewIcon.H/2);
				
				SpriteU = VSDefs.NewIcon.U;
				SpriteV = VSDefs.NewIcon.V;
				UWidth = VSDefs.NewIcon.W; 
				VWidth = VSDefs.NewIcon.H;
				
				Mount = mout_src;
				
				PosX = x;
				PosY = y;
				
				Hide();
			}
			
			/// <summary>
			/// Loops a pulse. Phase 0 waits 1 s, then phase 1 sets the scale from VSDefs.Anim.add
			/// over 0.3 s and returns to phase 0.
			/// </summary>
			protected override void updateImpl ( float subTime )
			{
				this.CurrentTime += subTime;
				
				switch(Phase)
				{
				case 0:
					if(this.CurrentTime > 1.0f)
					{
						this.CurrentTime = 0f;
						this.Phase++;
					}
					break;
				case 1:
					ScaleX = ScaleY = VSDefs.Anim.add(1.2f, 1.0f, this.CurrentTime, 0.3f);
					
					if(this.CurrentTime > 0.3f)
					{
						this.CurrentTime = 0f;
						this.Phase = 0;
					}
					break;
				}
			}
		}
		
		private class EIcon : WindowBase
		{
			public EIcon(WindowBase mout_src, float x, float y)  
			{
				MeshName = "ViewSprite";
				
				HasSprite = true;
				
				Left = (-VSDefs.EIcon.W/2);
				Right = (VSDefs.EIcon.W/2);
				Top = (VSDefs.EIcon.H/2);
				Bottom =  (-VSDefs.EIcon.H/2);
				
				SpriteU = VSDefs.EIcon.U;
				SpriteV = VSDefs.EIcon.V;
				UWidth = VSDefs.EIcon.W; 
				VWidth = VSDefs.EIcon.H;
				
				Mount = mout_src;
				
				PosX = x;
				PosY = y;
				
				Hide();
			}
		}
		
		private class Blank : WindowBase
		{
			/// <summary>
			/// Always uses the Blank sprite region, sized by w and h; callers tint it.
			/// </summary>
			public Blank(WindowBase mout_src, float x, float y, float w, float h)  
			{
				MeshName = "ViewSprite";
				
				HasSprite = true;
				
				Left = (-w/2);
				Right = (w/2);
				Top = (h/2);
				Bottom =  (-h/2);
				
				SpriteU = VSDefs.Blank.U;
				SpriteV = VSDefs.Blank.V;
				UWidth = VSDefs.Blank.W; 
				VWidth = VSDefs.Blank.H;
				
				Mount = mout_src;
				
				PosX = x;
				PosY = y;
			}
		}

		private class IconMain : WindowBase
		{
			public IconMain(WindowBase mout_src, float x, float y)  
			{
				MeshName = "ViewSprite";
				
				HasSprite = true;
				
				Left = (-25);
				Right = (25);
				Bottom = (-25);
				Top = (25);
				
				SpriteU = 0;
				SpriteV = 462;
				UWidth = 50; 
				VWidth = 50;
				
				Mount = mout_src;
				
				PosX = x;
				PosY = y;
			}
		}
		
		private class RankView : WindowBase
		{
			public RankView(WindowBase mout_src, float x, float y)  
			{
				MeshName = "ViewSprite";

				HasSprite = true;

				Mount = mout_src;

				PosX = x;
				PosY = y;
			}
			
			/// <summary>
			/// Both the star sprite region and the tint come from the rank, through VSDefs.Number
			/// and VSDefs.Color.
			/// </summary>
			public void SetRank(int rank)
			{
				VSDefs.Number.SetRankStarUV(rank, this);
			}
		}
		
		//////////////////

		private ItemNumberView Number;
		private ItemNumberView NumberLimit;
		private NewIcon NewView;
		private EIcon EView;
		private RankView Rank;
		
		private string Format;
		
		private InventorySlotView RefSlotView;

		/// <summary>
		/// Any counter_active_id other than 1 or 2 builds no counter. Number and Format then stay
		/// null, and SetNum does nothing.
		/// </summary>
		public ItemIconView(int counter_active_id = 0, bool new_e_icons = false, bool rank = false)
		{
			MeshName = "ViewSprite";
			
			HasSprite = true;
			
			Left = (-25);
			Right = (25);
			Bottom = (-25);
			Top = (25);
			
			SpriteU = 0;
			SpriteV = 462;
			UWidth = 50; 
			VWidth = 50;
			
			// Lv．○(narrow) or Bullet counter(wide)
			if(counter_active_id != 0)
			{
				// lv
				if(counter_active_id == 1)
				{
					var black_mat = new Blank(this, 7, -20, 35, 18);
					VSDefs.Color.SetCol(black_mat, VSDefs.Color.COL_ID.BLACK);
					black_mat.ColorA = 0.35f;
					SubWindow.Add(black_mat);
					
					Number = new ItemNumberView(3, false, false);
					Number.Mount = this;
					Number.ScaleX = 0.55f;
					Number.ScaleY = 0.6f;
					Number.PosX = -17;
					Number.PosY = -20;
					Number.ColumnSpan = -7;
					SubWindow.Add(Number);

					NumberLimit = new ItemNumberView(3, false, false);
					NumberLimit.Mount = this;
					NumberLimit.ScaleX = 0.4f;
					NumberLimit.ScaleY = 0.45f;
					NumberLimit.PosX = 25;
					NumberLimit.PosY = -25;
					NumberLimit.ColumnSpan = -7;
					SubWindow.Add(NumberLimit);

					// " {0,2}" is a space followed by the number right-aligned to width 2, so 5
					// becomes "  5".
					this.Format = " {0,2}";
					this.SetNum(1, 1);
				}
				// bullet
				else if(counter_active_id == 2)
				{
					var black_mat = new Blank(this, 2, 2, 42, 18);
					VSDefs.Color.SetCol(black_mat, VSDefs.Color.COL_ID.BLACK);
					black_mat.ColorA = 0.35f;
					SubWindow.Add(black_mat);
					
					Number = new ItemNumberView(3, false, false);
					Number.Mount = this;
					Number.ScaleX = 0.55f;
					Number.ScaleY = 0.45f;
					Number.PosX = -20;
					Number.PosY = 2;
					Number.ColumnSpan = -7;
					SubWindow.Add(Number);
					
					// "x{0:00}" pads to at least two digits: 7 becomes "x07" and 123 becomes
					// "x123". The limit of -1 is ignored.
					this.Format = "x{0:00}";
					this.SetNum(1, -1);

					this.Rank = new RankView(this, -15, 21);
					SubWindow.Add(this.Rank);

				}
			}

			if(new_e_icons)
			{
				NewView = new NewIcon(this, 10, -15);
				SubWindow.Add(NewView);
				
				EView = new EIcon(this, 15, -15);
				SubWindow.Add(EView);
			}
			
			// RefSlotView is still null at this point, so the Hide override only does the base
			// hide.
			Hide();
		}

		public void SetRefSlotMat(InventorySlotView ref_src)
		{
			this.RefSlotView = ref_src;
		}
		
		/// <summary>
		/// The input is clamped to [0,1] and the icon is cut from the right. For example, 0.4 gives
		/// l = 20, bounds -25..-5 and a UWidth of 20, so the art is cropped rather than squeezed.
		/// </summary>
		public void SetWidthPower(float val)
		{
			if (val < 0f)
			{
				val = 0f;
			}
			else if (val > 1f)
			{
				val = 1f;
			}

			var l = 50 * val;
			Left = (-25);
			Right = ((-25) + l);
			UWidth = l;
		}
		
		/// <summary>
		/// A negative index hides the icon through the Hide override, which also resets the slot's
		/// colour.
		/// </summary>
		public void SetIconIndex(int index)
		{
			if (index < 0)
			{
				this.Hide();
				return;
			}

			this.Show();
			
			// Index 23 maps to column 3 and row 2, which gives U = 150 and V = 412 + 100 = 512.
			SpriteU = 0 + 50 * (index % 10);
			SpriteV = 412 + 50 * (index / 10);
		}
		
		public void SetRank(int rank)
		{
			if(this.Rank != null) 
			{
				this.Rank.SetRank(rank);
				VSDefs.Color.SetRankCol(this.Rank, rank);
			}
			
			if(this.RefSlotView != null) 
			{
				VSDefs.Color.SetRankCol(this.RefSlotView, rank);
			}
		}
		
		public override void Hide()
		{
			if(this.RefSlotView != null) 
			{
				VSDefs.Color.SetRankCol(this.RefSlotView, 0);
			}
			
			base.Hide();
		}
		
		/// <summary>
		/// A limit of zero or below leaves the previous limit text unchanged.
		/// </summary>
		public void SetNum(int num, int limit = -1)
		{
			if(limit > 0)
			{
				if(this.NumberLimit != null)
				{
					this.NumberLimit.SetNumber(string.Format("/{0}", limit));
				}
			}
			
			if(this.Number != null)
			{
				this.Number.SetNumber(string.Format(this.Format, num));
			}
		}
		
		/// <summary>
		/// A val_num of -1 means the numbers follow val. Only the icon itself and the two number
		/// views change; badges, the backing strip and the rank stars keep their alpha.
		/// </summary>
		public void SetAlpha(float val, float val_num = -1)
		{
			if(val_num == -1)
			{
				val_num = val;
			}
			
			this.ColorA = val;
			
			if(this.Number != null)
			{
				this.Number.SetAlpha(val_num);
			}
			
			if(this.NumberLimit != null)
			{
				this.NumberLimit.SetAlpha(val_num);
			}
		}
		
		public void EnableNew(bool is_enable)
		{
			if (this.NewView != null)
			{
				if (is_enable)
				{
					// The "new" badge is not shown while the E badge is visible. EnableE does not
					// hide a "new" badge that is already showing, so the order of calls matters.
					if (this.EView != null && this.EView.Visible)
						return;

					this.NewView.Show();
				}
				else
					this.NewView.Hide();
			}
		}
		
		public void EnableE(bool is_enable)
		{
			if (this.EView != null)
			{
				if (is_enable)
					this.EView.Show();
				else
					this.EView.Hide();
			}
		}
	}
}
