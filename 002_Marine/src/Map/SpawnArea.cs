/*
 * Holds the placement records for one map: points where enemies, camps, weapons, scales, artifacts
 * and music sit, plus current triangles. CurrentPoint stores a triangle and its centroid, computes
 * a push vector from them on first request, and tests whether a point lies in the sub-triangle
 * formed by Line0, Line1 and the centroid.
 */
using Sce.PlayStation.Core;
using System;
using System.Collections.Generic;


namespace Marine.Map
{
	public class SpawnPoint
	{
		public int ID;
		public int EnemyDefIndex;
		public float PosX;
		public float PosY;
		public float AngleRad;
	}

	public class CampPoint
	{
		public int ID;
		public float PosX;
		public float PosY;
	}

	public class WeaponPoint
	{
		public int ID;
		public bool IsUnique;
		public int WeaponDefIndex = 0;
		public float PosX;
		public float PosY;
	}

	public class ScalePoint
	{
		public int ID;
		public float PosX;
		public float PosY;
	}

	public class ArtifactPoint
	{
		public int ID;
		public float PosX;
		public float PosY;
	}

	public class MusicPoint
	{
		public int ID;
		public float PosX;
		public float PosY;
	}
	public class CurrentPoint
	{
		public float Line0X, Line0Y, Line1X, Line1Y, Line2X, Line2Y;
		public float PointX, PointY;

		/// <summary>
		/// Cached push strength; 0 means not yet computed.
		/// </summary>
		protected float power;
		protected float powerX;
		protected float powerY;
		protected float powerRad;

	//Construct
		public CurrentPoint(float x0, float y0, float x1, float y1, float x2, float y2)
		{
			Line0X = x0;
			Line0Y = y0;
			Line1X = x1;
			Line1Y = y1;
			Line2X = x2;
			Line2Y = y2;

			// The centroid is the average of the three vertices: (0,0), (2,0) and (1,3) give
			// (1,1).
			PointX = (Line0X + Line1X + Line2X) * 0.3333333f;
			PointY = (Line0Y + Line1Y + Line2Y) * 0.3333333f;
		}

		public float getPower()
		{
			updatePower();
			return power;
		}
		public float getPowerX()
		{
			updatePower();
			return powerX;
		}
		public float getPowerY()
		{
			updatePower();
			return powerY;
		}
		public float getPowerRad()
		{
			updatePower();
			return powerRad;
		}
		void updatePower()
		{
			// The result is cached only once power is non-zero, so a degenerate triangle with zero
			// power is recomputed on every call.
			if(power == 0)
			{
				// The vector is the average of the directions from Line0 and from Line1 to the
				// centroid. For (0,0), (2,0), (1,3): X = (1-0)+(1-2) = 0 and Y = 1+1 = 2, which
				// halves to (0,1) with a power of 1.
				powerX = (PointX - Line0X) + (PointX - Line1X);
				powerY = (PointY - Line0Y) + (PointY - Line1Y);

				powerX *= 0.5f;
				powerY *= 0.5f;

				power = (float)Math.Sqrt(powerX * powerX + powerY * powerY);

				powerRad = Rat.Angle.CalcuRad(powerX, powerY);
			}
		}

		public bool CheckInTriangle(float newX, float newY)
		{
			// The tested triangle is Line0, Line1 and the centroid, not the full triangle, so
			// Line2 plays no part.
			float x0 = Line0X;
			float y0 = Line0Y;
			float x1 = Line1X;
			float y1 = Line1Y;
			float x2 = PointX;
			float y2 = PointY;

			float cpx = (x0 + x1 + x2) * 0.3333333f;
			float cpy = (y0 + y1 + y2) * 0.3333333f;

		//線分とのあたり判定
			if(checkCross(x0, y0, x1, y1, newX, newY, cpx, cpy) == true)
				return false;

			if(checkCross(x1, y1, x2, y2, newX, newY, cpx, cpy) == true)
				return false;

			if(checkCross(x2, y2, x0, y0, newX, newY, cpx, cpy) == true)
				return false;

			// A point on an edge line gives a zero cross product, is not seen as crossing, and so
			// counts as inside.
			return true;
		}


		protected static bool checkCross(
			float p1x, float p1y,
			float p2x, float p2y,
			float p3x, float p3y,
			float p4x, float p4y)
		{
			// Same side test as in CollArea: a negative product of the two cross products means p3
			// and p4 lie strictly on opposite sides of the line through p1 and p2.
			float tc1 = (p1x - p2x) * (p3y - p1y) + (p1y - p2y) * (p1x - p3x);
			float tc2 = (p1x - p2x) * (p4y - p1y) + (p1y - p2y) * (p1x - p4x);
			
			if(tc1 * tc2 < 0)
				return true;
			else
				return false;

		}
	}

	/// <summary>
	/// Groups every kind of placement point for one map, one list per kind.
	/// </summary>
	public class SpawnArea
	{
		public List<SpawnPoint> EPoints = new List<SpawnPoint>();
		public List<CampPoint> CPoints = new List<CampPoint>();
		public List<WeaponPoint> WPoints = new List<WeaponPoint>();
		public List<ScalePoint> SPoints = new List<ScalePoint>();
		public List<ArtifactPoint> APoints = new List<ArtifactPoint>();
		public List<MusicPoint> MPoints = new List<MusicPoint>();
		public List<CurrentPoint> CurrentPoints = new List<CurrentPoint>();
	}


}
