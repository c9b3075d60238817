/*
 * Wraps one Mesh with a load time and removal flags; Dispose and the finalizer both release the
 * mesh and set it to null, so later calls do nothing.
 */
using System;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

using Rat;
using Rat.Dbg;

namespace Rat.Gra
{
	public class MeshEntry : IDisposable{
		
		public long LoadTimeMs = 0;
		public Rat.Gra.Mesh MeshData = null;
		public bool RemoveMe = false;
		public bool DontAutoRemove = true;
		
		public MeshEntry(){
		}
		
		~MeshEntry(){
			Dispose();
		}
		
		public void Dispose(){
			if(MeshData != null)MeshData.Dispose();
			MeshData = null;
		}
	}
}
