/*
 * Loads 2D collision triangles from a 6 by 6 grid of model files into a CollArea quadtree covering
 * X 0..6000 and Y -6000..0. UpdateLoading handles one grid cell per call and advances a progress
 * counter, so callers poll IsLoadCompleted or GetLoadProgress between frames. Only materials named
 * "@collision" contribute triangles. CheckInTriangle and GetPoint first reject input outside the
 * world bounds where needed, then hand the query to the root node.
 */
using System.Collections.Generic;
using System.IO;

using Sce.PlayStation.Core;

using Rat;
using Rat.Ble;


namespace Marine
{
	public class MapColl
	{
		public const float DefSizeX = 1000;
		public const float DefSizeY = 1000;
		public const float DefOffsetX = 0;
		public const float DefOffsetY = 0;

		public const int DefFileCountX = 6;
		public const int DefFileCountY = 6;


		//エリア初期化
		int loadProgress = 0;
		/// <summary>
		/// World bounds, which must match the rectangle given to rootArea.
		/// </summary>
		Vector3 minPos = new Vector3();
		Vector3 maxPos = new Vector3();
		CollArea rootArea = new CollArea();


	//Method
		public MapColl()
		{
			minPos.X = 0;				minPos.Y = -6000;
			maxPos.X = 6000;			maxPos.Y = 0;
			// Depth 6 gives 64 by 64 leaves, each 6000/64 = 93.75 units wide.
			rootArea.SetArea(6, minPos.X, minPos.Y, maxPos.X, maxPos.Y);
		}

		public void UpdateLoading()
		{
			// 36 is the 6 by 6 grid, so after 36 calls this method does nothing.
			if(loadProgress >= 36)
				return;

		//Declare
			int indexX = loadProgress % 6;
			int indexY = loadProgress / 6;
			string filePath = IndexToFilePath(indexX, indexY);
			string realPath = Path.Combine("/Application/Data/", filePath);

			// A missing file still advances the progress count, so loading always completes after
			// 36 calls.
			if(File.Exists(realPath))
			{
			//Declare
				BleParseOption op = new BleParseOption();
				op.SourcePath = filePath;
				op.Offset = new Vector3(0, 0, 0);
				op.ConvertAxis = true;


				BleModel model = new BleModel(realPath, op);

				List<string> objectNames = model.GetObjectNames();
				

				foreach(string objName in objectNames)
				{
					List<string> materialNames = model.GetMaterialNames(objName);
					
					foreach(string mtrName in materialNames)
					{
						if(mtrName == "@collision")
						{
							List<float> posList = new List<float>();
							model.CreateTriangles(ref posList, objName, mtrName);
							addPosList(posList);
						}
					}
				}
			}

			loadProgress ++;
		}

	//Function
		public static string IndexToFilePath(int indexX, int indexY)
		{
			// D2 pads each index to two digits, so (3, 10) gives mcol0310.
			return "World/mcol" + indexX.ToString("D2") + indexY.ToString("D2") + ".txt";
		}

		public void GetLoadProgress(out int progress, out int total)
		{
			progress = loadProgress;
			total = DefFileCountX * DefFileCountY;
		}

		public bool IsLoadCompleted()
		{
			if(loadProgress >= DefFileCountX * DefFileCountY)
				return true;

			return false;
		}

		void addPosList(List<float> posList)
		{
		//Add Point
			for(int i = 0; i < posList.Count; i += 6)
			{
				float x0 = posList[i+0];
				float y0 = posList[i+1];
				float x1 = posList[i+2];
				float y1 = posList[i+3];
				float x2 = posList[i+4];
				float y2 = posList[i+5];

				rootArea.AddTriangle(x0, y0, x1, y1, x2, y2);
			}
		}

		/// <summary>
		/// On a hit, the matching triangle's vertices are written straight into triangle.Vertex
		/// through ref; on a miss they are left unchanged.
		/// </summary>
		public bool CheckInTriangle(ref Triangle2D triangle, float newX, float newY)
		{
			if(newX < minPos.X)
				return false;

			if(newY < minPos.Y)
				return false;

			if(newX > maxPos.X)
				return false;

			if(newY > maxPos.Y)
				return false;

			bool result = rootArea.CheckInTriangle(newX, newY, 
				ref triangle.Vertex[0].X, ref triangle.Vertex[0].Y, 
				ref triangle.Vertex[1].X, ref triangle.Vertex[1].Y,
				ref triangle.Vertex[2].X, ref triangle.Vertex[2].Y);

			return result;
		}

		public void GetPoint(ref List<float> list, ref int count, int buffLength, int getFrom, int requestCount, float minX, float maxX, float minY, float maxY)
		{
			// Count and the triangle index restart at zero on each call, so getFrom always counts
			// from the first matching triangle.
			count = 0;
			int index = 0;

			rootArea.GetPoint(ref list, ref count, ref index, buffLength, getFrom, requestCount, minX, maxX, minY, maxY);
		}

	//Function
		protected static bool checkCross(
			float p1x, float p1y,
			float p2x, float p2y,
			float p3x, float p3y,
			float p4x, float p4y)
		{
			float tc1 = (p1x - p2x) * (p3y - p1y) + (p1y - p2y) * (p1x - p3x);
			float tc2 = (p1x - p2x) * (p4y - p1y) + (p1y - p2y) * (p1x - p4x);
			
			if(tc1 * tc2 < 0)
				return true;
			else
				return false;
			
		}
	}
}
