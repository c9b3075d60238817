/*
 * Holds one mesh as per-vertex arrays (position, UV, optional colour, optional weights), a 16-bit
 * index list and parts that map index ranges to materials. LoadFromStream and SaveToStream read
 * and write the same tab-separated token layout used inside a model package, and loading ends by
 * recomputing the position bounds. CreateMeshSource copies the data into a MeshSource and fills
 * colours and weights according to the chosen vertex set. Every loop runs to VCount, ICount or
 * PCount, so these counts must match the array lengths.
 */
using System;
using Rat.Fil;
using Rat.Gra;
using Sce.PlayStation.Core;
using System.IO;

namespace Rat.Mdl
{
	public class Model3D
	{
		public string Name = "";

		// 頂点情報
		public bool TextureHasAlpha = false;
		public bool VColorHasAlpha = false;

		public int VCount = 0;
		public bool HasVColor = false;
		public int WeightCount = 0;

		public float[] PosX = null;
		public float[] PosY = null;
		public float[] PosZ = null;

		public float[] UvU = null;
		public float[] UvV = null;

		public float[] ColorR = null;
		public float[] ColorG = null;
		public float[] ColorB = null;
		public float[] ColorA = null;

		/// <summary>
		/// Indexed as [weight slot, vertex], so each vertex has WeightCount values.
		/// </summary>
		public float[,] Weight = null;

		// インデックス情報
		public int ICount = 0;
		public ushort[] Indices = null;

		// パート情報
		public int PCount = 0;
		public Part[] Parts = null;

		// 位置の最小値最大値
		public float MinX = 0;
		public float MinY = 0;
		public float MinZ = 0;
		public float MaxX = 0;
		public float MaxY = 0;
		public float MaxZ = 0;

		public Model3D()
		{
		}

		/// <summary>
		/// Only allocates the arrays. VCount, ICount and PCount stay 0, so a caller must set them
		/// before saving or building a mesh, and the colour and weight arrays stay null when
		/// disabled.
		/// </summary>
		public Model3D(string newName, int vLength, int iLength, int pLength, bool vColorEnable, int weightCount)
		{
			Name = newName;

			PosX = new float[vLength];
			PosY = new float[vLength];
			PosZ = new float[vLength];

			UvU = new float[vLength];
			UvV = new float[vLength];

			HasVColor = vColorEnable;
			if (vColorEnable)
			{
				ColorR = new float[vLength];
				ColorG = new float[vLength];
				ColorB = new float[vLength];
				ColorA = new float[vLength];
			}

			WeightCount = weightCount;
			if (weightCount > 0)
			{
				Weight = new float[weightCount, vLength];
			}

			Indices = new ushort[iLength];

			Parts = new Part[pLength];
			for (int i = 0; i < Parts.Length; i++)
			{
				Parts[i] = new Part();
			}
		}

