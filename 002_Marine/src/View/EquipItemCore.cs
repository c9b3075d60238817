/*
 * Shows one equipment slot row on the assembly screen. The constructor builds a frame, a bottom
 * decoration, an icon, a name, an ammo count, a weight and a mod strip, all mounted on this view.
 * UpdateStatus reads the equipment entry at EquipIndex from RefInventory, then either fills and
 * shows the weapon children or hides them all, so RefInventory must be assigned before the first
 * UpdateStatus call. SetActive only recolors the bottom decoration. Its nested EquipBottomBase
 * keeps two pieces on a shared color and a third on a separate counter color.
 */
using Marine.Actor;

namespace Marine.View
{
	// ################################
	// アセンブリ画面用（パーツ1個分） 
	// ################################
	public class EquipItemCore : DelayLinnerView
    {
        /// <summary>
        /// Passed as the second X argument to setX in the constructor, alongside SpanTime, for the
        /// DelayLinnerView motion that updateImpl advances.
        /// </summary>
        const float SELECT_SHIFT_X = 50f;
        const float SPAN_TIME = 0.5f;

        /// <summary>
        /// The constructor does not set this, and UpdateStatus dereferences it, so the owner must
        /// assign it before any UpdateStatus call.
        /// </summary>
        public Marine.Gear.Inventory RefInventory;
        /// <summary>
        /// Equipment slot number passed to RefInventory.GetEquipRef; it is fixed at construction.
        /// </summary>
        private int EquipIndex;

        /// <summary>
        /// These children are created at field initialization and positioned and mounted in the
        /// constructor; UpdateStatus later shows or hides the weapon-related ones together.
        /// </summary>
        ItemIconView Icon = new ItemIconView(0, false, false);
        TextView Name = new TextView();
        ItemNumberView Weight = new ItemNumberView( 4, false, false );
        ItemNumberView Count = new ItemNumberView( 3, false, false );
        EquipBottomBase EBBase = new EquipBottomBase();
        AdditionalView Additional = new AdditionalView(AdditionalView.Mode.Assembly);

        public EquipItemCore(Rat.Wnd.WindowBase mout_src, int equip_idx)
        {
            this.EquipIndex = equip_idx;

            this.MeshName = "ViewSprite";
            this.Left   = 0;
            this.Right  = 200;
            this.Bottom = -200;
            this.Top    = 0;
            this.HasSprite = false;
            this.ScaleX = 1;
            this.ScaleY = 1;
            this.AlignH = Rat.AlignH.Left;
            this.AlignV = Rat.AlignV.Top;
            this.Mount = mout_src;
            this.setY(0f);
            this.setX(0, SELECT_SHIFT_X);
            this.SpanTime = SPAN_TIME;
            this.DelayTime = 0f;

            // The frame is added to SubWindow before any other child.
            var base_a = new InventoryMatView(this, InventoryMatView.MatType.EQUIP);
            this.SubWindow.Add(base_a);

            // help view
            EBBase = new EquipBottomBase();
            // The bottom decoration sits at (51, -17) relative to this view; SetActive recolors it
            // later.
            EBBase.PosX = 51f;
            EBBase.PosY = -17f;
            EBBase.Mount = this;
            this.SubWindow.Add(EBBase);

            // アイコン
            this.Icon.PosX = -115f;
            this.Icon.PosY = 3f;
            // The icon starts at index 0 until UpdateStatus sets the weapon's own icon index.
            this.Icon.SetIconIndex(0);
            this.Icon.Mount = this;
            this.SubWindow.Add(this.Icon);

            // 名前
            var Name = this.Name;
            Name.MeshName = "ViewSprite";
            Name.Mount = this;
            // Initial text only; UpdateStatus overwrites it with the weapon name, or with "n/a"
            // when the name is null.
            Name.Text = "test\n00/00/00";
            Name.ScaleX = 1.2f; Name.ScaleY = 1.2f;
            Name.PosX = -90;
            Name.PosY = 13;
            this.SubWindow.Add(Name);

			// Initial count text; UpdateStatus replaces it with "x" followed by the ammo count
			// right-aligned in two characters.
			Count.SetNumber("x99");
			Count.PosX = 21;
			Count.PosY = -16;
			Count.ScaleX = 1f;
			Count.ScaleY = 1f;
			Count.ColumnSpan = -6f;
			Count.Mount = this;
			this.SubWindow.Add( Count );

			// Initial weight text, drawn at half scale; UpdateStatus replaces it with the actual
			// weight right-aligned in three characters plus "g".
			Weight.SetNumber("999");
			Weight.PosX = 115;
			Weight.PosY = -23f;
			Weight.ScaleX = 0.5f;
			Weight.ScaleY = 0.5f;
			Weight.ColumnSpan = -6f;
			Weight.Mount = this;
			this.SubWindow.Add( Weight );
			
			// The mod strip is created in Assembly mode; UpdateStatus fills it from the weapon's
			// mods and mod levels.
			Additional.PosX = -54;
			Additional.PosY = -30;
			Additional.Mount = this;
			this.SubWindow.Add(Additional);

		} // end of EquipItemCore.EquipItemCore()

