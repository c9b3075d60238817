/*
 * Builds the bottom help bar of the store and inventory screens: a background mat, a row of button
 * or stick icons, and a localized label beside each icon. ChangeMode picks a layout and calls one
 * Init method, and each of those calls InitText first, which removes the icons of the previous
 * layout and makes sure enough labels exist. The Init method then creates its icons through the
 * nested Help classes or addEnterButton, records them in Icons so the next mode change can remove
 * them, and fills the labels from index 0 upward. The labels are reused across modes and never
 * removed; unused ones are left as a single space.
 */
using System;
using System.Collections.Generic;

namespace Marine.View
{
	// 下側、左クリックなどの文言を出すビュー
    public class StoreInventStatusView : DelayLinnerView
    {
        /// <summary>
        /// Selects which icon and label layout ChangeMode builds; CLEAR only empties the bar.
        /// </summary>
        public enum Mode
        {
            CLEAR ,		// 初期化
            EQUIP  ,	// 選んだ武装を装着するモード
            EQUIP_AMMO , // 選んだ弾を変更する
            EQUIP_WEP , // 選んだ武装を装着するモード（武装選択操作）
            WEAPON ,	// 選択した武装を破棄するモード
            MAP ,
        };


        /// <summary>
        /// Labels shared by every mode. InitText only grows this list, so it holds as many labels
        /// as the largest layout shown so far.
        /// </summary>
        private List<TextView> Texts = new List<TextView>();

        /// <summary>
        /// Every icon added for the current mode; InitText removes each of them from SubWindow and
        /// marks it for removal before the next layout is built.
        /// </summary>
        private List<Rat.Wnd.WindowBase> Icons = new List<Rat.Wnd.WindowBase>();

        /// <summary>
        /// Sets up an empty bar aligned to the bottom center, with the mat added ahead of any
        /// labels or icons.
        /// </summary>
        public StoreInventStatusView()
        {
        	
            this.MeshName = "ViewSprite";
            this.Left   = 0.0F ;
            this.Right  = 200.0F;
            this.Bottom = -200.0F;
            this.Top    = 0.0F ;
            this.HasSprite = false;
            this.ScaleX = 1.0F;
            this.ScaleY = 1.0F;
            this.AlignH = Rat.AlignH.Center;
            this.AlignV = Rat.AlignV.Bottom;

        	
        	// 操作説明のヘルプ部品
        	SubWindow.Add( new View.InventoryMatView(this , InventoryMatView.MatType.STATUS) );

            // Starts in CLEAR, which creates no labels and no icons; they appear on the first call
            // for another mode.
            ChangeMode(Mode.CLEAR);
        }


        /// <summary>
        /// A value not listed here matches no case and leaves the current icons and labels as they
        /// are.
        /// </summary>
        public void ChangeMode(Mode mode)
        {
        	switch(mode)
        	{
        		case Mode.CLEAR:
                        InitText( -1 );
        				break;
                case Mode.EQUIP:
                        InitEquip();
                        break;
                case Mode.EQUIP_AMMO:
                        InitEquipAmmo();
                        break;
                case Mode.EQUIP_WEP:
                        InitEquipWep();
                        break;
                case Mode.WEAPON:
                        InitWeapon();
                        break;
                case Mode.MAP:
                        InitMap();
                        break;
        	}
        }

        


        /// <summary>
        /// Three entries: a rotated arrow icon, the enter button and the square button, each with
        /// its label 25 units to its right and 12 units below the icon's center height.
        /// </summary>
        protected void InitEquip()
        {
            InitText( 3 );


            Help.ArrowButton arw1 = new Help.ArrowButton(this , 80 , 150);
            // Turns the arrow by a quarter turn (pi/2 radians); the arrow in InitEquipAmmo keeps
            // its unrotated direction.
            arw1.Rotation = (float)Math.PI / 2;
            arw1.ScaleX = arw1.ScaleY = 0.8f;
            SubWindow.Add(arw1);
            Icons.Add(arw1);

            Texts[0].Text = Language.Words["装備選択"];
            Texts[0].PosX = 105;
            Texts[0].PosY = 138;


            // The icon depends on the input setting, so this slot may show either the circle or
            // the cross button.
            addEnterButton(230, 150);
            Texts[1].Text = Language.Words["変更"];
            Texts[1].PosX = 250;
            Texts[1].PosY = 138;

            Help.SqButton qButton1 = new Help.SqButton(this , 380 , 150);
            SubWindow.Add(qButton1);
            Icons.Add(qButton1);

            Texts[2].Text = Language.Words["解除"];
            Texts[2].PosX = 405;
            Texts[2].PosY = 138;

        }


