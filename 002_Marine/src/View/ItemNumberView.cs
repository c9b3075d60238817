/*
 * Draws a short string as a row of sprite cells, one cell per character, taking each glyph from a
 * region of the number texture described in VSDefs.Number. The constructor creates a fixed number
 * of NumberSeed cells and lays them out through the ColumnSpan setter. SetNumber then picks each
 * cell's texture region and shows or hides it, and SetAlpha and SetColor3 tint every cell. A
 * NumberSeed draws nothing itself: on each update it copies its geometry, color and texture region
 * down to an inner Seed sprite and, when the shadow option was chosen, to a darker, offset and
 * enlarged copy of that sprite.
 */
using System;
using System.Collections.Generic;

namespace Marine.View
{
    public class ItemNumberView : Rat.Wnd.WindowBase
    {
        /// <summary>
        /// Flags lets these values be combined bitwise; NOP is the empty set.
        /// </summary>
        [Flags]
        public enum Option
        {
            NOP = 0,
            MARKER_X = 1
        }

        /// <summary>
        /// Built from column_limit in the constructor, so a limit of 5 gives the format string
        /// "{0:5}".
        /// </summary>
        string Format;

        /// <summary>
        /// column_limit fixes the cell count for the life of the view; a longer string passed to
        /// SetNumber is cut off at that many characters. With column_limit 0 no cells exist and
        /// every later call has nothing to act on.
        /// </summary>
        public ItemNumberView(int column_limit , bool align_center = false , bool shadow = false)
        {
            // Set before the layout runs, because Aligen reads this flag when ColumnSpan is
            // assigned below.
            this.IsAligenCenter = align_center;

            this.MeshName = "ViewSprite";
            this.Left   = 0.0F ;
            this.Right  = 200.0F;
            this.Bottom = -200.0F;
            this.Top    = 0.0F ;
            this.HasSprite = false;
            this.ScaleX = 1.0F;
            this.ScaleY = 1.0F;

            for (int i = 0; i < column_limit; i++)
            {
                // Cells are created in order, so the cell at index i of Seed later shows character
                // i of the string given to SetNumber.
                NumberSeed buff = new NumberSeed(this , shadow);
                this.SubWindow.Add(buff);
                this.Seed.Add(buff);
            }

            // Assigning through the property rather than the field runs Aligen, which places the
            // cells just added; it must come after the loop or there would be nothing to place.
            ColumnSpan = 0.0F;

            this.Format = "{0:" + column_limit + "}";
        }

        /// <summary>
        /// The initializer runs before the constructor body, so this list already exists when the
        /// constructor fills it.
        /// </summary>
        private List<NumberSeed> Seed = new List<NumberSeed>();


        private bool IsAligenCenter = false;
        private float _ColumnSpan;
        /// <summary>
        /// Each set re-runs the layout at once, so changing the gap between cells needs no separate
        /// call.
        /// </summary>
        public float ColumnSpan
        {
            get
            {
                return this._ColumnSpan;
            }
            set
            {
                this._ColumnSpan = value;
                Aligen();
            }
        }

        /// <summary>
        /// Places the cells left to right, each one glyph width plus ColumnSpan from the last.
        /// Without centering the first cell's center sits at x 0. With centering and 4 cells the
        /// first center starts at minus two glyph widths and y is raised by half a glyph height;
        /// the start offset counts only the glyph widths, not ColumnSpan, so a nonzero span shifts
        /// the whole row to the right.
        /// </summary>
        protected void Aligen()
        {
            float basex = 0;
            float basey = 0;
            if (this.IsAligenCenter)
            {
                basex = - (VSDefs.Number.Base.W * this.Seed.Count / 2);
                basey = VSDefs.Number.Base.H / 2;
            }

            foreach (var s in this.Seed)
            {
                s.PosX = basex;
                s.PosY = basey;
                basex += ( VSDefs.Number.Base.W + ColumnSpan );
            }
        }

        /// <summary>
        /// Only the cells' own alpha is set; it reaches the drawn sprites at their next update, and
        /// any shadow takes half of it.
        /// </summary>
        public void SetAlpha(float val)
        {
            foreach (var n in Seed)
            {
                n.ColorA = val;
            }
        }

