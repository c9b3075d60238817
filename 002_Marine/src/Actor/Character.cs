/*
 * Base for actors that carry health, hit cubes and timed status effects. Damage lowers Health and
 * removes the actor at zero. A slow and a tranquilizer dose are kept with countdowns that a
 * per-frame caller advances through UpdateSlow and UpdateTranquil. Hit cubes hold offsets from
 * Pos; updateHitCubes recomputes them from rotation, scale and bone matrices, and CheckColl and
 * CheckCollvsColl read them.
 */
using System;
using System.Collections.Generic;

using Sce.PlayStation.Core;

using Rat;

using Marine.Actor;


namespace Marine.Actor {
	public abstract class Character : WorldActor {
		public int MaxHealth = 900;

		public int Health = 777;

		public float WoundTime;
		public float SlowTime;
		public bool Sleeping;
		public float TranquilStore;
		public float TranquilTime;
		public float TranquilImmuneTime;
		public float LitTime;
		public float ShowShadowTime;
		public Boolean ShownByCQSonar;

		public List<HitCube> hitCubes = new List<HitCube>();

		public float SlowRatio = 1.0f;
		public bool ShowBody = true;

		public float ShadowColorR = 1;
		public float ShadowColorG = 1;
		public float ShadowColorB = 1;
		public float ShadowColorA = 1;

		/// <summary>
		/// initializeImpl runs last, after position, angle and health are set; because it is called
		/// from inside the base constructor, a derived constructor's own body has not run yet at
		/// that point.
		/// </summary>
		public Character(Side newSide, float newPosX, float newPosY, float newAngleRad, int newMaxHealth, String defName, String objDefName, bool texAlpha, bool verAlpha)
			:base(newSide, defName, objDefName, texAlpha, verAlpha) {
			Pos.X = newPosX;
			Pos.Y = newPosY;
			Angle.Rad = newAngleRad;
			shapeFishQuat();
			MaxHealth = newMaxHealth;
			Health = newMaxHealth;
			initializeImpl();
		}

		protected abstract void initializeImpl();

		// ライト
		public virtual void SetLit() {
			this.LitTime = 0.05f;
		}

		// 攻撃を受けた際に呼び出されます．
		public virtual void HitAttack(int damage, WorldActor attackerRef, float srcPosX, float srcPosY, float originX, float originY) {
			// Health has no lower clamp here, but the base die sets it back to 0: with 50 health
			// and 80 damage it goes to -30, then ends at 0 with RemoveMe set.
			Health -= damage;
			if (Health <= 0) {
				die();
			}

			// ダメージ監視用ウィンドウの表示時間を指定
			WoundTime = 0.2f;
		}

		// 円が重なっているか調べます．
		public bool CheckCollvsColl(Character target) {
			foreach (HitCube hitCube in hitCubes) {
				bool ret = target.CheckColl(Pos.X + hitCube.posX, Pos.Y + hitCube.posY, Pos.Z + hitCube.posZ, hitCube.radius);
				if (ret) { return true; }
			}
			return false;
		}

		// 円が重なっているか調べます．
		public bool CheckColl(float targetX, float targetY, float targetZ, float targetRadius) {
			foreach (HitCube hitCube in hitCubes) {
				float sumRadius = hitCube.radius + targetRadius;
				// The Calcu.Squares2D result is compared with the squared sum of radii, so no
				// square root is taken: radii 3 and 2 overlap when that value is under 25.
				if (Calcu.Squares2D(Pos.X + hitCube.posX, Pos.Y + hitCube.posY, targetX, targetY) < sumRadius*sumRadius && Math.Abs(Pos.Z - hitCube.posZ) < sumRadius) {
					return true;
				}
			}
			return false;
		}

		public virtual void SetSlow(float newRatio, float newTime) {
			// A new slow is taken only if its ratio is no larger than the current one, and its
			// duration can only lengthen the remaining time; with 0.5 active, a 0.7 request is
			// dropped, time included.
			if (SlowRatio >= newRatio) {
				SlowRatio = newRatio;
				if (SlowTime < newTime) {
					SlowTime = newTime;
				}
			}
		}

		public virtual void UpdateSlow(float subTime) {
			if (SlowTime > 0.0f) {
				SlowTime -= subTime;
			}
			if (SlowTime <= 0.0f) {
				SlowRatio = 1.0f;
			}
		}

		public virtual void StoreTranquil(float damage) {
			if (Sleeping) {
				return;
			}

			if (TranquilImmuneTime > 0.0f) {
				return;
			}

			TranquilStore += damage;
			
			// トランキライザの許容量（タフネス）
			if ((int)TranquilStore >= MaxHealth) {
				this.Sleeping = true;
				this.TranquilTime = 10.0f;
				this.TranquilImmuneTime = 10.0f;
				this.TranquilStore = 0.0f;
			}
		}

		public virtual void UpdateTranquil(float subTime) {
			// 麻酔にかかっているなら、時間を減らす
			if (Sleeping) {
				TranquilTime -= subTime;
				if (TranquilTime <= 0.0f) {
					this.Sleeping = false;
				}
			} else {
				// Immunity counts down only while awake, so its 10 seconds start after waking.
				TranquilImmuneTime -= subTime;
				if (TranquilImmuneTime < 0.0f) {
					TranquilImmuneTime = 0.0f;
				}
			}
		}

		protected virtual void die() {
			Health = 0;
			RemoveMe = true;
		}




		// 当たり判定Cubeの更新処理
		protected virtual void updateHitCubes() {
			// Cube positions are offsets from Pos, since CheckColl adds Pos back; attitude
			// combines the quaternion rotation with Scalse.
			Matrix4 attitude = Quat.ToMatrix4() * Matrix4.Scale(Scalse);
			foreach (HitCube hitCube in hitCubes) {
				// ボーンに紐付いていない（上の階層から参照していない）かどうか
				if (hitCube.BoneIndex >= 0) {
					// モーションが設定されていないか
					if (MotPosture.IsModtionSet() == false) {
						// ローカル位置に果敢転送
						Calcu.TransPos(ref hitCube.posX, ref hitCube.posY, ref hitCube.posZ,
							attitude, hitCube.localPosX, hitCube.localPosY, hitCube.localPosZ);
					} else {
						// ローカル位置に果敢転送
						Matrix4 motMat = MotPosture.GetMotMatsRef()[hitCube.BoneIndex];

						Calcu.TransPos(ref hitCube.posX, ref hitCube.posY, ref hitCube.posZ,
							attitude * motMat, hitCube.localPosX, hitCube.localPosY, hitCube.localPosZ);
					}
				}
			}
		}
	}
}
