/*
 * Bubble sprite that moves with a random initial velocity, fades with its remaining lifetime and
 * pulses in size. Successive bubbles start at staggered animation times, so they do not all show
 * the same frame.
 */
using Marine.View;
using Rat;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using System;
using System.Collections.Generic;

namespace Marine.Actor
{
    public class VfxBubble : World2DEffect
    {
        public VfxBubble( float base_scale = 1.8f)
        {
            LifeTime = 2f;
            spriteWidth = base_scale;
            spriteHeight = spriteWidth;
            centerX = spriteWidth / 2;
            centerY = spriteHeight / 2;

            // Y velocity starts at −0.12 minus a random number of 0.01 steps; a roll of 5 gives
            // −0.17.
            Veloc.Y = -0.12f + VSDefs.Rand.Next( 0, 10 ) * -0.01f; ;
            Veloc.X = VSDefs.Rand.Next(-10, 10) * 0.01f;
            // The static KindCounter cycles 0, 1, 2, 3 across all bubbles, giving start times 0,
            // 1001, 2002 and 3003 before wrapping.
            AnimTime = 1001 * KindCounter;
            KindCounter++;
            if (KindCounter > 3)
            {
                KindCounter = 0;
            }
        }

        private static int KindCounter = 0;
        private float CurrentTime = 0f;

        protected override void updateImpl(float subTime)
        {
            updateEffect( subTime );

            Veloc.Y += subTime / 5f;
            // Velocity is added without subTime, so movement is per update rather than per unit of
            // time.
            Pos += Veloc;

            // Alpha equals LifeTime / 2, which is 1 at the starting lifetime of 2.
            Color.W = LifeTime/2f;

            CurrentTime += subTime;
            // The sine term alone stays between 0.25 and 0.75; the linner term adds growth on top
            // as CurrentTime advances.
            float s = ((float)Math.Sin(LifeTime * Math.PI * 6.0) + 2f) * 0.25f;
            s += VSDefs.Anim.linner(0f, 2.3f, CurrentTime, 2f);
            Scalse.X = Scalse.Y = Scalse.Z = s;
        }

        protected override string getAnimName()
        {
            return string.Format("Bubble");
        }

        protected override SpriteAnim createAnim()
        {
            var anim = new SpriteAnim();
            anim.Loop = false;
            for (int i = 0; i < 4; i++)
            {
                anim.Frames.Add(new SpriteAnimFrame(+32f * (float)i, 480f, (float)( 1000 * ( i + 1 ) ), 0f, 0f, 32f, 32f));
            }

            return anim;
        }

        public override void GetSpriteWorldRect(ref List<float> posList, ref List<float> uvList, ref List<float> colorList, ref int count)
        {
            addPos(ref posList);
            addUV(ref uvList);
            addColor(ref colorList);
            count++;
        }

    }
}
