/*
 * Pools prebuilt vertex buffers in size classes and hands them out through disposable tokens. The
 * constructor builds every buffer, one list per class. CreateToken marks a free entry as in use
 * and wraps its buffer in a token. Disposing the token, or its finalizer, calls ReleaseBuffer to
 * free the entry again. Current and peak use per class are counted for reporting, and VBPoolList
 * keeps one pool per index flag and vertex set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace Rat.Gra
{
	public class VBufferEntory : IDisposable
	{
		public bool Using;
		public VertexBuffer Buff;
		~VBufferEntory()
		{
			// Without an explicit Dispose, the finalizer still releases the vertex buffer, and
			// nulling Buff makes any repeat call do nothing.
			this.Dispose();
		}
		
		public void Dispose ()
		{
			if (Buff != null)
			{
				Buff.Dispose();
				Buff = null;
			}
		}
	}
	
	
	public class VBufferToken : IDisposable
	{
		VBufferPool poolRef;
		public VertexBuffer BuffRef;
		int handleA;
		int handleB;
		
		public VBufferToken (VBufferPool newPool, VertexBuffer newBuff, int newHandleA, int newHandleB)
		{
			poolRef = newPool;
			BuffRef = newBuff;  
			handleA = newHandleA;
			handleB = newHandleB;
		}
		
		~VBufferToken()
		{
			this.Dispose();
		}
		
		public void Dispose ()
		{
			// BuffRef doubles as the released flag, so the entry goes back to the pool at most
			// once even if both Dispose and the finalizer run.
			if (BuffRef != null)
			{
				poolRef.ReleaseBuffer(handleA, handleB);
				BuffRef = null;
			}
		}
	}
	
	
	public class VBufferPool : IDisposable
	{
		VertexSet vSet;
		bool hasIndex;
		List<int> sizeList = new List<int>();
		List<int> iSizeList = new List<int>();
		List<List<VBufferEntory>> entorylists = new List<List<VBufferEntory>>();
		List<int> usageCount = new List<int>();
		List<int> maxUsage = new List<int>();
	
		/// <summary>
		/// vCounts, listCounts and, when indexed, iCounts are read by the same class index, so they
		/// need at least as many items as vCounts; listCounts[a] is how many buffers class a gets.
		/// </summary>
		public VBufferPool (VertexSet newFormat, bool newHasIndex, List<int> vCounts, List<int> iCounts, List<int> listCounts)
		{
			vSet = newFormat;
			hasIndex = newHasIndex;
		
			for (int a=0; a<vCounts.Count; a++)
			{
				sizeList.Add(vCounts[a]);
				if (hasIndex)
				{
					iSizeList.Add(iCounts[a]);
				}
				entorylists.Add(new List<VBufferEntory>());
				usageCount.Add(0);
				maxUsage.Add(0);
			}
			
			for (int a=0; a<vCounts.Count; a++)
			{
				for (int b=0; b<listCounts[a]; b++)
				{
					List<VertexFormat> fList = new List<VertexFormat>();
					// PU gives Float3 and Float2, PUC adds one Float4, and PUCW adds five Float4
					// in all; any other vertex set leaves the format list empty.
					if (vSet == VertexSet.PU)
					{
						fList.Add(VertexFormat.Float3);
						fList.Add(VertexFormat.Float2);			
					}
					if (vSet == VertexSet.PUC)
					{
						fList.Add(VertexFormat.Float3);
						fList.Add(VertexFormat.Float2);
						fList.Add(VertexFormat.Float4);
					}
					if (vSet == VertexSet.PUCW)
					{
						fList.Add(VertexFormat.Float3);
						fList.Add(VertexFormat.Float2);
						fList.Add(VertexFormat.Float4);
						fList.Add(VertexFormat.Float4);
						fList.Add(VertexFormat.Float4);
						fList.Add(VertexFormat.Float4);
						fList.Add(VertexFormat.Float4);
					}
					
					VBufferEntory entory = new VBufferEntory();
					if (hasIndex)
					{
						entory.Buff = new VertexBuffer(vCounts[a], iCounts[a], fList.ToArray());
					}
					else
					{
						entory.Buff = new VertexBuffer(vCounts[a], fList.ToArray());
					}
					entorylists[a].Add(entory);
				}
			}
		}
	
		/// <summary>
		/// Takes the first class, in constructor order, whose vertex capacity (and index capacity,
		/// if indexed) fits; for example, sizes 64 and 256 with vCount 100 pick the 256 class. If
		/// every entry in that class is busy, it returns null without trying later classes.
		/// </summary>
		public VBufferToken CreateToken(int vCount, int iCount)
		{
			for (int a=0; a<sizeList.Count; a++)
			{
				if (sizeList[a]>= vCount)
				{
					if (hasIndex && iSizeList[a] < iCount)
					{
						continue;
					}
					for (int b=0; b<entorylists[a].Count; b++)
					{
						if (!entorylists[a][b].Using)
						{
							entorylists[a][b].Using = true;
							usageCount[a]++;
							if (maxUsage[a]<usageCount[a])
							{
								maxUsage[a] = usageCount[a];
							}
							VBufferToken token = new VBufferToken(this, entorylists[a][b].Buff, a, b);
							return token;
						}
					}
					return null;
				}
			}
			return null;
		}
	
		/// <summary>
		/// handleA is the class index and handleB the entry index within it, as stored in the token
		/// by CreateToken.
		/// </summary>
		public void ReleaseBuffer(int handleA, int handleB)
		{
			entorylists[handleA][handleB].Using = false;
			usageCount[handleA]--;
		}
		
		public void Dispose ()
		{
			for (int a=0; a<sizeList.Count; a++)
			{
				for (int b=0; b<entorylists[a].Count; b++)
				{
					entorylists[a][b].Dispose();
				}
			}
		}
		
		public void GetSizeAndUsage(out List<int> buffSize, out List<int> usage, out List<int> maxUsage, out List<int> entoryCount)
		{
			buffSize = new List<int>();
			usage = new List<int>();
			maxUsage = new List<int>();
			entoryCount = new List<int>();
			for (int a=0; a<sizeList.Count; a++)
			{
				buffSize.Add(sizeList[a]);
				usage.Add(usageCount[a]);
				// "this." is needed because the out parameter named maxUsage hides the field.
				maxUsage.Add(this.maxUsage[a]);
				entoryCount.Add(entorylists[a].Count);
			}
		}

	}
	
	
	public static class VBPoolList
	{
		public static void GetSizeAndUsage (out List<int> buffSize, out List<int> usage, out List<int> maxUsage, out List<int> entoryCount, VertexSet vSet, bool hasIndex)
		{
			Lists[hasIndex][vSet].GetSizeAndUsage (out buffSize, out usage, out maxUsage, out entoryCount);
		}
		
		public static DisposableDict<bool, DisposableDict<VertexSet, VBufferPool>> Lists = new DisposableDict<bool, DisposableDict<VertexSet, VBufferPool>>();
	}
}
