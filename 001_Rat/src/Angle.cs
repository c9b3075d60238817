/*
 * Keeps a heading in radians within (-π, π] and converts between that heading, direction vectors
 * and rotated points. Static helpers turn an (x, y) direction into an angle with Atan2, and an
 * angle back into a unit vector. Instance methods rotate the heading, steer it toward a target
 * direction, or rotate a point by the stored heading.
 */
using System;

namespace Rat
{
	public class Angle
	{
		public float Rad;

		// コンストラクタ
		public Angle()
		{
		}
		// コンストラクタ
		public Angle(float x, float y)
		{
			SetXY(x, y);
		}

		// f0-fPIの値を返す
		static public float CalcuRad(float x, float y)
		{
			return (float)(Math.Atan2(y, x));
		}

		static public float CalcuX(float rad)
		{
			return (float)(Math.Cos(rad));
		}

		static public float CalcuY(float rad)
		{
			return (float)(Math.Sin(rad));
		}

		static public float CalcuX(float x, float y)
		{
			return (float)(Math.Cos(Math.Atan2(y, x)));
		}

		static public float CalcuY(float x, float y)
		{
			return (float)(Math.Sin(Math.Atan2(y, x)));
		}

		// Radをセットする
		public void SetXY(float x, float y)
		{
			Rad = (float)(Math.Atan2(y, x));
		}
		// ラジアン回転させる
		public void Rotate(float rad)
		{
			Rad += rad;
			// The wrapping loops keep Rad in (-π, π]; e.g. Rad 3.0 plus 0.5 gives 3.5, which
			// becomes 3.5 − 2π ≈ −2.78.
			while(Rad > (float)(Math.PI))
			{
				Rad -= (float)(Math.PI * 2.0f);
			}
			while(Rad <= -(float)(Math.PI))
			{
				Rad += (float)(Math.PI * 2.0f);
			}
		}
		// ラジアン回転させる
		public void RotateDeg(float deg)
		{
			Rotate( (float)(Math.PI) * deg * (1.0f / 180.0f) );
		}
		// 座標を矢印角度分回転させる
		public void TransPoint(ref float dstX, ref float dstY, float x, float y)
		{
			float destX = x * (float)Math.Cos(Rad) - y * (float)Math.Sin(Rad);
			float destY = x * (float)Math.Sin(Rad) + y * (float)Math.Cos(Rad);
			dstX = destX;
			dstY = destY;
		}

		// ラジアンからラジアン
		public static float GetSubRad(float a, float b)
		{
			// One wrap is enough when both inputs already lie in (-π, π]; e.g. a = 3, b = −3 gives
			// 6, wrapped to about −0.28, which is the short way round.
			float rad = a - b;
			if(rad > (float)(Math.PI))
			{
				rad -= (float)(Math.PI * 2.0f);
			}
			if(rad <= -(float)(Math.PI))
			{
				rad += (float)(Math.PI * 2.0f);
			}
			return rad;
		}

		// xy->xyへの弓角度
		public static float GetSubRad(float aX, float aY, float bX, float bY)
		{
			float a = (float)(Math.Atan2(aY, aX));
			float b = (float)(Math.Atan2(bY, bX));
			return GetSubRad(a, b);
		}

		// 対象点へ向いて、引数分だけ回転する
		public void CloseTo(float x, float y, float maxChange)
		{
			float targetRad = (float)(Math.Atan2(y, x));
			float subRad = GetSubRad(targetRad, Rad);
			float fixRad = 0.0f;

			// Differences under 0.001 rad are left alone; otherwise the step is clamped to
			// ±maxChange, e.g. Rad 0 toward (0, 1) with maxChange 0.1 moves Rad to 0.1 rather than
			// to π/2.
			if(!(Math.Abs(subRad) < 0.001f))
			{
				if(subRad > 0.0)
				{
					fixRad = Math.Min(maxChange, subRad);
				}
				else
				{
					fixRad = Math.Max(-maxChange, subRad);
				}
			}

			Rad += fixRad;
			while(Rad > (float)(Math.PI))
			{
				Rad -= (float)(Math.PI * 2.0f);
			}
			while(Rad <= -(float)(Math.PI))
			{
				Rad += (float)(Math.PI * 2.0f);
			}
		}

		public float GetX()
		{
			return (float)Math.Cos(Rad);
		}
		public float GetY()
		{
			return (float)Math.Sin(Rad);
		}
	}
}
