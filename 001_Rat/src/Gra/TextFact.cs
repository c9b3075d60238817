/*
 * Lays out strings as one quad per glyph using the inherited slot pool. The constructor reads a
 * character list whose order gives each glyph's cell in a grid texture, plus a set of half-width
 * characters. AddTextWithColor measures the widest line with getLineMaxWidth and shifts the origin
 * for the requested alignment. It then walks the text, advancing a pen by full or half intervals
 * and writing each known glyph into the next slot. The filled slots can then be turned into a mesh
 * by the inherited CreateMeshSource.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Rat.Err;

namespace Rat.Gra
{
	// テキストファクト
	// 基本的にSpriteFactと同じように動作するが、文字分析と文字幅を出す部分でより複雑な動作をする
	public class TextFact : SpriteFact
	{
		private float uVSize = 16.0f;	// 文字一文字分のuvサイズ
		private int charsPerRow = 32;	// 行あたり文字数
		private Dictionary<char , int> charDef = new Dictionary<char, int>(); // 文字定義
		private HashSet<char> halfWidthChar = new HashSet<char>(); // 文字定義

		public TextFact(float tWidth, float tHeight, string tex, string charDefPath, string haldWidthDefPath,
				float uV, int charCount,
				string name, bool color, int maxRect) : base(tWidth, tHeight, tex, name, color, maxRect)
		{
			uVSize = uV;
			charsPerRow = charCount;

			// 文字定義を読み込む
			string charDef_;
			{
				// ファイル実絶対パスを作る
				string path = System.IO.Path.Combine( "/Application/Data/", charDefPath );
				// Files are read as UTF-8 from under /Application/Data/, and the whole text, line
				// breaks included, is scanned one character at a time.
				using (var sr = new System.IO.StreamReader(path, System.Text.Encoding.GetEncoding("utf-8")))
				{
					charDef_ = sr.ReadToEnd();
				}

				// A character's position in the file is its glyph index, and duplicates are
				// counted too, so a repeated character still shifts the indices of the characters
				// after it.
				var i = 0;
				foreach(char c in charDef_)
				{
					if(charDef.ContainsKey(c)){
						// A duplicate is reported and keeps the glyph index of its first position.
						ErrorManager.Enqueue("TextFact Errr  " + c);
					}
					else
					{
						charDef.Add(c , i);
					}
					i++;
				}
			}

			// 半角文字リストを読み込む
			string haldWidthDef_;
			{
				// ファイル実絶対パスを作る
				string path = System.IO.Path.Combine( "/Application/Data/", haldWidthDefPath );
				using (var sr = new System.IO.StreamReader(path, System.Text.Encoding.GetEncoding("utf-8")))
				{
					haldWidthDef_ = sr.ReadToEnd();
				}

				int i = 0;
				foreach(char c in haldWidthDef_)
				{
					// Duplicates are reported; adding them to the set again has no effect.
					if(halfWidthChar.Contains(c)){
						ErrorManager.Enqueue("TextFact Errr  " + c);
					}
					halfWidthChar.Add(c);
					i++;
				}
			}
		}

		// テキストを指定位置に追加する(左中央)
		public void AddTextSimple(string text, float posX, float posY)
		{
			this.AddTextWithColor(text, posX, posY, uVSize, uVSize, uVSize,
					AlignH.Left, Rat.AlignV.Center, 1.0f, 1.0f, 1.0f, 1.0f);
		}

		// テキストを指定位置に追加する(カラー、アラインメント指定)
		public void AddTextWithColor(string text, float posX, float posY,
					float sizeX, float sizeY, float interval,
					AlignH alignH, AlignV alignV,
					float colorR, float colorG, float colorB, float colorA)
		{
			// Empty text and fully transparent color add nothing and leave rectCount unchanged.
			if(text.Length < 1)
			{
				return;
			}
			if (colorA <= 0.0f)
			{
				return;
			}

			// 行の幅を算出
			float width = getLineMaxWidth(text, posX, posY, sizeX, sizeY, interval);
			// Vertical alignment uses the height of a single line even when the text has several
			// lines; later lines go downward from the aligned first line.
			float height = sizeY;

			// 補正
			float posRealX = posX;
			float posRealY = posY;
			if(alignH == Rat.AlignH.Left)
			{
				posRealX = posRealX + 0.0f;
			}
			if(alignH == Rat.AlignH.Center)
			{
				posRealX = posRealX + -width * 0.5f;
			}
			if(alignH == Rat.AlignH.Right)
			{
				posRealX = posRealX + -width;
			}
			if(alignV == Rat.AlignV.Bottom){
				posRealY = posRealY + 0.0f;
			}
			if(alignV == Rat.AlignV.Center){
				posRealY = posRealY + -height * 0.5f;
			}
			if(alignV == Rat.AlignV.Top){
				posRealY = posRealY + -height;
			}

			float posLeft = 0.0f;
			float posHeight = 0.0f;
			bool isRowFirst = true;
			bool lastCharIsHalfWidth = false;
			foreach(char c in text)
			{
				// A newline returns the pen to the line start and moves it down by sizeY; carriage
				// returns are ignored.
				if(c == '\n')
				{
					posLeft = 0.0f;
					posHeight -= sizeY;
					isRowFirst = true;
				}
				else if(c == '\r')
				{
				}
				else if(c == ' ')
				{
					// 半角スペース
					posLeft += interval * 0.5f;
				}
				else if(c == (char)(12288))
				{
					// 全角スペース
					posLeft += interval;
				}
				else if(charDef.ContainsKey(c))
				{
					// Only characters in the definition list reach here; any other character draws
					// nothing and does not move the pen.
					bool isHalfWidth = halfWidthChar.Contains(c);
					if (lastCharIsHalfWidth)
					{
						if (isHalfWidth)
						{
							posLeft += -interval * 0.5f * 0.5f; // 一気に0.5f分下がる
						}
					}
					if ((isRowFirst == false) && (!lastCharIsHalfWidth) && (!isHalfWidth))
					{
						posLeft += interval * 0.5f * 0.5f;  // 全角の後の全角なら0.25fだけ広く
					}

					int indexX = charDef[c];
					// The glyph cell comes from the index: with 32 cells per row and uVSize 16,
					// index 35 is column 3, row 1, so u runs from 48 to 64 and v from 32 at the
					// bottom to 16 at the top.
					rescts[rectCount].SetRect(
						posRealX + posLeft, posRealY + posHeight, posRealX + posLeft + sizeX, posRealY + posHeight + sizeY,
						uVSize * (indexX % charsPerRow), uVSize * (indexX / charsPerRow) + uVSize,
						uVSize * (indexX % charsPerRow) + uVSize, uVSize * (indexX / charsPerRow)
					);
					// Color is written only in color mode; the counter then advances as in
					// AddRect, stopping at the last slot so overflowing text keeps rewriting it.
					if (hasColor)
					{
						rescts[rectCount].SetColor(colorR, colorG, colorB, colorA);
					}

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

					if (isHalfWidth)
					{
						posLeft += interval * 0.5f; // 半角なら0.5fだけ下がる
						lastCharIsHalfWidth = false;
					}
					else
					{
						posLeft += interval;
						lastCharIsHalfWidth = true;
					}
					isRowFirst = false;
				}
			}
		}

		// 行の最大長さを取得する
		public float getLineMaxWidth(string text, float posX, float posY, float sizeX, float sizeY, float interval)
		{
			// Returns the longest line as the furthest pen position after a glyph, so spaces alone
			// never raise it; e.g. "ab\nc" with full-width letters and interval 16 gives 32.
			float posLeft = 0.0f;
			float returnVal = 0.0f;
			foreach(char c in text)
			{
				if(c == '\n')
				{
					posLeft = 0.0f;
				}
				else if(c == '\r')
				{
				}
				else if(c == ' ')
				{
					// 半角スペース
					posLeft += interval * 0.5f;
				}
				else if(c == (char)(12288))
				{
					// 全角スペース
					posLeft += interval;
				}
				else
				{
					if (halfWidthChar.Contains(c))
					{
						posLeft += interval * 0.5f; // 半角なら0.5fだけ下がる
					}
					else
					{
						posLeft += interval;
					}

					if (returnVal < posLeft)
					{
						returnVal = posLeft;
					}
				}
			}
			return returnVal;
		}

		// 文字を追加する
		public void AddText(string text, float posX, float posY, float sizeX, float sizeY, float interval,
				AlignH alignH, AlignV alignV)
		{
			this.AddTextWithColor(text, posX, posY, sizeX, sizeY, interval,
				alignH, alignV, 1.0f, 1.0f, 1.0f, 1.0f);
		}

	}
}
