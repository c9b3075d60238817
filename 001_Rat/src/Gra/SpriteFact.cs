/*
 * Batches 2D quads and triangles into one vertex list for a single texture. The constructor
 * preallocates maxRect SpriteRect slots and one MeshSource sized for two triangles per slot. The
 * Add methods fill the slot at rectCount, optionally pass its corners through ProjMat, and advance
 * the counter, while ClearRect rewinds it for a new batch. CreateMeshSource then converts the
 * filled slots into screen-normalized positions and texture-normalized UVs in the first uncreated
 * MeshSource, and adds one MeshPart covering all their vertices. SetScrreen must run before
 * CreateMeshSource, because otherwise the screen inverses are zero and every vertex lands at −1,
 * −1.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace Rat.Gra
{
	// メッシュファクト
	// ポリゴン矩形情報をプールして、ロードしたテクスチャからパーツを出力する
	public class SpriteFact
	{
		protected float screenX0;		// 画面の基準座標
		protected float screenY0;
		protected float screenWidth;	// 画面の大きさ
		protected float screenHeight;
		protected float texWidth;		// テクスチャの大きさ
		protected float texHeight;
		/// <summary>
		/// Reciprocals are computed once so the per-vertex conversion in CreateMeshSource
		/// multiplies instead of divides; a zero width or height makes them infinite.
		/// </summary>
		protected float screenWidthInv;	// 逆数を事前に計算しておく
		protected float screenHeightInv;
		protected float texWidthInv;
		protected float texHeightInv;

		protected string texPath;		// テクスチャファイル名
		protected string meshName;		// メッシュ名
		protected bool hasColor;		// カラー情報の有無

		protected bool useMatrix;		// 投影
		protected Matrix4 ProjMat;

		/// <summary>
		/// Index of the next free slot in rescts, and so the number of filled slots; maxRectCount
		/// keeps the highest value reached since construction, because ClearRect resets only
		/// rectCount.
		/// </summary>
		protected int rectCount;		// 現在の矩形情報
		protected int maxRectCount;   	// 最大矩形数

		protected List<SpriteRect> rescts;					// 矩形情報
		protected List<MeshSource> meshSources = new List<MeshSource>();	// ソースメッシュ情報

		// コンストラクタ
		public SpriteFact(float tWidth, float tHeight, string tex, string name, bool color, int maxRect)
		{
			// 大きさ、名前等を設定
			this.texWidth = tWidth;
			this.texHeight = tHeight;
			this.texWidthInv = 1 / tWidth;
			this.texHeightInv = 1 / tHeight;
			this.texPath = tex;
			this.meshName = name;
			this.hasColor = color;

			// 矩形情報を矩形数分確保
			rescts = new List<SpriteRect>();
			// Every slot is created here and reused afterwards; the Add methods never grow the
			// list.
			for(int i = 0;i < maxRect;i++)
			{
				rescts.Add(new SpriteRect());
			}

			// VertexBufferサイズを算出
			int buffSize = maxRect * 2 * 3;
			// Buffer size is two triangles of three vertices per slot, e.g. maxRect 100 gives 600.
			VertexSet vSet = VertexSet.PU;
			if (color)
			{
				vSet = VertexSet.PUC;
			}
			// ソースメッシュ情報追加
			meshSources.Add(new MeshSource(vSet, false, buffSize, 0));
		}

		// 未使用のメッシュソースへの参照を返す
		private MeshSource getMeshSourceRef()
		{
			// Returns the first source whose created flag is unset; the constructor adds only one,
			// so once CreateMeshSource has marked it, later calls get null unless that flag is
			// cleared again.
			for (int i = 0; i < meshSources.Count; i++)
			{
				if (meshSources[i].IsCreated() == false)
				{
					return meshSources[i];
				}
			}

			return null;
		}

		// 画面範囲を設定
		public void SetScrreen(float x0, float y0, float sWidth, float sHeight)
		{
			this.screenX0 = x0;
			this.screenY0 = y0;
			this.screenWidth = sWidth;
			this.screenHeight = sHeight;
			this.screenWidthInv = 1 / sWidth;
			this.screenHeightInv = 1 / sHeight;
		}

		public void SetMatrix(bool useMat, Matrix4 newMat)
		{
			useMatrix = useMat;
			ProjMat = newMat;
		}

		public string GetMeshName()
		{
			return this.meshName;
		}

		public void ClearRect()
		{
			rectCount = 0;
		}

		public int GetNaxRectCount()
		{
			return maxRectCount;
		}

		public void SetTexPath(string src)
		{
			texPath = src;
		}

		public void AddRect(float pl, float pb, float pr, float pt,
						float uvl, float uvb, float uvr, float uvt)
		{
			// 矩形情報に情報を設定する
			SpriteRect rect = rescts[rectCount];
			rect.SetRect(pl, pb, pr, pt, uvl, uvb, uvr, uvt);

			// With useMatrix set, corners 0, 1 and 3 are always projected and corner 2 only when
			// the slot holds two faces, matching the corners CreateMeshSource reads.
			if (useMatrix)
			{
				Calcu.TransPosProj(ref rect.Pos0.X, ref rect.Pos0.Y, ref rect.Pos0.Z,
							this.ProjMat, rect.Pos0.X, rect.Pos0.Y, rect.Pos0.Z);
				Calcu.TransPosProj(ref rect.Pos1.X, ref rect.Pos1.Y, ref rect.Pos1.Z,
							this.ProjMat, rect.Pos1.X, rect.Pos1.Y, rect.Pos1.Z);
				Calcu.TransPosProj(ref rect.Pos3.X, ref rect.Pos3.Y, ref rect.Pos3.Z,
							this.ProjMat, rect.Pos3.X, rect.Pos3.Y, rect.Pos3.Z);
				if(rect.FaceCount == 2)
				{
					Calcu.TransPosProj(ref rect.Pos2.X, ref rect.Pos2.Y, ref rect.Pos2.Z,
								this.ProjMat, rect.Pos2.X, rect.Pos2.Y, rect.Pos2.Z);
				}
			}

			// Sprite rects get an all-zero color, which matters only when the factory writes
			// colors; the counter then advances but stops at the last slot, so once the pool is
			// full each further call rewrites that slot.
			rect.SetColor(0 , 0 ,0 ,0);

			// 矩形情報提供数を増加
			if (rectCount < (rescts.Count - 1))
			{
				rectCount++;
			}

			// 最大矩形情報長を集計
			if (rectCount > maxRectCount)
			{
				maxRectCount = rectCount;
			}
		}

		// 三角形情報情報を渡す
		public bool AddTriangle( float x0, float x1, float x2,
							float y0, float y1, float y2,
							float u0, float u1, float u2,
							float v0, float v1, float v2)
		{
			// 最大矩形情報長以下なら追加する
			if (rectCount < (rescts.Count - 1))
			{
				// 矩形情報に情報を設定する
				SpriteRect rect = rescts[rectCount];
				rect.SetTri(x0, x1, x2, y0, y1, y2, u0, u1, u2, v0, v1, v2);

				if (useMatrix)
				{
					Calcu.TransPosProj(ref rect.Pos0.X, ref rect.Pos0.Y, ref rect.Pos0.Z,
								this.ProjMat, rect.Pos0.X, rect.Pos0.Y, rect.Pos0.Z);
					Calcu.TransPosProj(ref rect.Pos1.X, ref rect.Pos1.Y, ref rect.Pos1.Z,
								this.ProjMat, rect.Pos1.X, rect.Pos1.Y, rect.Pos1.Z);
					Calcu.TransPosProj(ref rect.Pos3.X, ref rect.Pos3.Y, ref rect.Pos3.Z,
								this.ProjMat, rect.Pos3.X, rect.Pos3.Y, rect.Pos3.Z);
					if(rect.FaceCount == 2)
					{
						Calcu.TransPosProj(ref rect.Pos2.X, ref rect.Pos2.Y, ref rect.Pos2.Z,
									this.ProjMat, rect.Pos2.X, rect.Pos2.Y, rect.Pos2.Z);
					}
				}

				rect.SetColor(0 , 0 ,0 ,0);

				// 矩形情報提供数を増加
				rectCount++;

				// 最大矩形情報長を集計
				if (rectCount > maxRectCount)
				{
					maxRectCount = rectCount;
				}

				return true;
			}

			// Reached when the counter is at the last slot; unlike AddRect, nothing is written,
			// and false tells the caller the pool is full.
			return false;
		}

		// 三角形情報情報を渡す
		public void AddTriangleColor( float x0, float x1, float x2,
							float y0, float y1, float y2,
							float u0, float u1, float u2,
							float v0, float v1, float v2,
							float r, float g, float b, float a)
		{
			// 矩形情報に情報を設定する
			SpriteRect rect = rescts[rectCount];
			rect.SetTri(x0, x1, x2, y0, y1, y2, u0, u1, u2, v0, v1, v2);
			if (useMatrix)
			{
				Calcu.TransPosProj(ref rect.Pos0.X, ref rect.Pos0.Y, ref rect.Pos0.Z,
							this.ProjMat, rect.Pos0.X, rect.Pos0.Y, rect.Pos0.Z);
				Calcu.TransPosProj(ref rect.Pos1.X, ref rect.Pos1.Y, ref rect.Pos1.Z,
							this.ProjMat, rect.Pos1.X, rect.Pos1.Y, rect.Pos1.Z);
				Calcu.TransPosProj(ref rect.Pos3.X, ref rect.Pos3.Y, ref rect.Pos3.Z,
							this.ProjMat, rect.Pos3.X, rect.Pos3.Y, rect.Pos3.Z);
				if(rect.FaceCount == 2)
				{
					Calcu.TransPosProj(ref rect.Pos2.X, ref rect.Pos2.Y, ref rect.Pos2.Z,
								this.ProjMat, rect.Pos2.X, rect.Pos2.Y, rect.Pos2.Z);
				}
			}
			// The caller's color is stored on the slot so it reaches the vertex colors when
			// hasColor is set.
			rect.SetColor(r, g, b, a);

			// 矩形情報提供数を増加
			if (rectCount < (rescts.Count - 1))
			{
				rectCount++;
			}

			// 最大矩形情報長を集計
			if (rectCount > maxRectCount)
			{
				maxRectCount = rectCount;
			}
		}

		// 矩形情報を渡す
		public void AddRectLBWH(float pl, float pb, float pw, float ph,
					float uvl, float uvb, float uvw, float uvh)
		{
			// 矩形情報に情報を設定する
			SpriteRect rect = rescts[rectCount];
			// Same flow as AddRect, but both position and UV are given as a left-bottom corner
			// with width and height.
			rect.NewLBWH(pl, pb, pw, ph, uvl, uvb, uvw, uvh);
			if (useMatrix)
			{
				Calcu.TransPosProj(ref rect.Pos0.X, ref rect.Pos0.Y, ref rect.Pos0.Z,
							this.ProjMat, rect.Pos0.X, rect.Pos0.Y, rect.Pos0.Z);
				Calcu.TransPosProj(ref rect.Pos1.X, ref rect.Pos1.Y, ref rect.Pos1.Z,
							this.ProjMat, rect.Pos1.X, rect.Pos1.Y, rect.Pos1.Z);
				Calcu.TransPosProj(ref rect.Pos3.X, ref rect.Pos3.Y, ref rect.Pos3.Z,
							this.ProjMat, rect.Pos3.X, rect.Pos3.Y, rect.Pos3.Z);
				if(rect.FaceCount == 2)
				{
					Calcu.TransPosProj(ref rect.Pos2.X, ref rect.Pos2.Y, ref rect.Pos2.Z,
								this.ProjMat, rect.Pos2.X, rect.Pos2.Y, rect.Pos2.Z);
				}
			}

			rect.SetColor(0 , 0 ,0 ,0);

			// 矩形情報提供数を増加
			if (rectCount < (rescts.Count - 1))
			{
				rectCount++;
			}

			// 最大矩形情報長を集計
			if (rectCount > maxRectCount)
			{
				maxRectCount = rectCount;
			}
		}

		// ソースメッシュ情報にVertexを書き込み、パーツ情報を生成する
		public void CreateMeshSource( out MeshSource dst, string newMeshID)
		{
			// 未使用のメッシュソース情報を取得
			dst = getMeshSourceRef();
			// なければエラー
			if(dst == null)
			{
				return;
			}

			// Reaching here means a free source was found; when none is left the method has
			// already returned with dst null, so callers must check it.
			dst.SetCreated(true);
			dst.MeshID = newMeshID;		// 与えられた新しいメッシュIDを設定する

			// 矩形情報をすべて書き込む
			dst.VSet = VertexSet.PU;
			if (this.hasColor)
			{
				dst.VSet = VertexSet.PUC;
			}
			else
			{
				dst.VSet = VertexSet.PU;
			}
			dst.VCount = 0;
			dst.VCountColor = 0;
			dst.BuffSize = rescts.Count * 3 * 2;
			dst.Parts.Clear();

			// Counts triangles across all written slots so the single MeshPart spans faceCount × 3
			// vertices.
			int faceCount = 0;
			// すべての矩形情報をポリゴンに書き込む
			for (int i = 0; i < this.rectCount;i ++ )
			{
				// Writing stops once the next slot would start past the end of the position array
				// (or of the color array below); slots after that are left out of the mesh.
				if ((dst.VCount * 3) > (dst.Pos.Length - 1))
				{
					break;
				}
				if (this.hasColor)
				{
					if ((dst.VCountColor * 4) > (dst.Color.Length - 1))
					{
						break;
					}
				}

				SpriteRect pRct = rescts[i];

				// ポリゴンに値を書き込み
				dst.Pos[dst.VCount * 3] = ((float)(pRct.Pos0.X) - screenX0) * screenWidthInv * 2.0f - 1.0f;
				dst.Pos[dst.VCount * 3 + 1] = ((float)(pRct.Pos0.Y) - screenY0) * screenHeightInv * 2.0f - 1.0f;
				dst.Pos[dst.VCount * 3 + 2] = ((float)(pRct.Pos0.Z));
				dst.UV[dst.VCount * 2] = (float)(pRct.UV0.X) * texWidthInv;
				dst.UV[dst.VCount * 2 + 1] = (float)(pRct.UV0.Y) * texHeightInv;
				dst.VCount++;
				dst.Pos[dst.VCount * 3] = ((float)(pRct.Pos1.X) - screenX0) * screenWidthInv * 2.0f - 1.0f;
				dst.Pos[dst.VCount * 3 + 1] = ((float)(pRct.Pos1.Y) - screenY0) * screenHeightInv * 2.0f - 1.0f;
				dst.Pos[dst.VCount * 3 + 2] = ((float)(pRct.Pos1.Z));
				dst.UV[dst.VCount * 2] = (float)(pRct.UV1.X) * texWidthInv;
				dst.UV[dst.VCount * 2 + 1] = (float)(pRct.UV1.Y) * texHeightInv;
				dst.VCount++;
				dst.Pos[dst.VCount * 3] = ((float)(pRct.Pos3.X) - screenX0) * screenWidthInv * 2.0f - 1.0f;
				dst.Pos[dst.VCount * 3 + 1] = ((float)(pRct.Pos3.Y) - screenY0) * screenHeightInv * 2.0f - 1.0f;
				dst.Pos[dst.VCount * 3 + 2] = ((float)(pRct.Pos3.Z));
				dst.UV[dst.VCount * 2] = (float)(pRct.UV3.X) * texWidthInv;
				dst.UV[dst.VCount * 2 + 1] = (float)(pRct.UV3.Y) * texHeightInv;
				dst.VCount++;
				// The second triangle reuses corners 1 and 3 with corner 2, so a full quad is
				// emitted as 0-1-3 then 1-2-3 with no index buffer.
				if (pRct.FaceCount == 2)
				{
					dst.Pos[dst.VCount * 3] = ((float)(pRct.Pos1.X) - screenX0) * screenWidthInv * 2.0f - 1.0f;
					dst.Pos[dst.VCount * 3 + 1] = ((float)(pRct.Pos1.Y) - screenY0) * screenHeightInv * 2.0f - 1.0f;
					dst.Pos[dst.VCount * 3 + 2] = ((float)(pRct.Pos1.Z));
					dst.UV[dst.VCount * 2] = (float)(pRct.UV1.X) * texWidthInv;
					dst.UV[dst.VCount * 2 + 1] = (float)(pRct.UV1.Y) * texHeightInv;
					dst.VCount++;
					dst.Pos[dst.VCount * 3] = ((float)(pRct.Pos2.X) - screenX0) * screenWidthInv * 2.0f - 1.0f;
					dst.Pos[dst.VCount * 3 + 1] = ((float)(pRct.Pos2.Y) - screenY0) * screenHeightInv * 2.0f - 1.0f;
					dst.Pos[dst.VCount * 3 + 2] = ((float)(pRct.Pos2.Z));
					dst.UV[dst.VCount * 2] = (float)(pRct.UV2.X) * texWidthInv;
					dst.UV[dst.VCount * 2 + 1] = (float)(pRct.UV2.Y) * texHeightInv;
					dst.VCount++;
					dst.Pos[dst.VCount * 3] = ((float)(pRct.Pos3.X) - screenX0) * screenWidthInv * 2.0f - 1.0f;
					dst.Pos[dst.VCount * 3 + 1] = ((float)(pRct.Pos3.Y) - screenY0) * screenHeightInv * 2.0f - 1.0f;
					dst.Pos[dst.VCount * 3 + 2] = ((float)(pRct.Pos3.Z));
					dst.UV[dst.VCount * 2] = (float)(pRct.UV3.X) * texWidthInv;
					dst.UV[dst.VCount * 2 + 1] = (float)(pRct.UV3.Y) * texHeightInv;
					dst.VCount++;
				}

				if (this.hasColor)
				{
					// Colors follow the same corner order as positions, so VCountColor advances by
					// the same amount as VCount for every slot.
					dst.Color[dst.VCountColor * 4] = pRct.Color0.X;
					dst.Color[dst.VCountColor * 4 + 1] = pRct.Color0.Y;
					dst.Color[dst.VCountColor * 4 + 2] = pRct.Color0.Z;
					dst.Color[dst.VCountColor * 4 + 3] = pRct.Color0.W;
					dst.VCountColor++;
					dst.Color[dst.VCountColor * 4] = pRct.Color1.X;
					dst.Color[dst.VCountColor * 4 + 1] = pRct.Color1.Y;
					dst.Color[dst.VCountColor * 4 + 2] = pRct.Color1.Z;
					dst.Color[dst.VCountColor * 4 + 3] = pRct.Color1.W;
					dst.VCountColor++;
					dst.Color[dst.VCountColor * 4] = pRct.Color3.X;
					dst.Color[dst.VCountColor * 4 + 1] = pRct.Color3.Y;
					dst.Color[dst.VCountColor * 4 + 2] = pRct.Color3.Z;
					dst.Color[dst.VCountColor * 4 + 3] = pRct.Color3.W;
					dst.VCountColor++;
					if (pRct.FaceCount == 2)
					{
						dst.Color[dst.VCountColor * 4] = pRct.Color1.X;
						dst.Color[dst.VCountColor * 4 + 1] = pRct.Color1.Y;
						dst.Color[dst.VCountColor * 4 + 2] = pRct.Color1.Z;
						dst.Color[dst.VCountColor * 4 + 3] = pRct.Color1.W;
						dst.VCountColor++;
						dst.Color[dst.VCountColor * 4] = pRct.Color2.X;
						dst.Color[dst.VCountColor * 4 + 1] = pRct.Color2.Y;
						dst.Color[dst.VCountColor * 4 + 2] = pRct.Color2.Z;
						dst.Color[dst.VCountColor * 4 + 3] = pRct.Color2.W;
						dst.VCountColor++;
						dst.Color[dst.VCountColor * 4] = pRct.Color3.X;
						dst.Color[dst.VCountColor * 4 + 1] = pRct.Color3.Y;
						dst.Color[dst.VCountColor * 4 + 2] = pRct.Color3.Z;
						dst.Color[dst.VCountColor * 4 + 3] = pRct.Color3.W;
						dst.VCountColor++;
					}
				}

				faceCount += pRct.FaceCount;
			}

			// 通常のオブジェクトと同じように、パーツを作る
			MeshPart newPart = new MeshPart(0, faceCount * 3, texPath);
			dst.Parts.Add(newPart);
		}
	}
}