		//##########################################################




		// #####################
		//! プレイヤーの状態を反映する.
		// #####################
		public void UpdateStatus()
        {
            // An equipment entry refers into the weapon list through WeaponIndex, and a negative
            // index means the slot holds nothing.
            var equip = RefInventory.GetEquipRef(this.EquipIndex);
            if (equip.WeaponIndex >= 0)
            {
                // Resolves the weapon from the equipment's index and then formats each field.
                // Example: AmmoCount 5 gives "x 5" and 12 gives "x12". An actual weight of 45
                // gives " 45g". Values wider than the padding are printed in full.
                var weapon = RefInventory.GetWeaponRef(equip.WeaponIndex);
                {
                    // アイコン
                    this.Icon.SetIconIndex(weapon.GetIconIndex());
                    // 残弾数
                    this.Count.SetNumber(string.Format("x{0,2}", equip.AmmoCount));
                    // 名前
                    this.Name.Text = weapon.Name == null ? "n/a":weapon.Name;
                    // 重量
                    this.Weight.SetNumber(string.Format("{0,3}g", weapon.GetActualWeight()));
                    // MOD
                    this.Additional.SetIcon(weapon.Mods, weapon.ModLevels);

                    // Shows every child after filling it, which undoes the hides left by an
                    // earlier empty-slot call.
                    this.Icon.Show();
                    this.Name.Show();
                    this.Weight.Show();
                    this.Count.Show();
                    this.Additional.Show();
                }
            }
            else
            {
                // 装備がない場合
                this.Icon.Hide();
                // All five weapon children are hidden together; the frame and bottom decoration
                // are not touched here and stay as they are.
                this.Name.Hide();
                this.Weight.Hide();
                this.Count.Hide();
                this.Additional.Hide();
            }
        }
        //! デフォルト状態
        /// <param name="index">0:normal 1:move 2:counter</param>
        public void SetActive(int index)
        {
            // Maps the mode to two color indices in the VSDefs.SIView table. Mode 0 gives main 0
            // and counter 2. Mode 1 gives main 4 and counter 2. Mode 2, or any other value, gives
            // main 0 and counter 4. Each non-normal mode therefore switches exactly one of the two
            // colors to index 4.
            switch (index)
            {
                case 0:
                    this.EBBase.SetColor(0);
                    this.EBBase.SetCounterColor(2);
                    break;
                case 1:
					this.EBBase.SetColor(4);
					this.EBBase.SetCounterColor(2);
                    break;
                case 2: default:
					this.EBBase.SetColor(0);
					this.EBBase.SetCounterColor(4);
                    break;
            }
        }

		protected override void updateImpl(float subTime)
        {
			// Advances the DelayLinnerView motion; this view has no other per-frame work.
			this.updateDelayLinner(subTime);
        }



		// help
        public class EquipBottomBase : Rat.Wnd.WindowBase
        {

			/// <summary>
			/// Held separately because only SetCounterColor recolors this piece.
			/// </summary>
			private EquipC3 C3;
			/// <summary>
			/// Pieces recolored together by SetColor; C3 is not in this list.
			/// </summary>
			private System.Collections.Generic.List<Rat.Wnd.WindowBase> Seeds = new System.Collections.Generic.List<Rat.Wnd.WindowBase>();

