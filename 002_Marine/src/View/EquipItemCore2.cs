/*
 * Shows one equipment slot on the equip-selection screen, with a slot mat, a weapon icon, a reload
 * overlay, a name and a mod strip. UpdateStatus reads the equipment entry at EquipIndex from
 * RefInventory, sets the overlay width from the reload progress, and shows or hides the weapon
 * children. RefInventory must be assigned before that call. SetPhase starts ENABLE, TO_DISABLE or
 * DISABLE and resets the phase timer, and updateImpl then drives SetAlpha each frame. ENABLE holds
 * 0.5 for 2.5 seconds, TO_DISABLE fades from 0.5 to 0 over 0.5 seconds, and DISABLE keeps 0.
 */
using Marine.Actor;

namespace Marine.View
{
	// ################################
	// アセンブリ画面用（パーツ1個分）
	// ################################
    public class EquipItemCore2 : DelayLinnerView
    {
        const float SELECT_SHIFT_X = 50;
        const float SELECT_SHIFT_SPAN_TIME = 0.5f;
        /// <summary>
        /// How long ENABLE holds before updateImpl switches to TO_DISABLE on its own.
        /// </summary>
        const float ENABLE_SPAN_TIME = 2.5f;
        const float TO_DISABLE_SPAN_TIME = 0.5f;

        public Marine.Gear.Inventory RefInventory;
        private int EquipIndex;
        public enum PHASE
        {
            ENABLE,      // 選択中（元に戻すとき）
            TO_DISABLE,  // 元に戻す
            DISABLE,     // 元に戻った
        }
        /// <summary>
        /// Starts disabled, so updateImpl applies SetAlpha(0) every frame until a phase change.
        /// </summary>
        PHASE Phase = PHASE.DISABLE;
        /// <summary>
        /// Seconds since the last SetPhase; updateImpl adds subTime to it every frame in every
        /// phase.
        /// </summary>
        public float CurrentTime2Hide;
        /// <summary>
        /// When true, SetAlpha keeps the slot, icon, overlay and mod strip fully opaque, whatever
        /// value it is given.
        /// </summary>
        private bool CurrentSelect;

        InventorySlotView Slot;
        ItemIconView Icon = new ItemIconView(1, false, false);
        ItemIconView IconOverEffect = new ItemIconView(0, false, false);
        TextView Name = new TextView();
        AdditionalView Additional = new AdditionalView(AdditionalView.Mode.SelEquip);

        InventoryMatView Mat;    // 枠

        public EquipItemCore2(Rat.Wnd.WindowBase mout_src, int equip_idx)
        {
            this.EquipIndex = equip_idx;

            this.MeshName = "ViewSprite";
            this.Left = 0;
            this.Right = 200;
            this.Bottom = -200;
            this.Top = 0;
            this.HasSprite = false;
            this.ScaleX = 1.0f;
            this.ScaleY = 1;
            this.AlignH = Rat.AlignH.Left;
            this.AlignV = Rat.AlignV.Top;
            this.Mount = mout_src;
            this.setY(0f);
            this.setX(0, SELECT_SHIFT_X);
            this.SpanTime = SELECT_SHIFT_SPAN_TIME;
            this.DelayTime = 0f;

            #region Mat
            // Mat
            Mat = new InventoryMatView(this, InventoryMatView.MatType.EQUIP2);
            this.SubWindow.Add(Mat);
            #endregion

            // スロット
            Slot = new InventorySlotView();
            Slot.PosX = -105;
            Slot.PosY = 1;
            Slot.Mount = this;
            this.SubWindow.Add(Slot);

            // 先に影を足す.
            this.IconOverEffect.SetIconIndex(0);
            // The overlay is mounted on the icon rather than on this view, so its position follows
            // the icon.
            this.IconOverEffect.Mount = this.Icon;
            this.SubWindow.Add(this.IconOverEffect);

            // アイコン
            this.Icon.PosX = -105;
            this.Icon.PosY = 1;
            this.Icon.SetIconIndex(0);
            this.Icon.Mount = this;
            this.SubWindow.Add(this.Icon);

            // 名前
            var Name = this.Name;
            Name.MeshName = "ViewSprite";
            Name.Mount = this;
            Name.Text = "test\n00/00/00";
            Name.ScaleX = 1.3f; Name.ScaleY = 1.3f;
            Name.PosX = -60f;
            Name.PosY = -10;
            this.SubWindow.Add(Name);


			// MOD
			Additional.PosX = -120f;
			Additional.PosY = 25;
			Additional.Mount = this;
			this.SubWindow.Add(Additional);

		} // end of EquipItemCore2.EquipItemCore2()

		//##########################################################




