/*
 * Splits a UTF-8 text file into tokens separated by any of the given characters, and keeps one
 * current token that Get returns and GetAndNext moves past. The constructor reads the first token.
 * Runs of separators are skipped, so empty fields leave no token. At end of file the current token
 * becomes null, which IsEnd reports.
 */
using System.Linq;
using System.Text;
using System.IO;

namespace Rat.Fil
{
	public class FileReader
	{
		StreamReader sr;
		string text;
		StringBuilder sb = new StringBuilder();
		char[] separators;

		public FileReader(string fullPath, char[] newSeparators)
		{
			// エンコードはUTF-8（ASCIIのファイルも同じに読める）
			sr = new StreamReader(fullPath, Encoding.UTF8);
			separators = newSeparators;

			ReadNext();
		}
		~FileReader()
		{
			if (sr != null)
			{
				sr.Close();
			}
		}
		public void ReadNext()
		{
			text = null;
			sb.Clear();

			while (true)
			{
				if (sr.Peek() == -1)
				{
					break;
				}

				char ch = (char)sr.Read();

				bool isSeparator = false;
				foreach (char sep in separators)
				{
					if (ch == sep)
					{
						isSeparator = true;
						break;
					}
				}

				if (isSeparator)
				{
					if (sb.Length > 0)
					{
						break;
					}
					else
					{
						continue;
					}
				}

				sb.Append(ch);
			}

			if (sb.Length > 0)
			{
				text = sb.ToString();
			}
		}
		public string Get()
		{
			return text;
		}
		public string GetAndNext()
		{
			string tmp = text;
			ReadNext();
			return tmp;
		}
		public bool IsEnd()
		{
			if (text == null)
			{
				return true;
			}
			return false;
		}
	}
}
