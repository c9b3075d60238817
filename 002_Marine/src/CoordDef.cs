/*
 * Declares two plain data holders: flags and bounds for one mesh, and an armature paired with
 * motions keyed by name.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;

using Rat;

using Rat.Mot;
using Rat.Ble;


namespace Marine
{
	public class MeshInformation
	{
		public string MeshName = "";
		public bool IsSprite = false;
		public bool HasTextureAlpha = false;
		public bool HasVertexAlpha = false;

		public Vector3 MinPos = new Vector3();
		public Vector3 MaxPos = new Vector3();
	}

	public class MarineObjDef
	{
		public Armature ArmatureDef = new Armature();
		public Dictionary<string, Motion> Motions = new Dictionary<string, Motion>();
	}
}
