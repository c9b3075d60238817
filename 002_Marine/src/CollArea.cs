/*
 * Splits a rectangle into a quadtree of fixed depth, stores 2D collision triangles in its leaves,
 * and answers point-in-triangle tests and paged reads of the triangles near a rectangle. SetArea
 * must run first, because it builds all the child nodes that the other methods index as
 * Children[0..3]. AddTriangle sends each triangle down by its bounding box against each node's
 * centre, so one triangle can land in several leaves. CheckInTriangle and GetPoint skip nodes
 * whose bounds miss the query, then scan the leaf's PosList three vertices at a time.
 */
using System;
using System.Collections.Generic;

using Sce.PlayStation.Core;

using Rat;


namespace Marine
{
	/// <summary>
	/// Holds a single MapColl reference in a class instance.
	/// </summary>
	public class CollHold
	{
		public MapColl Ref;
	}

	public class CollArea
	{
		/// <summary>
		/// Flat vertex list filled only in leaves: every three entries form one triangle, with Z
		/// always 0.
		/// </summary>
		public List<Vector3> PosList = new List<Vector3>();
		public Vector3 minPos = new Vector3();
		public Vector3 maxPos = new Vector3();

		/// <summary>
		/// Centre of this node's rectangle; it is the split point for the four children.
		/// </summary>
		public Vector3 c__Pos = new Vector3();
		/// <summary>
		/// Remaining depth: 0 marks a leaf that stores triangles, and above 0 the node has exactly
		/// four children.
		/// </summary>
		public int Level;
		public List<CollArea> Children = new List<CollArea>();

	//Method
		public void SetArea(int newLevel, float minX, float minY, float maxX, float maxY)
		{
			this.Level = newLevel;

			minPos.X = minX;
			minPos.Y = minY;
			maxPos.X = maxX;
			maxPos.Y = maxY;

			// For example, a node from 0 to 6000 on X gets a centre X of 3000, and its children
			// cover 0..3000 and 3000..6000.
			c__Pos.X = (maxX + minX) * 0.5f;
			c__Pos.Y = (maxY + minY) * 0.5f;

			// Child order is 0 = low X and low Y, 1 = high X and low Y, 2 = low X and high Y, 3 =
			// high X and high Y; CheckInTriangle and GetPoint depend on all four existing.
			if(Level > 0)
			{
				Children.Add(new CollArea());
				Children.Add(new CollArea());
				Children.Add(new CollArea());
				Children.Add(new CollArea());

				Children[0].SetArea(Level - 1, minPos.X, minPos.Y, c__Pos.X, c__Pos.Y);
				Children[1].SetArea(Level - 1, c__Pos.X, minPos.Y, maxPos.X, c__Pos.Y);
				Children[2].SetArea(Level - 1, minPos.X, c__Pos.Y, c__Pos.X, maxPos.Y);
				Children[3].SetArea(Level - 1, c__Pos.X, c__Pos.Y, maxPos.X, maxPos.Y);
			}
		}

		public void AddTriangle(float x0, float y0, float x1, float y1, float x2, float y2)
		{		
		//Perents
			if(Level > 0)
			{
				float minX = Math.Min(Math.Min(x0, x1), x2);
				float minY = Math.Min(Math.Min(y0, y1), y2);
				float maxX = Math.Max(Math.Max(x0, x1), x2);
				float maxY = Math.Max(Math.Max(y0, y1), y2);

				// The tests use <= and >=, so a triangle touching or crossing the centre line goes
				// to both sides; one with X from 10 to 20 against a centre of 15 enters both the
				// left and the right children.
				if(minX <= c__Pos.X			//UL（-X, -Y)
							&& minY <= c__Pos.Y)	
				{
					Children[0].AddTriangle(x0, y0, x1, y1, x2, y2);
				}

				if(maxX >= c__Pos.X			//UR（+X, -Y)
							&& minY <= c__Pos.Y)	
				{
					Children[1].AddTriangle(x0, y0, x1, y1, x2, y2);
				}

				if(minX <= c__Pos.X			//BL（-X, +Y)
							&& maxY >= c__Pos.Y)	
				{
					Children[2].AddTriangle(x0, y0, x1, y1, x2, y2);
				}

				if(maxX >= c__Pos.X			//BR（+X, +Y)
							&& maxY >= c__Pos.Y)	
				{
					Children[3].AddTriangle(x0, y0, x1, y1, x2, y2);
				}
			}

		//Child(Terminal Node)
			else
			{
				// The leaf keeps the triangle as given, without clipping it to the node's
				// rectangle.
				PosList.Add(new Vector3(x0, y0, 0));
				PosList.Add(new Vector3(x1, y1, 0));
				PosList.Add(new Vector3(x2, y2, 0));
			}

		}