		public void LoadFromStream(FileReader fr)
		{
			// モデル情報
			fr.ReadNext();
			// "Model" is the current token on entry, so the three reads land on "{", then "Name",
			// then the name value.
			fr.ReadNext();
			fr.ReadNext();
			{
				Name = fr.GetAndNext();

				// An empty name leaves no token, so the label is then read in its place.
				string token = fr.GetAndNext();
				if (token != "TextureHasAlpha")
				{
					Name = "";
					TextureHasAlpha = bool.Parse(token);
				}
				else
				{
					TextureHasAlpha = bool.Parse(fr.GetAndNext());
				}
				// Each ReadNext before a value steps over its label, e.g. from "VColorHasAlpha" to
				// its "True" or "False", which bool.Parse accepts as bool.ToString wrote them.
				fr.ReadNext();
				VColorHasAlpha = bool.Parse(fr.GetAndNext());
				fr.ReadNext();
				HasVColor = bool.Parse(fr.GetAndNext());
				fr.ReadNext();
				WeightCount = int.Parse(fr.GetAndNext());

				fr.ReadNext();
				VCount = int.Parse(fr.GetAndNext());
				PosX = new float[VCount];
				PosY = new float[VCount];
				PosZ = new float[VCount];
				UvU = new float[VCount];
				UvV = new float[VCount];
				if (HasVColor)
				{
					ColorR = new float[VCount];
					ColorG = new float[VCount];
					ColorB = new float[VCount];
					ColorA = new float[VCount];
				}
				if (WeightCount > 0)
				{
					Weight = new float[WeightCount, VCount];
				}
				// Each vertex reads 5 floats, then 4 colour values when HasVColor is set, then
				// WeightCount weights. For example, colour on with 2 weights gives 11 tokens per
				// vertex.
				for (int i = 0; i < VCount; i++)
				{
					PosX[i] = float.Parse(fr.GetAndNext());
					PosY[i] = float.Parse(fr.GetAndNext());
					PosZ[i] = float.Parse(fr.GetAndNext());
					UvU[i] = float.Parse(fr.GetAndNext());
					UvV[i] = float.Parse(fr.GetAndNext());

					if (HasVColor)
					{
						ColorR[i] = float.Parse(fr.GetAndNext());
						ColorG[i] = float.Parse(fr.GetAndNext());
						ColorB[i] = float.Parse(fr.GetAndNext());
						ColorA[i] = float.Parse(fr.GetAndNext());
					}

					for (int j = 0; j < WeightCount; j++)
					{
						Weight[j, i] = float.Parse(fr.GetAndNext());
					}
				}

				fr.ReadNext();
				ICount = int.Parse(fr.GetAndNext());
				Indices = new ushort[ICount];
				for (int i = 0; i < ICount; i++)
				{
					// ushort.Parse limits each index to the range 0 to 65535.
					Indices[i] = ushort.Parse(fr.GetAndNext());
				}

				fr.ReadNext();
				PCount = int.Parse(fr.GetAndNext());
				Parts = new Part[PCount];
				for (int i = 0; i < Parts.Length; i++)
				{
					Parts[i] = new Part();
				}
				// Each part reads its begin index, index count, material name, four colour values
				// and texture path, and the name and path may be absent.
				for (int i = 0; i < PCount; i++)
				{
					Parts[i].BeginIndex = int.Parse(fr.GetAndNext());
					Parts[i].IndexCount = int.Parse(fr.GetAndNext());
					// An empty material name leaves no token, so the red value is then read in its
					// place.
					string nameOrRed = fr.GetAndNext();
					float red;
					if (float.TryParse(nameOrRed, out red))
					{
						Parts[i].Material.ColorR = red;
					}
					else
					{
						Parts[i].Material.Name = nameOrRed;
						Parts[i].Material.ColorR = float.Parse(fr.GetAndNext());
					}
					Parts[i].Material.ColorG = float.Parse(fr.GetAndNext());
					Parts[i].Material.ColorB = float.Parse(fr.GetAndNext());
					Parts[i].Material.ColorA = float.Parse(fr.GetAndNext());
					// An empty path leaves no token, so the next part's begin index or the closing
					// "}" is then found in its place, and is left for the next read.
					int nextBeginIndex;
					if (fr.Get() != "}" && !int.TryParse(fr.Get(), out nextBeginIndex))
					{
						Parts[i].Material.TexPath = fr.GetAndNext();
					}
				}

				// After the last part the current token is "}", and this read moves onto the next
				// model's "Model" label or past the end of the file.
				fr.ReadNext();
			}

			// 補助情報作成
			UpdatePosMinMax();
		}
		/// <summary>
		/// Each label is followed by a tab and its value, in the order LoadFromStream reads them,
		/// so adding a field needs matching changes in both methods.
		/// </summary>
		public void SaveToStream(StreamWriter sw)
		{
			sw.WriteLine("Model");
			sw.WriteLine("{");
			// 名前
			sw.Write("\t");
			sw.WriteLine("Name\t" + Name);
			// 追加情報
			sw.Write("\t");
			sw.WriteLine("TextureHasAlpha\t" + TextureHasAlpha.ToString());
			sw.Write("\t");
			sw.WriteLine("VColorHasAlpha\t" + VColorHasAlpha.ToString());
			sw.Write("\t");
			sw.WriteLine("HasVColor\t" + HasVColor.ToString());
			sw.Write("\t");
			sw.WriteLine("WeightCount\t" + WeightCount.ToString());
			// 頂点
			sw.Write("\t");
			sw.WriteLine("VertexBody\t" + VCount.ToString());
			for (int i = 0; i < VCount; i++)
			{
				sw.Write("\t");	// インデント
				sw.Write("\t");
				// Positions and UVs are written with six decimals in exponent form, and colours
				// and weights below with three, so a save and reload can round them.
				sw.Write(PosX[i].ToString("E6"));
				sw.Write("\t");
				sw.Write(PosY[i].ToString("E6"));
				sw.Write("\t");
				sw.Write(PosZ[i].ToString("E6"));
				sw.Write("\t");
				sw.Write(UvU[i].ToString("E6"));
				sw.Write("\t");
				sw.Write(UvV[i].ToString("E6"));
				sw.Write("\t");
				if (HasVColor)
				{
					sw.Write(ColorR[i].ToString("E3"));
					sw.Write("\t");
					sw.Write(ColorG[i].ToString("E3"));
					sw.Write("\t");
					sw.Write(ColorB[i].ToString("E3"));
					sw.Write("\t");
					sw.Write(ColorA[i].ToString("E3"));
					sw.Write("\t");
				}
				for (int j = 0; j < WeightCount; j++)
				{
					sw.Write(Weight[j, i].ToString("E3"));
					sw.Write("\t");
				}
				sw.Write("\n");
			}
			// インデックス
			sw.Write("\t");
			sw.WriteLine("IndexBody\t" + ICount.ToString());
			// Indices are written three per line as triangles, so ICount is taken to be a multiple
			// of three. Loading ignores line breaks and reads them as one flat list.
			for (int i = 0; i < ICount; i += 3)
			{
				sw.Write("\t");	// インデント
				sw.Write("\t");
				sw.Write(Indices[i + 0].ToString());
				sw.Write("\t");
				sw.Write(Indices[i + 1].ToString());
				sw.Write("\t");
				sw.Write(Indices[i + 2].ToString());
				sw.Write("\n");
			}
			// パート
			sw.Write("\t");
			sw.WriteLine("PartBody\t" + PCount.ToString());
			for (int i = 0; i < PCount; i++)
			{
				sw.Write("\t");	// インデント
				sw.Write("\t");
				sw.Write(Parts[i].BeginIndex.ToString());
				sw.Write("\t");
				sw.Write(Parts[i].IndexCount.ToString());
				sw.Write("\t");
				sw.Write(Parts[i].Material.Name);
				sw.Write("\t");
				sw.Write(Parts[i].Material.ColorR.ToString("E3"));
				sw.Write("\t");
				sw.Write(Parts[i].Material.ColorG.ToString("E3"));
				sw.Write("\t");
				sw.Write(Parts[i].Material.ColorB.ToString("E3"));
				sw.Write("\t");
				sw.Write(Parts[i].Material.ColorA.ToString("E3"));
				sw.Write("\t");
				sw.Write(Parts[i].Material.TexPath);
				// The trailing tab ends the texture path token. An empty name or path leaves no
				// token, and LoadFromStream then keeps the empty default.
				sw.Write("\t");	// 終了文字でもあるので追加
				sw.Write("\n");
			}
			sw.WriteLine("}");
		}

