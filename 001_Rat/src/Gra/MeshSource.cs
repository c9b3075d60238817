/*
 * Holds CPU-side vertex data waiting to be uploaded. Array sizes depend on the vertex count: 100
 * vertices give 300 floats of position, 200 of UV and, for PUC or PUCW, 400 of color. PUCW also
 * gets four weight arrays of 400 floats each. The index array exists only when indexed. MeshPart
 * records an index range together with a texture id.
 */
using System;
using System.Collections.Generic;

namespace Rat.Gra
{
	public class MeshSource
	{
		public bool Valid;
		public VertexSet VSet;
		public int VCount;
		public int VCountColor;
		public int BuffSize;
		public float[] Pos;
		public float[] UV;
		public float[] Color;
		public float[][] Weight;
		public bool HasIndex;
		public int IndexCount;
		public ushort[] Index;
		public string MeshID = "";
		public bool DontAutoRemove = true;
		public List<MeshPart> Parts = new List<MeshPart>();
		
		/// <summary>
		/// Guarded by createSync so that it can be read and written from different threads.
		/// </summary>
		private bool created;
		private object createSync = new object();
		
		public MeshSource( VertexSet newVSet, bool newHasIndex, int newVCount, int newILength)
		{
			HasIndex = newHasIndex;
			Pos = new float[newVCount * 3];
			UV = new float[newVCount * 2];
			if( newVSet == VertexSet.PUC || newVSet == VertexSet.PUCW)
			{
				Color = new float[newVCount * 4];
			}
			if( newVSet == VertexSet.PUCW)
			{
				Weight = new float[4][];
				Weight[0] = new float[newVCount * 4];
				Weight[1] = new float[newVCount * 4];
				Weight[2] = new float[newVCount * 4];
				Weight[3] = new float[newVCount * 4];
			}
			if( HasIndex)
			{
				Index = new ushort[newILength];
			}
		}
		
		public bool IsCreated()
		{
			lock( createSync)
			{
				return( created);
			}
		}
		
		public void SetCreated( bool src)
		{
			lock( createSync)
			{
				created = src;
			}
		}
	}

	public class MeshPart
	{
		public int IStart = 0;
		public int ICount = 0;
		public string TexID = "";
		/// <summary>
		/// Four entries per part.
		/// </summary>
		public int[] MotMatIndices = new int[4];
		
		public MeshPart( int start, int count, string texID)
		{
			IStart = start;
			ICount = count;
			TexID = texID;
		}
	}
}
