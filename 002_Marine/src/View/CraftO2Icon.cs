/*
 * A static HUD sprite that cuts a 24 by 38 region at (489, 285) from the ViewSprite texture and
 * centres it on its position.
 */
namespace Marine.View
{
	public class CraftO2Icon : Rat.Wnd.WindowBase
	{
		public CraftO2Icon()
		{
			MeshName = "ViewSprite";
			HasSprite = true;

			SpriteU = 489f;                          //テクスチャ元の左上位置
			SpriteV = 285f;
			UWidth  = 24f;                          //切り取る幅
			VWidth  = 38f;                          //切り取る高さ

			//基準は中心固定
			Left = -UWidth/2.0f;
			Right = UWidth/2.0f;
			Bottom = -VWidth/2.0f;
			Top = VWidth/2.0f;
		}
	};
}