		public void CreateMeshSource(ref MeshSource dst, string newMeshID, VertexSet vSet)
		{
			dst.SetCreated(true);

			dst.MeshID = newMeshID;
			dst.VSet = vSet;
			dst.HasIndex = true;

			dst.VCount = 0;
			dst.VCountColor = 0;
			dst.IndexCount = 0;
			dst.Parts.Clear();

			bool hasColor = false;
			// Colors are filled for every vertex set except PU, the one without a colour stream.
			if (vSet != VertexSet.PU)
			{
				hasColor = true;
			}

			bool hasWeight = false;
			// Weights are copied only for the PUCW vertex set.
			if (vSet == VertexSet.PUCW)
			{
				hasWeight = true;
			}

			// 頂点情報
			for (int i = 0; i < VCount; i++)
			{
				// Strides are 3 floats for position, 2 for UV and 4 for colour and for each weight
				// group. They are indexed by dst.VCount, which counts up from 0 together with i.
				// The dst arrays are written without resizing, so they must already hold VCount
				// vertices.
				dst.Pos[dst.VCount * 3 + 0] = PosX[i];
				dst.Pos[dst.VCount * 3 + 1] = PosY[i];
				dst.Pos[dst.VCount * 3 + 2] = PosZ[i];

				dst.UV[dst.VCount * 2 + 0] = UvU[i];
				dst.UV[dst.VCount * 2 + 1] = UvV[i];

				if (hasColor)
				{
					if (HasVColor)
					{
						dst.Color[dst.VCountColor * 4 + 0] = ColorR[i];
						dst.Color[dst.VCountColor * 4 + 1] = ColorG[i];
						dst.Color[dst.VCountColor * 4 + 2] = ColorB[i];
						dst.Color[dst.VCountColor * 4 + 3] = ColorA[i];
					}
					else
					{
						// Without vertex colours every vertex gets opaque white, so the colour
						// stream is still filled for all vertices.
						dst.Color[dst.VCountColor * 4 + 0] = 1.0f;
						dst.Color[dst.VCountColor * 4 + 1] = 1.0f;
						dst.Color[dst.VCountColor * 4 + 2] = 1.0f;
						dst.Color[dst.VCountColor * 4 + 3] = 1.0f;
					}
				}
				if (hasWeight)
				{
					// Packs the weights into four groups of four: slot k of group j takes
					// Weight[j*4+k] when that index is below WeightCount, and otherwise 0, except
					// slot 0 of group 0, which defaults to 1. Example: WeightCount 2 gives group 0
					// = (w0, w1, 0, 0) and zeros in groups 1 to 3, while WeightCount 0 gives (1,
					// 0, 0, 0). Weights past the sixteenth are not copied.
					for (int j = 0; j < 4; j++)
					{
						dst.Weight[j][dst.VCount * 4 + 0] = 0.0f;
						if (j == 0)
						{
							dst.Weight[j][dst.VCount * 4 + 0] = 1.0f;
						}
						dst.Weight[j][dst.VCount * 4 + 1] = 0.0f;
						dst.Weight[j][dst.VCount * 4 + 2] = 0.0f;
						dst.Weight[j][dst.VCount * 4 + 3] = 0.0f;
						if (((j * 4) + 0) < WeightCount)
						{
							dst.Weight[j][dst.VCount * 4 + 0] = Weight[((j * 4) + 0), dst.VCount];
						}
						if (((j * 4) + 1) < WeightCount)
						{
							dst.Weight[j][dst.VCount * 4 + 1] = Weight[((j * 4) + 1), dst.VCount];
						}
						if (((j * 4) + 2) < WeightCount)
						{
							dst.Weight[j][dst.VCount * 4 + 2] = Weight[((j * 4) + 2), dst.VCount];
						}
						if (((j * 4) + 3) < WeightCount)
						{
							dst.Weight[j][dst.VCount * 4 + 3] = Weight[((j * 4) + 3), dst.VCount];
						}
					}
				}

				dst.VCount++;
				dst.VCountColor++;
			}

			// インデックス
			for (int i = 0; i < ICount; i++)
			{
				// Indices are copied unchanged, so they still refer to this model's vertices
				// counted from 0.
				dst.Index[i] = Indices[i];
				dst.IndexCount++;
			}

			// パート
			for (int i = 0; i < PCount; i++)
			{
				// Parts with no indices are skipped, so dst.Parts can end up with fewer entries
				// than PCount.
				if (Parts[i].IndexCount > 0)
				{
					MeshPart mPart = new MeshPart(Parts[i].BeginIndex, Parts[i].IndexCount, Parts[i].Material.TexPath);
					dst.Parts.Add(mPart);
				}
			}

			dst.Valid = true;
		}

		public void UpdatePosMinMax()
		{
			// Bounds are seeded from the first vertex rather than from zero, so a model lying
			// wholly at positive X still gets its true MinX. With VCount 0 the earlier values
			// remain.
			if (VCount > 0) MinX = PosX[0];
			if (VCount > 0) MinY = PosY[0];
			if (VCount > 0) MinZ = PosZ[0];
			if (VCount > 0) MaxX = PosX[0];
			if (VCount > 0) MaxY = PosY[0];
			if (VCount > 0) MaxZ = PosZ[0];
			for (int i = 0; i < VCount; i++)
			{
				if (MinX > PosX[i]) MinX = PosX[i];
				if (MinY > PosY[i]) MinY = PosY[i];
				if (MinZ > PosZ[i]) MinZ = PosZ[i];
				if (MaxX < PosX[i]) MaxX = PosX[i];
				if (MaxY < PosY[i]) MaxY = PosY[i];
				if (MaxZ < PosZ[i]) MaxZ = PosZ[i];
			}
		}
	}
}
