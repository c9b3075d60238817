// Marine.View.GameOverView
using Rat.Wnd;
using System.Collections.Generic;

namespace Marine.View
{
    /// <summary>
    /// Covers the 960 by 544 screen with 64-pixel tiles that each start transparent. After its own
    /// random delay, each tile takes its alpha from VSDefs.Anim.sub. IsFinished reports true once
    /// every tile has run one second past its delay, and FailScene polls it to decide when the save
    /// may start.
    /// </summary>
    public class GameOverView : WindowBase
    {
        private static readonly int CHIP_W = 64;
        private static readonly int CHIP_H = 64;
        private List<GameOverView.Chip> Blanks = new List<GameOverView.Chip>();

        public GameOverView() : base() {
            this.HasSprite = false;
            this.PosX = 0f;
            this.PosY = 0f;
            // The loop bounds add one tile, so the grid overhangs the edges: rows at 0 to 576 give
            // 10, and columns at 0 to 960 give 16, for 160 tiles in all.
            for (int i = 0; 544 + GameOverView.CHIP_H > i; i += GameOverView.CHIP_H) {
                for (int j = 0; 960 + GameOverView.CHIP_W > j; j += GameOverView.CHIP_W) {
                    GameOverView.Chip item = new GameOverView.Chip((WindowBase)this, (float)j, (float)i);
                    this.SubWindow.Add((WindowBase)item);
                    this.Blanks.Add(item);
                }
            }
        }

        public bool IsFinished() {
            foreach (GameOverView.Chip current in this.Blanks) {
                if (!current.IsFinish()) {
                    return false;
                }
            }
            return true;
        }

        public class Chip : WindowBase
        {
            private float CurrentTime;
            private float Delay;
            public Chip(WindowBase mout_src, float x, float y) : base() {
                float width = (float)GameOverView.CHIP_W;
                float height = (float)GameOverView.CHIP_H;
                this.MeshName = "ViewSprite";
                this.HasSprite = true;
                this.Left = -width / 2f;
                this.Right = width / 2f;
                this.Top = height / 2f;
                this.Bottom = -height / 2f;
                this.SpriteU = VSDefs.Blank.U;
                this.SpriteV = VSDefs.Blank.V;
                this.UWidth = VSDefs.Blank.W;
                this.VWidth = VSDefs.Blank.H;
                this.Mount = mout_src;
                this.PosX = x;
                this.PosY = y;
                // Entries 1 to 3 of colour set 7 give RGB. Alpha starts at 0, so tiles stay
                // invisible until their update runs.
                float[] col = VSDefs.SIView.GetCol4(7);
                this.ColorA = 0f;
                this.ColorR = col[1];
                this.ColorG = col[2];
                this.ColorB = col[3];
                this.CurrentTime = 0f;
                // Delay is Rand.Next(0, 2000) thousandths of a second, which staggers when the
                // tiles start.
                this.Delay = (float)VSDefs.Rand.Next(0, 2000) / 1000f;
            }

            protected override void updateImpl(float subTime) {
                if (this.Delay > 0f) {
                    this.Delay -= subTime;
                    return;
                }
                this.CurrentTime += subTime;
                // CurrentTime only counts after the delay, so alpha follows Anim.sub over a 1.5 s
                // span from each tile's own start.
                float targetA = VSDefs.Anim.sub(0f, 1f, this.CurrentTime, 1.5f);
                this.ColorA = targetA;
            }

            /// <summary>
            /// Turns true 1 s after the delay ends, before the 1.5 s span is over.
            /// </summary>
            public bool IsFinish() {
                return (double)this.CurrentTime > 1.0;
            }
        }
    }

}
