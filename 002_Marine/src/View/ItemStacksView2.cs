/*
 * Lays out the weapon inventory as a grid of SlotColSize by SlotRowSize slots, each with a slot
 * mat and an item icon, plus a cursor. The constructor picks the assembly or inventory-management
 * background, then builds slots, cursor and icons in the same row-major order, so Items[i] matches
 * slot i and weapon index i. Cursor moves wrap within a row or a column, clear the new flag of the
 * weapon being left, and retarget the cursor. Vertical moves and SetCurrsorIndex also scroll the
 * whole grid by 25 units per row, which updateImpl eases over 0.5 seconds.
 */
using System.Collections.Generic;
using Marine.Gear;
using Rat;
using Rat.Wnd;


namespace Marine.View
{
	public class ItemStacksView2 : DelayLinnerView
	{
        /// <summary>
        /// Grid scroll per cursor row: the target PosY is the row number times 25.
        /// </summary>
        const int MOVE_SHIFT_Y = 25;
        const float BASEMOVE_SPANTIME = 0.5f;

        public int SlotColSize;
        public int SlotRowSize;
        Marine.Gear.Inventory refInventory;

        /// <summary>
        /// Row-major stack index: row is index / SlotColSize and column is index % SlotColSize.
        /// </summary>
        public int CurrsorIdx { get; private set; }
        InventoryCurrsor2View Currsor = new InventoryCurrsor2View( InventoryCurrsor2View.MODE.Normal );
        public List<ItemIconView> Items = new List<ItemIconView>();

        float BaseMoveTargetY;
        float BaseMoveStartY;
        float BaseMoveCurrentTime;

        /// <summary>
        /// Number of cells; 6 columns by 4 rows gives 24.
        /// </summary>
        public int SlotLimit { get { return this.SlotColSize * this.SlotRowSize; } }

        public ItemStacksView2(Marine.Gear.Inventory inv_src, int colSize, int rowSize, bool is_Assembly )
        {
            refInventory = inv_src;
            // ビュー設定.
            this.MeshName = "ViewSprite";
            this.Left = 0f;
            this.Right = 10f;
            this.Bottom = 0f;
            this.Top = 0f;
            this.HasSprite = false;
            this.SpriteU = 0f;
            this.SpriteV = 0f;
            this.UWidth = 0f;
            this.VWidth = 0f;
            this.PosX = 0f;
            this.PosY = 0f;

            // スロットサイズの設定
            this.SlotColSize = colSize;
            this.SlotRowSize = rowSize;
            // The two init paths differ only in the background mat type, STORE2 versus STORE.
            if (is_Assembly)
            {
                InitAssembly();
            }
            else
            {
                InitInventManage();
            }
        }

        /// <summary>
        /// Slots are first collected in a local list so that each icon can take the slot mat with
        /// the same row-major counter.
        /// </summary>
        public void InitAssembly()
        {
            // スロットの背景を入れる.
            var base_a = new InventoryMatView(this, InventoryMatView.MatType.STORE2);
            this.SubWindow.Add(base_a);

            // スロットを並べる.
            var slots = new List<InventorySlotView>();
            for (int ridx = 0; ridx < this.SlotRowSize; ridx++)
            {
                for (int cidx = 0; cidx < this.SlotColSize; cidx++)
                {
                    var slot_v = new InventorySlotView();
                    slot_v.PosX = this.IndexToPosX(cidx, ridx);
                    slot_v.PosY = this.IndexToPosY(cidx, ridx);
                    slot_v.Mount = this;
                    this.SubWindow.Add(slot_v);

                    slots.Add(slot_v);
                }
            }

            #region あとはアイテム
            // カーソル
            this.Currsor.Mount = this;
            // The cursor starts at cell 0 and stays hidden until SetActive(true) is called.
            this.Currsor.PosX = this.IndexToPosX(0, 0);
            this.Currsor.PosY = this.IndexToPosY(0, 0);
            this.Currsor.SetTarget(this.IndexToPosX(0), this.IndexToPosY(0));
            this.Currsor.Hide();
            this.SubWindow.Add(this.Currsor);

            // 各アイテム
            int slot_counter = 0;
            for (int ridx = 0; ridx < this.SlotRowSize; ridx++)
            {
                for (int cidx = 0; cidx < this.SlotColSize; cidx++)
                {
                    // Icons start hidden; the UpdateArms call at the end shows those whose weapon
                    // exists.
                    var slot = new ItemIconView(2, true, false);
                    slot.PosX = this.IndexToPosX(cidx, ridx);
                    slot.PosY = this.IndexToPosY(cidx, ridx);
                    slot.Hide();
                    slot.Visible = false;
                    {
                        slot.SetIconIndex(0);
                        slot.Mount = this;
                        // スロット用のマットを与える.
                        slot.SetRefSlotMat(slots[slot_counter]);
                        slot_counter++;

                        this.Items.Add(slot);
                        this.SubWindow.Add(slot);
                    }
                }
            }
            #endregion
            // 装備データから各々を更新しとく.
            this.UpdateArms();

        } // end of InitAssembly

