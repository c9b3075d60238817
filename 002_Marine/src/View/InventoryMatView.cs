/*
 * Builds panel backgrounds ("mats") out of sprite pieces. Each mat has stretched centre
 * rectangles, side caps and one fixed badge region, and every piece except the badge is tinted by
 * a colour index looked up with VSDefs.SIView.GetCol4. The constructor picks a hard-coded layout
 * for each MatType and adds the pieces as sub-windows of a root that has no sprite of its own. In
 * most layouts a colour-2 copy of a shape sits a few pixels off from a colour-1 or colour-0 copy.
 * SetAlpha later walks the whole sub-window tree so the mat fades as one unit.
 */
using Sce.PlayStation.Core;

using Rat.Wnd;

namespace Marine.View
{
	public class InventoryMatView : WindowBase
	{
		//////////////////
		public class MatAchi : WindowBase
		{
			/// <summary>
			/// The bounds run from 0 to the region size, so PosX/PosY place this fixed 250x88 piece
			/// by its corner rather than its centre.
			/// </summary>
			public MatAchi(WindowBase mout_src, float x, float y)  
			{
				MeshName = "ViewSprite";
				
				PosX = x;
				PosY = y;
				
				HasSprite = true;
				
				SpriteU = 0;
				SpriteV = 133;
				UWidth = 250; 
				VWidth = 88;
				
				Left = 0;
				Right = UWidth;
				Bottom = 0;
				Top = VWidth;
				
				this.Mount = mout_src;
			}
		}
		

		public class MatCenter : WindowBase
		{
			/// <summary>
			/// w and h set only the on-screen bounds; the sprite region is always the fixed
			/// MatCenter region, whatever size is asked for. When is_lu_top is true the bounds run
			/// from 0 to w and from Top 0 to Bottom h, so the position is a corner rather than the
			/// centre. In that case Top and Bottom are the other way round from the centred case.
			/// </summary>
			public MatCenter(WindowBase mount_src, float x, float y, float w, float h, int col_idx, bool is_lu_top = false) 
			{
				MeshName = "ViewSprite";
				
				PosX = x;
				PosY = y;
				
				if (!is_lu_top)
				{
					Left = -(w/2f);
					Right = (w/2f);
					Bottom = -(h/2f);
					Top = (h/2f);
				}
				else
				{
					Left = 0;
					Top = 0;
					Right = w;
					Bottom = h;
				}

				HasSprite = true;
				SpriteU = VSDefs.MatCenter.U;
				SpriteV = VSDefs.MatCenter.V;
				UWidth = VSDefs.MatCenter.W; 
				VWidth = VSDefs.MatCenter.H;
				
				// The returned values are read in the order A, R, G, B, so the table entry must
				// hold at least four.
				var col = VSDefs.SIView.GetCol4(col_idx);
				
				ColorA = col[0];
				ColorR = col[1];
				ColorG = col[2];
				ColorB = col[3];
				
				Mount = mount_src;
			}
		}
		

		public class MatSide : WindowBase
		{
			/// <summary>
			/// One end cap of a mat. Its width is always the MatSide width, while its height can be
			/// chosen.
			/// </summary>
			public MatSide(WindowBase mount_src, float x, float y, float h, int col_idx, bool is_left, bool flip = false) 
			{
				MeshName = "ViewSprite";
				
				PosX = x;
				PosY = y;
				
				// Any height of zero or below falls back to the default MatSide.H; the layouts
				// pass -1 to ask for it.
				if (h <= 0)
				{
					h = VSDefs.MatSide.H;
				}
				
				// Swapping Left and Right mirrors the quad horizontally. This lets left-cap art
				// close a right end, as in ACHIEVEMENT.
				if(!flip)
				{
					Left = -(VSDefs.MatSide.W/2);
					Right = (VSDefs.MatSide.W/2);
				}
				else
				{
					Left = (VSDefs.MatSide.W/2);
					Right = -(VSDefs.MatSide.W/2);
				}
				
				Bottom = -(h/2f);
				Top = (h/2f);

				HasSprite = true;
				// The texture height read equals h, so a shorter cap takes only the top h texels
				// of the region instead of squeezing the whole art.
				if(is_left)
				{
					SpriteU = VSDefs.MatSide.U;
					SpriteV = VSDefs.MatSide.V;
					UWidth = VSDefs.MatSide.W; 
					VWidth = h;
				}
				else
				{
					// The non-left cap reuses the left art. It starts at the far corner of the
					// h-tall region and uses negative widths, which mirrors it in both U and V.
					UWidth = -VSDefs.MatSide.W; 
					VWidth = -h;
					SpriteV = VSDefs.MatSide.V + h;
					SpriteU = VSDefs.MatSide.U + VSDefs.MatSide.W;
				}
				
				var col = VSDefs.SIView.GetCol4(col_idx);
				
				ColorA = col[0];
				ColorR = col[1];
				ColorG = col[2];
				ColorB = col[3];
				
				Mount = mount_src;
			}
		}
	
