/*
 * A static HUD sprite that cuts a 24 by 22 region at (488, 264) from the ViewSprite texture and
 * centres it on its position.
 */
namespace Marine.View
{
	public class CraftHealthIcon : Rat.Wnd.WindowBase
	{
		public CraftHealthIcon()
		{
			MeshName = "ViewSprite";
			HasSprite = true;

			SpriteU = 488f;                          //テクスチャ元の左上位置
			SpriteV = 264f;
			UWidth = 24f;                          //切り取る幅
			VWidth = 22f;                          //切り取る高さ

			//基準は中心固定
			Left = -UWidth/2.0f;
			Right = UWidth/2.0f;
			Bottom = -VWidth/2.0f;
			Top = VWidth/2.0f;
		}
	};
}