        /// <summary>
        /// Same construction as InitAssembly, but with the STORE background.
        /// </summary>
        public void InitInventManage()
        {
            // スロットの背景を入れる.
            var base_a = new InventoryMatView(this, InventoryMatView.MatType.STORE);
            this.SubWindow.Add(base_a);

            // スロットを並べる.
            var slots = new List<InventorySlotView>();
            for (int ridx = 0; ridx < this.SlotRowSize; ridx++) {
                for (int cidx = 0; cidx < this.SlotColSize; cidx++) {
                    var slot_v = new InventorySlotView();
                    slot_v.PosX = this.IndexToPosX(cidx, ridx);
                    slot_v.PosY = this.IndexToPosY(cidx, ridx);
                    slot_v.Mount = this;
                    slots.Add(slot_v);
                    this.SubWindow.Add(slot_v);
                }
            }
            // あとはアイテム
            // カーソル
            this.Currsor.Mount = this;
            this.Currsor.PosX = this.IndexToPosX(0, 0);
            this.Currsor.PosY = this.IndexToPosY(0, 0);
            this.Currsor.SetTarget(this.IndexToPosX(0), this.IndexToPosY(0));
            this.Currsor.Hide();
            this.SubWindow.Add(this.Currsor);

            // 各アイテム
            int slot_counter = 0;
            for (int ridx = 0; ridx < this.SlotRowSize; ridx++) {
                for (int cidx = 0; cidx < this.SlotColSize; cidx++) {
                    var slot = new ItemIconView(2, true, false);
                    slot.PosX = this.IndexToPosX(cidx, ridx);
                    slot.PosY = this.IndexToPosY(cidx, ridx);
                    slot.Hide();
                    slot.Visible = false;
                    slot.SetIconIndex(0);
                    slot.Mount = this;
                    // スロット用のマットを与える.
                    slot.SetRefSlotMat(slots[slot_counter]);
                    slot_counter++;

                    this.Items.Add(slot);
                    this.SubWindow.Add(slot);
                }
            }

            // 装備データから各々を更新しとく.
            this.UpdateArms();

        } // end of InitInventManage()


        /// <summary>
        /// Jumps straight to the index, with no wrapping and no clearing of new flags. Example with
        /// 6 columns: index 14 is row 2, so the grid scrolls to PosY 50 from its current position.
        /// </summary>
        public void SetCurrsorIndex(int val)
        {
            this.CurrsorIdx = val;
            {
                this.MoveCurrsor(this.CurrsorIdx);

                int targetrow = this.CurrsorIdx / this.SlotColSize;
                this.BaseMoveTargetY = targetrow * MOVE_SHIFT_Y;
                this.BaseMoveStartY = this.PosY;
                this.BaseMoveCurrentTime = 0f;
            }
        }

