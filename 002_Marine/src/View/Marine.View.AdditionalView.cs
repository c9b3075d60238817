// Marine.View.AdditionalView
using Marine;
using Marine.Gear;
using Rat.Wnd;
using System;
using System.Collections.Generic;

namespace Marine.View
{
    /// <summary>
    /// Shows up to four modifier icons for a piece of gear, each chip a cell of the view sprite
    /// sheet. The layout depends on Mode: a row, a scaled 2 by 2 grid, or a staggered column.
    /// SetIcon turns parallel arrays of modifiers and levels into icon slots, each modifier filling
    /// its level plus one consecutive slots, and hides the rest. The static SetDesc fills a list of
    /// TextViews by the same rule, so texts and icons line up.
    /// </summary>
    public class AdditionalView : WindowBase
    {
        public enum Mode
        {
            Assembly,
            SelEquip,
            ItemInfo
        }

        public class Chip : WindowBase
        {
            /// <summary>
            /// Chips start hidden and only appear once SetIcon gives them an icon.
            /// </summary>
            public Chip(WindowBase mout_src, float x, float y) : base() {
                this.MeshName = "ViewSprite";
                this.HasSprite = true;
                this.Left = -VSDefs.AdditionalBase.W / 2f;
                this.Right = VSDefs.AdditionalBase.W / 2f;
                this.Top = VSDefs.AdditionalBase.H / 2f;
                this.Bottom = -VSDefs.AdditionalBase.H / 2f;
                this.SpriteU = VSDefs.AdditionalBase.U;
                this.SpriteV = VSDefs.AdditionalBase.V;
                this.UWidth = VSDefs.AdditionalBase.W;
                this.VWidth = VSDefs.AdditionalBase.H;
                this.Mount = mout_src;
                this.PosX = x;
                this.PosY = y;
                Hide();
            }

            /// <summary>
            /// Icons sit side by side on the sheet, one chip width apart starting at U = 0, so
            /// index 2 gives U = 2 * W.
            /// </summary>
            public void ChangeIcon(int index) {
                this.SpriteU = VSDefs.AdditionalBase.W * (float)index;
            }
        }

        public class AdditionalBg : WindowBase
        {
            public AdditionalBg(WindowBase mount_src, int x, int y) : base() {
                this.MeshName = "ViewSprite";
                this.HasSprite = true;
                this.SpriteU = VSDefs.AdditionalBg.U;
                this.SpriteV = VSDefs.AdditionalBg.V;
                this.UWidth = VSDefs.AdditionalBg.W;
                this.VWidth = VSDefs.AdditionalBg.H;
                this.Left = -this.UWidth / 2f;
                this.Right = this.UWidth / 2f;
                this.Top = this.VWidth / 2f;
                this.Bottom = -this.VWidth / 2f;
                this.Mount = mount_src;
                this.PosX = (float)x;
                this.PosY = (float)y;
            }
        }

        private List<AdditionalView.Chip> Items = new List<AdditionalView.Chip>();
        public AdditionalView(AdditionalView.Mode mode) : base() {
            this.HasSprite = false;
            AdditionalView.Mode mode2 = mode;
            // Assembly is a row at y 9, spaced W - 2 apart from x -20. SelEquip is a 2 by 2 grid
            // at 0.7 scale, where column j % 2 and row j / 2 set the offsets; for example, j = 3
            // gives x = 0.55W - 6 and y = -0.55W - 6. ItemInfo is a column stepping 7 left and H +
            // 3 down; for example, i = 2 gives x = -4 and y = -2H - 6.
            if (mode2 != AdditionalView.Mode.Assembly) {
                if (mode2 != AdditionalView.Mode.SelEquip) {
                    if (mode2 == AdditionalView.Mode.ItemInfo) {
                        for (int i = 0; i < 4; i++) {
                            this.Items.Add(new AdditionalView.Chip(this, (float)(10 - i * 7), (float)i * (-VSDefs.AdditionalBase.H - 3f)));
                        }
                    }
                }
                else {
                    for (int j = 0; j < 4; j++) {
                        AdditionalView.Chip chip = new AdditionalView.Chip(this, (float)(j % 2) * (VSDefs.AdditionalBase.W * 0.55f) - (float)(j / 2) * 3f - 3f, -(j / 2) * (VSDefs.AdditionalBase.W * 0.55f) - 6f);
                        chip.ScaleX = (chip.ScaleY = 0.7f);
                        this.Items.Add(chip);
                    }
                }
            }
            else {
                for (int k = 0; k < 4; k++) {
                    this.Items.Add(new AdditionalView.Chip(this, (float)k * (VSDefs.AdditionalBase.W - 2f) - 20f, 9f));
                }
            }
            // Registering each chip in SubWindow ties it into this view's window tree.
            foreach (AdditionalView.Chip current in this.Items) {
                this.SubWindow.Add((WindowBase)current);
            }
        }

