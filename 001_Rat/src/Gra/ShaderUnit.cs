/*
 * Holds one shader program with its file path, feature flags, vertex set and a load-request flag,
 * and Dispose releases the program only when one is set.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace Rat.Gra
{
	// シェーダーマネージャー
	public class ShaderUnit : IDisposable
	{
		// シェーダープログラム
		public ShaderProgram SProgram = null;

		// ファイル名
		public string FilePath = "";

		// エラー対策
		public bool HasMat = true;
		public bool HasAnimMat = false;
		public bool HasColor = true;

		public VertexSet vSet;

		public bool LoadRequested = false;

		#region IDisposable メンバ

		public void Dispose()
		{
			if (SProgram != null)
			{
				SProgram.Dispose();
			}
		}

		#endregion
	}
}
