/*
 * Additive sparkle that waits a random delay, then grows, holds and fades while spinning, passing
 * once through WAIT, IN, STAY, OUT and END. Scale starts at zero, so nothing shows during the
 * delay. At the end of the fade, OUT drops LifeTime from the constructor's 30 to 0.
 */
using Marine.View;
using Rat;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using System.Collections.Generic;

namespace Marine.Actor
{
    public class VfxShine : World2DEffect
    {
        public VfxShine( float base_scale = 14f, float base_delay = 0f)
        {
            LifeTime = 30f;
            // With base_scale 14, a width roll of 5 gives 7, and a height roll of 12 makes the
            // height 8.4.
            spriteWidth = base_scale * (float)VSDefs.Rand.Next(3, 10) / 10f;
            spriteHeight = spriteWidth * (float)VSDefs.Rand.Next(10, 15) / 10f;
            centerX = spriteWidth / 2;
            centerY = spriteHeight / 2;

            Angle.RotateDeg(10);

            Scalse = new Vector3(0f,0f,0f);
            // The extra delay is roll × 10 / 300 × 0.5, that is roll / 60; a roll of 12 adds 0.2.
            DelayTime = base_delay + (float)VSDefs.Rand.Next(0, 30) * 10f / 300f * 0.5f;

            Blend = AlphaBlend.Add;
        }

        private enum PHASE
        {
            WAIT,
            IN,
            STAY,
            OUT,
            END,
        }

        private PHASE Phase = PHASE.WAIT;
        private float CurrentTime = 0f;
        private float DelayTime = 0f;

        protected override void updateImpl(float subTime)
        {
            // CurrentTime is reset to 0 at every phase change, so each phase measures its own
            // duration.
            CurrentTime += subTime;

            updateEffect(subTime);

            float ad = 0f;

            switch (Phase)
            {
                case PHASE.WAIT:
                    if (CurrentTime > DelayTime)
                    {
                        Phase = PHASE.IN;
                        CurrentTime = 0;
                    }
                    break;
                case PHASE.IN:
                    // Grows scale from 0 to 1 over 0.3 while spinning fastest.
                    Scalse.X = Scalse.Y = Scalse.Z = VSDefs.Anim.linner(0f, 1.0f, CurrentTime, 0.3f);
                    // Spin per frame is subTime times a per-phase rate in degrees: 20 in IN, 8 in
                    // STAY and 5 in OUT. WAIT and END do not spin.
                    ad = subTime * 20;
                    if (CurrentTime > 0.3)
                    {
                        Phase = PHASE.STAY;
                        CurrentTime = 0;
                    }
                    break;
                case PHASE.STAY:
                    ad = subTime * 8;
                    if (CurrentTime > 0.1f)
                    {
                        Phase = PHASE.OUT;
                        CurrentTime = 0;
                    }
                    break;
                case PHASE.OUT:
                    Color.W = VSDefs.Anim.linner(1f, 0f, CurrentTime, 0.3f);
                    ad = subTime * 5;
                    if (CurrentTime > 0.3)
                    {
                        Phase = PHASE.END;
                        CurrentTime = 0;
                        LifeTime = 0;
                    }
                    break;
                case PHASE.END:
                    break;
            }

            Angle.RotateDeg(ad);
        }

        protected override string getAnimName()
        {
            return "Shine";
        }

        protected override SpriteAnim createAnim()
        {
            var anim = new SpriteAnim();
            anim.Loop = false;
            anim.Frames.Add(new SpriteAnimFrame(+32, 448f, 1f, 0f, 0f, 32f, 32f));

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
