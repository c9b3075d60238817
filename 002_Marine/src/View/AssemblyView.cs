/*
 * Runs the equipment-assembly screen. The player picks one of four equipment slots, then picks a
 * weapon from the stock grid to equip into it; weapons can also be unequipped, sorted or deleted.
 * The constructor builds the animated sub-windows, registers them in Views so they slide in and
 * out together, and starts in SelectEquip with slot 0 highlighted. Each frame updateImpl
 * dispatches on phase. The handlers switch phase, toggle whether the slot list or the stock grid
 * is active, and refresh the info panel, slot views and grid after any inventory change. A yes/no
 * dialog guards deletion, and IsFinished lets the caller wait for the closing motion.
 */
using System.Collections.Generic;

using Rat.Wnd;
using Rat.Inp;

using Marine.Gear;

namespace Marine.View
{
    /// <summary>
    /// Input modes of the screen; SelectEquip is the first member, so it is the phase a new view
    /// starts in.
    /// </summary>
    public enum AssemblyPhase
    {
        SelectEquip,
        SelectWeapon,
        LoadAmmo,
        Close,
        ValidateDel,
    }

    /// <summary>
    /// Owns every sub-window of the screen and keeps the cursor, sort and phase state between
    /// frames.
    /// </summary>
    public class AssemblyView : WindowBase
    {
        /// <summary>
        /// Passed to the stock grid together with 4 when it is built.
        /// </summary>
        private static readonly int weaponColSize = 6;

        private Inventory inventoryRef;

        /// <summary>
        /// One view per equipment slot, indexed the same way as inventoryRef.GetEquipRef and
        /// equipCursor (0 to 3).
        /// </summary>
        private List<EquipItemView> Equips = new List<EquipItemView>();
        private ItemInfoView InfoView = new ItemInfoView();
        
        private StoreInventStatusView StatusView = new StoreInventStatusView();

        private LimitInfoView LInfo = new LimitInfoView();

        /// <summary>
        /// Every sub-window that slides in or out; GoMotion and IsFinished walk this list, so a
        /// view left out of it neither animates nor delays closing.
        /// </summary>
        private List<DelayLinnerView> Views = new List<DelayLinnerView>();

        private AssemblyPhase phase;

        /// <summary>
        /// Selected equipment slot, kept in 0..3 by wrap-around in updateSelectEquip.
        /// </summary>
        private int equipCursor = 0;
        private int newAmmoCount = 0;
        /// <summary>
        /// Next sort key handed to SortWeapons; it cycles 0, 1, 2 and is shared by the sorts in
        /// both selection phases.
        /// </summary>
        private int SortOrder = 0;

        private AssemblyItemStacksView Store;
        /// <summary>
        /// Not added to Views, so it does not take part in the slide motions and does not gate
        /// IsFinished.
        /// </summary>
        private InventManageView.ValidateDel YesNoDialog;