        /// <summary>
        /// A null dest is ignored. Every TextView is cleared first, then each modifier writes its
        /// text into level + 1 consecutive entries; slots beyond dest.Count are counted but not
        /// written. A modifier with no key, such as None, still takes its slots with empty text.
        /// modLevels must be at least as long as mods, and a key missing from Language.Words throws
        /// KeyNotFoundException.
        /// </summary>
        public static void SetDesc(List<TextView> dest, Marine.Gear.Modifier[] mods, int[] modLevels) {
            if (dest == null) {
                return;
            }
            foreach (TextView current in dest) {
                current.Text = "";
            }
            int num = 0;
            for (int i = 0; i < mods.Length; i++) {
                Marine.Gear.Modifier modifier = mods[i];
                string key = null;
                switch (modifier) {
                    case Marine.Gear.Modifier.HighRate:
                        key = "WeaponAdd_HighRate";
                        break;
                    case Marine.Gear.Modifier.HighSpeed:
                        key = "WeaponAdd_HighSpeed";
                        break;
                    case Marine.Gear.Modifier.LongRange:
                        key = "WeaponAdd_LongRange";
                        break;
                    case Marine.Gear.Modifier.Tranquil:
                        key = "WeaponAdd_Tranquil";
                        break;
                    case Marine.Gear.Modifier.WeightSaved:
                        key = "WeaponAdd_WeightSaved";
                        break;
                }
                for (int j = 0; j < modLevels[i] + 1; j++) {
                    string text = "";
                    if (!string.IsNullOrEmpty(key)) {
                        text = Language.Words[key];
                    }
                    if (dest.Count > num) {
                        dest[num].Text = text;
                    }
                    num++;
                }
            }
        }

        /// <summary>
        /// Example: mods {HighRate, LongRange} with levels {1, 0} give slots 0 and 1 icon 5 and
        /// slot 2 icon 1, and leave slot 3 hidden. Every chip is hidden first. None takes its slots
        /// but leaves them hidden, and slots past the fourth are dropped by the range check below.
        /// </summary>
        public void SetIcon(Marine.Gear.Modifier[] mods, int[] modLevels) {
            for (int i = 0; i < this.Items.Count; i++) {
                SetIcon(i, -1);
            }
            int num = 0;
            int icon_idx = -1;
            for (int j = 0; j < mods.Length; j++) {
                Marine.Gear.Modifier modifier = mods[j];
                icon_idx = -1;
                Marine.Gear.Modifier modifier2 = modifier;
                switch (modifier2) {
                    case Marine.Gear.Modifier.None:
                        break;
                    case Marine.Gear.Modifier.HighRate:
                        icon_idx = 5;
                        break;
                    case Marine.Gear.Modifier.HighSpeed:
                        icon_idx = 4;
                        break;
                    case Marine.Gear.Modifier.LongRange:
                        icon_idx = 1;
                        break;
                    case Marine.Gear.Modifier.Tranquil:
                        icon_idx = 0;
                        break;
                    case Marine.Gear.Modifier.WeightSaved:
                        icon_idx = 2;
                        break;
                }
                for (int k = 0; k < modLevels[j] + 1; k++) {
                    SetIcon(num, icon_idx);
                    num++;
                }
            }
        }

        /// <summary>
        /// A negative icon index hides the chip, and indices outside the chip list are ignored.
        /// </summary>
        protected void SetIcon(int index, int icon_idx) {
            if (index < 0 || index >= this.Items.Count) {
                return;
            }
            if (icon_idx < 0) {
                this.Items[index].Hide();
                return;
            }
            this.Items[index].ChangeIcon(icon_idx);
            this.Items[index].Show();
        }

        /// <summary>
        /// Applies the same alpha to every chip; the view itself draws no sprite.
        /// </summary>
        public void SetAlpha(float val) {
            foreach (AdditionalView.Chip current in this.Items) {
                current.ColorA = val;
            }
        }
    }

}