        /// <summary>
        /// Uses entries 1 to 3 of the array from GetCol4 as red, green and blue; entry 0 is not
        /// read here and alpha is left unchanged.
        /// </summary>
        public void SetColor3(int col_idx)
        {
            float[] coltmp = VSDefs.SIView.GetCol4(col_idx);
            foreach (var n in Seed)
            {
                n.ColorR = coltmp[1];
                n.ColorG = coltmp[2];
                n.ColorB = coltmp[3];
            }
        }

        /// <summary>
        /// Walks the cells and the string together: the character at the same index chooses the
        /// cell's glyph, and cells past the end of the string are hidden. For "12%" on five cells,
        /// cells 0 and 1 show the digits, cell 2 the percent sign, and cells 3 and 4 are hidden. A
        /// null word throws at the length check whenever there is at least one cell.
        /// </summary>
        public void SetNumber(string word)
        {
            int idx = 0;
            foreach (var n in Seed)
            {
                bool indicate = true;
                if (word.Length <= idx)
                {
                    indicate = false;
                }
                else
                {
                    // Resetting the width first keeps a cell that showed '/' on an earlier call
                    // from keeping that narrower or wider region.
                    n.UWidth = VSDefs.Number.Base.W;
                    switch (word[idx])
                    {
                        case '%':
                            n.SpriteU = VSDefs.Number.Parsent.U;
                            n.SpriteV = VSDefs.Number.Parsent.V;
                            break;
                        case 'x':
                            n.SpriteU = VSDefs.Number.Cross.U;
                            n.SpriteV = VSDefs.Number.Cross.V;
                            break;
                        case 'g':
                            n.SpriteU = VSDefs.Number.Kg.U;
                            n.SpriteV = VSDefs.Number.Kg.V;
                            break;
                        case ')':
                            n.SpriteU = VSDefs.Number.RCom.U;
                            n.SpriteV = VSDefs.Number.RCom.V;
                            break;
                        case '(':
                            n.SpriteU = VSDefs.Number.LCom.U;
                            n.SpriteV = VSDefs.Number.LCom.V;
                            break;
                        case '-':
                            n.SpriteU = VSDefs.Number.Minus.U;
                            n.SpriteV = VSDefs.Number.Minus.V;
                            break;
                        // A space leaves its cell hidden, so it holds a column without drawing
                        // anything.
                        case ' ':
                            indicate = false;
                            break;
                        case '/':
                            n.SpriteU = VSDefs.Number.Slush.U;
                            n.SpriteV = VSDefs.Number.Slush.V;
                            // Only the slash changes UWidth; every other glyph uses the base width
                            // set before the switch.
                            n.UWidth = VSDefs.Number.Slush.W;
                            break;
                        default:
                            int num = 0 ;
                            // Only a single decimal digit parses; a letter or symbol not listed
                            // above fails here and its cell is hidden rather than drawn with a
                            // stale glyph.
                            if ( int.TryParse(word[idx] + "" , out num ) == true )
                            {
                                // Digit glyphs lie side by side in the texture, each one glyph
                                // wide, so '7' starts seven widths to the right of the glyph for
                                // '0'.
                                n.SpriteU = VSDefs.Number.Base.U + VSDefs.Number.Base.W * num;
                                n.SpriteV = VSDefs.Number.Base.V;
                            }
                            else
                            {
                                indicate = false;
                            }
                            break;
                    }
                }

                // Visibility is decided again for every cell on every call, so a cell hidden
                // earlier comes back when a later string reaches it.
                if (indicate)
                {
                    n.Show();
                }
                else
                {
                    n.Hide();
                }

                idx++;
            }
        }


        /// <summary>
        /// One character cell, mounted on the ItemNumberView. It holds the size, color and texture
        /// region the parent sets, and its child sprites draw them.
        /// </summary>
        class NumberSeed : Rat.Wnd.WindowBase
        {

            private Seed ShadowSeed;
            private Seed Number;

