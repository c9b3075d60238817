/*
 * Builds and runs the in-game map screen. The constructor builds every sprite once: a faint line
 * grid, green bands, a marker for each camp marked nonzero in CampsStat, an optional death marker,
 * X and Y range markers, scale ticks, a hidden loading indicator, two sliding DelayLinnerViews and
 * an optional first-use hint. DoStart sends the sliding views in and enters STAY. updateImpl
 * animates bands and pulsing markers until cancel or a select release sends the views out.
 * IsFinished reports when every view has stopped. SetRange maps a world rectangle onto the range
 * markers and screen positions, and shows or hides the loading indicator.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Rat;
using Rat.Mdl;
using Rat.Wnd;

using Marine.Actor;
using Marine.Map;
using Marine.View;


namespace Marine.View
{
    /// <summary>
    /// ゲーム中に表示されるウィンドウ。
    /// 基点座標は0960、0544
    /// </summary>
    public class MapView : WindowBase, IMainMenuItem
    {



        /// <summary>
        /// タグ
        /// </summary>
        private StoreInventStatusView StatusView { get { return (StoreInventStatusView)Views[0]; } }


        /// <summary>
        /// 表示ビュー
        /// </summary>
        List<DelayLinnerView> Views = new List<DelayLinnerView>();


        /// <summary>
        /// 緑線
        /// </summary>
        List<GLine> LineViews = new List<GLine>();
        /// <summary>
        /// 境界線
        /// </summary>
        List<GreenBack> GBViews = new List<GreenBack>();
        /// <summary>
        /// キャンプマーカー
        /// </summary>
        List<HomeMarker> Homes = new List<HomeMarker>();

        /// <summary>
        /// 死亡オブジェクト
        /// </summary>
        DeathMarker MarkerD = null;
        /// <summary>
        /// 座標オブジェクト
        /// </summary>
        XMarker MarkerX;
        /// <summary>
        /// 座標オブジェクト
        /// </summary>
        YMarker MarkerY;
        /// <summary>
        /// 描画は、状態通常00より動作を開始する
        /// </summary>
        private PHASE Phase;
        /// <summary>
        /// 縦マーカ
        /// </summary>
        float HMarkerTime = 0;
        /// <summary>
        /// 入場アニメーション開始からの時間
        /// </summary>
        float CurrentTime = 0;
 
        /// <summary>
        /// マーカと背景の点滅。
        /// </summary>
        float AphaTime = 0;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MapView(bool firstTime)
        {
            GLine gl;
            // The grid has 9 rows (Y = -50, 24, ... 542) and 14 columns (X = -50, 24, ... 912), so
            // 126 line sprites at 74-pixel spacing.
            for (int yy = -50; yy < 544; yy += 74)
            {
                for (int xx = -50; xx < 960; xx += 74)
                {
                    gl = new GLine(this, xx, yy);
                    gl.ColorA = 0.3f;
                    SubWindow.Add(gl);
                    LineViews.Add(gl);
                }
            }
            // This band stays fixed at alpha 0.45. It is not added to GBViews, so updateImpl never
            // moves or fades it.
            GreenBack gb = new GreenBack(this, 694, 1088);
            gb.ColorA = 0.45f;
            SubWindow.Add(gb);
            // These 16 bands are repositioned and re-faded every STAY frame in updateImpl, so
            // their constructor Y of 100 is replaced on the first update.
            for (int g = 0; g < 16; g++)
            {
                GreenBack gg = new GreenBack(this, 100, 75);
                SubWindow.Add(gg);
                GBViews.Add(gg);
            }


            //キャンプを見つけた数だけ表示する。
            foreach (Camp ct in CoreData.Camps)
            {
                // The ContainsKey check comes first so camps never recorded are skipped without
                // indexing a missing key. Only the camp equal to LastCampID gets the enlarged
                // marker.
                if (CoreData.CampsStat.ContainsKey(ct.ID) && CoreData.CampsStat[ct.ID] != 0)
                {
                    HomeMarker hm = new HomeMarker(this, 40, 40, ct.ID, (ct.ID == CoreData.LastCampID) ? true : false);
                    SubWindow.Add(hm);
                    Homes.Add(hm);
                }
            }

            // The death marker's world position is stored in Px and Py. Its screen position is set
            // only when SetRange runs.
            if (CoreData.LastKilledValid == 1)
            {
                DeathMarker dm = new DeathMarker(this, CoreData.LastKilledX, CoreData.LastKilledY, 40, 40);
                SubWindow.Add(dm);
                MarkerD = dm;
            }
            MarkerX = new XMarker(this, 825, 114);
            SubWindow.Add(MarkerX);
            MarkerY = new YMarker(this, 849, 475);
            SubWindow.Add(MarkerY);



            // Four vertical ticks at X = 880, rotated a quarter turn. They are spaced by the tick
            // width minus 4, so neighbouring sprites overlap by 4 pixels.
            for (int i = 0; i < 4; i++)
            {
                Meater ma = new Meater(this, 880, -97 + (int)(i * (VSDefs.MapMeater.W - 4)));
                ma.ColorA = 0.85f;
                ma.Rotation = (float)Math.PI / 2.0f;
                SubWindow.Add(ma);
            }
            // Six horizontal ticks along Y = 85, using the same overlapping spacing as the
            // vertical ones.
            for (int i = 0; i < 6; i++)
            {
                Meater ma = new Meater(this, -106 + (int)(i * (VSDefs.MapMeater.W - 4)), 85);
                ma.ColorA = 0.85f;
                SubWindow.Add(ma);
            }



            // Starts hidden. SetRange shows it while drawing is unfinished, and updateImpl hides
            // it every frame while the hint is open.
            Nowloading = new LoadMapView();
            Nowloading.Mount = this;
            Nowloading.Hide();
            SubWindow.Add(Nowloading);



            // This view must be the first one added to Views, because StatusView reads it back by
            // casting Views[0].
            StoreInventStatusView SV = new StoreInventStatusView();
            SV.setX(1500, 480);
            SV.setY(272);
            SV.DelayTime = 0.0f;
            SV.SpanTime = 0.5f;
            SV.Mount = this;
            SubWindow.Add(SV);
            Views.Add(SV);
            SV.ChangeMode(StoreInventStatusView.Mode.MAP);


            StoreInventTitleView STV = new StoreInventTitleView(StoreInventTitleView.MODE.MAP);
            STV.setX(-1000, 480);
            STV.setY(272);
            STV.DelayTime = 0.1f;
            STV.SpanTime = 0.5f;
            STV.Mount = this;
            SubWindow.Add(STV);
            Views.Add(STV);

            //最初の利用のときは、説明とともに利用開始
            Hint = null;
            // The hint text is MapHintL1 and MapHintL2, each followed by a newline, then MapHintL3
            // only when that key exists.
            if (firstTime)
            {
                Hint = new MessageView();
                SubWindow.Add(Hint);
                string text = Language.Words["MapHintL1"] + "\n";
                text += Language.Words["MapHintL2"] + "\n";
                if (Language.Words.ContainsKey("MapHintL3"))
                {
                    text = text + Language.Words["MapHintL3"];
                }
                Hint.SetNewLines(text);
            }
        }

        /// <summary>
        /// メニューを起動
        /// </summary>
        public void DoStart()
        {
            // Starts the entry motion of every sliding view and resets the phase to STAY, so
            // updateImpl resumes its animation and input handling.
            foreach (DelayLinnerView view in Views)
            {
                view.goInMotion();
            }
            Phase = PHASE.STAY;
        }

        /// <summary>
        /// 終了フラグ
        /// </summary>
        public bool IsFinished()
        {
            // Stops at the first view that is not finished. It returns true only when every view
            // in Views reports IsFinish.
            bool res = true;
            foreach (DelayLinnerView view in Views)
            {
                if (!view.IsFinish)
                {
                    res = false;
                    break;
                }
            }
            return res;
        }

        /// <summary>
        /// セレクトボタンで終了したかどうか。
        /// </summary>
        public bool IsFinishedBySelectButton()
        {
            return finishedBySelectButton;
        }

        /// <summary>
        /// Written only when STAY exits. It tells the caller whether the exit came from a select
        /// release rather than cancel.
        /// </summary>
        private bool finishedBySelectButton;


        private LoadMapView Nowloading;

        private MessageView Hint;


        protected override void updateImpl(float subTime)
        {

            // While the hint exists, circle or cross starts its close. Once it reports closed it
            // is marked for removal and the field is cleared, which lets cancel close the map.
            if (Hint != null)
            {
                Nowloading.Hide();
                if (Rat.Inp.GPad.Instance().CheckTrigCircle() || Rat.Inp.GPad.Instance().CheckTrigCross())
                    Hint.BeginClosing();
                if (Hint.IsClosed())
                {
                    Hint.RemoveMe = true;
                    Hint = null;
                }
            }



            // All three timers advance every frame. Only the STAY case uses and wraps them.
            CurrentTime += subTime;
            AphaTime += subTime;
            HMarkerTime += subTime;
            switch (Phase)
            {
                case PHASE.STAY:
                    {
                        float mws = 136f;
                        // The first band's Y comes from VSDefs.Anim.linner between -544 and 0 over
                        // CurrentTime with span 10. Each later band is placed 136 higher in Y, so
                        // starting at -544 the last of the 16 sits at 1496.
                        int g = (int)VSDefs.Anim.linner(-544f, 0f, CurrentTime, 10f);
                        float cf = VSDefs.Anim.linner(-0.5f, 0.5f, AphaTime, 2f);
                        foreach (GreenBack gb in GBViews)
                        {
                            gb.PosY = g;
                            // Both branches compute 0.6 minus the absolute value of cf, floored at
                            // 0.15. For example, cf = 0 gives 0.6, cf = 0.3 gives 0.3, and cf =
                            // -0.5 gives 0.1, which becomes 0.15.
                            if (cf < 0)
                                gb.ColorA = Math.Max(0.15f, 0.6f + cf);
                            else
                                gb.ColorA = Math.Max(0.15f, 0.6f - cf);
                            g += (int)mws;
                        }
                        foreach (HomeMarker h in Homes)
                        {
                            if (h.IsLastestAccess)
                            {
                                // Only the marker for the last visited camp pulses. Other camp
                                // markers keep their constructor size.
                                h.ScaleX = h.ScaleY = VSDefs.Anim.sub(0.5f, 1f, HMarkerTime, 0.35f);
                            }
                        }
                        if (MarkerD != null)
                        {
                            MarkerD.ScaleX = MarkerD.ScaleY = VSDefs.Anim.sub(0.5f, 1f, HMarkerTime, 0.35f);
                        }

                        // The resets come after the values are used, so each animation loops:
                        // marker pulse every 1.15, band travel every 10, band fade every 3.
                        if (HMarkerTime > 1.15f)
                        {
                            HMarkerTime = 0f;
                        }
                        if (CurrentTime > 10f)
                        {
                            CurrentTime = 0f;
                        }
                        if (AphaTime > 3f)
                        {
                            AphaTime = 0f;
                        }
                        // && binds tighter than ||. Cancel closes the map only once the hint is
                        // gone, but a select release closes it even while the hint is open.
                        if (Hint == null && MarineInput.CheckTrigCancel() ||
                            Rat.Inp.GPad.Instance().CheckReleaseSelect())
                        {
                            foreach (DelayLinnerView view in Views)
                            {
                                view.goOutMotion();
                            }
                            // DO_FINISH has no case in the switch, so from here only the shared
                            // timers advance. IsFinished then waits on the views' exit motion.
                            Phase = PHASE.DO_FINISH;
                            Rat.Snd.SoundEffecter.PlaySound(18, 0.7f);
                            finishedBySelectButton = false;
                            // The flag is reset to false first, so a cancel exit never leaves an
                            // earlier select result behind.
                            if (Rat.Inp.GPad.Instance().CheckReleaseSelect())
                            {
                                finishedBySelectButton = true;
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// どはんいをせっていする
        /// </summary>
        public void SetRange(float newXMin, float newYMin, float newXMax, float newYMax, bool newDrawFinished)
        {
            // Maps a world extent of 7000 by 8000 onto a 735 by 365 marker track, with the X
            // centre shifted by 1000 and the Y centre by 7000. For example, X min 0 and max 2000
            // give a centre of 2000, so PosX = 102 + 2000/7000*735 = 312, and a half width of 105
            // each side.
            float XW = 7000;
            float YH = 8000;
            float xa = 1000 + newXMin + (newXMax - newXMin) / 2;
            float ya = 7000 + newYMin + (newYMax - newYMin) / 2;
            MarkerX.PosX = 102 + xa / XW * 735;
            MarkerY.PosY = 98 + ya / YH * 365;
            xa = newXMax - newXMin;
            ya = newYMax - newYMin;
            XW = xa * 735 / XW;
            YH = ya * 365 / YH;
            MarkerX.Left = -XW / 2;
            MarkerX.Right = XW / 2;
            MarkerY.Top = YH / 2;
            MarkerY.Bottom = -YH / 2;

            // These are screen pixels per world unit for the requested rectangle, which fills 960
            // by 544. A camp at the rectangle's minimum corner maps to (0, 0).
            float ta = 960 / (newXMax - newXMin);
            float tb = 544 / (newYMax - newYMin);
            float ux;
            float uy;
            // Camps are matched to markers by ID. Camps that got no marker in the constructor find
            // no match and are skipped.
            foreach (Camp cp in CoreData.Camps)
            {
                ux = -newXMin + cp.Pos.X;
                uy = -newYMin + cp.Pos.Y;
                foreach (HomeMarker hm in Homes)
                {
                    if (hm.ID == cp.ID)
                    {
                        hm.PosX = ux * ta;
                        hm.PosY = uy * tb;
                        break;
                    }
                }
            }
            if (MarkerD != null)
            {
                // The death marker uses the world position saved at construction, converted with
                // the same offsets and scale as the camps.
                ux = -newXMin + MarkerD.Px;
                uy = -newYMin + MarkerD.Py;
                MarkerD.PosX = ux * ta;
                MarkerD.PosY = uy * tb;
            }

            // Shows the loading indicator while the caller reports unfinished drawing, and hides
            // it once drawing is finished.
            if (newDrawFinished)
            {
                Nowloading.Hide();
            }
            else
            {
                Nowloading.Show();
            }
        }

        /// <summary>
        /// 緑線
        /// </summary>
        private class GLine : WindowBase
        {
            /// <summary>
            /// A static sprite: its size comes from the MapGreenLine cell, and its top-left corner
            /// sits at the given grid point.
            /// </summary>
            public GLine(WindowBase mount_src, int x, int y)
            {
                MeshName = "ViewSprite";
                HasSprite = true;
                SpriteU = VSDefs.MapGreenLine.U;
                SpriteV = VSDefs.MapGreenLine.V;
                UWidth = VSDefs.MapGreenLine.W;
                VWidth = VSDefs.MapGreenLine.H;
                Left = 0;
                Right = UWidth;
                Top = 0;
                Bottom = -VWidth;
                Mount = mount_src;
                PosX = x;
                PosY = y;
            }

            /// <summary>
            /// 動作
            /// </summary>
            protected override void updateImpl(float subTime)
            {
            }

            /// <summary>
            /// コード表示の終了を表します
            /// </summary>
            public bool IsFinish() { return false; }

        }

        /// <summary>
        /// 境界線
        /// </summary>
        private class GreenBack : WindowBase
        {
            /// <summary>
            /// Uses a 36-pixel slice of the White2Clear cell, starting 20 below its V, stretched to
            /// height h. It is tinted pure green. Left -50 to Right 1060 from PosX -100 covers the
            /// full 960 width.
            /// </summary>
            public GreenBack(WindowBase mount_src, int y, int h)
            {
                MeshName = "ViewSprite";
                HasSprite = true;
                SpriteU = VSDefs.White2Clear.U;
                SpriteV = VSDefs.White2Clear.V + 20;
                UWidth = VSDefs.White2Clear.W;
                VWidth = 36;
                Left = -50;
                Right = 1060;
                Top = 0;
                Bottom = -h;
                Mount = mount_src;
                PosX = -100;
                PosY = y;
                ColorR = 0;
                ColorG = 1;
                ColorB = 0;
            }
        }

        /// <summary>
        /// 目盛り
        /// </summary>
        private class Meater : WindowBase
        {
            /// <summary>
            /// Sized from the MapMeater cell, with its top-left corner at the given point. Rotation
            /// is applied by the caller.
            /// </summary>
            public Meater(WindowBase mount_src, int x, int y)
            {
                MeshName = "ViewSprite";
                HasSprite = true;
                SpriteU = VSDefs.MapMeater.U;
                SpriteV = VSDefs.MapMeater.V;
                UWidth = VSDefs.MapMeater.W;
                VWidth = VSDefs.MapMeater.H;
                Left = 0;
                Right = UWidth;
                Top = 0;
                Bottom = -VWidth;
                Mount = mount_src;
                PosX = x;
                PosY = y;
            }
        }

        /// <summary>
        /// 消しマーカ
        /// </summary>
        private class BlankMarker : WindowBase
        {
            /// <summary>
            /// Centred on its position. Top and Bottom use integer division, so h = 25 gives 12 and
            /// -12, while Left and Right keep the half pixel.
            /// </summary>
            public BlankMarker(WindowBase mount_src, int w, int h)
            {
                MeshName = "ViewSprite";
                HasSprite = true;
                SpriteU = VSDefs.Blank.U;
                SpriteV = VSDefs.Blank.V;
                UWidth = VSDefs.Blank.W;
                VWidth = VSDefs.Blank.H;
                Left = -w / 2f;
                Right = w / 2f;
                Top = h / 2;
                Bottom = -h / 2;
                Mount = mount_src;
                ColorA = 0.5f;
            }
        }

        /// <summary>
        /// Xマーカ
        /// </summary>
        private class XMarker : BlankMarker
        {
            /// <summary>
            /// A 100-by-25 centred blank. The MapXMarker sprite is a child placed half its width to
            /// the left and 47 lower in Y. The blank itself is shifted down by 47.
            /// </summary>
            public XMarker(WindowBase mount_src, int x, int y)
                : base(mount_src, 100, 25)
            {
                XMarkerB bak = new XMarkerB(this, (int)(-VSDefs.MapXMarker.W) / 2, 47);
                SubWindow.Add(bak);
                PosX = x;
                PosY = y - 47;
            }
        }

        /// <summary>
        /// Yマーカ
        /// </summary>
        private class YMarker : BlankMarker
        {
            /// <summary>
            /// A 25-by-100 centred blank. Its MapYMarker child sits 50 left and 12 lower,
            /// offsetting the 50 added to PosX.
            /// </summary>
            public YMarker(WindowBase mount_src, int x, int y)
                : base(mount_src, 25, 100)
            {
                YMarkerB bak = new YMarkerB(this, -50, 12);
                SubWindow.Add(bak);
                PosX = x + 50;
                PosY = y;
            }
        }

        /// <summary>
        /// Xマーカ
        /// </summary>
        private class XMarkerB : WindowBase
        {
            /// <summary>
            /// A MapXMarker sprite anchored at its top-left corner, relative to the mounting
            /// XMarker.
            /// </summary>
            public XMarkerB(WindowBase mount_src, int x, int y)
            {
                MeshName = "ViewSprite";
                HasSprite = true;
                SpriteU = VSDefs.MapXMarker.U;
                SpriteV = VSDefs.MapXMarker.V;
                UWidth = VSDefs.MapXMarker.W;
                VWidth = VSDefs.MapXMarker.H;
                Left = 0;
                Right = UWidth;
                Top = 0;
                Bottom = -VWidth;
                Mount = mount_src;
                PosX = x;
                PosY = y;
            }
        }

        /// <summary>
        /// Yマーカ
        /// </summary>
        private class YMarkerB : WindowBase
        {
            /// <summary>
            /// A MapYMarker sprite anchored at its top-left corner, relative to the mounting
            /// YMarker.
            /// </summary>
            public YMarkerB(WindowBase mount_src, int x, int y)
            {
                MeshName = "ViewSprite";
                HasSprite = true;
                SpriteU = VSDefs.MapYMarker.U;
                SpriteV = VSDefs.MapYMarker.V;
                UWidth = VSDefs.MapYMarker.W;
                VWidth = VSDefs.MapYMarker.H;
                Left = 0;
                Right = UWidth;
                Top = 0;
                Bottom = -VWidth;
                Mount = mount_src;
                PosX = x;
                PosY = y;
            }
        }

        /// <summary>
        /// 死亡マーカ
        /// </summary>
        private class DeathMarker : WindowBase
        {
            /// <summary>
            /// World coordinates of the death point. SetRange turns them into PosX and PosY.
            /// </summary>
            public float Px;
            public float Py;
            public DeathMarker(WindowBase mount_src, float x, float y, int w, int h)
            {
                MeshName = "ViewSprite";
                HasSprite = true;
                SpriteU = VSDefs.Archibment.DeathIcon.U;
                SpriteV = VSDefs.Archibment.DeathIcon.V;
                UWidth = VSDefs.Archibment.DeathIcon.W;
                VWidth = VSDefs.Archibment.DeathIcon.H;
                Left = -w / 2f;
                Right = w / 2f;
                Top = h / 2;
                Bottom = -h / 2;
                Mount = mount_src;
                Px = x;
                Py = y;
            }
        }

        /// <summary>
        /// 母艦マーカ
        /// </summary>
        private class HomeMarker : WindowBase
        {
            /// <summary>
            /// 最後にビジットした場所ならばtrue
            /// </summary>
            public bool IsLastestAccess;
            public int ID;
            /// <summary>
            /// The last visited camp's marker is drawn 1.5 times larger, so 40 becomes 60, and
            /// keeps its default colour. Every other camp marker is set to gray. Its sprite U is
            /// the constant 300, while V, width and height come from the Icon cell.
            /// </summary>
            public HomeMarker(WindowBase mount_src, int w, int h, int id, bool is_last_home)
            {
                ID = id;
                IsLastestAccess = is_last_home;
                if (IsLastestAccess)
                {
                    w = (int)(w * 1.5);
                    h = (int)(h * 1.5);
                }
                else
                {
                    VSDefs.Color.SetCol(this, VSDefs.Color.COL_ID.GRAY);
                }
                MeshName = "ViewSprite";
                HasSprite = true;
                SpriteU = 300;
                SpriteV = VSDefs.Archibment.Icon.V;
                UWidth = VSDefs.Archibment.Icon.W;
                VWidth = VSDefs.Archibment.Icon.H;
                Left = -w / 2f;
                Right = w / 2f;
                Top = h / 2;
                Bottom = -h / 2;
                Mount = mount_src;
            }
        }

        /// <summary>
        /// STAY accepts input and animates. DO_FINISH has no handling in updateImpl.
        /// </summary>
        private enum PHASE { STAY, DO_FINISH }
    }
}
