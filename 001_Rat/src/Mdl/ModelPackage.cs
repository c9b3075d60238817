/*
 * Reads and writes a text package of several models: a "RatModelPackage" header, a version line, a
 * model count and then each model's block through Model3D. Tokens are split on tabs and line
 * breaks, so only token order matters.
 */
using Rat.Fil;
using System.IO;

namespace Rat.Mdl
{
	// モデルパッケージ
	public class ModelPackage
	{
		public Model3D[] Models = null;

		// チェック
		public static bool CheckFileFormat(string filePath)
		{
			char[] separators = new char[] { '\n', '\r', '\t' };
			FileReader fr = new FileReader(filePath, separators);

			// Only the first token, already read by the FileReader constructor, is checked.
			if (fr.Get() == "RatModelPackage")
			{
				// OK
				return true;
			}

			// フォーマット不正
			return false;
		}

		// ロード
		public void LoadFromFile(string filePath)
		{
			char[] separators = new char[] { '\n', '\r', '\t' };
			FileReader fr = new FileReader(filePath, separators);

			// ヘッダー
			fr.ReadNext();

			// バージョン
			fr.ReadNext();
			fr.ReadNext();

			// モデル情報
			fr.ReadNext();
			// The reads before this line step over "Ver.", its value (which is not checked) and
			// the "ModelCount" label. After the count, the current token is the "Model" label that
			// LoadFromStream expects.
			int modelCount = int.Parse(fr.GetAndNext());
			Models = new Model3D[modelCount];

			for (int i = 0; i < modelCount; i++)
			{
				Model3D model = new Model3D();
				model.LoadFromStream(fr);
				Models[i] = model;
			}
		}
		public void SaveToFile(string filePath)
		{
			using (StreamWriter sw = new StreamWriter(filePath, false))
			{
				// ヘッダ
				sw.WriteLine("RatModelPackage");
				sw.WriteLine("Ver.\t" + 0.1.ToString());
				
				sw.WriteLine("ModelCount\t" + Models.Length.ToString());

				for (int i = 0; i < Models.Length; i++)
				{
					Models[i].SaveToStream(sw);
				}
			}
		}
	}
}
