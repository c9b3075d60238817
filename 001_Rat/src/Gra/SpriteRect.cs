/*
 * Holds the four corners of a textured sprite, each with a position on the z = 0 plane, a UV and
 * an RGBA color. FaceCount tells how many triangles to draw from them: 2 after SetRect or NewLBWH,
 * 1 after SetTri, and 4 before either is called.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

using Rat;
using Rat.Dbg;
using Rat.Fil;

namespace Rat.Gra
{
	public class SpriteRect
	{
		public int FaceCount = 4;
		public Vector3 Pos0 = new Vector3();
		public Vector3 Pos1 = new Vector3();
		public Vector3 Pos2 = new Vector3();
		public Vector3 Pos3 = new Vector3();
		public Vector2 UV0 = new Vector2();
		public Vector2 UV1 = new Vector2();
		public Vector2 UV2 = new Vector2();
		public Vector2 UV3 = new Vector2();
		
		public Vector4 Color0 = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
		public Vector4 Color1 = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
		public Vector4 Color2 = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
		public Vector4 Color3 = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);

		public SpriteRect()
		{
		}
		public void SetRect(float pl, float pb, float pr, float pt,
							float uvl, float uvb, float uvr, float uvt)
		{
			FaceCount = 2;
			// Corners run left-bottom, right-bottom, right-top, left-top, in the same order as the
			// UVs below.
			Pos0.X = pl;	Pos0.Y = pb;	Pos0.Z = 0;
			Pos1.X = pr;	Pos1.Y = pb;	Pos1.Z = 0;
			Pos2.X = pr;	Pos2.Y = pt;	Pos2.Z = 0;
			Pos3.X = pl;	Pos3.Y = pt;	Pos3.Z = 0;
			UV0.X = uvl;	UV0.Y = uvb;	
			UV1.X = uvr;	UV1.Y = uvb;	
			UV2.X = uvr;	UV2.Y = uvt;	
			UV3.X = uvl;	UV3.Y = uvt;	
		}
		public void SetTri(float x0, float x1, float x2, 
						   float y0, float y1, float y2,
						   float u0, float u1, float u2,
						   float v0, float v1, float v2)
		{
			FaceCount = 1;
			// A triangle fills slots 0, 1 and 3, so Pos2 and UV2 keep whatever they held before.
			Pos0.X = x0;	Pos0.Y = y0;	Pos0.Z = 0;
			Pos1.X = x1;	Pos1.Y = y1;	Pos1.Z = 0;
			Pos3.X = x2;	Pos3.Y = y2;	Pos3.Z = 0;
			UV0.X = u0;	UV0.Y = v0;	
			UV1.X = u1;	UV1.Y = v1;	
			UV3.X = u2;	UV3.Y = v2;	
		}

		public void NewLBWH(float pl, float pb, float pw, float ph,
							float uvl, float uvb, float uvw, float uvh)
		{
			// Converts width and height to edges: pl 10, pb 20, pw 30, ph 40 gives left 10, bottom
			// 20, right 40, top 60.
			SetRect(pl, pb, pl+pw, pb+ph, uvl, uvb, uvl+uvw, uvb+uvh);
		}
		
		public void SetColor(float r, float g, float b, float a)
		{
			Color0.X = r;	Color0.Y = g;	Color0.Z = b;	Color0.W = a;
			Color1.X = r;	Color1.Y = g;	Color1.Z = b;	Color1.W = a;
			Color2.X = r;	Color2.Y = g;	Color2.Z = b;	Color2.W = a;
			Color3.X = r;	Color3.Y = g;	Color3.Z = b;	Color3.W = a;	
		}
	}

}