        /// <summary>
        /// Needs only two labels although it adds four icons: the circle button, plus sign and
        /// second arrow together form one entry whose label is Texts[1].
        /// </summary>
        protected void InitEquipAmmo()
        {
            InitText(2);


            Help.ArrowButton arw1 = new Help.ArrowButton(this, 80, 150);
            arw1.ScaleX = arw1.ScaleY = 0.8f;
            SubWindow.Add(arw1);
            Icons.Add(arw1);

            Texts[0].Text = Language.Words["弾数変更"];
            Texts[0].PosX = 105;
            Texts[0].PosY = 138;


            Help.OButton oButton1 = new Help.OButton(this, 230, 150);
            SubWindow.Add(oButton1);
            Icons.Add(oButton1);


            Help.PlusIcon plusIcon = new Help.PlusIcon(this, 255, 150);
            SubWindow.Add(plusIcon);
            Icons.Add(plusIcon);

            Help.ArrowButton arw2 = new Help.ArrowButton(this, 290, 150);
            arw2.ScaleX = arw2.ScaleY = 0.8f;
            SubWindow.Add(arw2);
            Icons.Add(arw2);

            Texts[1].Text = Language.Words["弾数変更(＋１０)"];
            Texts[1].PosX = 320;
            Texts[1].PosY = 138;
        }


        /// <summary>
        /// Calls InitText with 2, so a third label left from a three-entry mode is blanked to a
        /// space but stays in the list.
        /// </summary>
        protected void InitWeapon()
        {
            InitText( 2 );

            addEnterButton(80, 150 );
            Texts[0].Text = Language.Words["武装破棄"];
            Texts[0].PosX = 105;
            Texts[0].PosY = 138;

            Help.TriButton sBut = new Help.TriButton(this , 280 , 150);
            // This icon is put into Icons, so InitText removes it when the mode changes;
            // InitEquipWep does the same.
            SubWindow.Add(sBut);
            Icons.Add(sBut);

            Texts[1].Text = Language.Words["ソート"];
            Texts[1].PosX = 300;
            Texts[1].PosY = 138;

        }

        
        /// <summary>
        /// Three entries: the left stick, the right stick and the enter button, with labels at x
        /// 105, 255 and 455.
        /// </summary>
        protected void InitMap()
        {
            InitText(3);

            Help.LStick lstic = new Help.LStick(this, 80, 150);
            SubWindow.Add(lstic);
            Icons.Add(lstic);
            Texts[0].Text = Language.Words["移動"];
            Texts[0].PosX = 105;
            Texts[0].PosY = 138;


            Help.RStick rstic = new Help.RStick(this, 230, 150);
            SubWindow.Add(rstic);
            Icons.Add(rstic);
            Texts[1].Text = Language.Words["拡大縮小"];
            Texts[1].PosX = 255;
            Texts[1].PosY = 138;

            addEnterButton(430, 150);
            Texts[2].Text = Language.Words["初期位置"];
            Texts[2].PosX = 455;
            Texts[2].PosY = 138;

        }


        /// <summary>
        /// Same three labels as InitEquip but in a different order: enter button, triangle button,
        /// square button.
        /// </summary>
        protected void InitEquipWep() 
        {
            InitText(3);

            addEnterButton(80, 150);
            Texts[0].Text = Language.Words["変更２"];
            Texts[0].PosX = 105;
            Texts[0].PosY = 138;

            Help.TriButton sBut = new Help.TriButton(this, 230, 150);
            SubWindow.Add(sBut);
            Icons.Add(sBut);
            Texts[1].Text = Language.Words["ソート"];
            Texts[1].PosX = 250;
            Texts[1].PosY = 138;

            Help.SqButton qButton1 = new Help.SqButton(this, 380, 150);
            SubWindow.Add(qButton1);
            Icons.Add(qButton1);
            Texts[2].Text = Language.Words["武装破棄"];
            Texts[2].PosX = 405;
            Texts[2].PosY = 138;
        }

        /// <summary>
        /// 説明用の文字の数を変える
        /// </summary>
        /// <param name="cnt"></param>
        protected void InitText(int cnt)
        {
            // Icons are removed before the labels are touched, so leftovers from the previous mode
            // never overlap the new layout.
            foreach (var i in Icons)
            {
                SubWindow.Remove(i);
                i.RemoveMe = true;
            }
            Icons.Clear();

            // Every existing label is blanked and counted against the number wanted. With 2 labels
            // and cnt 3, cnt falls to 1 and one label is added; with 3 labels and cnt 2, cnt falls
            // to -1 and none is added; CLEAR passes -1 and so only blanks.
            foreach (TextView t in Texts)
            {
                t.Text = " ";
                cnt--;
            }

            // A new label is a single space until the calling Init method sets its text and
            // position.
            for (int i = 0; i < cnt; i++ )
            {
                TextView t = new TextView();
                t.ScaleX = t.ScaleY = 1.4f;
                t.Mount = this;
                t.Text = " ";
                Texts.Add(t);
                SubWindow.Add(t);
            }
        }