			public EquipBottomBase()
            {
                // Size and UV rectangle come from VSDefs.EquipBottom, centered on the origin by
                // halving the width and height.
                this.MeshName = "ViewSprite";
                this.HasSprite = true;
                this.Left   = -VSDefs.EquipBottom.W / 2;
                this.Right  =  VSDefs.EquipBottom.W / 2;
                this.Top    =  VSDefs.EquipBottom.H / 2;
                this.Bottom = -VSDefs.EquipBottom.H / 2;
                this.SpriteU = VSDefs.EquipBottom.U;
                this.SpriteV = VSDefs.EquipBottom.V;
                this.UWidth  = VSDefs.EquipBottom.W;
                this.VWidth  = VSDefs.EquipBottom.H;

                // Each piece is mounted on this base through its constructor argument and added to
                // SubWindow.
                var c1 = new EquipC1(this);
                var c2 = new EquipC2(this);
                C3 = new EquipC3(this);

                this.SubWindow.Add(c1);
                this.SubWindow.Add(c2);
                this.SubWindow.Add(C3);

                this.Seeds.Add(c1);
                this.Seeds.Add(c2);

                // Applies the same colors as SetActive(0), so a new slot has the normal look
                // before any SetActive call.
                this.SetColor(0);
                this.SetCounterColor(2);
            }// end of EquipBottomBase()

			public void SetColor(int idx) {
				// The four components returned by GetCol4 are read in A, R, G, B order.
				var col4 = VSDefs.SIView.GetCol4(idx);

				foreach (var w in this.Seeds) {
                    w.ColorA = col4[0];
                    w.ColorR = col4[1];
                    w.ColorG = col4[2];
                    w.ColorB = col4[3];
                }
            }

			/// <summary>
			/// Uses the same color lookup as SetColor but applies it only to C3.
			/// </summary>
			public void SetCounterColor( int idx ) {
				var col4 = VSDefs.SIView.GetCol4(idx);
				this.C3.ColorA = col4[0];
				this.C3.ColorR = col4[1];
				this.C3.ColorG = col4[2];
				this.C3.ColorB = col4[3];
			}



            /// <summary>
            /// EquipC1, EquipC2 and EquipC3 share one setup: size and UV come from their VSDefs
            /// entry, the rectangle is centered, the piece is mounted on the given parent, and only
            /// the offset differs.
            /// </summary>
            public class  EquipC1 : Rat.Wnd.WindowBase
            {
                public EquipC1(Rat.Wnd.WindowBase mout_src)
                {
                    this.MeshName = "ViewSprite";
                    this.HasSprite = true;
                    this.Left   = -VSDefs.EquipC1.W / 2;
                    this.Right  =  VSDefs.EquipC1.W / 2;
                    this.Top    =  VSDefs.EquipC1.H / 2;
                    this.Bottom = -VSDefs.EquipC1.H / 2;
                    this.SpriteU = VSDefs.EquipC1.U;
                    this.SpriteV = VSDefs.EquipC1.V;
                    this.UWidth  = VSDefs.EquipC1.W;
                    this.VWidth  = VSDefs.EquipC1.H;
                    this.Mount = mout_src;

                    // Offset relative to EquipBottomBase.
                    this.PosX = -170;
                    this.PosY =  18;
                }
            }
            public class EquipC2 : Rat.Wnd.WindowBase
            {
                public EquipC2(Rat.Wnd.WindowBase mout_src)
                {
                    this.MeshName = "ViewSprite";
                    this.HasSprite = true;
                    this.Left   = -VSDefs.EquipC2.W / 2;
                    this.Right  =  VSDefs.EquipC2.W / 2;
                    this.Top    =  VSDefs.EquipC2.H / 2;
                    this.Bottom = -VSDefs.EquipC2.H / 2;
                    this.SpriteU = VSDefs.EquipC2.U;
                    this.SpriteV = VSDefs.EquipC2.V;
                    this.UWidth  = VSDefs.EquipC2.W;
                    this.VWidth  = VSDefs.EquipC2.H;
                    this.Mount = mout_src;

                    this.PosX = 0;
                    this.PosY = 39;
                }
            }
            public class EquipC3 : Rat.Wnd.WindowBase
            {
                public EquipC3(Rat.Wnd.WindowBase mout_src)
                {
                    this.MeshName = "ViewSprite";
                    this.HasSprite = true;
                    this.Left   = -VSDefs.EquipC3.W / 2;
                    this.Right  =  VSDefs.EquipC3.W / 2;
                    this.Top    =  VSDefs.EquipC3.H / 2;
                    this.Bottom = -VSDefs.EquipC3.H / 2;
                    this.SpriteU = VSDefs.EquipC3.U;
                    this.SpriteV = VSDefs.EquipC3.V;
                    this.UWidth  = VSDefs.EquipC3.W;
                    this.VWidth  = VSDefs.EquipC3.H;
                    this.Mount = mout_src;

                    // Offset relative to EquipBottomBase; this is the piece that takes the counter
                    // color.
                    this.PosX = 7;
                    this.PosY = 1;
                }
            }
        } // end of EquipBottomBase


    } // end of class EquipItemCore
} // end of namespace Marine.View
