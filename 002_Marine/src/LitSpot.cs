/*
 * Plain holder for a length, an angle and a 2D position, with Angle and Pos created up front.
 */
using Rat;
using Sce.PlayStation.Core;

namespace Marine
{
    /// <summary>
    /// 上から照らした光によってできた影。
    /// 可視化エフェクトにも使われる基礎データ。
    /// </summary>
    public class LitSpot
    {
        public float Length;
        public Angle Angle = new Angle();
        public Vector2 Pos = new Vector2();
    }
}
