/*
 * Plain data for frame animation: a list of frames, each holding a time value and a source
 * rectangle, plus loop and timing settings for the whole animation.
 */
using System.Collections.Generic;

namespace Marine.Actor
{
    //アニメーションのフレーム情報
    public class SpriteAnimFrame
    {
        public float Time;

        public float Left;
        public float Top;
        public float Width;
        public float Height;

        /// <summary>
        /// Shifts only the rectangle's corner by the offset: offsetU 64 with left 0 gives Left 64,
        /// while width and height stay as passed.
        /// </summary>
        public SpriteAnimFrame(float offsetU, float offsetV, float time, float left, float top, float width, float height)
        {
            Time = time;
            Left = left + offsetU;
            Top = top + offsetV;
            Width = width;
            Height = height;
        }

        public SpriteAnimFrame(float time, float left, float top, float width, float height)
        {
            Time = time;
            Left = left;
            Top = top;
            Width = width;
            Height = height;
        }
    };
    // アニメーション用クラス
    public class SpriteAnim
    {
        public List<SpriteAnimFrame> Frames = new List<SpriteAnimFrame>();
        public bool Loop;
        public float EndTime;
        public float RestartTime;
    };


}
