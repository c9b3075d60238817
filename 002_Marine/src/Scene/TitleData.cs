/*
 * Holds title-screen state: the parent GameData reference, the TitleView that TitleScene creates,
 * and two sprite factories over one image, which TitleScene draws in a normal pass and an additive
 * pass.
 */
using Rat;
using Rat.Scn;
using Rat.Gra;
using Rat.Wnd;
using Rat.Inp;
using Marine.Actor;
using Marine.View;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;

namespace Marine.Scene
{
	public class TitleData : SceneDataBase
	{
		public GameData parentDataRef;
		public TitleView TitleView = null;
		
		public SpriteFact TitleSpriter = 
			new SpriteFact (1024.0f, 1024.0f, "Sprite/tatile.png", "TitleSprite", true, 200);
		public SpriteFact TitleAddSpriter = 
			new SpriteFact (1024.0f, 1024.0f, "Sprite/tatile.png", "TitleSpriteAdd", true, 30);
		
		
		public TitleData (GameData parentData)
		{
			parentDataRef = parentData;
		}
	}
}
