/*
 * Plain data holders with no behavior: a vertex position with a list of (int, float) pairs, a face
 * with a material index, a vertex count defaulting to four and per-corner index, UV and color
 * lists, and a material with name, color and texture path.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;

namespace Rat.Ble
{
	public class BleVertex
	{
		public Vector3 Pos = new Vector3(0.0f, 0.0f, 0.0f);
		public List<Tuple<int, float>> Weights = new List<Tuple<int, float>>();
		public BleVertex()
		{
		}
	}

	public class BleFace
	{
		public int MaterialIndex = 0;
		public int VertexCount = 4;
		public List<int> VIndex = new List<int>();
		public List<Vector2> UV = new List<Vector2>();
		public List<Vector4> Color = new List<Vector4>();
		public BleFace()
		{
		}
	}

	public class BleMaterial
	{
		public string Name = "";
		public Vector4 Color = new Vector4(0.0f, 0.0f, 0.0f, 0.0f);
		public string TexPath = "";
		public BleMaterial()
		{
		}
	}
}
