/*
 * Shows a right-aligned notice feed anchored at (960, 0), using a ring of 10 reused TextViews.
 * Adding a message writes it into the next slot and queues it. updateImpl then runs a phase cycle
 * per queued message: pause, scroll earlier messages up, slide the new one in and play its
 * optional sound. Independently, each message fades out from 3 seconds shown and is cleared at 4,
 * which frees its slot.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Rat;
using Rat.Mdl;
using Rat.Wnd;
using System.Collections.Generic;

namespace Marine.View
{
    public class NoticeView : WindowBase
    {

        /// <summary>
        /// 0 means idle, 1 a pause before scrolling, 2 scrolling shown messages up, and 3 sliding
        /// the waiting message in.
        /// </summary>
        private int phase = 0;
        private float phaseTime = 0f;

        private const int messageMaxCount = 10;
        private int nextIndex = 0;
        /// <summary>
        /// -1 when nothing is queued. Otherwise it is the oldest slot not yet slid in. The queue
        /// runs from here up to nextIndex, wrapping past 9.
        /// </summary>
        private int waitingIndex = -1;
        private List<TextView> messages = new List<TextView>();
        private List<float> messageTimes = new List<float>();
        private List<int> soundIDs = new List<int>();

        private const float messageSlideTime = 0.2f;
        private const float messageStayTime = 0.3f;
        private const float messageScrollTime = 0.3f;
        private const float messageScrollSpeed = 70f;
        private const float messageShowTime = 3f;
        private const float messageFadeTime = 1f;
        private const float messageMaxWidth = 400f;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NoticeView()
        {
            PosX = 960; PosY = 0;
            for (int i = 0; i < messageMaxCount; i++)
            {
                TextView t = new TextView();
                t.ScaleX = 1.6f;
                t.ScaleY = 1.6f;
                t.AlignH = Rat.AlignH.Right;
                t.AlignV = Rat.AlignV.Top;
                t.Mount = this;
                SubWindow.Add(t);
                messages.Add(t);
                messageTimes.Add(0f);
                soundIDs.Add(-1);
            }
        }

        /// <summary>
        /// A sound ID of -1 means no sound. Phase 3 plays only IDs of 0 or more.
        /// </summary>
        public void AddMessage(string newMessage)
        {
            AddMessageWithSound(newMessage, -1);
        }

        public void AddMessageWithSound(string newMessage, int newSoundID)
        {
            // The slot is overwritten whatever its state. After 10 calls the 11th reuses slot 0
            // even if it is still on screen.
            messages[nextIndex].Text = newMessage;
            messages[nextIndex].PosX = messageMaxWidth;
            messages[nextIndex].PosY = 20;
            messages[nextIndex].ColorA = 1f;
            messageTimes[nextIndex] = 0f;
            soundIDs[nextIndex] = newSoundID;
            // Only the first message added while the queue is empty sets waitingIndex. Later ones
            // just extend the queue through nextIndex.
            if (waitingIndex < 0)
                waitingIndex = nextIndex;
            nextIndex++;
            if (nextIndex > messages.Count - 1)
                nextIndex = 0;
        }

        /// <summary>
        /// 表示処理が全てが終わったかどうかを返す
        /// </summary>
        public bool AreAllShown()
        {
            // True only when idle with nothing queued, so it stays false throughout any message's
            // pause, scroll and slide.
            if (phase == 0 && waitingIndex < 0)
                return true;
            else
                return false;
        }

        protected override void updateImpl(float subTime)
        {
            switch (phase)
            {
                case 0:
                    for (int i = 0; i < messages.Count; i++)
                    {
                        // An empty Text marks a free slot. Here the timer only counts up to 3
                        // seconds; the fade loop below takes over from there.
                        if (messages[i].Text != "")
                        {
                            if (messageTimes[i] < messageShowTime)
                            {
                                messageTimes[i] += subTime;
                            }
                        }
                    }
                    if (waitingIndex >= 0)
                    {
                        phase = 1;
                        phaseTime = 0f;
                    }
                    break;
                case 1:
                    phaseTime += subTime;
                    if (phaseTime > messageStayTime)
                    {
                        phase = 2;
                        phaseTime = 0f;
                    }
                    break;
                case 2:
                    for (int i = 0; i < messages.Count; i++)
                    {
                        if (messages[i].Text != "")
                        {
                            // Only messages already slid in (PosX at or below 0) move. At 70 units
                            // per second over the 0.3-second phase they rise about 21 units,
                            // making room at PosY 20.
                            if (messages[i].PosX <= 0f)
                            {
                                messages[i].PosY += messageScrollSpeed * subTime;
                            }
                        }
                    }
                    phaseTime += subTime;
                    if (phaseTime > messageScrollTime)
                    {
                        phase = 3;
                        phaseTime = 0f;
                    }
                    break;
                case 3:
                    // At 800/0.6, about 1333 units per second, the slide from 400 to -10 (410
                    // units) takes about 0.31 seconds.
                    messages[waitingIndex].PosX -= 800f / 0.6f * subTime;
                    if (messages[waitingIndex].PosX < -10f)
                    {
                        messages[waitingIndex].PosX = -10f;
                        if (soundIDs[waitingIndex] >= 0)
                            Rat.Snd.SoundEffecter.PlaySound(soundIDs[waitingIndex], 1f);
                        waitingIndex++;
                        if (waitingIndex > messages.Count - 1)
                            waitingIndex = 0;
                        // When waitingIndex catches up with nextIndex, the queue is empty and the
                        // view goes idle. Otherwise the next message gets its own pause and
                        // scroll.
                        if (waitingIndex == nextIndex)
                        {
                            waitingIndex = -1;
                            phase = 0;
                            phaseTime = 0f;
                        }
                        else
                        {
                            phase = 1;
                            phaseTime = 0f;
                        }
                    }
                    break;
            }


            for (int i = 0; i < messages.Count; i++)
            {
                if (messages[i].Text != "")
                {
                    // Runs in every phase. Alpha is 1 minus (time - 3) / 1, so 3.5 seconds gives
                    // 0.5. At 4 seconds or more the text is cleared and the slot becomes free.
                    if (messageTimes[i] >= messageShowTime)
                    {
                        messageTimes[i] += subTime;
                        float rate = messageTimes[i] - messageShowTime;
                        rate /= messageFadeTime;
                        messages[i].ColorA = 1f - rate;
                        if (messages[i].ColorA < 0f)
                        {
                            messages[i].ColorA = 0f;
                        }
                        if (messageTimes[i] >= messageShowTime + 1)
                        {
                            messages[i].Text = "";
                        }
                    }
                }
            }
        }
    }
}