        /// <summary>
        /// Builds all sub-windows, attaches each to this window, staggers their start delays, then
        /// slides them in and shows the info for slot 0.
        /// </summary>
        public AssemblyView(Inventory newInventoryRef) : base()
        {
            inventoryRef = newInventoryRef;

            //----------------------------------------

            Store = new AssemblyItemStacksView(inventoryRef, weaponColSize, 4);
            Store.setX(0 + 1500, 216 + 480);
            Store.setY(319);

            Store.DelayTime = 0.2f;
            Store.SpanTime = 0.5f;
            Store.Mount = this; SubWindow.Add(Store);

            Views.Add(Store);

            //----------------------------------------

            for (int i = 0; i < 4; i++)
            {
                // Slot i gets Y 232 - 85 * i (232, 147, 62, -23) and delay 0.2 + 0.1 * i (0.2 to
                // 0.5 s), so the slots stack downwards and arrive one after another.
                EquipItemView EqView = new EquipItemView(i);

                EqView.Mount = this;

                EqView.setX(0 - 1000, 350);
                EqView.setY(232 - 85 * i);

                EqView.DelayTime = 0.2f + 0.1f * i;
                EqView.SpanTime = 0.5f;

                EqView.Core.RefInventory = inventoryRef;
                // The slot view needs the inventory reference assigned before it can read its slot
                // state.
                EqView.Core.UpdateStatus();

                SubWindow.Add(EqView);
                Equips.Add(EqView);

                Views.Add(EqView);
            }

            //----------------------------------------

            InfoView.setX(0 + 1500, 674);
            InfoView.setY(17);

            InfoView.DelayTime = 0.5f;
            InfoView.SpanTime = 0.5f;
            InfoView.Mount = this; SubWindow.Add(InfoView);

            Views.Add(InfoView);

            //----------------------------------------

            LInfo.setX(0 - 1000, 480);
            LInfo.setY(272);

            LInfo.DelayTime = 0.55f;
            LInfo.SpanTime = 0.5f;
            LInfo.Mount = this; SubWindow.Add(LInfo);

            Views.Add(LInfo);

            //----------------------------------------		

            StatusView.setX(0 + 1500, 480);
            StatusView.setY(272);

            StatusView.DelayTime = 0.0f;
            StatusView.SpanTime = 0.5f;
            StatusView.Mount = this; SubWindow.Add(StatusView);

            Views.Add(StatusView);

            // The status view starts in EQUIP mode to match the initial SelectEquip phase.
            StatusView.ChangeMode(StoreInventStatusView.Mode.EQUIP);

            //----------------------------------------		

            StoreInventTitleView StTitle = new StoreInventTitleView(StoreInventTitleView.MODE.ASSEMBLY);

            StTitle.setX(0 - 1000, 480);
            StTitle.setY(272);

            StTitle.DelayTime = 0.1f;
            StTitle.SpanTime = 0.5f;
            StTitle.Mount = this; SubWindow.Add(StTitle);

            Views.Add(StTitle);

            //----------------------------------------		

            UpdateEqView();

            // UpdateEqView runs first so every view holds current data before the in-motion
            // starts.
            GoMotion(true);

            // Highlights slot 0 and moves the grid cursor to its weapon, if it has one, through
            // UpdateInfo.
            Equips[equipCursor].SetActive(1);
            UpdateInfo(equipCursor);
            
            //----------------------------------------

            YesNoDialog = new InventManageView.ValidateDel(this); SubWindow.Add(YesNoDialog);
            // The dialog stays hidden until a delete request in updateSelectWeapon calls Show.
            YesNoDialog.Hide();
            YesNoDialog.PosX = 480f;
            YesNoDialog.PosY = 272f;
        }

        /// <summary>
        /// Starts the in- or out-motion on every view in Views; unlike the manage screen's version,
        /// it leaves phase unchanged.
        /// </summary>
        protected void GoMotion(bool is_in_motion)
        {
            foreach (DelayLinnerView view in Views)
            {
                if (is_in_motion)
                {
                    view.goInMotion();
                }
                else
                {
                    view.goOutMotion();
                }
            }
        }

        /// <summary>
        /// Only one handler runs per frame, chosen by the current phase.
        /// </summary>
        protected override void updateImpl(float subTime)
        {
            if (phase == AssemblyPhase.SelectEquip)
            {
                updateSelectEquip(subTime);
            }
            else if (phase == AssemblyPhase.SelectWeapon)
            {
                updateSelectWeapon(subTime);
            }
            else if (phase == AssemblyPhase.LoadAmmo)
            {
                updateLoadAmmo(subTime);
            }
            else if (phase == AssemblyPhase.Close)
            {
                updateClose(subTime);
            }
            else if (phase == AssemblyPhase.ValidateDel)
            {
                updateValidateDel(subTime);
            }
        }

        /// <summary>
        /// Up picks row 0 and Down picks row 1 of the dialog; Enter removes the weapon under the
        /// grid cursor only on row 1. Enter and Cancel both hide the dialog and return to weapon
        /// selection.
        /// </summary>
        protected void updateValidateDel(float subTime)
        {
            if (GPad.Instance().CheckTrigUp())
            {
                Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.SelectID, 0.7f);
                YesNoDialog.CurrsorIdx = 0;
            }

            if (GPad.Instance().CheckTrigDown())
            {
                Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.SelectID, 0.7f);
                YesNoDialog.CurrsorIdx = 1;
            }