		//////////////////
		
		public enum MatType 
		{
			STORE,
			INVENTORY,
			INFO,
			TITLE,
			STATUS,
			EQUIP,
			STORE2,
			AMMO,
			AMMO_BAR,
			O2_WEIGHT,
			WEIGHT_LIMIT,
			TALK_MAT,
			EQUIP2,
			ACHIEVEMENT,
			DEATHCOUNT,
			VALIDATE_DEL,
			TIPS,
			ACHIEVEMENT_INFO_BG,
		}
		
		/// <summary>
		/// The root is a 10x10 box at the origin with no sprite; it only serves as the parent and
		/// origin for the pieces.
		/// </summary>
		public InventoryMatView(WindowBase mount_src, MatType mat_type)
		{
			MeshName = "ViewSprite";

			Left = 0f;
			Right = (10f);
			Bottom = 0f;
			Top = (10f);
			
			HasSprite = false;
			SpriteU = 0;
			SpriteV = 0;
			UWidth = 0; 
			VWidth = 0;
			
			PosX = 0f;
			PosY = 0f;

			this.Mount = mount_src;
			
			// Caps are placed just outside the centre piece's edges. For example, in TIPS the
			// 400-wide colour-1 centre at x 0 spans -200..200, and its caps sit at -220 and 220.
			// Every MatType has a case; default only catches values cast from outside the enum,
			// which leave an empty mat.
			switch(mat_type)
			{
			// The colour-2 layer is the same shape shifted by (+10, -10). A small 100x20 colour-0
			// strip is added at y 60.
			case MatType.TIPS :
				this.SubWindow.Add(new MatSide(this, -210, -10, 120, 2, true));
				this.SubWindow.Add(new MatSide(this, 230, -10, 120, 2, false));
				this.SubWindow.Add(new MatCenter(this, 10, -10, 400, 120, 2));
				
				this.SubWindow.Add(new MatSide(this, -220, 0, 120, 1, true));
				this.SubWindow.Add(new MatSide(this, 220, 0, 120, 1, false));
				this.SubWindow.Add(new MatCenter(this, 0, 0, 400, 120, 1));

				this.SubWindow.Add(new MatSide(this, -70, 60, 20, 0, true));
				this.SubWindow.Add(new MatSide(this, 70, 60, 20, 0, false));
				this.SubWindow.Add(new MatCenter(this, 0, 60, 100, 20, 0));

				break;
				
			case MatType.VALIDATE_DEL :
				this.SubWindow.Add(new MatCenter(this, -50, 0, 450, 120, 2));
				this.SubWindow.Add(new MatSide(this, 200, 0, 120, 2, false));

				this.SubWindow.Add(new MatSide(this, 190, 30, 45, 0, false));
				this.SubWindow.Add(new MatCenter(this, -50, 30, 450, 45, 0));

				break;
				
			case MatType.TALK_MAT :
				this.SubWindow.Add(new MatSide(this, -325, -12, -1, 2, true));
				this.SubWindow.Add(new MatSide(this, 279, -10, -1, 2, false));
				this.SubWindow.Add(new MatCenter(this, -23, -11, 548, 132, 2));
				
				this.SubWindow.Add(new MatSide(this, -335, -2, -1, 1, true));
				this.SubWindow.Add(new MatSide(this, 269, 0, -1, 1, false));
				this.SubWindow.Add(new MatCenter(this, -33, -1, 548, 132, 1));
				
				break;
				
			case MatType.EQUIP2 :
				this.SubWindow.Add(new MatSide(this, -188, 0, 55, 3, true));
				this.SubWindow.Add(new MatSide(this, 108, 0, 55, 3, false));
				this.SubWindow.Add(new MatCenter(this, -40, 0, 240, 55, 3));
				
				break;
				
			case MatType.ACHIEVEMENT :
				this.SubWindow.Add(new MatAchi(this, -73, 8));
				// The centre at 302 with width 320 spans 142..462. The cap at 490 uses left art
				// flipped horizontally to close the right end.
				this.SubWindow.Add(new MatSide(this, 490, 54, 54, 1, true, true));
					this.SubWindow.Add(new MatCenter(this, 302, 54, 320, 54, 1));
				
				break;
				
			case MatType.DEATHCOUNT :
				this.SubWindow.Add(new MatSide(this, 150, 0, 40, 2, false, false));
				this.SubWindow.Add(new MatCenter(this, 0, 0, 250, 40, 2));
				
				this.SubWindow.Add(new MatSide(this, 40, 0, 40, 1, false, false));
				this.SubWindow.Add(new MatCenter(this, -110, 0, 250, 40, 1));
				
				break;
				
			case MatType.ACHIEVEMENT_INFO_BG :
				this.SubWindow.Add(new MatCenter(this, 240, 0, 490, 75, 2));
				// The centre spans -5..485. Each end uses the other end's art flipped, so the
				// right-hand art closes x -20 and the left-hand art closes x 504.
				this.SubWindow.Add(new MatSide(this, -20, 0, 75, 2, false, true));
				this.SubWindow.Add(new MatSide(this, 504, 0, 75, 2, true, true));
				
				break;
				
			case MatType.EQUIP :
				this.SubWindow.Add(new MatCenter(this, -200, 0, 720, 85, 2));
				this.SubWindow.Add(new MatSide(this, 188, 0, 85, 2, false));
				
				this.SubWindow.Add(new MatSide(this, -185, 0, 78, 1, true));
				this.SubWindow.Add(new MatSide(this, 185, 0, 78, 1, false));
				this.SubWindow.Add(new MatCenter(this, 0, 0, 320, 78, 1));
				break;
				
			case MatType.STATUS :
				this.SubWindow.Add(new MatCenter(this, 310, 150, 600, 45, 2));
				this.SubWindow.Add(new MatSide(this, -15, 150, 45, 2, true));
				break;
				
			case MatType.O2_WEIGHT :
				this.SubWindow.Add(new MatSide(this, -250, -175, 50, 1, false));
				this.SubWindow.Add(new MatCenter(this, -400, -175, 250, 50, 1));

				break;
				
			case MatType.WEIGHT_LIMIT :
				this.SubWindow.Add(new MatSide(this, -250, -230, 50, 1, false));
				this.SubWindow.Add(new MatCenter(this, -400, -230, 250, 50, 1));

				break;
				
			case MatType.TITLE :
				this.SubWindow.Add(new MatCenter(this, -210, 148, 380, 55, 0));
				this.SubWindow.Add(new MatSide(this, 0, 148, 55, 0, false));

				this.SubWindow.Add(new MatSide(this, -385, 148, 55, 2, false));
				this.SubWindow.Add(new MatCenter(this, -450, 148, 80, 55, 2));

				break;
				
			case MatType.STORE :
				// Three stacked rows, each placed further left the lower it sits (centres at 0,
				// -27, -55). This gives a slanted stack; all caps use the default height.
				this.SubWindow.Add(new MatSide(this, 415, 87, -1, 2, false));
				this.SubWindow.Add(new MatSide(this, 388, 0, -1, 2, false));
				this.SubWindow.Add(new MatSide(this, 353, -117, -1, 2, false));
				
				this.SubWindow.Add(new MatCenter(this, 0, 87, 780, 130, 2));
				this.SubWindow.Add(new MatCenter(this, -27, 0, 780, 130, 2));
				this.SubWindow.Add(new MatCenter(this, -55, -119, 780, 130, 2));
				
				this.SubWindow.Add(new MatSide(this, 352, 77, -1, 1, false));
				this.SubWindow.Add(new MatSide(this, 325, -10, -1, 1, false));
				this.SubWindow.Add(new MatSide(this, 302, -87, -1, 1, false));
				
				this.SubWindow.Add(new MatCenter(this, 35, 77, 600, 130, 1));
				this.SubWindow.Add(new MatCenter(this, 5, -10, 610, 130, 1));
				this.SubWindow.Add(new MatCenter(this, -20, -89, 600, 130, 1));

				this.SubWindow.Add(new MatSide(this, -252, 77, -1, 2, false));
				this.SubWindow.Add(new MatSide(this, -279, -10, -1, 2, false));
				this.SubWindow.Add(new MatSide(this, -302, -87, -1, 2, false));

				break;
			case MatType.STORE2 :
				this.SubWindow.Add(new MatSide(this, -280, 100, -1, 2, true));
				this.SubWindow.Add(new MatSide(this, -316, -19, -1, 2, true));
				this.SubWindow.Add(new MatSide(this, -352, -138, -1, 2, true));
				
				this.SubWindow.Add(new MatCenter(this, 120, 107, 750, 120, 2));
				this.SubWindow.Add(new MatCenter(this, 80, -11, 750, 120, 2));
				this.SubWindow.Add(new MatCenter(this, 50, -131, 750, 143, 2));
				
				this.SubWindow.Add(new MatSide(this, -230, 90, -1, 1, true));
				this.SubWindow.Add(new MatSide(this, -266, -29, -1, 1, true));
				// The bottom colour-1 cap is given an explicit 80 height instead of the default,
				// unlike the rows above it.
				this.SubWindow.Add(new MatSide(this, -305, -132, 80, 1, true));
				
				this.SubWindow.Add(new MatCenter(this, 170, 97, 750, 120, 1));
				this.SubWindow.Add(new MatCenter(this, 130, -21, 750, 120, 1));
				this.SubWindow.Add(new MatCenter(this, 90, -121, 750, 102, 1));
				break;
				
				
			case MatType.INVENTORY :
				this.SubWindow.Add(new MatSide(this, -390, -32, -1, 2, true, false));
				this.SubWindow.Add(new MatSide(this, 370, -30, -1, 2, false));
				
				this.SubWindow.Add(new MatSide(this, -375, -32, -1, 1, true, false));
				this.SubWindow.Add(new MatSide(this, 355, -30, -1, 1, false));
				this.SubWindow.Add(new MatCenter(this, 0, -30, 700, 130, 1));
				
				break;
				
			case MatType.AMMO :
				// shadow L
				this.SubWindow.Add(new MatSide(this, -168, 48, -1, 2, true));
				this.SubWindow.Add(new MatSide(this, -206, -52, 80, 2, true));
				this.SubWindow.Add(new MatCenter(this, 0, 48, 300, 135, 2));
				this.SubWindow.Add(new MatCenter(this, -30, -47, 300, 90, 2));
				
				// shadow R
				this.SubWindow.Add(new MatSide(this, 168, 50, -1, 2, false));
				this.SubWindow.Add(new MatSide(this, 146, -52, 80, 2, false));

				// offs_y is added to the x arguments and offs_x to the y arguments. For example,
				// the first left cap of the material layer lands at (-168+20, 48-10) = (-148, 38).
				// The right caps subtract offs_y from x instead.
				int offs_x = -10, offs_y = 20;
				// material L
				this.SubWindow.Add(new MatSide(this, -168+offs_y, 48+offs_x, -1, 0, true));
				this.SubWindow.Add(new MatSide(this, -208+offs_y, -37+offs_x, 40, 0, true));
				this.SubWindow.Add(new MatCenter(this, -15+offs_y, 48+offs_x, 250, 135, 0));
				this.SubWindow.Add(new MatCenter(this, -40+offs_y, -29+offs_x, 280, 55, 0));
				
				// material R
				this.SubWindow.Add(new MatSide(this, 168-offs_y, 50+offs_x, -1, 0, false));
				this.SubWindow.Add(new MatSide(this, 156-offs_y, -37+offs_x, 40, 0, false));

				break;
				
			case MatType.AMMO_BAR :
				
				// material L
				this.SubWindow.Add(new MatSide(this, -150, -40, 15, 2, true));
				this.SubWindow.Add(new MatSide(this, 110, -40, 15, 2, false));
				this.SubWindow.Add(new MatCenter(this, -20, -40, 230, 15, 2));

				break;

				
			case MatType.INFO:

				// Two rows stacked diagonally; the colour-0 layer repeats them roughly 110 px
				// further right and a few px nearer the middle.
				this.SubWindow.Add(new MatSide(this, 25, 63, -1, 2, true));
				this.SubWindow.Add(new MatSide(this, -13, -61, -1, 2, true));
				this.SubWindow.Add(new MatCenter(this, 310, 63, 530, 134, 2));
				this.SubWindow.Add(new MatCenter(this, 280, -59, 530, 134, 2));
				
				this.SubWindow.Add(new MatSide(this, 135, 55, -1, 0, true));
				this.SubWindow.Add(new MatSide(this, 103, -51, -1, 0, true));
				this.SubWindow.Add(new MatCenter(this, 420, 55, 530, 134, 0));
				this.SubWindow.Add(new MatCenter(this, 396, -49, 530, 134, 0));
				
				break;
				
			default :
				break;
				
			}
		}

		/// <summary>
		/// Depth-first recursion sets ColorA on the node and every descendant. This overwrites the
		/// per-piece alpha that came from GetCol4.
		/// </summary>
		private void walkSetAlpha(float val, WindowBase src)
		{
			src.ColorA = val;
			foreach (var s in src.SubWindow)
			{
				walkSetAlpha(val, s);
			}
		}
		
		public void SetAlpha(float val)
		{
			this.walkSetAlpha(val, this);
		}
	}
}