		// #####################
		//! プレイヤーの状態を反映する.
		// #####################
		public void UpdateStatus()
        {
            var equip = RefInventory.GetEquipRef(this.EquipIndex);
            if (equip.WeaponIndex >= 0)
            {
                var weapon = RefInventory.GetWeaponRef(equip.WeaponIndex);
                {
                    // アイコン
                    this.Icon.SetIconIndex(weapon.GetIconIndex());
                    // The icon receives both the current ammo and the weapon's initial ammo.
                    this.Icon.SetNum(equip.AmmoCount, weapon.InitAmmoCount);

                    this.IconOverEffect.SetIconIndex(weapon.GetIconIndex());
                    {
                        // The overlay width is 1 minus the reload progress. Example: ReloadTime 1
                        // of ReloadTimeMax 4 gives ratio 0.25 and width 0.75. A ReloadTimeMax of 0
                        // leaves ratio 0 and full width. AmmoCount 0 forces ratio 1 and width 0,
                        // whatever the reload state.
                        float ratio = 0f;
                        if (equip.ReloadTimeMax > 0f)
                        {
                            ratio = equip.ReloadTime / equip.ReloadTimeMax;
                        }
                        if (equip.AmmoCount <= 0) { ratio = 1f; }
                        this.IconOverEffect.SetWidthPower(1f - ratio);
                    }
                    // 名前
                    this.Name.Text = weapon.Name == null ? "n/a" : weapon.Name;
                    // MOD
                    this.Additional.SetIcon(weapon.Mods,weapon.ModLevels);

                    this.Icon.Show();
                    this.IconOverEffect.Show();
                    this.Name.Show();
                    this.Additional.Show();
                }
            }
            else
            {
                // 装備がない場合
                this.Icon.Hide();
                // An empty slot hides all four weapon children, while Slot and Mat remain.
                this.IconOverEffect.Hide();
                this.Name.Hide();
                this.Additional.Hide();
            }
        }


        //########################################
        #region スロット選択時に画面を暗くするための機能
        public void SetAlpha(float val)
        {
            // Name gets twice the value, so it is already fully opaque at 0.5.
            this.Name.ColorA = val * 2;

            this.Mat.SetAlpha(val);

            // The other children get the value plus 0.51, clamped to 1. Example: 0 gives 0.51 and
            // 0.5 gives 1. A currently selected slot ignores the value and gets 1.
            val += 0.51f;
            if (val > 1f) { val = 1f; }
            if (this.CurrentSelect) { val = 1f; }
            this.Slot.ColorA = val;
            // The icon takes a quarter of the value as its first alpha argument and the full value
            // as its second.
            this.Icon.SetAlpha(val/4f, val);
            this.IconOverEffect.SetAlpha(val, -1);

            this.Additional.SetAlpha(val);
        }

        public void SetPhase(PHASE p_src)
        {
            this.Phase = p_src;
            // Every phase change restarts the timer that updateImpl compares with the span
            // constants.
            this.CurrentTime2Hide = 0;

            // DISABLE leaves CurrentSelect as it was.
            switch (p_src)
            {
                case PHASE.TO_DISABLE:
					this.CurrentSelect = false;
					break;
                case PHASE.ENABLE:
                    this.CurrentSelect = true;
                    break;
            }
        }
        #endregion
        //####################################

        protected override void updateImpl(float subTime)
        {
            this.updateDelayLinner(subTime);
            this.CurrentTime2Hide += subTime;

            switch (this.Phase)
            {
                default: break;
                case PHASE.ENABLE:
                    this.SetAlpha(0.5f);
                    if (this.CurrentTime2Hide > ENABLE_SPAN_TIME)
                    {
                        // SetPhase clears CurrentSelect for TO_DISABLE. Setting it back right
                        // after keeps this slot fully opaque during the automatic fade, unlike the
                        // fade that DoDeselect starts.
                        this.SetPhase(PHASE.TO_DISABLE);
                        this.CurrentSelect = true;
                    }
                    break;
                case PHASE.TO_DISABLE:
                    {
                        // Alpha runs from 0.5 at time 0 down to 0 at 0.5 seconds.
                        var alpha = View.VSDefs.Anim.linner(0.5f, 0f, this.CurrentTime2Hide, TO_DISABLE_SPAN_TIME);
                        this.SetAlpha(alpha);
                    }
					// This check comes after SetAlpha, so the frame that passes 0.5 seconds still
					// applies the fade value before DISABLE begins.
					if (this.CurrentTime2Hide > TO_DISABLE_SPAN_TIME)
					{
						this.SetPhase(PHASE.DISABLE);
					}
					break;
                case PHASE.DISABLE:
					this.SetAlpha(0f);
					break;
            }
        }
    } // end of class EquipItemCore2
} // end of namespace Marine.View