            if (MarineInput.CheckTrigEnter())
            {
                Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.ApplyID, 0.7f);
                if (YesNoDialog.CurrsorIdx == 1)
                {
                    // The grid cursor still points at the weapon that was checked when the dialog
                    // opened, because the grid receives no input in this phase.
                    inventoryRef.RemoveWeapon(Store.Core.CurrsorIdx);

                    // The info panel is refreshed before the grid reloads, so it reads the cell
                    // under the cursor after the removal.
                    UpdateInfo();

                    Store.Core.UpdateArms();
                }
                phase = AssemblyPhase.SelectWeapon;
                YesNoDialog.Hide();
            }

            if (MarineInput.CheckTrigCancel())
            {
                Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.BackID, 0.7f);
                phase = AssemblyPhase.SelectWeapon;
                YesNoDialog.Hide();
                return;
            }
        }

        /// <summary>
        /// Handles the slot list: Up and Down move the slot cursor with wrap-around, Triangle sorts
        /// the stock, Enter moves to weapon selection, Square unequips the slot, and Cancel closes
        /// the screen if the weight check passes.
        /// </summary>
        protected void updateSelectEquip(float subTime)
        {
            int prevCursor = equipCursor;

            bool req_update_eq = false;

            // Re-asserted every frame so the current slot stays highlighted after returning from
            // another phase.
            Equips[equipCursor].SetActive(1);

            if (GPad.Instance().CheckTrigUp())
            {
                Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.SelectID, 0.7f);
                equipCursor--;

                // Wraps around: Up from slot 0 goes to slot 3, and Down from slot 3 goes to slot
                // 0.
                if (equipCursor < 0)
                {
                    equipCursor = 3;
                }
            }

            if (GPad.Instance().CheckTrigDown())
            {
                Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.SelectID, 0.7f);
                equipCursor++;

                if (equipCursor >= 4)
                {
                    equipCursor = 0;
                }
            }

            if (GPad.Instance().CheckTrigTriangle())
            {
                Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.ApplyID, 0.7f);

                // The current key is used first and then advanced, so successive presses sort with
                // keys 0, 1, 2, 0 and so on.
                inventoryRef.SortWeapons(SortOrder);
                SortOrder++;
                if (SortOrder >= 3)
                {
                    SortOrder = 0;
                }

                Store.Core.UpdateArms();
            }

            if (MarineInput.CheckTrigEnter())
            {
                Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.ApplyID, 0.7f);

                StatusView.ChangeMode(StoreInventStatusView.Mode.EQUIP_WEP);

                phase = AssemblyPhase.SelectWeapon;
                // The grid cursor is already on this slot's weapon, placed there by the last
                // UpdateInfo(equipCursor), so weapon selection starts from the equipped item.
                Store.Core.SetActive(true);

                Equips[equipCursor].SetActive(0);
                // Called without a slot index, so the info shows the weapon under the grid cursor.
                UpdateInfo();
            }

            //装備解除
            if (GPad.Instance().CheckTrigSquare() == true)
            {
                Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.EquipOutID, 0.7f);
                // A negative WeaponIndex marks an empty slot; unequipping is skipped then, and the
                // views are not refreshed.
                var eq = inventoryRef.GetEquipRef(equipCursor);
                if (eq.WeaponIndex >= 0)
                {
                    inventoryRef.UnequipWeapon(equipCursor);
                    req_update_eq = true;
                }
            }

            // Closing is refused with the cancel sound while the total weapon weight is above 400.
            // For example, a total of 401 keeps the screen open, and a total of 400 lets it close.
            if (MarineInput.CheckTrigCancel())
            {
                if (inventoryRef.GetTotalWeaponWeight() <= 400)
                {
                    Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.BackID, 0.7f);
                    phase = AssemblyPhase.Close;
                    GoMotion(false);
                }
                else
                {
                    Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.CancelID, 0.7f);
                }
            }

            // The previous slot's highlight and effect are cleared only when the cursor actually
            // moved, and the info follows the new slot.
            if (prevCursor != equipCursor)
            {
                Equips[prevCursor].DoDeselect();
                Equips[prevCursor].SetActive(0);
                Equips[equipCursor].DoSelect();
                Equips[equipCursor].SetActive(1);

                UpdateInfo(equipCursor);
            }

            // The views are refreshed once at the end of the frame, after all of this frame's
            // input has been applied.
            if (req_update_eq == true)
            {
                UpdateEqView();
            }
        }

        /// <summary>
        /// Handles the stock grid: the arrows move the grid cursor and refresh the info, Square
        /// asks to delete, Enter equips the weapon under the cursor into the selected slot, Cancel
        /// goes back without changes, and Triangle sorts.
        /// </summary>
        protected void updateSelectWeapon(float subTime)
        {
            if (GPad.Instance().CheckTrigUp())
            {
                Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.SelectID, 0.7f);
                Store.Core.MoveCurrsorY(-1);
                UpdateInfo();
            }

            if (GPad.Instance().CheckTrigDown())
            {
                Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.SelectID, 0.7f);
                Store.Core.MoveCurrsorY(1);
                UpdateInfo();
            }

            if (GPad.Instance().CheckTrigLeft())
            {
                Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.SelectID, 0.7f);
                Store.Core.MoveCurrsorX(-1);
                UpdateInfo();
            }

            if (GPad.Instance().CheckTrigRight())
            {
                Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.SelectID, 0.7f);
                Store.Core.MoveCurrsorX(1);
                UpdateInfo();
            }

            if (GPad.Instance().CheckTrigSquare() == true)
            {
                var weapon = inventoryRef.GetWeaponRef(Store.Core.CurrsorIdx);
                // Deletion is offered only for an existing weapon that sits in none of the four
                // slots and is not flagged IsNoDrop; otherwise only the cancel sound plays.
                if (weapon != null && weapon.Exist == true)
                {
                    bool equipped = false;
                    for (int i = 0; i < 4; i++)
                    {
                        if (inventoryRef.GetEquipRef(i).WeaponIndex == Store.Core.CurrsorIdx)
                        {
                            equipped = true;
                            break;
                        }
                    }

                    // A no-drop weapon is treated like an equipped one, so it can never reach the
                    // delete dialog.
                    if (weapon.IsNoDrop == true)
                    {
                        equipped = true;
                    }

                    if (equipped == false)
                    {
                        Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.ApplyID, 0.7f);
                        phase = AssemblyPhase.ValidateDel;

                        YesNoDialog.SetWeaponName(inventoryRef.GetWeaponRef(Store.Core.CurrsorIdx).Name);
                        YesNoDialog.Show();
                    }
                    else
                    {
                        Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.CancelID, 0.7f);
                    }
                }
            }

            if(MarineInput.CheckTrigEnter() == true)
            {
                var weapon = inventoryRef.GetWeaponRef(Store.Core.CurrsorIdx);
                // Enter on an empty grid cell clears the selected slot instead of equipping into
                // it.
                if (weapon.Exist == true)
                {
                    Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.EquipID, 0.7f);
                    inventoryRef.EquipWeapon(equipCursor, Store.Core.CurrsorIdx);
                    // CheckNewIcon gets the grid index of the weapon just equipped.
                    Store.Core.CheckNewIcon(Store.Core.CurrsorIdx);
                }
                else
                {
                    Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.EquipOutID, 0.7f);
                    inventoryRef.UnequipWeapon(equipCursor);
                }

                StatusView.ChangeMode(StoreInventStatusView.Mode.EQUIP);

                // Refreshes the inventory, the slot views, the limit info and the grid after the
                // equip change, before control returns to the slot list.
                UpdateEqView();

                Store.Core.SetActive(false);
                phase = AssemblyPhase.SelectEquip;
                UpdateInfo();
            }

            if (MarineInput.CheckTrigCancel())
            {
                //ストア選択モード終了
                Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.BackID, 0.7f);

                StatusView.ChangeMode(StoreInventStatusView.Mode.EQUIP);

                // Cancel leaves the equipment unchanged and returns the info panel and grid cursor
                // to the selected slot's weapon.
                phase = AssemblyPhase.SelectEquip;
                Store.Core.SetActive(false);

                UpdateInfo(equipCursor);
            }

            //ソート
            if (GPad.Instance().CheckTrigTriangle())
            {
                Rat.Snd.SoundEffecter.PlaySound((int)MarineSE.ApplyID, 0.7f);

                inventoryRef.SortWeapons(SortOrder);
                SortOrder++;
                if (SortOrder >= 3)
                {
                    SortOrder = 0;
                }

                // The grid reloads after the sort, and the info then shows whatever weapon now
                // sits under the unchanged cursor.
                Store.Core.UpdateArms();

                UpdateInfo();
            }
        }

        /// <summary>
        /// Up and Down change newAmmoCount by 10; Left and Right change it by 1 and also repeat
        /// while held. Enter refreshes the views and Cancel does not; both return to SelectEquip.
        /// </summary>
        protected void updateLoadAmmo(float subTime)
        {
            if (GPad.Instance().CheckTrigUp())
            {
                newAmmoCount += 10;
            }
            if (GPad.Instance().CheckTrigDown())
            {
                newAmmoCount -= 10;
            }

            if (GPad.Instance().CheckTrigLeft() || GPad.Instance().CheckRepeatLeft())
            {
                newAmmoCount--;
            }

            if (GPad.Instance().CheckTrigRight() || GPad.Instance().CheckRepeatRight())
            {
                newAmmoCount++;
            }

            if (MarineInput.CheckTrigEnter())
            {
                UpdateEqView();
                StatusView.ChangeMode(StoreInventStatusView.Mode.EQUIP_AMMO);
                phase = AssemblyPhase.SelectEquip;
            }
            else if (MarineInput.CheckTrigCancel())
            {
                StatusView.ChangeMode(StoreInventStatusView.Mode.EQUIP);
                phase = AssemblyPhase.SelectEquip;
            }
        }

        /// <summary>
        /// Refreshes all equipment-related views from the inventory.
        /// </summary>
        protected void UpdateEqView()
        {
            // FillWithO2 runs first, because the slot views and GetO2Weight read the inventory
            // after it has been updated.
            inventoryRef.FillWithO2();

            foreach (EquipItemView view in Equips)
            {
                view.Core.UpdateStatus();
            }

            LInfo.UpdateStatus(inventoryRef.GetO2Weight());

            Store.Core.UpdateArms();
        }

        /// <summary>
        /// Shows a weapon in the info panel. With eqidx 0 or more, it first moves the grid cursor
        /// to the weapon held in that slot. For example, if slot 2 holds weapon 7, the cursor goes
        /// to 7 and weapon 7 is shown. With the default of -1, the weapon under the current grid
        /// cursor is shown.
        /// </summary>
        protected void UpdateInfo(int eqidx = -1)
        {

            //そのそのアイテムを取得
            int storeIdx = Store.Core.CurrsorIdx;

            if (eqidx >= 0)
            {
                Equipment eq = inventoryRef.GetEquipRef(eqidx);
                if (eq.WeaponIndex >= 0)
                {
                    Store.Core.SetCurrsorIndex(eq.WeaponIndex);
                    storeIdx = Store.Core.CurrsorIdx;
                }
                else
                {
                    // An empty slot leaves the grid cursor where it is and clears the info panel
                    // by passing null.
                    storeIdx = -1;
                }
            }

            Weapon info = null;
            if (storeIdx >= 0)
            {
                info = inventoryRef.GetWeaponRef(storeIdx);
            }

            InfoView.UpdateStatus(info);
        }

        /// <summary>
        /// Nothing to handle here; the out-motion started on Cancel runs by itself and IsFinished
        /// reports when it ends.
        /// </summary>
        protected void updateClose(float subTime)
        {

        }

        /// <summary>
        /// True only in the Close phase and only once every view in Views reports IsFinish; before
        /// closing it always returns false.
        /// </summary>
        public bool IsFinished()
        {
            if (phase == AssemblyPhase.Close)
            {
                bool okFlag = true;

                foreach (DelayLinnerView view in Views)
                {
                    if (view.IsFinish == false)
                    {
                        okFlag = false;
                        break;
                    }
                }

                return okFlag;
            }

            return false;
        }
        
    }
}