        /// <summary>
        /// Passes the frame time to the base class's updateDelayLinner.
        /// </summary>
        protected override void updateImpl(float subTime)
        {
            updateDelayLinner(subTime);

        }

        /// <summary>
        /// A self-contained help panel placing the left stick, right stick and cross button 150
        /// units apart from x 560, with a text 20 units right and 20 below each. It also hosts the
        /// icon classes used by the status bar.
        /// </summary>
        class Help : DelayLinnerView
        {
            public Help(Rat.Wnd.WindowBase mount_src)
            {
                
                int left = 560;
                int top = 35;

                this.HasSprite = false;
                this.Mount = mount_src;

                this.SubWindow.Add( new Help.LStick( this , left + 0 , top ));
                this.SubWindow.Add( new Help.RStick( this , left + 150 , top));
                this.SubWindow.Add( new Help.XButton( this , left + 300 , top));



                TextView dumt1 = new TextView();
                dumt1.Text = "dummy1";
                dumt1.PosX = left + 20;
                dumt1.PosY = top - 20;
                dumt1.ScaleX = dumt1.ScaleY = 1.5F;
                dumt1.Mount = this;
                this.SubWindow.Add(dumt1);


                TextView dumt2 = new TextView();
                dumt2.Text = "dummy2";
                dumt2.PosX = left + 150 + 20;
                dumt2.PosY = top - 20;
                dumt2.ScaleX = dumt2.ScaleY = 1.5F;
                dumt2.Mount = this;
                this.SubWindow.Add(dumt2);


                TextView dumt3 = new TextView();
                dumt3.Text = "dummy";
                dumt3.PosX = left + 300 + 20;
                dumt3.PosY = top - 20;
                dumt3.ScaleX = dumt3.ScaleY = 1.5F;
                dumt3.Mount = this;
                this.SubWindow.Add(dumt3);
            }



            /// <summary>
            /// Each icon class below sets its texture region from its entry in VSDefs, sizes its
            /// box to that region centered on its position, and mounts itself on the given window;
            /// the caller still adds it to SubWindow.
            /// </summary>
            public class LStick : Rat.Wnd.WindowBase
            {
                public LStick( Rat.Wnd.WindowBase mount_src , int x , int y)
                {
                    this.MeshName = "ViewSprite";
                    this.HasSprite = true;
                    this.SpriteU = VSDefs.LStick.U;
                    this.SpriteV = VSDefs.LStick.V;
                    this.UWidth = VSDefs.LStick.W;
                    this.VWidth = VSDefs.LStick.H;
                    this.Left = -UWidth / 2;
                    this.Right = UWidth / 2;
                    this.Top = VWidth / 2;
                    this.Bottom = -VWidth / 2;

                    this.Mount = mount_src;

                    this.PosX = x;
                    this.PosY = y;
                }
            }
            public class RStick : Rat.Wnd.WindowBase
            {
                public RStick(Rat.Wnd.WindowBase mount_src, int x, int y)
                {
                    this.MeshName = "ViewSprite";
                    this.HasSprite = true;
                    this.SpriteU = VSDefs.RStick.U;
                    this.SpriteV = VSDefs.RStick.V;
                    this.UWidth = VSDefs.RStick.W;
                    this.VWidth = VSDefs.RStick.H;
                    this.Left = -UWidth / 2;
                    this.Right = UWidth / 2;
                    this.Top = VWidth / 2;
                    this.Bottom = -VWidth / 2;

                    this.Mount = mount_src;

                    this.PosX = x;
                    this.PosY = y;
                }
            }

            public class XButton : Rat.Wnd.WindowBase
            {
                public XButton(Rat.Wnd.WindowBase mount_src, int x, int y)
                {
                    this.MeshName = "ViewSprite";
                    this.HasSprite = true;
                    this.SpriteU = VSDefs.XButton.U;
                    this.SpriteV = VSDefs.XButton.V;
                    this.UWidth = VSDefs.XButton.W;
                    this.VWidth = VSDefs.XButton.H;
                    this.Left = -UWidth / 2;
                    this.Right = UWidth / 2;
                    this.Top = VWidth / 2;
                    this.Bottom = -VWidth / 2;

                    this.Mount = mount_src;

                    this.PosX = x;
                    this.PosY = y;
                }
            }

