/*
 * A node in a tree of screen elements that ages its timers, hands its quad and text to the sprite
 * and text factories, and maps local coordinates to screen space. Update, AddRectToSpriter and
 * AddTextToWriter each handle this node and then recurse into SubWindow. TransPos instead follows
 * the separate Mount chain, applying this node's alignment, scale, rotation and position before
 * each mount's own. A hidden node skips its subwindows as well.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Rat.Gra;

namespace Rat.Wnd
{
	public class WindowBase
	{
		public float PosX;
		public float PosY;
		public float Rotation;

		public List<WindowBase> SubWindow = new List<WindowBase>();

		public AlignH AlignH;
		public AlignV AlignV;

		public WindowPhase WndPhase;

		public bool Visible = true;
		public bool RemoveMe = false;
		public float LifeTime = 0.0f;
		public float EffectTime = 0.0f;
		public float ScaleX = 1.0f;
		public float ScaleY = 1.0f;
		public float ColorR = 1.0f;
		public float ColorG = 1.0f;
		public float ColorB = 1.0f;
		public float ColorA = 1.0f;
		public WindowBase Mount = null;
		// 参照するメッシュ情報
		public string MeshName = "";

		// スプライトの基本情報
		public float Left = 0.0f;
		public float Right = 10.0f;
		public float Top = 10.0f;
		public float Bottom = 0.0f;
		public float UWidth = 1.0f;
		public float VWidth = 1.0f;
		public bool HasSprite = false;
		public float SpriteU = 0.0f;
		public float SpriteV = 0.0f;
		// テキスト情報
		public string Text = "";
		public float TextSize = 16.0f;

		public bool RemoveByTime = false;
		public bool RepeatEffet = false;
		public float InitialEffectTime = 1.0f;

		public WindowBase ()
		{
		}

		// update
		public virtual void Update(float subTime)
		{
			updateCommon(subTime);
			updateImpl(subTime);

			foreach(WindowBase sub in SubWindow)
			{
				sub.Update(subTime);
			}
		}

		protected virtual void updateCommon(float subTime)
		{
			// With RemoveByTime set, a LifeTime already at zero flags the window on its first
			// update; the flag only marks the window, and nothing here removes it.
			if(RemoveByTime)
			{
				// 表示時間を減らしていく
				if(LifeTime > 0)
				{
					LifeTime -= subTime;
				}
				// 表示時間がなくなったら自分を消す
				if(LifeTime <= 0)
				{
					RemoveMe = true;
				}
			}
			// エフェクト演出時間を減らしていく
			if(EffectTime > 0)
			{
				EffectTime -= subTime;
			}
			// エフェクト演出時間がなくなったら、エフェクトスイッチを殺す
			if(EffectTime <= 0)
			{
				// Repeating adds the period rather than resetting to it, so overshoot carries
				// over: −0.02 with a period of 1 becomes 0.98.
				if(RepeatEffet)
				{
					EffectTime += InitialEffectTime;
				}
				else
				{
					EffectTime = 0.0f;
				}
			}
		}

		// updateの内容
		protected virtual void updateImpl(float subTime)
		{
		}

		// 表示
		public virtual void Show()
		{
			// Showing or hiding restarts the effect timer only when the visible state actually
			// changes.
			if(Visible == false)
			{
				EffectTime = InitialEffectTime;
				Visible = true;
			}
		}

		// 不可視化
		public virtual void Hide()
		{
			if(Visible == true)
			{
				EffectTime = InitialEffectTime;
				Visible = false;
			}
		}

		public virtual void AddRectToSpriter(ref SpriteFact fact, string meshName)
		{
			if(!Visible)
			{
				return;
			}

			// Only windows bound to the mesh being built emit a quad, so each mesh pass collects
			// its own sprites.
			if (this.HasSprite && MeshName == meshName)
			{
				float posX0 = Left;
				float posY0 = Top;
				float posX1 = Left;
				float posY1 = Bottom;
				float posX2 = Right;
				float posY2 = Bottom;
				float posX3 = Right;
				float posY3 = Top;
				TransPos(ref posX0, ref posY0);
				TransPos(ref posX1, ref posY1);
				TransPos(ref posX2, ref posY2);
				TransPos(ref posX3, ref posY3);

				// Corners run 0 top-left, 1 bottom-left, 2 bottom-right, 3 top-right; the
				// triangles 0-1-3 and 1-2-3 give the top edge V = SpriteV and the bottom edge
				// SpriteV + VWidth.
				fact.AddTriangleColor(posX0, posX1, posX3, posY0, posY1, posY3,
						SpriteU, SpriteU, SpriteU + UWidth,
						SpriteV, SpriteV + VWidth, SpriteV,
						ColorR, ColorG, ColorB, ColorA);
				fact.AddTriangleColor(posX1, posX2, posX3, posY1, posY2, posY3,
						SpriteU, SpriteU + UWidth, SpriteU + UWidth,
						SpriteV + VWidth, SpriteV + VWidth, SpriteV,
						ColorR, ColorG, ColorB, ColorA);
			}


			foreach(WindowBase sub in SubWindow)
			{
				sub.AddRectToSpriter(ref fact, meshName);
			}
		}

		public virtual void AddTextToWriter(ref TextFact fact)
		{
			if(!Visible)
			{
				return;
			}

			if(Text != "")
			{
				// Transforming the origin and the point (TextSize, TextSize) and subtracting
				// cancels the translation and leaves the scaled size: TextSize 16 with ScaleX 2
				// gives a glyph width and spacing of 32.
				float textPosX0 = 0;
				float textPosY0 = 0;
				float textPosX1 = TextSize;
				float textPosY1 = TextSize;

				TransPos(ref textPosX0, ref textPosY0);
				TransPos(ref textPosX1, ref textPosY1);

				fact.AddTextWithColor(Text, textPosX0, textPosY0, textPosX1 - textPosX0, textPosY1 - textPosY0,
						textPosX1 - textPosX0,
						this.AlignH, this.AlignV, ColorR, ColorG, ColorB, ColorA);
			}


			foreach(WindowBase sub in SubWindow)
			{
				sub.AddTextToWriter(ref fact);
			}
		}

		// 図法変換を行う
		public void TransPos(ref float posX, ref float posY)
		{
			// 描画位置によるサイズ補正
			if (AlignH == AlignH.Left)
			{
				posX = posX - this.Left;
			}
			if (AlignH == AlignH.Center)
			{
				posX = posX - (Left + Right) * 0.5f;
			}
			if (AlignH == AlignH.Right)
			{
				posX = posX - Right;
			}

			if (AlignV == AlignV.Top)
			{
				posY = posY - Top;
			}
			if (AlignV == AlignV.Center)
			{
				posY = posY - (Top + Bottom) * 0.5f;
			}
			if (AlignV == AlignV.Bottom)
			{
				posY = posY - Bottom;
			}

			// Scale, rotation and translation follow the anchor shift. With Center, Left 0 and
			// Right 10, x 10 first becomes 5; ScaleX 2 and PosX 100 then turn it into 110.
			posX = posX * this.ScaleX;
			posY = posY * this.ScaleY;

			// 回転の影響を与える
			if (this.Rotation != 0)
			{
				float cos = Angle.CalcuX(Rotation);
				float sin = Angle.CalcuY(Rotation);
				float newX = posX * cos - posY * sin;
				float newY = posX * sin + posY * cos;
				posX = newX;
				posY = newY;
			}

			posX = posX + PosX;
			posY = posY + PosY;

			// The mount's transform is applied last, so this window's coordinates are treated as
			// local to its mount.
			if( this.Mount != null)
			{
				Mount.TransPos(ref posX, ref posY);
			}
		}
	}
}
