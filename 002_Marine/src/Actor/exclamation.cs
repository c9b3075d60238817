/*
 * A 3D marker that shows whether an enemy may have seen the player. The owner calls
 * UpdateExclamation every frame to keep it alive and to set its position and flags. updateImpl
 * counts LifeTime down and sets RemoveMe once it runs out, then picks the scale: a pop animation
 * while in sight, a shrink toward zero when out of sight, and zero whenever showing is false.
 */
namespace Marine.Actor {
	using Sce.PlayStation.Core;
	/// <summary>
	/// エネミーが視認している可能性を表す表示。
	/// </summary>
	public class Exclamation : World3DEffect {
		public const string MeshFilePath = "Actor/exclamation.txt";
		public const string MeshName = "exclamation@01_exclamation@1";

		public const float LargeScale = 2.0f;
		public const float AnimTime1 = 0.3f;
		public const float AnimTime2 = 0.2f;

		public Exclamation(float newScale) : base(MeshFilePath, MeshName, false, false) {
			normalScale = newScale;
		}
		protected override void updateImpl (float subTime) {
			// UpdateExclamation resets LifeTime to 0.1, so the marker is removed about 0.1 s after
			// its owner stops calling it.
			if (LifeTime > 0f) {
				LifeTime -= subTime;
			}
			else {
				RemoveMe = true;
			}

			// 視界内ならスケールを大きくする
			if (inSight) {

				// 一定時間かけて瞬閃する。
				showTIme += subTime;
				float newScale = 1f;
				if (showTIme < AnimTime1) {
					// The scale rises from 0 to 2 over AnimTime1 and then falls back to 1 over
					// AnimTime2; for example showTIme 0.15 gives 1.0, and 0.4 gives 2 - (0.1 /
					// 0.2) = 1.5.
					newScale = 0f + 2 * ((showTIme - 0f) / AnimTime1);
				}
				else if (showTIme < (AnimTime1 + AnimTime2)) {
					newScale = 2f - 1 * ((showTIme - AnimTime1) / AnimTime2);
				}
				else {
					newScale = 1f;
				}
				Scalse.X = newScale * normalScale;
				Scalse.Y = newScale * normalScale;
			}
			else{
				// 視界外ならなめらかにサイズ縮小
				showTIme = 0f;

				// Resetting showTIme above makes the pop replay from zero the next time the enemy
				// is in sight.
				Scalse.X = Rat.Calcu.GetCloseTo(Scalse.X, 0, 30 * subTime);
				Scalse.Y = Rat.Calcu.GetCloseTo(Scalse.Y, 0, 30 * subTime);
			}

			// 表示しない状態なら、サイズ０で表示
			if (showing == false) {
				// Applied last, so it overrides whatever either branch above set.
				Scalse.X = 0f;
				Scalse.Y = 0f;
			}
		}

		public void UpdateExclamation (float subTime, bool sight, bool show, float posX, float posY) {
			LifeTime = 0.1f;

			inSight = sight;
			showing = show;
			Pos.X = posX;
			Pos.Y = posY;
		}

		float normalScale = 1f;			// 画像リソースの大きさが定数固定なので、調整できるようにしておく。
		bool inSight = false;
		bool showing = false;
		float showTIme = 0f;
	};
}
