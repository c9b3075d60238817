/*
 * Runs the in-game profile screen, built from four sliding DelayLinnerViews: a status view in
 * CLEAR mode, a title, an item list container and a profile map. DoStart sends them in with
 * staggered delays. Each frame outside DO_FINISH, update copies the list's current ID to the map
 * marker and handles up and down input by adding the next or previous item. It then drives a
 * 0.5-second scroll animation through Items.DrawList. Cancel sends every view out, and IsFinished
 * reports when all have stopped.
 */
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
    public class ProfileView : WindowBase, IMainMenuItem
    {


        /// <summary>
        /// タグ
        /// </summary>
        private StoreInventStatusView StatusView { get { return (StoreInventStatusView)Views[0]; } }


        /// <summary>
        /// 表示ビュー
        /// </summary>
        List<DelayLinnerView> Views = new List<DelayLinnerView>();

        private ProfileItemViewContainor Items;

        private ProfileMapView PMap;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ProfileView()
        {

            // Must be the first entry in Views, because StatusView casts Views[0].
            StoreInventStatusView SV = new StoreInventStatusView();
            SV.setX(1500, 480);
            SV.setY(272);
            // Entry delays are Items 0, title 0.1, map 0.3 and status 0.5, so the list arrives
            // first and the status view last.
            SV.DelayTime = 0.5f;
            SV.SpanTime = 0.5f;
            SV.Mount = this;
            SubWindow.Add(SV);
            Views.Add(SV);
            SV.ChangeMode(StoreInventStatusView.Mode.CLEAR);


            StoreInventTitleView STV = new StoreInventTitleView(StoreInventTitleView.MODE.PROFILE);
            STV.setX(-1000, 480);
            STV.setY(272);
            STV.DelayTime = 0.1f;
            STV.SpanTime = 0.5f;
            STV.Mount = this;
            SubWindow.Add(STV);
            Views.Add(STV);

            Items = new ProfileItemViewContainor();
            Items.Mount = this;
            Items.setX(1500, 0);
            Items.setY(0);
            Items.DelayTime = 0.0f;
            Items.SpanTime = 0.5f;
            SubWindow.Add(Items);
            Views.Add(Items);

            PMap = new ProfileMapView();
            PMap.Mount = this;
            PMap.setX(-1000, 0);
            PMap.setY(0);
            PMap.DelayTime = 0.3f;
            PMap.SpanTime = 0.5f;
            SubWindow.Add(PMap);
            Views.Add(PMap);
        }


        protected void update(float subTime)
        {
            int moveOffset = 0;
            int motionOffset = 0;
            // Set before this frame's input is handled, so the marker follows the list's current
            // ID as it stood before any new item is added.
            PMap.SetMarkerID(Items.GetCurrentID());

            // Checked before Up, so Down wins when both are pressed. Resetting CurrentTime
            // restarts the 0.5-second animation on every step, including held repeats.
            if (Rat.Inp.GPad.Instance().CheckTrigDown() || Rat.Inp.GPad.Instance().CheckRepeatDown())
            {
                Rat.Snd.SoundEffecter.PlaySound(12, 0.7f);
                CurrentTime = 0;
                Phase = PHASE.TO_UP;
                Items.addNewItem(Items.GetNextID(), true);
            }
            else if (Rat.Inp.GPad.Instance().CheckTrigUp() || Rat.Inp.GPad.Instance().CheckRepeatUp())
            {
                Rat.Snd.SoundEffecter.PlaySound(12, 0.7f);
                CurrentTime = 0;
                Phase = PHASE.TO_DOWN;
                Items.addNewItem(Items.GetPrevID(), false);
            }

            // TO_UP sends offsets 1 and -1, TO_DOWN sends -1 and 1, and STAY sends 0 and 0. The
            // switch back to STAY happens after this frame's offsets are set, so the last frame
            // past 0.5 still draws moving.
            switch (Phase)
            {
                case PHASE.TO_UP:
                    moveOffset = 1;
                    motionOffset = -1;
                    if (CurrentTime > 0.5f)
                    {
                        Phase = PHASE.STAY;
                    }
                    CurrentTime += subTime;
                    break;
                case PHASE.TO_DOWN:
                    moveOffset = -1;
                    motionOffset = 1;
                    if (CurrentTime > 0.5f)
                    {
                        Phase = PHASE.STAY;
                    }
                    CurrentTime += subTime;
                    break;
                case PHASE.STAY:
                    break;
            }

            // Called every frame, even in STAY, with offsets of 0 and the current time and span.
            Items.DrawList(moveOffset, motionOffset, CurrentTime, 0.5f);
        }

        private float CurrentTime = 0;

        /// <summary>
        /// 描画は、状態通常00より動作を開始する
        /// </summary>
        private PHASE Phase;


        /// <summary>
        /// メニューを起動
        /// </summary>
        public void DoStart()
        {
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
        /// Once DO_FINISH is entered, update is never called again, so list input and DrawList stop
        /// while the views slide out.
        /// </summary>
        protected override void updateImpl(float subTime)
        {
            if (Phase != PHASE.DO_FINISH)
            {
                this.update(subTime);
                if (MarineInput.CheckTrigCancel())
                {
                    foreach (DelayLinnerView view in Views)
                    {
                        view.goOutMotion();
                    }
                    Rat.Snd.SoundEffecter.PlaySound(18, 0.7f);
                    Phase = PHASE.DO_FINISH;
                }
            }
        }

        /// <summary>
        /// STAY is 0, the default, so the view behaves as STAY even before DoStart runs.
        /// </summary>
        private enum PHASE { STAY, TO_UP = 1, TO_DOWN = 2, DO_FINISH = 3 }
    }
}