            public NumberSeed(Rat.Wnd.WindowBase mount_src , bool is_shadow = false)
            {
                // The box is centered on the cell's position, so PosX and PosY set by Aligen are
                // the glyph's center. HasSprite is switched off again at the end so that only the
                // child sprites draw.
                this.HasSprite = true;
                this.Left = -VSDefs.Number.Base.W * 0.5F;
                this.Right = VSDefs.Number.Base.W * 0.5F;
                this.Top = VSDefs.Number.Base.H * 0.5F;
                this.Bottom = -VSDefs.Number.Base.H * 0.5F;
                this.SpriteU = VSDefs.Number.Base.U;
                this.SpriteV = VSDefs.Number.Base.V;
                this.UWidth = VSDefs.Number.Base.W;
                this.VWidth = VSDefs.Number.Base.H;
                this.HasSprite = false;

                this.Mount = mount_src;

                // The shadow is added before the number, so it sits ahead of it in SubWindow.
                if ( is_shadow )
                {
                    this.ShadowSeed = new Seed(this);
                    this.SubWindow.Add(this.ShadowSeed);
                }

                this.Number = new Seed(this);
                this.SubWindow.Add(this.Number);
            }

            /// <summary>
            /// Copies the cell's state to the number sprite, so a change made by SetNumber,
            /// SetAlpha or SetColor3 shows only after the next update.
            /// </summary>
            public void UpdateState()
            {
                this.Number.Left = this.Left;
                this.Number.Right = this.Right;
                this.Number.Bottom = this.Bottom;
                this.Number.Top = this.Top;
                this.Number.ColorA = this.ColorA;
                this.Number.ColorR = this.ColorR;
                this.Number.ColorG = this.ColorG;
                this.Number.ColorB = this.ColorB;
                this.Number.SpriteU = this.SpriteU;
                this.Number.SpriteV = this.SpriteV;
                this.Number.UWidth = this.UWidth;
                this.Number.VWidth = this.VWidth;



                // The shadow copies the number sprite's region and box but is black, moved by 4
                // and -2, scaled 1.5 and at half the alpha, so a cell alpha of 1.0 gives a shadow
                // alpha of 0.5.
                if (this.ShadowSeed != null)
                {
                    this.ShadowSeed.PosX = 4;
                    this.ShadowSeed.PosY = -2;
                    this.ShadowSeed.Left = Number.Left;
                    this.ShadowSeed.Right = Number.Right;
                    this.ShadowSeed.Bottom = Number.Bottom;
                    this.ShadowSeed.Top = Number.Top;
                    this.ShadowSeed.SpriteU = Number.SpriteU;
                    this.ShadowSeed.SpriteV = Number.SpriteV;
                    this.ShadowSeed.UWidth = Number.UWidth;
                    this.ShadowSeed.VWidth = Number.VWidth;
                    this.ShadowSeed.ColorA = Number.ColorA / 2;
                    this.ShadowSeed.ColorR = 0;
                    this.ShadowSeed.ColorG = 0;
                    this.ShadowSeed.ColorB = 0;
                    this.ShadowSeed.ScaleX = 1.5f;
                    this.ShadowSeed.ScaleY = 1.5f;
                }
            }
            /// <summary>
            /// Runs UpdateState on each update tick, which is what keeps the child sprites in step
            /// with the cell.
            /// </summary>
            protected override void updateImpl(float subTime)
            {
                UpdateState();
            }

            /// <summary>
            /// A plain sprite that starts with the same centered box and the '0' region as its
            /// cell; NumberSeed overwrites these values on each update.
            /// </summary>
            class Seed : Rat.Wnd.WindowBase
            {
                public Seed(Rat.Wnd.WindowBase mount_src)
                {
                    this.MeshName = "ViewSprite";
                    this.Mount = mount_src;

                    this.HasSprite = true;
                    this.Left = -VSDefs.Number.Base.W * 0.5F;
                    this.Right = VSDefs.Number.Base.W * 0.5F;
                    this.Top = VSDefs.Number.Base.H * 0.5F;
                    this.Bottom = -VSDefs.Number.Base.H * 0.5F;
                    this.SpriteU = VSDefs.Number.Base.U;
                    this.SpriteV = VSDefs.Number.Base.V;
                    this.UWidth = VSDefs.Number.Base.W;
                    this.VWidth = VSDefs.Number.Base.H;

                    this.ScaleX = 1.0F;
                    this.ScaleY = 1.0F;
                }
            }
        }
    }
}
