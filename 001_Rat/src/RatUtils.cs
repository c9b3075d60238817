/*
 * Small helpers: a dictionary that disposes all of its values, 2D line-intersection tests against
 * a triangle's edges, and a timer that summarizes samples in batches of 60.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;

namespace Rat
{
	public class DisposableDict<KeyType, ValType> : Dictionary<KeyType, ValType>, IDisposable
	where ValType : IDisposable
	{
		/// <summary>
		/// Values are disposed but left in the dictionary.
		/// </summary>
		public void Dispose()
		{
			foreach( ValType val in Values)
			{
				val.Dispose();
			}
		}
	}

	public class Triangle2D
	{
	    public Vector3[] Vertex = new Vector3[3];
		
		public Triangle2D()
		{
			Vertex[0] = new Vector3();
			Vertex[1] = new Vector3();
			Vertex[2] = new Vector3();
		}
		
		/// <summary>
		/// Tests the edges 0-1, 1-2 and 2-0 against the line through p3 and p4. It keeps the two
		/// hits nearest p3 by squared distance: index and point go to shortest or crossX1/crossY1,
		/// and the runner-up to second or crossX2/crossY2. It returns false when no edge hits.
		/// </summary>
		public bool CheckCrossPoint( ref int shortest,
				ref float crossX1, ref float crossY1,
				ref int second,
				ref float crossX2, ref float crossY2,
				float p3x, float p3y, float p4x, float p4y)
		{
			shortest = -1;
			second = -1;
			float shortestDist = 0.0f;
			float secondDist = 0.0f;

			for(int i=0; i<3; i++)
			{
				float cX=0.0f;
				float cY=0.0f;

				int mv1 = i;
				int mv2 = i+1;
				if( i==2)
				{
					mv2=0;
				}

				bool ret = CalcuCross(
					ref cX, ref cY,
					Vertex[mv1].X, Vertex[mv1].Y,
					Vertex[mv2].X, Vertex[mv2].Y,
					p3x, p3y, p4x, p4y);

				if( ret)
				{
					float dist = (cX-p3x)*(cX-p3x) + (cY-p3y)*(cY-p3y);
					if( shortest<0)		// first time
					{
						shortest = i;
						shortestDist = dist;
						crossX1 = cX;
						crossY1 = cY;
					}
					else if( dist < shortestDist)	// shortest
					{
						second = shortest;
						secondDist = shortestDist;
						crossX2 = crossX1;
						crossY2 = crossY1;
						shortest = i;
						shortestDist = dist;
						crossX1 = cX;
						crossY1 = cY;
					}
					else if( second <0)
					{
						second = i;
						secondDist = dist;
						crossX2 = cX;
						crossY2 = cY;
					}
					else if( dist < secondDist)
					{
						second = i;
						secondDist = dist;
						crossX2 = cX;
						crossY2 = cY;
					}
				}
			}

			if( shortest < 0)
			{
				return( false); 
			}
			return( true);
		}
		
		public static bool CheckCross( float p1x, float p1y, float p2x, float p2y, float p3x, float p3y, float p4x, float p4y)
		{
			// Both values are cross products telling which side of the line p1-p2 a point lies on.
			// Example: with p1 at (0,0), p2 at (1,0), p3y=1 and p4y=-1, the products are -1 and 1,
			// which counts as crossing. A point lying on the line gives 0 and therefore false.
			float mv1 = (p1x-p2x)*(p3y-p1y) + (p1y-p2y)*(p1x-p3x);
			float mv2 = (p1x-p2x)*(p4y-p1y) + (p1y-p2y)*(p1x-p4x);

			if( mv1*mv2 <0.0f)
			{
				return( true);
			}
			return( false);
		}
		
		public static bool CalcuCross( ref float crossX, ref float crossY, float p1x, float p1y, float p2x, float p2y, float p3x, float p3y, float p4x, float p4y)
		{
			if( p1x==p2x && p3x==p4x)	// both are vertial
			{
				return( false);
			}
			// The outputs are filled in but false is returned, so CheckCrossPoint ignores this
			// case.
			if( p1x==p2x)		// 1 and 2 is vertial
			{
				crossX = p1x;
				crossY = p3y + ( (p4y-p3y)/(p4x-p3x) )*(crossX-p3x);
				return( false);	// it can be cross between each segment
			}
			if( p3x==p4x)		// 3 and 4 is vertial
			{
				crossX = p3x;
				crossY = p1y + ( (p2y-p1y)/(p2x-p1x) )*(crossX-p1x);
				return( false);	// it can be cross between each segment
			}
			
			// e_k is the cross product of the two direction vectors; when it is zero the lines are
			// parallel. Example: (0,0)-(2,2) against (0,2)-(2,0) gives e_k=8, e_b=4 and b_k=0, so
			// the crossing is (1,1). The result is a crossing of infinite lines, since it is not
			// checked against either segment.
			float e_k = (p2y-p1y)*(p4x-p3x) -(p2x-p1x)*(p4y-p3y);
			float e_b = p3y*p4x - p3x*p4y;
			float b_k = p1y*p2x - p1x*p2y;
			if( e_k == 0.0f)
			{
				return( false);
			}
			
			crossX = e_b*(p2x-p1x) - b_k*(p4x-p3x);
			crossX = crossX/e_k;

			crossY = e_b*(p2y-p1y) - b_k*(p4y-p3y);
			crossY = crossY/e_k;
			return( true);
		}
	}


	public class ProcTime
	{
		public List<long> Times = new List<long>();
		public float Average=0.0f;
		public long Shortest=0;
		public long Longest=0;
		
		public long BeginTime=0;
		public void SetBeginTime( long src)
		{
			BeginTime = src;
		}
		
		public void SetEndTime( long src)
		{
			// A BeginTime of 0 counts as unset, so end times before any begin time are dropped.
			if( BeginTime == 0)
			{
				return;
			}
			Times.Add( src - BeginTime);
			this.updatePeriod();
		}
		
		private void updatePeriod()
		{
			if( Times.Count >= 60)	// update period
			{
				// Shortest starts at 10000, so if every sample in a batch is at least that long,
				// Shortest stays at 10000.
				long total = 0;Shortest = 10000;Longest = 0;
				foreach( long time in Times)
				{
					total += time;
					if( time < Shortest)
					{
						Shortest = time;
					}
					if( time > Longest)
					{
						Longest = time;
					}
				}
				// The average, shortest and longest values cover the last 60 samples; after that
				// the list is cleared for the next batch.
				Average = (float)total/(float)(Times.Count);
				Times.Clear();
			}
		}
	}
}
