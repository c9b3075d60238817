/*
 * Title menu of three rows, each a TitleSet that owns a title view and a status view. While coming
 * in or selecting, up and down move a wrapping cursor and slide rows in and out. Enter or cancel
 * picks a result and starts every row's exit motion. Result stays None until all views finish
 * leaving. The constructor calls DoStart, which must be called again to reuse the menu after
 * FINISH.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rat.Wnd;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Rat;
using Marine.Actor;

namespace Marine.View
{
    /// <summary>
    /// タイトルメニュー
    /// </summary>
    public class MainMenu : WindowBase, IMainMenuItem
    {
        /// <summary>
        /// 移動時画面レイアウト構築
        /// </summary>
        private class TitleSet : WindowBase
        {
            private enum MODE
            {
                DO_SELECT,//選択される場合
                SELECTED,//選択状態
                DO_DESELECT,//選択解除される場合
                DESELECTED,//選択解除状態
            }
            private MODE Mode = MODE.DESELECTED;
            private float CurrentTime = 0f;

            private StoreInventTitleView TitleItem;
            private StoreInventStatusView StatusItem;

            /// <summary>
            /// The row index picks the title mode: 0 profile, 1 manage, 2 map, any other assembly.
            /// Rows sit 70 units apart, with row 0 at Y 100, row 1 at 30 and row 2 at −40.
            /// </summary>
            public TitleSet( WindowBase mount_src, int idx )
            {
                this.HasSprite = false;

                this.Mount = mount_src;

                var mode = StoreInventTitleView.MODE.PROFILE;
                switch (idx)
                {
                    case 0:
                        mode = StoreInventTitleView.MODE.PROFILE;
                        break;
                    case 1:
                        mode = StoreInventTitleView.MODE.MANAGE;
                        break;
                    case 2:
                        mode = StoreInventTitleView.MODE.MAP;
                        break;
                    default:
                        mode = StoreInventTitleView.MODE.ASSEMBLY;
                        break;
                }

                StatusItem = new StoreInventStatusView();
                StatusItem.setX(1500, 480);
                StatusItem.setY(idx * -70 + 100);
                // The status view gets DelayTime 0 and the title view 0.1, staggering their
                // motions.
                StatusItem.DelayTime = 0f;
                StatusItem.SpanTime = 0.5f;
                StatusItem.Mount = this;
                SubWindow.Add(StatusItem);

                TitleItem = new StoreInventTitleView( mode );
                TitleItem.setX(-1000, 480);
                TitleItem.setY(idx * -70 + 100);
                TitleItem.DelayTime = 0.1f;
                TitleItem.SpanTime = 0.5f;
                TitleItem.Mount = this;
                SubWindow.Add(TitleItem);
            }

            /* 選択状態にする */
            public void Select()
            {
                // Resetting the timer makes each slide begin from its fixed start value, even if
                // the opposite slide was half done.
                Mode = MODE.DO_SELECT;
                CurrentTime = 0f;
            }

            /* 選択解除状態にする */
            public void Deselect()
            {
                Mode = MODE.DO_DESELECT;
                CurrentTime = 0f;
            }

            /* GO IN!!! */
            public void GoInMotion()
            {
                TitleItem.goInMotion();
                StatusItem.goInMotion();
            }

            /* Become out time! */
            public void GoOutMotion()
            {
                TitleItem.goOutMotion();
                StatusItem.goOutMotion();
            }

            /* 移動が終わったか */
            public bool IsFinishMove()
            {
                // A row counts as finished only when both of its views report IsFinish.
                if (TitleItem.IsFinish == false || StatusItem.IsFinish == false)
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Slides PosX to 80 over 0.25 on select and back to 0 on deselect. SELECTED and
            /// DESELECTED leave PosX where the slide ended.
            /// </summary>
            protected override void updateImpl( float subTime )
            {
                switch (Mode)
                {
                    case MODE.DO_SELECT:
                        CurrentTime += subTime;

                        PosX = VSDefs.Anim.sub(0f, 80f, CurrentTime, 0.25f);
                        if (CurrentTime > 0.25f)
                        {
                            Mode = MODE.SELECTED;
                        }
                        break;
                    case MODE.DO_DESELECT:
                        CurrentTime += subTime;

                        PosX = VSDefs.Anim.add(80f, 0f, CurrentTime, 0.25f);

                        if (CurrentTime > 0.25f)
                        {
                            Mode = MODE.DESELECTED;
                        }
                        break;
                }
            }
        }

        private enum PHASE
        {
            COME_IN,
            DO_SELECT,
            GET_OUT,
            FINISH,
        }

        private PHASE Phase = PHASE.COME_IN;
        /// <summary>
        /// The reported result stays None until the exit motion completes, while NextResult holds
        /// the pending choice.
        /// </summary>
        public MainMenuResult result;
        private MainMenuResult NextResult;
        private List<TitleSet> Menus = new List<TitleSet>();
        /// <summary>
        /// Cursor row, 0 by default, so the constructor selects the first row.
        /// </summary>
        private int CurrsorIdx;

        #region IMainMenuItem メンバ
        public MainMenuResult Result
        {
            get { return this.result; }
        }
        #endregion

        public MainMenu()
        {
            // Each row goes into Menus for cursor handling and into SubWindow as a child window.
            for (int i = 0; i < 3; i++)
            {
                var item = new TitleSet( this, i );
                Menus.Add( item );
                SubWindow.Add(item);
            }

            Menus[CurrsorIdx].Select();

            DoStart();
        }

        /// <summary>
        /// 動きはじめる
        /// </summary>
        public void DoStart()
        {
            // Restarts every row's entry motion and clears the result, so callers see None until a
            // new choice finishes.
            foreach (TitleSet item in Menus)
            {
                item.GoInMotion();
            }
            Phase = PHASE.COME_IN;
            result = MainMenuResult.None;
        }

        /// <summary>
        /// Input is also read during COME_IN, because both COME_IN and DO_SELECT route here.
        /// </summary>
        protected void updateSelect( float subTime )
        {
            bool isEnter = false;

            // The previous row is remembered so it can be deselected after the new one is
            // selected.
            int lastIdx = CurrsorIdx;
            if (Rat.Inp.GPad.Instance().CheckTrigUp())
            {
                //SE
                Rat.Snd.SoundEffecter.PlaySound(12, 0.7f);
                //SE
                //選択候補を上へ１つ移動
                CurrsorIdx--;
                // Wraps upward: moving up from row 0 lands on the last row, row 2.
                if (CurrsorIdx < 0)
                {
                    CurrsorIdx = Menus.Count - 1;
                }
                Menus[CurrsorIdx].Select();
                Menus[lastIdx].Deselect();
            }
            if (Rat.Inp.GPad.Instance().CheckTrigDown())
            {
                //SE
                Rat.Snd.SoundEffecter.PlaySound(12, 0.7f);
                //SE
                //選択候補を下へ１つ移動
                CurrsorIdx++;
                // Wraps downward: moving down from row 2 returns to row 0.
                if (CurrsorIdx >= Menus.Count)
                {
                    CurrsorIdx = 0;
                }
                Menus[CurrsorIdx].Select();
                Menus[lastIdx].Deselect();
            }

            if (MarineInput.CheckTrigEnter())
            {
                //SE
                Rat.Snd.SoundEffecter.PlaySound(10, 0.7f);
                //SE
                switch (CurrsorIdx)
                {
                    // Row 0 gives Profile, 1 Invent, 2 Map; any other index gives Exit.
                    case 0:
                        NextResult = MainMenuResult.Profile;
                        break;
                    case 1:
                        NextResult = MainMenuResult.Invent;
                        break;
                    case 2:
                        NextResult = MainMenuResult.Map;
                        break;
                    default:
                        NextResult = MainMenuResult.Exit;
                        break;
                }

                isEnter = true;
            }
            // Checked after Enter, so a cancel, Start or Triangle press in the same frame
            // overrides the Enter choice with Exit.
            if (MarineInput.CheckTrigCancel()
                || Rat.Inp.GPad.Instance().CheckTrigStart()
                || Rat.Inp.GPad.Instance().CheckTrigTriangle())
            {
                //SE
                Rat.Snd.SoundEffecter.PlaySound(18, 0.7f);
                //SE
                NextResult = MainMenuResult.Exit;
                isEnter = true;
            }

            // After a choice, the phase leaves the selecting states, so no further input is read.
            if (isEnter)
            {
                Phase = PHASE.GET_OUT;
                foreach (TitleSet item in Menus)
                {
                    item.GoOutMotion();
                }

            }
        }

        /// <summary>
        /// Waits until every row's views have finished. The result is published only then, so a
        /// caller polling Result sees the choice only after the exit animation.
        /// </summary>
        protected void updateGetout( float subTime )
        {
            //アウトが終わったかチェック
            bool isGetout = true;
            foreach (TitleSet item in Menus)
            {
                if (item.IsFinishMove() == false)
                {
                    isGetout = false;
                    break;
                }
            }
            if (isGetout)
            {
                Phase = PHASE.FINISH;
                result = NextResult;
            }
        }

        protected override void updateImpl(float subTime)
        {
            switch (Phase)
            {
                case PHASE.COME_IN:
                case PHASE.DO_SELECT:
                    updateSelect(subTime);
                    break;
                case PHASE.GET_OUT:
                    updateGetout(subTime);
                    break;
                // FINISH does nothing; the menu stays idle until DoStart is called.
                case PHASE.FINISH:
                    break;
            }
        }
    }
}