        public int MoveCurrsorX(int val)
        {
            // 左右の移動は同じ行内で行うこと　
            int prev = this.CurrsorIdx;
            // Integer division gives the row. C# truncates toward zero, so -1 / 6 is 0, and the
            // negative case has to be checked separately below.
            int prev_row = this.CurrsorIdx / this.SlotColSize;

            this.CurrsorIdx += val;
            int next_row = this.CurrsorIdx / this.SlotColSize;
            // Keeps the cursor within its row. Example with 6 columns: 5 + 1 = 6 lands in row 1,
            // so it is pulled back to 0. 0 - 1 = -1 becomes 5. 6 - 1 = 5 falls to row 0, so it is
            // pushed to 11.
            if (prev_row < next_row)
            {
                this.CurrsorIdx -= this.SlotColSize;
            }
            else if (prev_row > next_row || this.CurrsorIdx < 0)
            {
                this.CurrsorIdx += this.SlotColSize;
            }

            // Only an actual move clears a new flag, and only for the cell being left, so the cell
            // under the cursor keeps its mark until the cursor moves away.
            if (prev != this.CurrsorIdx)
            {
                this.CheckNewIcon(prev);
            }

            // Horizontal moves leave the grid scroll unchanged.
            this.MoveCurrsor(this.CurrsorIdx);
            return this.CurrsorIdx;
        }

        public int MoveCurrsorY(int val)
        {
            int prev = this.CurrsorIdx;

            // Moves by whole rows and wraps between the top and bottom rows. Example with 6
            // columns and 24 cells: moving up one row from 2 gives -4, which becomes 24 - 4 = 20
            // in the last row. Moving down one row from 20 gives 26, and 26 % 6 = 2 in the first
            // row.
            this.CurrsorIdx += this.SlotColSize * val;
            if (this.CurrsorIdx < 0)
            {
                this.CurrsorIdx = (this.SlotLimit - this.SlotColSize) + (this.SlotColSize + this.CurrsorIdx);
            }
            else if (this.CurrsorIdx >= this.SlotLimit )
            {
                this.CurrsorIdx = this.CurrsorIdx % this.SlotColSize;
            }

            if (prev != this.CurrsorIdx)
            {
                this.CheckNewIcon(prev);
            }

            this.MoveCurrsor(this.CurrsorIdx);

            // The scroll target follows the new row, starting from the current PosY.
            int targetrow = this.CurrsorIdx / this.SlotColSize;
            this.BaseMoveTargetY = targetrow * MOVE_SHIFT_Y;
            this.BaseMoveStartY = this.PosY;
            this.BaseMoveCurrentTime = 0f;

            return this.CurrsorIdx;
        }

        /// <summary>
        /// Only retargets the cursor, which then eases there by itself; the index is returned
        /// unchanged.
        /// </summary>
        private int MoveCurrsor(int index)
        {
            this.Currsor.SetTarget(
                this.IndexToPosX(index),
                this.IndexToPosY(index)
            );
            return index;
        }

		//! 新アイテムに触れたら new を消す
		/// 
		/// <param name="target_index"></param>
        public void CheckNewIcon(int target_index)
        {
            // The stack index is used directly as a weapon index, matching UpdateArms.
            var weapon = this.refInventory.GetWeaponRef(target_index);
            if (weapon.Exist && weapon.IsNew)
            {
                weapon.SetNew(false);
                // Refreshes every icon so the cleared flag shows at once; nothing is refreshed
                // when the weapon had no new flag.
                this.UpdateArms();
            }
        }

		// ##################################
		/// <param name="is_active">true で描画状態 / false で非描画状態 </param>
        public void SetActive( bool is_active )
        {
            if (is_active) { this.Currsor.Show(); }
            else { this.Currsor.Hide(); }
        }

