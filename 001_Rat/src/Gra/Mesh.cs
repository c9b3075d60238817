/*
 * Uploads a MeshSource into pooled vertex buffers and records the index ranges to draw. Up to
 * maxPageSize buffers, called pages, are kept, and each Set moves currentBuffPage to the next
 * page, so successive uploads alternate between buffers; GetVBuffRef returns the one written last.
 * setSource first enlarges the current page if it is too small. It then writes position, UV and,
 * depending on the vertex set, color and four weight streams, followed by the indices. After
 * exceptions it retries, for up to four attempts. On success valid becomes true, and every exit
 * from setSource clears the source's created flag.
 */
using System;
using System.Collections.Generic;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace Rat.Gra
{
	public class Mesh : IDisposable
	{
		/// <summary>
		/// Page limit. With 2, uploads alternate between two buffers.
		/// </summary>
		private static int maxPageSize = 2;
		
		/// <summary>
		/// Cleared at the start of each Set and set true only at the end of a successful setSource.
		/// </summary>
		private bool valid = false;	// polygons are written
		
		private VertexSet vSet;
		private bool hasIndex;	// but not used when using quad list (Vita doesn't have quad)
		
		/// <summary>
		/// Set from the source's VCount after a successful upload.
		/// </summary>
		private int vCount;	// triangles or quads
		
		private int currentBuffPage = 0;
		// one page is corresponding to one VertexBuffer
		// this is for compairing source vertexCount and buffer size
		private List<VBufferToken> vBuffers = new List<VBufferToken>();
		
		// for draw()
		private List< MeshPart> parts = new List< MeshPart>();
		
		public Mesh( ref Gra.MeshSource meshSource)
		{
			Set( ref meshSource);
		}
		
		/// <summary>
		/// Each token is disposed and its slot nulled, so a repeated Dispose skips it.
		/// </summary>
		public void Dispose()
		{
			for( int i=0; i<vBuffers.Count; i++)
			{
				if( vBuffers[i] != null)
				{
					vBuffers[i].Dispose();
					vBuffers[i] = null;
				}
			}
		}
		
		public void Set( ref MeshSource meshSource)
		{
			vSet     = meshSource.VSet;
			hasIndex = meshSource.HasIndex;
			
			try
			{
				valid = false;
				// Pages are added only until the limit is reached. Trace: the first Set adds page
				// 0, the increment gives 1 > 0, and it wraps to 0. The second Set adds page 1 and
				// uses it. The third Set adds nothing, 2 > 1 wraps to 0.
				if( vBuffers.Count < maxPageSize)
				{
					// A BuffSize of 0 means the buffer is sized to exactly VCount. A larger
					// BuffSize leaves room for later sources up to that size.
					int createVCount = meshSource.BuffSize;
					if( createVCount == 0)
					{
						createVCount = meshSource.VCount;
					}
					// The pool is chosen first by the index flag and then by the vertex set.
					VBufferToken newVB = VBPoolList.Lists[meshSource.HasIndex][vSet].CreateToken( createVCount, meshSource.IndexCount);
					if( newVB == null)
					{
		Err.ErrorManager.Enqueue( "VB err. for " +createVCount.ToString() + "virtices");
						return;
					}
					vBuffers.Add( newVB);
				}
				
				currentBuffPage ++;
				if( currentBuffPage > vBuffers.Count - 1)
				{
					currentBuffPage = 0;
				}
				this.setSource( ref meshSource);
			}
			catch( System.Exception)
			{
				// On failure, memory is collected and the mesh is left invalid with the source's
				// created flag cleared.
				GC.Collect();
				Err.ErrorManager.Enqueue( "mesh set err.");
				
				valid = false;
				meshSource.SetCreated( false);
			}
		}
		
		public bool IsValid()
		{
			return( valid);
		}
		public bool HasIndex()
		{
			return( hasIndex);
		}
		
		public VertexBuffer GetVBuffRef()
		{
			return( vBuffers[currentBuffPage].BuffRef);
		}
		
		public List<MeshPart> GetMeshParts()
		{
			return( parts);
		}
		
		private void setSource( ref MeshSource meshSource)
		{
			// Writing starts at vertex 0. The local vCount shadows the field, which is why the
			// field is assigned as this.vCount below.
			int vStart = 0;
			int vCount = 0;
			
			// reallocate vertices
			int compCount = meshSource.VCount;
			int useBuffPage = currentBuffPage;
			// If the current page holds fewer vertices than the source, its token is released
			// before a bigger one is taken from the same pool.
			if( vBuffers[useBuffPage].BuffRef.VertexCount < compCount)
			{
				vBuffers[useBuffPage].Dispose();
				int createVCount = meshSource.BuffSize;
				if( createVCount == 0)
				{
					createVCount = meshSource.VCount;
				}
				VBufferToken newVB = VBPoolList.Lists[meshSource.HasIndex][vSet].CreateToken( createVCount, meshSource.IndexCount);
				if( newVB == null)
				{
		Err.ErrorManager.Enqueue( "VB err. for " +createVCount.ToString() + "virtices");
					meshSource.SetCreated( false);
					return;
				}
				vBuffers[useBuffPage] = newVB;
			}
			
			// set vertices
			if( compCount > 0)
			{
				int tryCount = 0;
				while( true)
				{
					try
					{
						int idx = 0;
						// idx advances the stream number: position, UV, then color, then four
						// weight streams. This order must match the vertex format of the pool
						// chosen for vSet.
						vBuffers[useBuffPage].BuffRef.SetVertices( idx++, meshSource.Pos, vStart, vCount, compCount);
						vBuffers[useBuffPage].BuffRef.SetVertices( idx++, meshSource.UV, vStart, vCount, compCount);
						if( vSet == VertexSet.PUC)
						{
							vBuffers[useBuffPage].BuffRef.SetVertices( idx++, meshSource.Color, vStart, vCount, compCount);
						}
						else if( vSet == VertexSet.PUCW)
						{
							vBuffers[useBuffPage].BuffRef.SetVertices( idx++, meshSource.Color, vStart, vCount, compCount);

							vBuffers[useBuffPage].BuffRef.SetVertices( idx++, meshSource.Weight[0], vStart, vCount, compCount);
							vBuffers[useBuffPage].BuffRef.SetVertices( idx++, meshSource.Weight[1], vStart, vCount, compCount);
							vBuffers[useBuffPage].BuffRef.SetVertices( idx++, meshSource.Weight[2], vStart, vCount, compCount);
							vBuffers[useBuffPage].BuffRef.SetVertices( idx++, meshSource.Weight[3], vStart, vCount, compCount);
						}
						
						// for indexed buffer
						if( vBuffers[useBuffPage].BuffRef.IndexCount > 0)
						{
							if( meshSource.HasIndex)
							{
								vBuffers[useBuffPage].BuffRef.SetIndices( meshSource.Index, 0, 0, meshSource.IndexCount);
							}
							else
							{
								Err.ErrorManager.Enqueue( "No indices to indexed buffer");
								meshSource.SetCreated( false);
								return;
							}
						}
						else
						{
							if( meshSource.HasIndex)
							{
								Err.ErrorManager.Enqueue( "Setting index to non-indexed buffer");
								meshSource.SetCreated( false);
								return;
							}
						}
					}
					catch( System.Exception e)
					{
						// Four attempts in total: the counter reaches 4 on the fourth failure and
						// gives up.
						tryCount ++;
						GC.Collect();
						Err.ErrorManager.Enqueue( "VB set err." + e.ToString());
						if( tryCount > 3)
						{
							meshSource.SetCreated( false);
							return;
						}
						continue;
					}
					break;
				}
			}
			this.vCount = compCount;
			
			// collect meshparts
			parts = new List<Gra.MeshPart>();
			// Parts with no indices are dropped, so the draw list can be shorter than the
			// source's.
			for( int i=0; i<meshSource.Parts.Count; i++)
			{
				if( meshSource.Parts[i].ICount > 0)
				{
					parts.Add( new Gra.MeshPart( meshSource.Parts[i].IStart,
							meshSource.Parts[i].ICount,
							meshSource.Parts[i].TexID));
				}
			}
			
			valid = true;
			meshSource.SetCreated( false);
		}
	}
}