            public class OButton : Rat.Wnd.WindowBase
            {
                public OButton(Rat.Wnd.WindowBase mount_src, int x, int y)
                {
                    this.MeshName = "ViewSprite";
                    this.HasSprite = true;
                    this.SpriteU = VSDefs.OButton.U;
                    this.SpriteV = VSDefs.OButton.V;
                    this.UWidth = VSDefs.OButton.W;
                    this.VWidth = VSDefs.OButton.H;
                    this.Left = -UWidth / 2;
                    this.Right = UWidth / 2;
                    this.Top = VWidth / 2;
                    this.Bottom = -VWidth / 2;

                    this.Mount = mount_src;

                    this.PosX = x;
                    this.PosY = y;
                }
            }

            public class SqButton : Rat.Wnd.WindowBase
            {
                public SqButton(Rat.Wnd.WindowBase mount_src, int x, int y)
                {
                    this.MeshName = "ViewSprite";
                    this.HasSprite = true;
                    this.SpriteU = VSDefs.SqButton.U;
                    this.SpriteV = VSDefs.SqButton.V;
                    this.UWidth = VSDefs.SqButton.W;
                    this.VWidth = VSDefs.SqButton.H;
                    this.Left = -UWidth / 2;
                    this.Right = UWidth / 2;
                    this.Top = VWidth / 2;
                    this.Bottom = -VWidth / 2;

                    this.Mount = mount_src;

                    this.PosX = x;
                    this.PosY = y;
                }
            }

            public class TriButton : Rat.Wnd.WindowBase
            {
                public TriButton(Rat.Wnd.WindowBase mount_src, int x, int y)
                {
                    this.MeshName = "ViewSprite";
                    this.HasSprite = true;
                    this.SpriteU = VSDefs.TriButton.U;
                    this.SpriteV = VSDefs.TriButton.V;
                    this.UWidth = VSDefs.TriButton.W;
                    this.VWidth = VSDefs.TriButton.H;
                    this.Left = -UWidth / 2;
                    this.Right = UWidth / 2;
                    this.Top = VWidth / 2;
                    this.Bottom = -VWidth / 2;

                    this.Mount = mount_src;

                    this.PosX = x;
                    this.PosY = y;
                }
            }

            public class ArrowButton : Rat.Wnd.WindowBase
            {
                public ArrowButton(Rat.Wnd.WindowBase mount_src, int x, int y)
                {
                    this.MeshName = "ViewSprite";
                    this.HasSprite = true;
                    this.SpriteU = VSDefs.ArrowButton.U;
                    this.SpriteV = VSDefs.ArrowButton.V;
                    this.UWidth = VSDefs.ArrowButton.W;
                    this.VWidth = VSDefs.ArrowButton.H;
                    this.Left = -UWidth / 2;
                    this.Right = UWidth / 2;
                    this.Top = VWidth / 2;
                    this.Bottom = -VWidth / 2;

                    this.Mount = mount_src;

                    this.PosX = x;
                    this.PosY = y;
                }
            }

            public class PlusIcon : Rat.Wnd.WindowBase
            {
                public PlusIcon(Rat.Wnd.WindowBase mount_src , int x , int y)
                {
                    this.MeshName = "ViewSprite";
                    this.HasSprite = true;
                    this.SpriteU = VSDefs.PlusIcon.U;
                    this.SpriteV = VSDefs.PlusIcon.V;
                    this.UWidth = VSDefs.PlusIcon.W;
                    this.VWidth = VSDefs.PlusIcon.H;
                    this.Left = -UWidth / 2;
                    this.Right = UWidth / 2;
                    this.Top = VWidth / 2;
                    this.Bottom = -VWidth / 2;

                    this.Mount = mount_src;

                    this.PosX = x;
                    this.PosY = y;

                }
            }
        }

        /// <summary>
        /// Adds the icon for the confirm button at the given point, circle or cross depending on
        /// MarineInput.CircleIsEnter, and records it in Icons so the next mode change removes it.
        /// </summary>
        protected void addEnterButton( int x , int y )
        {
            if (MarineInput.CircleIsEnter)
            {
                Help.OButton oButton = new Help.OButton(this, x, y);
                SubWindow.Add(oButton);
                Icons.Add(oButton);
            }
            else
            {
                Help.XButton xButton = new Help.XButton(this, x, y);
                SubWindow.Add(xButton);
                Icons.Add(xButton);
            }

        }

    }
}
