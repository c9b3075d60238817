/*
 * Builds and animates a title screen: the constructor assembles a tree of sprite windows, and
 * updateImpl advances that tree each frame through a Mode state machine. The tree holds the
 * background, rock layers, light shafts, bubbles, logo pieces, menu items, a cursor and a covering
 * wipe. Modes 0–2 fade two logo sprites in, hold them and fade them out; mode 3 then runs the
 * menu, where rocks drift, the cursor eases toward the selected row and blinks, and the wipe
 * lifts. Outside code drives the menu through SetCursorIndex, TriggerButton, SetLanguageID,
 * SetEnterButtonType and SetRecordExistance, then polls IsFinish after a Continue or New Game
 * choice starts the closing slide. Most of the scene hangs under one Containor, so sliding it
 * moves everything except the wipe and the two logo sprites.
 */
using Rat;
using Rat.Snd;
using Rat.Wnd;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Marine.View
{
    /// <summary>
    /// タイトル画面の描画クラス
    /// </summary>
    public class TitleView : WindowBase
	{
        // ロゴ位置調整用定数
        private readonly int SHIFT_X = -300;
        /// <summary>
        /// SHIFT_Y, like SHIFT_X above, also offsets the cursor's X position and its four Y targets
        /// in updateNormal, so logo text and cursor stay aligned when either value changes.
        /// </summary>
        private readonly int SHIFT_Y = 20;

		/// <summary>コンストラクタ</summary>
		public TitleView( int init_cursor_pos = 0 )
		{
            // The title window spans 960 by 544 units centred on its origin, and it maps a sheet
            // region of the same size at scale 1.
            int ww = 960; int hh = 544;
            MeshName  = "TitleSprite";
			Left      = -(ww / 2.0f);
			Right     =  (ww / 2.0f);
			Bottom    = -(hh / 2.0f);
			Top       =  (hh / 2.0f);
			HasSprite =  true;
			SpriteU   =  0.0f;
			SpriteV   =  0.0f;
			UWidth    =  ww;
			VWidth    =  hh;
			ScaleX    =  1;
			ScaleY    =  1;
            AlignH = AlignH.Left;
            AlignV = AlignV.Top;

            InitialEffectTime = 1.0f;
            EffectTime = InitialEffectTime;

            PosX = ww / 2.0f;
            PosY = hh / 2.0f;

            // Conte is mounted on this window and added as its first child; everything added to
            // Conte moves together when updateNormal changes Conte.PosY during the finish.
            Conte = new Containor(); Conte.Mount = this; SubWindow.Add( Conte );
            // DCenter, the stretched background, is the first child of Conte, ahead of the lights,
            // bubbles, rocks, cursor and logos.
            Conte.SubWindow.Add( new DCenter( Conte, 0, 0 ) );

            // スポット
            Lights.Add( new Light( Conte, -116, 169 ) );
            // All eight lights share one anchor; each Light randomises its rotation, scale, swing
            // speed, lifetime and peak alpha, so the lights still look like separate beams.
            Lights.Add( new Light( Conte, -116, 169 ) );
            Lights.Add( new Light( Conte, -116, 169 ) );
            Lights.Add( new Light( Conte, -116, 169 ) );
            Lights.Add( new Light( Conte, -116, 169 ) );
            Lights.Add( new Light( Conte, -116, 169 ) );
            Lights.Add( new Light( Conte, -116, 169 ) );
            Lights.Add( new Light( Conte, -116, 169 ) );
            // The Lights list is used only here during construction; after this the lights live in
            // Conte.SubWindow like the other children.
            foreach ( WindowBase w in Lights )
            {
                Conte.SubWindow.Add( w );
            }

            int i;
            // あわ
            for ( i = 0; i < 8; i++ )
            {
                // i % 4 cycles the bubble variants 0–3, and each variant picks its own 32-unit
                // column of the bubble strip.
                Conte.SubWindow.Add( new Bubble( Conte, i % 4 ) );
            }

            // j counts rocks so that four extra bubbles can be inserted into Conte right after the
            // second and fourth rock (CRight and BRight), between rock layers; together with the
            // eight above this makes 16 bubbles.
            int j = 0;
            // The order of Rocks matters: updateNormal addresses the rocks by index in pairs (0/1
            // C, 2/3 B, 4/5 A) and pushes the left member of each pair positive and the right
            // member negative.
            Rocks.Add( new CLeft(  Conte, 0, 0 ) );
            Rocks.Add( new CRight( Conte, 0, 0 ) );
            Rocks.Add( new BLeft(  Conte, 0, 0 ) );
            Rocks.Add( new BRight( Conte, 0, 0 ) );
            Rocks.Add( new ALeft(  Conte, 0, 0 ) );
            Rocks.Add( new ARight( Conte, 0, 0 ) );
            foreach ( WindowBase w in Rocks )
            {
                Conte.SubWindow.Add( w );

                if ( j == 1 || j == 3 )
                {
                    for ( i = 0; i < 4; i++ )
                    {
                        Conte.SubWindow.Add( new Bubble( Conte, i % 4 ) );
                    }
                }
                j++;
            }

            // The cursor sits at X = 310 + SHIFT_X = 10 and stays hidden until updateNormal or
            // SkipTitleEffect shows it.
            Cursor = new TitleCursor( this );
            Cursor.PosX = 310 + SHIFT_X;
            Cursor.Hide();
            Conte.SubWindow.Add( Cursor );

            // CursorIndex selects the menu row: 0 Continue, 1 New Game, 2 the language item, 3 the
            // enter-button item.
            CursorIndex = init_cursor_pos;



            int k;
            LogoBase l;
            // Twelve logo pieces are built by id. Ids 5–8, 10 and 11 are also kept in fields
            // because the menu logic shows, hides, recolours or scales them; ids 0–4 and 9 only
            // play their entrance.
            for ( k = 0; k < 12; k++ )
            {
                l = new LogoBase( this, SHIFT_X, SHIFT_Y, k );
                Conte.SubWindow.Add( l );
                if      ( k == 5 ) Continue = l;
                else if ( k == 6 ) NewGame = l;
                else if ( k == 7 ) LangJA  = l;
                else if ( k == 8 ) LangEN  = l;
                else if ( k == 10 ) EnterO = l;
                else if ( k == 11 ) EnterX = l;
            }
            // Only one image of each language pair and each enter-button pair is meant to show;
            // updateNormal picks which one every frame from LangIdx and AsingedIdx.
            LangJA.Hide();
            LangEN.Hide();
            EnterO.Hide();
            EnterX.Hide();


            // The A17 region, also used as strip fill in the rock classes, is stretched to 970 by
            // 554, ten units larger than the screen each way. It starts fully opaque, so the scene
            // under it begins covered.
            float uu = VSDefs.Title.A17.U; float vv = VSDefs.Title.A17.V; ww = (int)VSDefs.Title.A17.W; hh = (int)VSDefs.Title.A17.H;
            WipeBlack = new BasicSprite( this, 0, 0, 970,554,  uu,vv,ww,hh );
            WipeBlack.ColorA = 1;
            // WipeBlack, LogoA and LogoB are added to this window, not to Conte, so the closing
            // slide of Conte does not move them.
            SubWindow.Add( WipeBlack );

            // Both logo sprites start transparent; from here on only updateLogo sets their alpha.
            LogoA = new Musume( this, 15,100 );
            LogoA.ColorA = 0;
            SubWindow.Add( LogoA );

            LogoB = new Husahose( this, 2,-41 );
            LogoB.ColorA = 0;
            SubWindow.Add( LogoB );
        }

        /// <summary>
        /// CursorIndex is public and also written directly by the constructor; SetCursorIndex is
        /// the path that also plays the sound and chooses the cursor speed.
        /// </summary>
        public int CursorIndex;
        /// <summary>更新</summary>
        protected override void updateImpl( float subTime )
        {
            // Modes 0–2 run the logo sequence and mode 3 runs the menu. Mode only ever rises to 3
            // in updateLogo, and TriggerButton only sets it to 2, so the default case is never
            // reached.
            switch ( Mode )
            {
                case 0:
                case 1:
                case 2:
                    updateLogo( subTime );
                    return;

                case 3:
                    updateNormal( subTime );
                    return;

                default:
                    return;
            }
        }

        protected void updateLogo( float subTime )
        {
            // CurrentTime is shared with updateNormal. Each phase change resets it to 0, so mode 3
            // starts its own timings from zero.
            CurrentTime += subTime;

            float alpha = 0;
            // Timeline: mode 0 fades the logos in over 1 s, mode 1 holds them for 3 s and mode 2
            // fades them out over 0.5 s, so without input the menu begins about 4.5 s after the
            // title appears.
            if ( Mode == 0 )
            {
                alpha = VSDefs.Anim.linner( 0, 1, CurrentTime, 1 );

                // This frame's alpha is computed from the time before the reset, so the last frame
                // of each phase uses the time that crossed the limit.
                if ( CurrentTime > 1 )
                {
                    CurrentTime = 0;
                    Mode++;
                }
            }
            else if ( Mode == 1 )
            {
                alpha = 1;
                if ( CurrentTime > 3 )
                {
                    CurrentTime = 0;
                    Mode++;
                }
            }
            else if ( Mode == 2 )
            {
                alpha = VSDefs.Anim.linner( 1, 0, CurrentTime, 0.5f );
                if ( CurrentTime > 0.5f )
                {
                    CurrentTime = 0;
                    Mode++;
                }
            }

            LogoA.ColorA = alpha;
            LogoB.ColorA = alpha;
        }

        /// <summary>
        /// LangIdx and AsingedIdx choose the visible image of each pair: 0 picks LangJA or EnterO,
        /// and any other value picks LangEN or EnterX.
        /// </summary>
        private int LangIdx;
        private int AsingedIdx;

        private TitleCursor Cursor;
        private float CurrentTime;
        /// <summary>
        /// CurrsorTime drives only the cursor's blinking alpha and wraps to 0 after 6 s.
        /// </summary>
        private float CurrsorTime;
        /// <summary>
        /// cursorSpeed is the cursor's largest move in units per second; SetCursorIndex switches it
        /// between 400 and 1600.
        /// </summary>
        private float cursorSpeed = 400;
        LogoBase LangJA, LangEN, Continue, NewGame, EnterO, EnterX;

        Containor Conte;
        List<WindowBase> Rocks = new List<WindowBase>();
        List<WindowBase> Lights = new List<WindowBase>();
        BasicSprite WipeBlack;
        Musume LogoA;
        Husahose LogoB;
        /// <summary>
        /// Only TriggerButton sets ToFinish, on rows 0 or 1, and nothing clears it. Once it is set,
        /// input is ignored and the closing animation runs.
        /// </summary>
        bool ToFinish;
        float StartTime;
        float FinishTime;
        /// <summary>
        /// TriggerTime starts at 10, well past the 0.3 s selection pulse, so no item is enlarged
        /// until TriggerButton resets it.
        /// </summary>
        float TriggerTime = 10;
        protected void updateNormal( float subTime )
        {
            CurrentTime  += subTime;
            CurrsorTime  += subTime;

            // p starts at 1 and heads to 0 over 24 s, so the rocks begin at their offsets and
            // drift inward; for example, rock 4 starts at X 420 and rock 5 at -420.
            float p = VSDefs.Anim.sub( 1, 0, CurrentTime, 24 );
            Rocks[0].PosX =  p *  100;
            Rocks[1].PosX =  p * -100;
            Rocks[2].PosX =  p *  300;
            Rocks[3].PosX =  p * -300;
            Rocks[4].PosX =  p *  420;
            Rocks[5].PosX =  p * -420;

            // These Show and Hide calls run every frame, so a SetLanguageID or SetEnterButtonType
            // call takes effect on the next update.
            if ( LangIdx == 0 ) { LangJA.Show(); LangEN.Hide(); }
            else                { LangJA.Hide(); LangEN.Show(); }
            if ( AsingedIdx == 0 ) { EnterO.Show(); EnterX.Hide(); }
            else                   { EnterO.Hide(); EnterX.Show(); }

            WindowBase w = null;

            // The cursor appears 3 s into mode 3 unless SkipTitleEffect has already shown it.
            if ( CurrentTime > 3 ) Cursor.Show();

            // Each row moves the cursor toward its Y target by at most cursorSpeed * subTime per
            // frame. With SHIFT_Y at 20 the targets are -115, -150, -185 and -220, 35 units apart.
            // CursorIndex has to be 0–3 here, since w is used unconditionally below.
            switch ( CursorIndex )
            {
                case 0:
                    Cursor.PosY = Calcu.GetCloseTo( Cursor.PosY, -135 + SHIFT_Y, cursorSpeed * subTime );
                    // w is the sprite inside the chosen LogoBase, which receives the scale pulse
                    // after a trigger.
                    w = Continue.SubWindow[0];
                    break;
                case 1:
                    Cursor.PosY = Calcu.GetCloseTo( Cursor.PosY, -170 + SHIFT_Y, cursorSpeed * subTime );
                    w = NewGame.SubWindow[0];
                    break;
                case 2:
                    Cursor.PosY = Calcu.GetCloseTo( Cursor.PosY, -205 + SHIFT_Y, cursorSpeed * subTime );
                    w = LangIdx == 0 ? LangJA.SubWindow[0] : LangEN.SubWindow[0];
                    break;
                case 3:
                    Cursor.PosY = Calcu.GetCloseTo( Cursor.PosY, -240 + SHIFT_Y, cursorSpeed * subTime );
                    w = AsingedIdx == 0 ? EnterO.SubWindow[0] : EnterX.SubWindow[0];
                    break;
            }

            // The blink cycle lasts 6 s: alpha rises from 0.35 toward 1 over the first 2.5 s,
            // falls from 1 toward 0.35 once past 3.5 s, and the cycle restarts at 6 s.
            p = VSDefs.Anim.linner( 0.35f, 1, CurrsorTime, 2.5f );
            if ( CurrsorTime > 3.5f ) p = VSDefs.Anim.linner( 1, 0.35f, CurrsorTime - 3.5f, 2.5f );
            if ( CurrsorTime > 6 ) CurrsorTime = 0;
            Cursor.ColorA = p;

            TriggerTime += subTime;
            // After TriggerButton sets TriggerTime to 0, the selected item's scale runs from 1.5
            // back to 1 over 0.3 s.
            w.ScaleX = w.ScaleY = VSDefs.Anim.sub( 1.5f, 1, TriggerTime, 0.3f );

            // While finishing, Conte.PosY runs from 0 to 150 over 1.5 s as the wipe fades back in;
            // the early return leaves StartTime frozen.
            if ( ToFinish )
            {
                FinishTime += subTime;
                Conte.PosY = VSDefs.Anim.add( 0, 150, FinishTime, 1.5f );
                WipeBlack.ColorA = VSDefs.Anim.linner( 0, 1, FinishTime, 1.5f );
                return;
            }

            // The wipe's fade starts from 2 and is clamped to 1 by Math.Min, so the screen stays
            // fully covered for part of the 1.5 s span before the alpha drops to 0.
            StartTime += subTime;
            WipeBlack.ColorA = Math.Min( 1, VSDefs.Anim.linner( 2, 0, StartTime, 1.5f ) );
        }
        /// <summary>
        /// With no record, the Continue sprite is tinted to 25% brightness. Only its colour
        /// changes: index 0 still starts a finish in TriggerButton.
        /// </summary>
        public void SetRecordExistance( bool exists )
        {
            float col = 1;
            if ( ! exists ) col = 0.25f;
            Continue.SubWindow[0].ColorR = col;
            Continue.SubWindow[0].ColorG = col;
            Continue.SubWindow[0].ColorB = col;
        }

        public void SetCursorIndex( int index )
        {
            // Input is ignored during the logo sequence and once a finish has begun. If the cursor
            // is not yet visible, the intro animations are skipped first and the move still
            // applies.
            if ( Mode < 3 ) return;
            if ( ToFinish ) return;
            if ( ! Cursor.Visible ) SkipTitleEffect();

            // Sound 12 plays only on an actual change of row. A jump of more than one row, for
            // example from 0 to 3, uses 1600, so the 105-unit trip takes about 0.07 s instead of
            // 0.26 s.
            if ( CursorIndex != index ) SoundEffecter.PlaySound( 12, 1 );
            if ( Math.Abs( CursorIndex - index ) > 1 )
            {
                cursorSpeed = 1600;
            }
            else
            {
                cursorSpeed = 400;
            }
            CursorIndex = index;
        }
        /// <summary>
        /// Any non-zero id selects LangEN; the change shows on the next updateNormal.
        /// </summary>
        public void SetLanguageID( int id )
        {
            LangIdx = id;
        }
        /// <summary>
        /// Any non-zero mode selects EnterX; the change shows on the next updateNormal.
        /// </summary>
        public void SetEnterButtonType( int mode )
        {
            AsingedIdx = mode;
        }

        int Mode = 0;
        /// <summary>
        /// In modes 0 and 1 a press jumps to the 0.5 s fade-out, and in mode 2 a press is ignored.
        /// In the menu, a press before the cursor shows only skips the intro; otherwise it restarts
        /// the scale pulse on the selected item.
        /// </summary>
        public void TriggerButton()
        {
            if ( Mode < 3 )
            {
                if ( Mode <= 1 )
                {
                    Mode = 2;
                    CurrentTime = 0;
                }
                return;
            }
            if ( ToFinish ) return;
            if ( ! Cursor.Visible )
            {
                SkipTitleEffect();
                return;
            }

            TriggerTime = 0;

            // Rows 0 and 1 end the title, and no sound is played for them here; rows 2 and 3 play
            // sound 10 with argument 0.7 and change no setting in this class.
            if ( CursorIndex < 2 )
            {
                ToFinish = true;
                return;
            }
            SoundEffecter.PlaySound( 10, 0.7f);
        }

        /// <summary>
        /// Returns true once FinishTime passes 2 s, which is 0.5 s after the 1.5 s slide and wipe
        /// have completed.
        /// </summary>
        public bool IsFinish()
        {
            if ( FinishTime > 2 ) return true;
            return false;
        }

        /// <summary>
        /// Only the LogoBase children of Conte are skipped; lights, bubbles, rocks, the wipe and
        /// TitleView's own timers keep running as before.
        /// </summary>
        protected void SkipTitleEffect()
        {
            LogoBase l;
            foreach ( WindowBase w in Conte.SubWindow )
            {
                if ( w is LogoBase )
                {
                    l = (LogoBase)w;
                    l.SkipEffect();
                }
            }
            Cursor.Show();
        }

        /// <summary>
        /// The cursor sprite is centred on its position and sized to its sheet region.
        /// </summary>
        private class TitleCursor : WindowBase
        {
            public TitleCursor( WindowBase mount_src )
            {
                MeshName   = "TitleSprite";
                HasSprite  = true;
                SpriteU    = VSDefs.Title.Currsor.U;
                SpriteV    = VSDefs.Title.Currsor.V;
                UWidth     = VSDefs.Title.Currsor.W;
                VWidth     = VSDefs.Title.Currsor.H;
                Left       = -UWidth/2; Right  = UWidth/2;
                Top        =  VWidth/2; Bottom = -VWidth/2;
                Mount      = mount_src;
            }
        }

        /// <summary>
        /// A static sprite from the title sheet, centred on (x, y) in its mount's space.
        /// </summary>
        private class BasicSprite : WindowBase
        {
            public BasicSprite() {}
            /// <summary>
            /// This seven-argument form draws the region at its own size; the nine-argument form
            /// below can stretch the region to w by h.
            /// </summary>
            public BasicSprite( WindowBase mount_src, int x, int y, float u, float v, float uw, float vh )
            {
                init( mount_src, x,y, (int)uw, (int)vh, u,v,uw,vh );
            }
            public BasicSprite( WindowBase mount_src, int x, int y, int w, int h, float u, float v, float uw, float vh )
            {
                init( mount_src, x,y, w,h, u,v,uw,vh );
            }

            protected void init( WindowBase mount_src, int x, int y, int w, int h, float u, float v, float uw, float vh )
            {
                MeshName  = "TitleSprite";
                HasSprite = true;
                SpriteU   = u; SpriteV = v; UWidth = uw; VWidth = vh;
                // Left and Right halve w as floats, but Top and Bottom use integer division, so h
                // = 33 gives 16 and -16.
                Left = -w/2f; Right = w/2f; Top = h/2; Bottom = -h/2;
                Mount = mount_src;
                PosX = x;
                PosY = y;
            }
        }



        /// <summary>
        /// This is the left cluster of the A rock layer. It holds three shaped sprites plus three
        /// A17 strips that reach 600 units further left, each matching the height of A1, A10 or A9.
        /// </summary>
        private class ALeft : WindowBase
        {
            public ALeft( WindowBase mount_src, int x, int y )
            {
                HasSprite = false;
                PosX = x;
                PosY = y;
                Mount = mount_src;

                float uu = VSDefs.Title.A1.U;   float vv = VSDefs.Title.A1.V;
                float ww = VSDefs.Title.A1.W;   float hh = VSDefs.Title.A1.H;
                SubWindow.Add(  new BasicSprite( this, -237,120, uu,vv,ww,hh ) );
                            uu = VSDefs.Title.A10.U;  vv = VSDefs.Title.A10.V;
                            ww = VSDefs.Title.A10.W;  hh = VSDefs.Title.A10.H;
                SubWindow.Add(  new BasicSprite( this, -140,-96, uu,vv,ww,hh ) );
                            uu = VSDefs.Title.A9.U;   vv = VSDefs.Title.A9.V;
                            ww = VSDefs.Title.A9.W;   hh = VSDefs.Title.A9.H;
                SubWindow.Add(  new BasicSprite( this, 44, -336, uu,vv,ww,hh ) );
                            uu = VSDefs.Title.A17.U;  vv = VSDefs.Title.A17.V;
                            ww = VSDefs.Title.A17.W;  hh = VSDefs.Title.A17.H;
                SubWindow.Add(  new BasicSprite( this, -600, 120, 600, (int)VSDefs.Title.A1.H,  uu,vv,ww,hh ) );
                SubWindow.Add(  new BasicSprite( this, -600, -156, 740, (int)VSDefs.Title.A10.H, uu,vv,ww,hh ) );
                SubWindow.Add(  new BasicSprite( this, -600, -396, 1100,(int)VSDefs.Title.A9.H,  uu,vv,ww,hh ) );
            }
        }
        /// <summary>
        /// In this right counterpart the offsets are written as sums: 415+285 places a strip 700
        /// wide at X 700, so it covers X 350 to 1050.
        /// </summary>
        private class ARight : WindowBase
        {
            public ARight( WindowBase mount_src, int x, int y )
            {
                HasSprite = false;
                PosX = x;
                PosY = y;
                Mount = mount_src;

                float uu = VSDefs.Title.A14.U;   float vv = VSDefs.Title.A14.V;
                float ww = VSDefs.Title.A14.W;   float hh = VSDefs.Title.A14.H;
                SubWindow.Add(  new BasicSprite( this, 87,217, uu,vv,ww,hh ) );
                            uu = VSDefs.Title.A12.U;  vv = VSDefs.Title.A12.V;
                            ww = VSDefs.Title.A12.W;  hh = VSDefs.Title.A12.H;
                SubWindow.Add(  new BasicSprite( this, 225, 45, uu,vv,ww,hh ) );
                            uu = VSDefs.Title.A13.U;  vv = VSDefs.Title.A13.V;
                            ww = VSDefs.Title.A13.W;  hh = VSDefs.Title.A13.H;
                SubWindow.Add(  new BasicSprite( this, 182, -300, uu,vv,ww,hh ) );
                            uu = VSDefs.Title.A17.U;  vv = VSDefs.Title.A17.V;
                            ww = VSDefs.Title.A17.W;  hh = VSDefs.Title.A17.H;
                SubWindow.Add(  new BasicSprite( this, 415+285, 217, 285+415, (int)VSDefs.Title.A14.H,  uu,vv,ww,hh ) );
                SubWindow.Add(  new BasicSprite( this, 315+315,  38, 315+245, (int)VSDefs.Title.A12.H,  uu,vv,ww,hh ) );
                SubWindow.Add(  new BasicSprite( this, 182+378,-315, 378+322, (int)VSDefs.Title.A13.H,  uu,vv,ww,hh ) );
            }
        }

        /// <summary>
        /// The B and C groups carry scale 2 on the group itself, unlike the A rocks; each pairs two
        /// shaped sprites with two A17 strips at the same heights.
        /// </summary>
        private class BLeft : WindowBase
        {
            public BLeft( WindowBase mount_src, int x, int y )
            {
                HasSprite = false;
                PosX = x;
                PosY = y;
                ScaleX = ScaleY = 2;
                Mount = mount_src;

                float uu = VSDefs.Title.B2.U;   float vv = VSDefs.Title.B2.V;
                float ww = VSDefs.Title.B2.W;   float hh = VSDefs.Title.B2.H;
                SubWindow.Add(  new BasicSprite( this, -107,40, uu,vv,ww,hh ) );
                            uu = VSDefs.Title.B3.U;  vv = VSDefs.Title.B3.V;
                            ww = VSDefs.Title.B3.W;  hh = VSDefs.Title.B3.H;
                SubWindow.Add(  new BasicSprite( this, -16,-107, uu,vv,ww,hh ) );
                            uu = VSDefs.Title.A17.U;  vv = VSDefs.Title.A17.V;
                            ww = VSDefs.Title.A17.W;  hh = VSDefs.Title.A17.H;
                SubWindow.Add(  new BasicSprite( this, -200,  40, 100, (int)VSDefs.Title.B2.H,  uu,vv,ww,hh ) );
                SubWindow.Add(  new BasicSprite( this, -200,-107, 200, (int)VSDefs.Title.B3.H,  uu,vv,ww,hh ) );
            }
        }
        private class BRight : WindowBase
        {
            public BRight( WindowBase mount_src, int x, int y )
            {
                HasSprite = false;
                PosX = x;
                PosY = y;
                ScaleX = ScaleY = 2;
                Mount = mount_src;

                float uu = VSDefs.Title.B5.U;   float vv = VSDefs.Title.B5.V;
                float ww = VSDefs.Title.B5.W;   float hh = VSDefs.Title.B5.H;
                SubWindow.Add(  new BasicSprite( this,  47,91, uu,vv,ww,hh ) );
                            uu = VSDefs.Title.B4.U;  vv = VSDefs.Title.B4.V;
                            ww = VSDefs.Title.B4.W;  hh = VSDefs.Title.B4.H;
                SubWindow.Add(  new BasicSprite( this,  94,-45, uu,vv,ww,hh ) );
                            uu = VSDefs.Title.A17.U;  vv = VSDefs.Title.A17.V;
                            ww = VSDefs.Title.A17.W;  hh = VSDefs.Title.A17.H;
                SubWindow.Add(  new BasicSprite( this, 200,  91, 165, (int)VSDefs.Title.B5.H,  uu,vv,ww,hh ) );
                SubWindow.Add(  new BasicSprite( this, 200, -48, 150, (int)VSDefs.Title.B4.H,  uu,vv,ww,hh ) );
            }
        }


        /// <summary>
        /// CLeft uses the same layout as BLeft with C regions, except that the lower strip is
        /// trimmed to C6's height minus 10.
        /// </summary>
        private class CLeft : WindowBase
        {
            public CLeft( WindowBase mount_src, int x, int y )
            {
                HasSprite = false;
                PosX = x;
                PosY = y;
                ScaleX = ScaleY = 2;
                Mount = mount_src;

                float uu = VSDefs.Title.C7.U;   float vv = VSDefs.Title.C7.V;
                float ww = VSDefs.Title.C7.W;   float hh = VSDefs.Title.C7.H;
                SubWindow.Add(  new BasicSprite( this, -115, 65, uu,vv,ww,hh ) );
                            uu = VSDefs.Title.C6.U;  vv = VSDefs.Title.C6.V;
                            ww = VSDefs.Title.C6.W;  hh = VSDefs.Title.C6.H;
                SubWindow.Add(  new BasicSprite( this, -34, -64, uu,vv,ww,hh ) );
                            uu = VSDefs.Title.A17.U;  vv = VSDefs.Title.A17.V;
                            ww = VSDefs.Title.A17.W;  hh = VSDefs.Title.A17.H;
                SubWindow.Add(  new BasicSprite( this, -230, 65, 160, (int)VSDefs.Title.C7.H,  uu,vv,ww,hh ) );
                SubWindow.Add(  new BasicSprite( this, -190,-67, 170, (int)VSDefs.Title.C6.H-10,  uu,vv,ww,hh ) );
            }
        }
        /// <summary>
        /// In CRight the lower strip is trimmed to C11's height minus 12.
        /// </summary>
        private class CRight : WindowBase
        {
            public CRight( WindowBase mount_src, int x, int y )
            {
                HasSprite = false;
                PosX = x;
                PosY = y;
                ScaleX = ScaleY = 2;
                Mount = mount_src;

                float uu = VSDefs.Title.C8.U;   float vv = VSDefs.Title.C8.V;
                float ww = VSDefs.Title.C8.W;   float hh = VSDefs.Title.C8.H;
                SubWindow.Add(  new BasicSprite( this, -7, 104, uu,vv,ww,hh ) );
                            uu = VSDefs.Title.C11.U;  vv = VSDefs.Title.C11.V;
                            ww = VSDefs.Title.C11.W;  hh = VSDefs.Title.C11.H;
                SubWindow.Add(  new BasicSprite( this, 72,-12, uu,vv,ww,hh ) );
                            uu = VSDefs.Title.A17.U;  vv = VSDefs.Title.A17.V;
                            ww = VSDefs.Title.A17.W;  hh = VSDefs.Title.A17.H;
                SubWindow.Add(  new BasicSprite( this, 190, 104, 220, (int)VSDefs.Title.C8.H,  uu,vv,ww,hh ) );
                SubWindow.Add(  new BasicSprite( this, 190, -10, 180, (int)VSDefs.Title.C11.H-12,  uu,vv,ww,hh ) );
            }
        }


        /// <summary>
        /// The background layer draws D16 stretched to 1100 by 1000 and D15 at its native size,
        /// offset to (-101, 73).
        /// </summary>
        private class DCenter : WindowBase
        {
            public DCenter( WindowBase mount_src, int x, int y )
            {
                HasSprite = false;
                PosX = x;
                PosY = y;
                Mount = mount_src;

                float uu = VSDefs.Title.D16.U;   float vv = VSDefs.Title.D16.V;
                float ww = VSDefs.Title.D16.W;   float hh = VSDefs.Title.D16.H;
                SubWindow.Add(  new BasicSprite( this,  0,0, 1100,1000, uu,vv,ww,hh ) );
                            uu = VSDefs.Title.D15.U;  vv = VSDefs.Title.D15.V;
                            ww = VSDefs.Title.D15.W;  hh = VSDefs.Title.D15.H;
                SubWindow.Add(  new BasicSprite( this, -101,73, uu,vv,ww,hh ) );
            }
        }

        /// <summary>
        /// A light shaft that hangs down from its anchor: Top is 0 and Bottom is -hh, so its top
        /// edge sits at the position.
        /// </summary>
        private class Light : WindowBase
        {
            public Light( WindowBase mount_src, int x, int y )
            {
                float ww = VSDefs.Title.Light.W; float hh = VSDefs.Title.Light.H;

                MeshName  = "TitleSprite";
                HasSprite = true;
                SpriteU   = VSDefs.Title.Light.U;
                SpriteV   = VSDefs.Title.Light.V;
                UWidth    = ww;
                VWidth    = hh;
                Left      = -ww/2;
                Right     =  ww/2;
                Top       =  0;
                Bottom    = -hh;
                Mount     = mount_src;

                PosX = x;
                PosY = y;
                ColorA = 0.5f;

                CurrentTime = 0;
                LifeTime    = 0;
                MoveScale   = 1;
                init();
            }


            float CurrentTime;
            float MoveScale;
            float KillTime;
            float ToAlpha;

            /// <summary>
            /// Each life fades the light in to ToAlpha over the first half of KillTime and out over
            /// the second half, while rotating MoveScale/6 radians per second. After KillTime the
            /// light re-randomises and starts again.
            /// </summary>
            protected override void updateImpl( float subTime )
            {
                CurrentTime += subTime;

                if ( CurrentTime < KillTime / 2 )
                {
                    ColorA = VSDefs.Anim.linner( 0, ToAlpha, CurrentTime,        KillTime / 2 );
                }
                else
                {
                    ColorA = VSDefs.Anim.linner( ToAlpha, 0, CurrentTime - KillTime / 2, KillTime / 2 );
                }
                Rotation += (subTime * MoveScale) / 6;

                if ( CurrentTime > KillTime )
                {
                    init();
                    CurrentTime = 0;
                }
            }

            private void init()
            {
                ColorA = 0;
                // Rotation is a random whole-degree angle of at least 180, converted to radians,
                // plus π/2; for example, 270 gives 1.5π + 0.5π = 2π.
                Rotation = (float)(VSDefs.Rand.Next( 180, 360) * Math.PI / 180.0 + Math.PI / 2);
                // Scales are drawn in tenths; for example, a draw of 5 gives 0.5.
                ScaleX = (float)(VSDefs.Rand.Next(  2,   9) / 10.0f);
                ScaleY = (float)(VSDefs.Rand.Next(  2,   9) / 10.0f);

                // MoveScale can be negative, which reverses the swing; for example, -5 gives -0.5,
                // about -0.083 rad/s.
                MoveScale = VSDefs.Rand.Next( -10, 10) / 10.0f;
                // KillTime is 1 plus up to about 2 s: a draw of 5 gives 1 + 0.5 * 2.2 = 2.1 s.
                KillTime = 1 + VSDefs.Rand.Next( 0, 10 ) / 10f * 2.2f;
                ToAlpha = VSDefs.Rand.Next( 2, 6 ) / 10f;
            }
        }


        /// <summary>
        /// Musume and Husahose are the two logo sprites that updateLogo fades, drawn at their
        /// regions' own size.
        /// </summary>
        private class Musume : BasicSprite
        {
            public Musume( WindowBase mount_src, int x, int y )
                : base( mount_src, x,y, VSDefs.Title.Musume.U,VSDefs.Title.Musume.V, VSDefs.Title.Musume.W,VSDefs.Title.Musume.H )
            {
            }
        }
        private class Husahose : BasicSprite
        {
            public Husahose( WindowBase mount_src, int x, int y )
                : base( mount_src, x,y, VSDefs.Title.Husahose.U,VSDefs.Title.Husahose.V, VSDefs.Title.Husahose.W,VSDefs.Title.Husahose.H )
            {
            }
        }

        /// <summary>
        /// One title piece chosen by id: a sprite placed at the id's offset plus (xx, yy), which
        /// waits DelayTime before fading in and settling its vertical stretch. For id 5, with
        /// SHIFT_X -300 and SHIFT_Y 20, the sprite sits at (12, -120).
        /// </summary>
        private class LogoBase : WindowBase
        {
            public LogoBase( WindowBase mount_src, int xx,int yy, int id )
            {
                BasicSprite spr;

                float uu = 0; float vv = 0; float ww = 0; float hh = 0; float xx2 = 0, yy2 = 0;
                switch ( id )
                {
                    case 0:  xx2=197;   yy2=-7;    uu=VSDefs.Title.Ga.U;             vv=VSDefs.Title.Ga.V;             ww=VSDefs.Title.Ga.W;              hh=VSDefs.Title.Ga.H; DelayTime = 0.4f;break;
                    case 1:  xx2=258;   yy2=-34;   uu=VSDefs.Title.La.U;             vv=VSDefs.Title.La.V;             ww=VSDefs.Title.La.W;              hh=VSDefs.Title.La.H; DelayTime = 0.25f;break;
                    case 2:  xx2=320;   yy2=-7;    uu=VSDefs.Title.Te.U;             vv=VSDefs.Title.Te.V;             ww=VSDefs.Title.Te.W;              hh=VSDefs.Title.Te.H; DelayTime = 0.0f;break;
                    case 3:  xx2=366;   yy2=-25;   uu=VSDefs.Title.I.U;              vv=VSDefs.Title.I.V;              ww=VSDefs.Title.I.W;               hh=VSDefs.Title.I.H; DelayTime = 0.65f;break;
                    case 4:  xx2=432;   yy2=-8;    uu=VSDefs.Title.A.U;              vv=VSDefs.Title.A.V;              ww=VSDefs.Title.A.W;               hh=VSDefs.Title.A.H; DelayTime = 0.9f;break;
                    case 5:  xx2=312;   yy2=-140;  uu=VSDefs.Title.Continue.U;       vv=VSDefs.Title.Continue.V;       ww=VSDefs.Title.Continue.W;        hh=VSDefs.Title.Continue.H; DelayTime = 0.7f;break;
                    case 6:  xx2=312;   yy2=-175;  uu=VSDefs.Title.NewGame.U;        vv=VSDefs.Title.NewGame.V;        ww=VSDefs.Title.NewGame.W;         hh=VSDefs.Title.NewGame.H; DelayTime = 0.8f;break;
                    case 7:  xx2=312;   yy2=-210;  uu=VSDefs.Title.LangJA.U;         vv=VSDefs.Title.LangJA.V;         ww=VSDefs.Title.LangJA.W;          hh=VSDefs.Title.LangJA.H; DelayTime = 0.9f;break;
                    case 8:  xx2=312;   yy2=-213;  uu=VSDefs.Title.LangEN.U;         vv=VSDefs.Title.LangEN.V;         ww=VSDefs.Title.LangEN.W;          hh=VSDefs.Title.LangEN.H; DelayTime = 0.9f;break;
                    case 9:  xx2=304;   yy2=117;   uu=VSDefs.Title.LogoEng.U;        vv=VSDefs.Title.LogoEng.V;        ww=VSDefs.Title.LogoEng.W;         hh=VSDefs.Title.LogoEng.H; DelayTime = 0.45f;break;
                    case 10: xx2=310;   yy2=-245;  uu=VSDefs.Title.AsignedEnterO.U;  vv=VSDefs.Title.AsignedEnterO.V;  ww=VSDefs.Title.AsignedEnterO.W;   hh=VSDefs.Title.AsignedEnterO.H; DelayTime = 0.55f;break;
                    case 11: xx2=310;   yy2=-246;  uu=VSDefs.Title.AsignedEnterX.U;  vv=VSDefs.Title.AsignedEnterX.V;  ww=VSDefs.Title.AsignedEnterX.W;   hh=VSDefs.Title.AsignedEnterX.H; DelayTime = 0.55f;break;
                }

                spr = new BasicSprite( this, (int)xx2+xx, (int)yy2+yy, uu,vv,ww,hh );
                spr.ColorA = 0;

                CurrentTime = 0;

                Mount = mount_src;
                SubWindow.Add( spr );

                // dbg keeps the original delay so that debug() can replay the entrance from the
                // start.
                dbg = DelayTime;
            }

            float CurrentTime;
            float DelayTime;
            float dbg;
            public void debug()
            {
                DelayTime = dbg;
                CurrentTime = 0;
                SubWindow[0].ColorA = 0;
            }


            /// <summary>
            /// DelayTime keeps counting down below 0. Once it is no longer positive, alpha goes
            /// from 0 to 1 over 5.5 s and ScaleY from 2 to 1 over 3.5 s.
            /// </summary>
            protected override void updateImpl( float subTime )
            {
                DelayTime -= subTime;
                if ( DelayTime > 0 ) return;

                CurrentTime += subTime;
                SubWindow[0].ColorA  = VSDefs.Anim.linner( 0, 1, CurrentTime, 5.5f );
                SubWindow[0].ScaleY  = VSDefs.Anim.sub( 2, 1, CurrentTime, 3.5f );
            }

            /// <summary>
            /// Setting CurrentTime to 100, far past both spans, puts the sprite in its final state
            /// on the next update.
            /// </summary>
            public void SkipEffect()
            {
                DelayTime = 0;
                CurrentTime = 100;
            }
        }

        /// <summary>
        /// A rising bubble that loops forever; its base position and life are chosen once, at
        /// construction.
        /// </summary>
        private class Bubble : BasicSprite
        {
            float CurrentTime;
            float BaseX;
            float BaseY;
            float Life;
            public Bubble( WindowBase mount_src, int id )
            {
                // Each id offsets U by 32, so ids 0–3 pick four side-by-side variants, all drawn
                // at 32 by 32.
                float uu = VSDefs.Title.Bubble.U + (32 * id);   float vv = VSDefs.Title.Bubble.V;
                float ww = VSDefs.Title.Bubble.W;   float hh = VSDefs.Title.Bubble.H;

                // The nine-argument BasicSprite init sets up the sprite, and the parameterless
                // init then picks the random path.
                init( mount_src, 0,0,32,32, uu,vv,ww,hh );
                init();
            }
            protected void init()
            {
                // BaseY is a multiple of 10, so a draw of -20 gives -200; Life is in tenths, so a
                // draw of 55 gives 5.5 s.
                BaseY = (VSDefs.Rand.Next( -30, -15) * 10);
                BaseX = VSDefs.Rand.Next( -130, 130);

                Life = VSDefs.Rand.Next( 40, 80) / 10f;
            }

            protected override void updateImpl( float subTime )
            {
                CurrentTime += subTime;



                // PosY moves from BaseY with a change of Life * 10 over Life seconds, and X
                // wobbles ±15 around BaseX. Alpha and scale shrink over the same life before the
                // bubble restarts.
                PosY = VSDefs.Anim.sub(  BaseY, Life * 10, CurrentTime, Life );
                PosX = BaseX + (float)Math.Sin( (CurrentTime * 2) ) * 15;
                ColorA = VSDefs.Anim.linner( 1, 0, CurrentTime, Life );

                ScaleX = ScaleY = VSDefs.Anim.linner( 0.8f, 0.3f, CurrentTime, Life );

                Rotation += (subTime) / 2;

                if ( CurrentTime > Life ) CurrentTime = 0;
            }
        }




        /// <summary>
        /// A spriteless group window; TitleView slides its PosY to move the whole scene it holds in
        /// one step.
        /// </summary>
        private class Containor : WindowBase
        {
            public Containor()
            {
                HasSprite = false;
            }
        }


    }
}