        // ####################################
        // 装備のアイコンをすべて更新する.
        // ####################################
        public void UpdateArms()
        {
            // Handles each icon in turn. Cells from index 24 on are always hidden. An existing
            // weapon shows its icon, its rarity plus one as rank, its new flag and its initial
            // ammo. A missing weapon hides the icon, which keeps its earlier settings.
            var i_len = this.Items.Count;
            for (int i=0; i<i_len; i++)
            {
                bool is_hide = false;
                // 24以上は餡ブロック
                if (i >= 24)
                {
                    is_hide = true;
                }
                else
                {
                    var weapon = refInventory.GetWeaponRef(i);
                    if (weapon.Exist)
                    {
                        this.Items[i].Show();
                        this.Items[i].SetIconIndex(weapon.GetIconIndex());
                        this.Items[i].SetRank(weapon.GetRarity() + 1);
                        this.Items[i].EnableE(false);
                        // Marks the icon as equipped if any of equipment entries 0 to 3 points at
                        // this weapon index.
                        for (int ei = 0; ei < 4; ei++) {
                            if (this.refInventory.GetEquipRef(ei).WeaponIndex == i) {
                                this.Items[i].EnableE(true);
                            }
                        }
                        this.Items[i].EnableNew(weapon.IsNew);
                        // Passes -1 as the second argument, whereas EquipItemCore2 passes the
                        // current and initial ammo.
                        this.Items[i].SetNum(weapon.InitAmmoCount, -1);
                    }
                    else
                    {
                        is_hide = true;
                    }
                }

                if (is_hide) { this.Items[i].Hide(); }
            }
        }

        /// <summary>
        /// Inverse of the index split. Example: column 2, row 1 with 6 columns gives 8.
        /// </summary>
        public int SlotIndexToStackIndex(int indexX, int indexY)
        {
            return indexY * this.SlotColSize + indexX;
        }

		//! 指定のインデックス（スロット単位）の位置座標を返す
		/// 
		/// <param name="index">SlotIndex</param>
		/// <returns></returns>
        public float IndexToPosX(int index)
        {
            return this.IndexToPosX(
                index % this.SlotColSize, 
                index / this.SlotColSize
            );
        }

		//! 指定のインデックス（スロット単位）の位置座標を返す
		/// 
		/// <param name="index">SlotIndex</param>
		/// <returns></returns>
        public float IndexToPosY(int index)
        {
            return this.IndexToPosY(
                index % this.SlotColSize,
                index / this.SlotColSize
            );
        }

        /// <summary>
        /// Columns are 75 apart and centered on 0, and each row shifts 23 to the left. Example with
        /// 6 columns: column 0, row 0 is -187.5, and column 0, row 1 is -210.5.
        /// </summary>
        private float IndexToPosX(int idx_x, int idx_y)
        {
            float stack_space_w = 75;
            float base_x = stack_space_w;
            return stack_space_w * idx_x - base_x * (this.SlotColSize - 1) * 0.5f + idx_y * (-23);
        }

        /// <summary>
        /// Rows are 70 apart and centered, with the top row highest. Example with 4 rows: row 0 is
        /// 105 and row 3 is -105.
        /// </summary>
        private float IndexToPosY(int idx_x, int idx_y)
        {
            float stack_space_h = 70;
            float base_y = stack_space_h;
            return -stack_space_h * idx_y + base_y * (this.SlotRowSize - 1) * 0.5f;
        }



		protected override void updateImpl(float subTime)
        {
			this.updateDelayLinner(subTime);

            // Eases PosY from the start captured at the last scroll change toward the target;
            // after 0.5 seconds PosY is no longer written here.
            if (this.BaseMoveCurrentTime < BASEMOVE_SPANTIME)
            {
                this.BaseMoveCurrentTime += subTime;
                {
                    this.PosY = VSDefs.Anim.sub(
                        this.BaseMoveStartY,
                        this.BaseMoveTargetY,
                        this.BaseMoveCurrentTime,
                        BASEMOVE_SPANTIME
                    );
                }
            }
        } // end of updateImpl
    } // end of ItemStacksView2
} // end of namespace Marine.View
