/*
 * Plain data containers. A model part holds a vertex range and a material. ModelDoc keeps a raw
 * text string. A model holds per-vertex position, UV, color and weight lists plus a private list
 * of parts.
 */
using System.Collections.Generic;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace Rat
{
	public class ModelPart
	{
		public int VStart;
		public int VCount;
		
		public Material Material = new Material();
		
		public ModelPart()
		{
		}
	}

	public class ModelDoc
	{
		private string text;

		public ModelDoc( string src)
		{
			text = src;
		}
	}

	public class Model
	{
		public List< Vector3> Pos = new List<Vector3>();
		public List< Vector2> UV = new List<Vector2>();
		public List< Vector4> Color = new List<Vector4>();
		public List< Vector3> Weight = new List<Vector3>();
		
		private List< ModelPart> parts = new List<ModelPart>();
		
		public Model()
		{
		}

		public Model( string filePath)
		{
		}
		
	}
}
