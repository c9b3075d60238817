/*
 * Preallocated containers that describe draw work. A RenderRequest owns fixed-size arrays of
 * groups, per-mesh requests and bone matrices, with counters for how much of each is filled. Each
 * group carries its target buffer ID, clear and depth switches, blend mode, shader choice, a mesh
 * index and a request count.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Rat.Err;

namespace Rat.Gra
{
	public class MeshRenderRequest
	{
		// render target
		public string MeshID = "";
		// transform
		public Matrix4 worldViewProjMat = new Matrix4();
		// color 
		public Vector4 Color = new Vector4(1,1,1,1);
		// bone
		public int MotMatIndex = 0;
		public int MotMatCount = 0;
	}
	
	public class RenderRequestGroup
	{
		public string FBuffID = "";
		
		public bool EnableClear;
		public Vector4 ClearColor;
		public bool EnableDeapthClear;
		public bool EnableDeapthTest;
		
		public BlendMode Blend;
		
		public Renderer.ShaderID SID = Renderer.ShaderID.Simple;
		
		public int MeshIndex;
		public int MeshRequestCount;
		
		public void Initialize (string fBuffID, bool enableClear, Vector4 clearColor, bool enableDeapthClear, bool enableDeapthTest, 
			BlendMode blend, Renderer.ShaderID newSID, int newMeshIndex)
		{
			FBuffID = fBuffID;
			EnableClear = enableClear;
			ClearColor = clearColor;
			EnableDeapthClear = enableDeapthClear;
			EnableDeapthTest = enableDeapthTest;
			Blend = blend;
			SID = newSID;
			MeshIndex = newMeshIndex;
			// Resetting the count means a re-initialized group does not keep the previous request
			// count.
			MeshRequestCount = 0;
		}
	}
	
	public class RenderRequest
	{
		public bool Valid = false;
		public bool Drawing = false;
		
		public int GroupCount = 0;
		public RenderRequestGroup[] Groups;
		
		public int MeshCount = 0;
		public MeshRenderRequest[] MeshRequests;
		
		// store all bones bound to armature (such as character)
		public int MotMatCount = 0;
		public Matrix4[] MotMats;
		
		/// <summary>
		/// Every slot of all three arrays is filled here, so no element is null, and the lengths
		/// passed in are the fixed capacities.
		/// </summary>
		public RenderRequest (int groupBuffLength, int meshBuffLength, int motMatBuffLength)
		{			
			Groups = new RenderRequestGroup[groupBuffLength];
			for (int a = 0; a<Groups.Length; a++)
			{
				Groups[a] = new RenderRequestGroup();
			}
			
			MeshRequests = new MeshRenderRequest[meshBuffLength];
			for (int a = 0; a<MeshRequests.Length; a++)
			{
				MeshRequests[a] = new MeshRenderRequest();
			}
			
			MotMats = new Matrix4[motMatBuffLength];
			for (int a = 0; a<MotMats.Length; a++)
			{
				// Matrix4 is a struct, so these slots start as zero matrices, not identity.
				MotMats[a] = new Matrix4();
			}
		}
	}

}
