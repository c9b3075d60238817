/*
 * Bundles four ProcTime instances, one each for frame, load, sprite-load and render time.
 */
using Rat;

namespace Rat.Gra
{
	// 描画系ステータス
	public class DrawStatus
	{
		public ProcTime FrameTime = new ProcTime();
		public ProcTime LoadTime = new ProcTime();
		public ProcTime LoadSpriteTime = new ProcTime();
		public ProcTime RenderTime = new ProcTime();
	}
}