		public bool CheckInTriangle(float newX, float newY, ref float inx0, ref float iny0, ref float inx1, ref float iny1, ref float inx2, ref float iny2)
		{
			// Bounds are inclusive, so a point lying on a shared edge passes this test in more
			// than one child.
			if(newX < minPos.X)
				return false;

			if(newY < minPos.Y)
				return false;

			if(newX > maxPos.X)
				return false;

			if(newY > maxPos.Y)
				return false;

		//Perents
			if(Level > 0)
			{	
				// Children are tried in order 0 to 3, and the first hit is returned.
				for(int i = 0; i < 4; i ++)
				{
					bool result = Children[i].CheckInTriangle(newX, newY, ref inx0, ref iny0, ref inx1, ref iny1, ref inx2, ref iny2);
					if(result)
						return true;
				}

				return false;
			}

		//Child(Terminal Node)
			else
			{
				for(int i = 0; i < PosList.Count; i += 3)
				{
			//Declare
				//三角ポリゴンのデータ
				//	ポジション : mx0, my0, mx1, my1, mx2, my2
					float mx0 = PosList[i + 0].X;
					float my0 = PosList[i + 0].Y;
					float mx1 = PosList[i + 1].X;
					float my1 = PosList[i + 1].Y;
					float mx2 = PosList[i + 2].X;
					float my2 = PosList[i + 2].Y;			

					// The centroid always lies inside the triangle and serves as the reference
					// point for the side tests below.
					float cpx = (mx0 + mx1 + mx2) * 0.3333333f;
					float cpy = (my0 + my1 + my2) * 0.3333333f;

					// The point counts as inside when no edge line separates it from the centroid;
					// a point exactly on an edge line gives a zero product, so it also counts as
					// inside.
					if(checkCross(mx0, my0, mx1, my1, newX, newY, cpx, cpy) == false)
						if(checkCross(mx1, my1, mx2, my2, newX, newY, cpx, cpy) == false)
							if(checkCross(mx2, my2, mx0, my0, newX, newY, cpx, cpy) == false)
							{
							//当たり判定の結果：三角形データを返す
								inx0 = mx0;
								iny0 = my0;
								inx1 = mx1;
								iny1 = my1;
								inx2 = mx2;
								iny2 = my2;
								return true;
							}
				}

				return false;
			}
		}

		/// <summary>
		/// Writes six floats per matching triangle into list at position count; list must already
		/// hold buffLength elements. Index numbers every triangle visited in leaves that overlap
		/// the query, across the whole walk, and only triangles whose index falls in the requested
		/// window are copied; a triangle stored in several leaves is counted and copied once per
		/// leaf.
		/// </summary>
		public void GetPoint(ref List<float> list, ref int count, ref int index, int buffLength, int getFrom, int requestCount, float minX, float maxX, float minY, float maxY)
		{
			if(minX > maxPos.X)
				return;

			if(maxX < minPos.X)
				return;

			if(minY > maxPos.Y)
				return;

			if(maxY < minPos.Y)
				return;

		//Perents
			if(Level > 0)
			{	
				for(int i = 0; i < 4; i ++)
				{
					Children[i].GetPoint(ref list, ref count, ref index, buffLength, getFrom, requestCount, minX, maxX, minY, maxY);
				}

			}

		//Child(Terminal Node)
			else
			{
				for(int i = 0; i < PosList.Count; i += 3)
				{
				//バッファに空きが無ければ終了
					if(count + 6 > buffLength)
						return;

				//バッファの空きがある場合
				//	キーポイント
					float mx0 = PosList[i + 0].X;
					float my0 = PosList[i + 0].Y;
					float mx1 = PosList[i + 1].X;
					float my1 = PosList[i + 1].Y;
					float mx2 = PosList[i + 2].X;
					float my2 = PosList[i + 2].Y;

					// For example, getFrom 10 and requestCount 5 copy the triangles numbered 10 to
					// 14.
					if(index >= getFrom && index < getFrom + requestCount)
					{
						list[count ++] = mx0;
						list[count ++] = my0;

						list[count ++] = mx1;
						list[count ++] = my1;

						list[count ++] = mx2;
						list[count ++] = my2;
					}

					index ++;
				}
			}
		}


	//Function
		protected static bool checkCross(
			float p1x, float p1y,
			float p2x, float p2y,
			float p3x, float p3y,
			float p4x, float p4y)
		{
			// Both values are 2D cross products of the direction p1-p2 with the offsets of p3 and
			// p4 from p1. A negative product means p3 and p4 lie strictly on opposite sides of the
			// line: with p1 (0,0) and p2 (1,0), points at y 1 and y -1 give -1 and 1.
			float tc1 = (p1x - p2x) * (p3y - p1y) + (p1y - p2y) * (p1x - p3x);
			float tc2 = (p1x - p2x) * (p4y - p1y) + (p1y - p2y) * (p1x - p4x);
			
			if(tc1 * tc2 < 0)
				return true;
			else
				return false;
			
		}
	}
}
