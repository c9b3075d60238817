/*
 * Shows the four equipment slots as a panel whose highlight follows the inventory's own selection
 * index. Every frame each slot view is refreshed from the inventory. SelectNext and SelectPrev
 * move that selection, and ResetSelection then plays select or deselect effects only on slots
 * whose state changed. OpenTrigger and CloseTrigger slide all slots in or out.
 */
using System.Collections.Generic;

using Rat.Wnd;

using Marine.Gear;

namespace Marine.View
{
    //装備品関連の管理
    public class EquipmentView : WindowBase
    {
        private Inventory inventoryRef; //依存先

        private List<EquipItemView2> Equips = new List<EquipItemView2>();

        /// <summary>
        /// Parallel to Equips: true while that slot's select effect is showing, so the effects fire
        /// only on a change.
        /// </summary>
        private List<bool> EffectStatus = new List<bool>();

        public EquipmentView(Inventory newInventoryRef)
            : base()
        {
            inventoryRef = newInventoryRef;

            for (int i = 0; i < 4; i++)
            {
                EquipItemView2 EqView = new EquipItemView2(i);

                EqView.Mount = this;

                EqView.setX(0 - 1000, 350);
                EqView.setY(67 - 70 * i);

                // Slots arrive at 0, 0.2, 0.4 and 0.6 s, and their Y runs 67, -3, -73, -143.
                EqView.DelayTime = 0 + 0.2f * i;
                EqView.SpanTime = 0.3f;

                EqView.Core.RefInventory = inventoryRef;
                EqView.Core.UpdateStatus();

                SubWindow.Add(EqView);
                Equips.Add(EqView);

                EqView.goInMotion();

                EffectStatus.Add(false);
            }
        }

        protected override void updateImpl(float subTime)
        {
            foreach (EquipItemView2 eqiv in Equips)
            {
                eqiv.Core.UpdateStatus();
            }
        }

        //次を選択
        public void SelectNext()
        {
            inventoryRef.SelectNext();
            ResetSelection();
        }

        //前を選択
        public void SelectPrev()
        {
            inventoryRef.SelectPrev();
            ResetSelection();
        }

        //状態変更
        public void ResetSelection()
        {
            int idx = inventoryRef.GetSelectionIndex();

            for (int i = 0; i < Equips.Count; i++)
            {
                // If the selection moves from 1 to 2, slot 1 (true) gets DoDeselect and slot 2
                // (false) gets DoSelect, while the other slots get no call.
                if (i == idx && EffectStatus[i] == false)
                {
                    Equips[i].DoSelect();
                    EffectStatus[i] = true;
                }

                if (i != idx && EffectStatus[i] == true)
                {
                    Equips[i].DoDeselect();
                    EffectStatus[i] = false;
                }
            }
        }

        public void CloseTrigger()
        {
            foreach (EquipItemView2 eqiv in Equips)
            {
                eqiv.goOutMotion();
            }
        }
        
        public void OpenTrigger()
        {
            foreach (EquipItemView2 eqiv in Equips)
            {
                // Status is refreshed before sliding in, so the slots arrive showing current data.
                eqiv.Core.UpdateStatus();
                eqiv.goInMotion();
            }
        }

    }
}
