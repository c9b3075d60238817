/*
 * Runs the player's craft once per update. Gamepad sticks turn and move it, the right trigger
 * fires the selected weapon, and holding the left button charges a boost. Oxygen drains over time,
 * and hits cost health, start a short invincibility and knock the craft back. updateImpl calls the
 * steps in a fixed order, and updateMoving reads BoostTime and BoostChargeTime as updateBoost left
 * them on the previous update. Shells and effects go into the shared CoreData lists.
 */
using System;
using System.Collections.Generic;
using Marine.View;
using Rat.Inp;
using Rat.Snd;
using Marine.Gear;


namespace Marine.Actor
{
	public class PlayerCraft : Character
	{
		/// <summary>
		/// Fixed switches for boost behaviour. Releasing is not required to launch a charged boost,
		/// and the stick cannot move the craft while charging. Once a charge starts it continues
		/// even after the button is let go.
		/// </summary>
		static bool BoostReleasingStart = false;
		static bool BoostChargingMoveAble = false;
		static bool BoostAutoStart = true;

		public bool LightPowerON = true;

		public static void GetMeshPathes(ref HashSet<string> list)
		{
			list.Add(PlayerCraft.MeshFilePath);
		}

		public const string MeshFilePath = "Actor/player.txt";
		public const string MeshName = "Plane";

		public const string MotionIDCatch = "Catch";
		public const string MotionIDWalk = "Walk";

		public const int BaseMaxHealth = 300;
		public const int MaxHealthPerScale = 100;
		public const int MaxScaleCount = 20;
		/// <summary>
		/// 300 + 100 * 20 = 2300.
		/// </summary>
		public const int MaxMaxHealth = BaseMaxHealth + MaxHealthPerScale * MaxScaleCount;

		public const float InvincibleTime = 1.0f;
		
		/// <summary>
		/// Added to O2Time each second; every whole unit removes one point of O2 from the
		/// inventory.
		/// </summary>
		public const float O2ConsumeKgPerSec = 2.0f;



		public const float HitRadius = 2.0f;
		
		public const float MaxMoveSpeed = 30.0f;
		public const float ReduceSpeed = 100.0f;

		public float ReloadTime = 0.0f;

		public const float RotateSpeed = 9.3f;
		public float MoovingX = 0.0f;
		public float MoovingY = 0.0f;
		/// <summary>
		/// Turning eases in: RotateRatio builds up while the angle gap is non-zero. Only an exact
		/// zero gap resets it; it keeps its value when the stick is released.
		/// </summary>
		public float RotateRatio = 0.0f;
		public bool LastRotateValid = false; 
		public float LastRotateX = 0.0f;
		public float LastRotateY = 0.0f;
		/// <summary>
		/// Grows while the right stick is held and wraps to 0 after one second; it is reset when
		/// the stick is released.
		/// </summary>
		private float RotateTime = 0.0f;
		/// <summary>
		/// Holds fractional oxygen use; the boost adds its cost here too, so updateO2 drains it.
		/// </summary>
		private float O2Time = 0.0f;

		private float InvincibleTimeCount = 0.0f;

		public const float KnockBaclAccele = 40.0f;
		public const float KnockBaclMaxSpeed = 80.0f;

		/// <summary>
		/// A charge must last more than 0.5 s to launch a boost. The boost then lasts 1.6 s, with
		/// forward thrust only during its first 1.0 s.
		/// </summary>
		private const float BoostChargeMaxTime = 0.5f;
		private const float BoostAccelTime = 1.0f;
		private const float BoostCoolDownMaxTime = 1.6f;

		private const float BoostAccelerate = 360.0f;
		private const float BoostSpeed = 80.0f;
		private const float BoostChargeO2Consume = 0.0f;
		private const float BoostO2Consume = 5.0f;
		private const float BoostRotateSpeed = 3.0f;

		public float BoostChargeTime = 0.0f;
		public float BoostTime = 0.0f;

		private bool inCurrent = false;
		private float currentPosX = 0.0f;
		private float currentPosY = 0.0f;
		private float movingSoundTime = 0.0f;

		private float analogLX = 0.0f;
		private float analogLY = 0.0f;
		private float analogRX = 0.0f;
		private float analogRY = 0.0f;

		public PlayerCraft(float newPosX, float newPosY, float newAngleRad)
			: base(Side.Player, newPosX, newPosY, newAngleRad, BaseMaxHealth,PlayerCraft.MeshFilePath, PlayerCraft.MeshName, false, false)
		{
		}

		#region Update
		/// <summary>
		/// One hit sphere of radius 2 at the craft's origin.
		/// </summary>
		protected override void initializeImpl()
		{
			hitCubes.Add(new HitCube(PlayerCraft.HitRadius, 0.0f, 0.0f, 0.0f, -1));
		}

		/// <summary>
		/// The target point of the current is used in updateMoving, where a move is undone if it
		/// does not bring the craft closer to that point.
		/// </summary>
		public void SetWaterCurrent(bool newInCurrent, float newTargetX, float newTargetY)
		{
			inCurrent = newInCurrent;
			currentPosX = newTargetX;
			currentPosY = newTargetY;
		}
		public bool IsInWaterCurrent()
		{
			return inCurrent;
		}
		protected override void updateImpl(float subTime)
		{
			setMotion(PlayerCraft.MotionIDWalk, 0.0f, false, true);
			
			updateMoving(subTime);
			updateFiring(subTime);
			updateBoost(subTime);
			updateLighting(subTime);
			updateO2(subTime);
			updateInvincible(subTime);
			updateAnimation(subTime);
			updateHitCubes();

			// Friction is applied last, after all steps have used this update's velocity.
			reduceSpeed(PlayerCraft.ReduceSpeed * subTime);
		}



		private void updateMoving(float subTime)
		{
			float originalX = Pos.X;
			float originalY = Pos.Y;

			analogLX = GPad.Instance().GetAnalogLX();
			analogLY = GPad.Instance().GetAnalogLY();
			analogRX = GPad.Instance().GetAnalogRX();
			analogRY = GPad.Instance().GetAnalogRY();

			
			// Rotate Crafts
			if (analogRX * analogRX + analogRY * analogRY > 0.8f * 0.8f)
			{
				this.RotateTime += subTime;
				if (RotateTime > 1.0f)
				{
					RotateTime = 0.0f;
				}

				float angleX = analogRX;
				// Stick Y is negated to match world Y, the same as the movement code does below.
				float angleY = -analogRY;

				float angle = Rat.Angle.CalcuRad(angleX, angleY);
				float subAngle = Rat.Angle.GetSubRad(Angle.Rad, angle);

				float rotateRatio1 = 0.0f;

				if (Math.Abs(subAngle) == 0.0f)
				{
					RotateRatio = 0.0f;

					rotateRatio1 = 0.0f;
				}
				else
				{
					// A non-negative sense setting picks a ratio from the enum; larger ratios make
					// RotateRatio reach 1 faster. A negative setting uses the boost-rate ramp in
					// the else branch.
					if (CoreData.CraftRotateSense >= 0)
					{
						float senseRatio = 1.0f;

						if (CoreData.CraftRotateSense == (int)RotateSense.Hard)
						{
							senseRatio = 5.0f;
						}
						if (CoreData.CraftRotateSense == (int)RotateSense.Slow)
						{
							senseRatio = 3.0f;
						}
						if (CoreData.CraftRotateSense == (int)RotateSense.SlowNormal)
						{
							senseRatio = 2.0f;
						}
						if (CoreData.CraftRotateSense == (int)RotateSense.FastNormal)
						{
							senseRatio = 1.3f;
						}
						if (CoreData.CraftRotateSense == (int)RotateSense.Normal)
						{
							senseRatio = 1.0f;
						}
						if (CoreData.CraftRotateSense == (int)RotateSense.Fast)
						{
							senseRatio = 0.7f;
						}
						if (CoreData.CraftRotateSense == (int)RotateSense.Light)
						{
							senseRatio = 0.5f;
						}

						RotateRatio += senseRatio * Math.Abs(subAngle) * subTime;
						if (RotateRatio > 1.0f)
						{
							RotateRatio = 1.0f;
						}
				
						// The ratio is squared for a slow start. At Normal, a 1-radian gap and
						// subTime 0.1, the ratio is 0.1 and the squared value 0.01, giving a turn
						// speed of 9.3 * 0.01 = 0.093.
						rotateRatio1 = RotateRatio * RotateRatio;
					}
					else
					{
						RotateRatio += BoostRotateSpeed * Math.Abs(subAngle) * subTime;
						RotateRatio *= VSDefs.Anim.linner(0.25f, 1.0f, RotateTime, 0.2f);

						if (RotateRatio > 1.0f)
						{
							RotateRatio = 1.0f;
						}

						rotateRatio1 = RotateRatio;
					}

				}


				float rotateSpeed = RotateSpeed * rotateRatio1;


				if (BoostTime > 0.0f)
				{
					// During a boost the turn speed is fixed at 3.0 regardless of the sense
					// setting.
					rotateSpeed = BoostRotateSpeed;
				}

				FaceToGradually(angleX, angleY, rotateSpeed * subTime);
			}
			else
			{
				this.RotateTime = 0.0f;
			}
			
			bool isBlade = false;
			float bladeSize = 0.1f;
			float bladeSpeed = 0.0f;
			float bladeOffset = 0.0f;

			// This is measured before MoovingX/Y are updated below, so it reflects the previous
			// update's stick movement.
			float mooveSize = (float)Math.Sqrt(MoovingX * MoovingX + MoovingY * MoovingY);

			// Stick movement is blocked while a boost is charging; the craft stays still and emits
			// bubbles instead.
			if (BoostChargeTime <= 0.0f && BoostChargingMoveAble == false)
			{
				// Move
				if (analogLX != 0.0f || analogLY != 0.0f)
				{
					float angle = Rat.Angle.CalcuRad(analogLX, analogLY);
					float magnify = (float)Math.Sqrt(Rat.Calcu.Squares2D(0.0f, 0.0f, analogLX, analogLY));
					
					if (magnify < 0.1f) // If analog small
					{
						magnify = 0.0f;
					}
					else
					{
						magnify -= 0.1f;
						// Rescales the 0.1–1.0 stick range to 0–1 (1.1111112 is 1 / 0.9); a raw
						// tilt of 0.55 becomes 0.5.
						magnify *= 1.1111112f; 
					}

					// For guide
					if (GPad.Instance().CheckScanCross() && magnify > 0.4f)
					{
						// Holding the scan-cross button limits movement to 40% of full speed.
						magnify = 0.4f;
					}

					analogLX = magnify * Rat.Angle.CalcuX(angle);
					analogLY = magnify * Rat.Angle.CalcuY(angle);

					MoovingX = analogLX * PlayerCraft.MaxMoveSpeed;
					MoovingY = -analogLY * PlayerCraft.MaxMoveSpeed;

					if (Config.Debug && Config.DebugFreeMove)
					{
						Pos.X += MoovingX * subTime * 8.0f;
						Pos.Y += MoovingY * subTime * 8.0f;
					}
					else
					{
						moveAlongWall(MoovingX * subTime, MoovingY * subTime);
					}

					// A cheap value taken from the position: when the integer of (|x| + |y|) * 100
					// is not divisible by 4, a bubble is spawned, so about three positions in four
					// emit one.
					if ((int)(Math.Abs(Pos.X) * PlayerCraft.ReduceSpeed + Math.Abs(Pos.Y) * PlayerCraft.ReduceSpeed) % 4 != 0)
					{
						isBlade = true;
						bladeSize = 0.1f;
						bladeSpeed = 8.0f * mooveSize / PlayerCraft.MaxMoveSpeed;
						bladeOffset = mooveSize;
					}

					movingSoundTime += subTime;
					if (movingSoundTime > 0.5f)
					{
						movingSoundTime -= 0.5f;
						// The same position value, taken mod 3, picks one of three engine sounds,
						// played at most once per 0.5 seconds of movement.
						int rand = (int)(Math.Abs(Pos.X) * PlayerCraft.ReduceSpeed + Math.Abs(Pos.Y) * PlayerCraft.ReduceSpeed) % 3;
						if (rand == 0)
						{
							SoundEffecter.PlaySound(201, 0.2f);
						}
						if (rand == 1)
						{
							SoundEffecter.PlaySound(202, 0.2f);
						}
						if (rand == 2)
						{
							SoundEffecter.PlaySound(203, 0.2f);
						}
					}
				}
				else
				{
					MoovingX = 0.0f;
					MoovingY = 0.0f;
				}
				
			}
			else
			{
				MoovingX = 0.0f;
				MoovingY = 0.0f;

				isBlade = true;
				bladeSize = 0.1f;
				bladeSpeed = 10.0f;
				bladeOffset = 15.0f;
			}

			// Boost!
			if (BoostTime > 0.0f)
			{
				isBlade = true;
				// Boost bubbles start at scale 2 instead of 0.1, so they are far larger than
				// normal bubbles.
				bladeSize = 2.0f;
				bladeSpeed = 4.0f;
				bladeOffset = 15.0f;
			}

			// Blade effect
			if (isBlade)
			{
				float dirX = -1.0f + 2.0f * MarineRandom.GetFloat();
				float dirY = -1.0f + 2.0f * MarineRandom.GetFloat();

				BladeCavitation cav = new BladeCavitation(bladeSize, bladeSpeed);
				// The bubble starts 1.4 units behind the craft, opposite its facing direction, and
				// drifts by the random direction scaled by bladeOffset * 0.1.
				cav.Pos.X = Pos.X - Angle.GetX() * 1.4f;
				cav.Pos.Y = Pos.Y - Angle.GetY() * 1.4f;
				cav.Pos.Z = 0.0f;
				cav.Angle.Rad = -3.14f + 6.2f * MarineRandom.GetFloat();
				cav.Veloc.X = -bladeOffset * (dirX * 0.1f);
				cav.Veloc.Y = -bladeOffset * (dirY * 0.1f);

				CoreData.Effects.Add(cav);
			}

			// Knockback and boost velocity are applied after stick movement, and also go through
			// wall collision.
			moveAlongWall(Veloc.X * subTime, Veloc.Y * subTime);

			if (inCurrent)
			{
				float prevDist = Rat.Calcu.Squares2D(originalX, originalY, currentPosX, currentPosY);
				float dist = Rat.Calcu.Squares2D(Pos.X, Pos.Y, currentPosX, currentPosY);

				// While in a current, the whole update's move is undone unless it ended closer to
				// the current's target point than where the update began.
				if (dist >= prevDist)
				{
					Pos.X = originalX;
					Pos.Y = originalY;
				}
			}

		}





		/// <summary>
		/// Calls to this method are compiled only when RATDEBUG is defined. A touch always sets the
		/// right stick; outside the central 0.1 box it also sets the left stick.
		/// </summary>
		[System.Diagnostics.ConditionalAttribute("RATDEBUG")]
		private void updateTouchMoving()
		{
			bool isTouch;
			float posRelX;
			float posRelY;

			Rat.Inp.GPad.Instance().GetTouchingPos(out isTouch, out posRelX, out posRelY);
			if (isTouch)
			{
				if (posRelX > -0.1f && posRelX < 0.1f && posRelY > -0.1f && posRelY < 0.1f)
				{
					analogRX = posRelX * 5.0f;
					analogRY = posRelY * 5.0f;
				}
				else
				{
					analogRX = posRelX * 5.0f;
					analogRY = posRelY * 5.0f;
					analogLX = posRelX * 2.0f;
					analogLY = posRelY * 2.0f;
				}

				
			}
		}
		
		private void updateFiring(float subTime)
		{
			CoreData.Inventory.UpdateReload(subTime);
		
			
			// Firing stops early if nothing is selected, the slot has no weapon, or that slot is
			// still reloading.
			if(GPad.Instance().CheckTrigR())
			{
				int selection = CoreData.Inventory.GetSelectionIndex();
				if(selection < 0)
				{
					return;
				}
				
				int weaponI = CoreData.Inventory.GetEquipRef(selection).WeaponIndex;
				if(weaponI < 0)
				{
					return;	
				}
				
				if( CoreData.Inventory.GetEquipRef(selection).ReloadTime > 0.0f)
				{
					return;	
				}

				int consume = 1;

				if (Config.Debug && Config.DebugInvincible)
				{
					if (CoreData.Inventory.GetAmmoCount(selection) <= 1)
					{
						// In debug invincibility the last round is not consumed, so ammo never
						// drops below one.
						consume = 0;	
					}
				}

				if (CoreData.Inventory.LoseAmmo(consume) == false)
				{
					// Sound 11 plays when LoseAmmo reports no ammo to spend.
					SoundEffecter.PlaySound(11, 0.7f);
				}
				else
				{

					Weapon w = CoreData.Inventory.GetSelectedWeaponRef();

					float reloadRatio = 0.0f;

					if (w.WType == WeaponType.Burst)
					{
						Shell s = new ShellBurst(Pos.X, Pos.Y, Angle.Rad, w);
						CoreData.Shells.Add(s);

						reloadRatio = 0.2f;
					}
					if (w.WType == WeaponType.Spread)
					{
						Shell s = new ShellSpread(Pos.X, Pos.Y, Angle.Rad, w);
						CoreData.Shells.Add(s);

						reloadRatio = 0.8f;
					}
					if (w.WType == WeaponType.Homing)
					{
						Shell s = new ShellHoming(Pos.X, Pos.Y, Angle.Rad, w);
						CoreData.Shells.Add(s);

						reloadRatio = 1.0f;
					}
					if (w.WType == WeaponType.Explosive)
					{
						Shell s = new ShellExplosive(Pos.X, Pos.Y, Angle.Rad, w);
						CoreData.Shells.Add(s);

						reloadRatio = 2.0f;
					}
					if (w.WType == WeaponType.Mine)
					{
						Shell s = new ShellMine(Pos.X, Pos.Y, Angle.Rad, w);
						CoreData.Shells.Add(s);

						reloadRatio = 1.0f;
					}

					int highRateCount = w.GetModTotalLevel(Modifier.HighRate);
					for (int i = 0; i < highRateCount; i++)
					{
						// Each HighRate level cuts the reload ratio by 40%; an Explosive weapon
						// (2.0) with two levels reloads at 2.0 * 0.6 * 0.6 = 0.72.
						reloadRatio *= 0.6f;
					}

					CoreData.Inventory.BeginReload(reloadRatio);
				}

				
			}
				
			
		}
		
		private void updateBoost(float subTime)
		{
			// A boost is running: count it down and push forward only in its first second, that is
			// while 1.6 − BoostTime is under 1.0.
			if (BoostTime > 0.0f)
			{
				BoostTime -= subTime;
				if (BoostTime < 0.0f)
				{
					BoostTime = 0.0f;
				}

				if (PlayerCraft.BoostCoolDownMaxTime - BoostTime < PlayerCraft.BoostAccelTime)
				{
					// No boost thrust is applied inside a water current.
					if (inCurrent == false)
					{
						accelerateForward(PlayerCraft.BoostAccelerate * subTime, PlayerCraft.BoostSpeed);
					}
				}
			}
			else
			{
				// Start boost
				if (BoostChargeTime > PlayerCraft.BoostChargeMaxTime)
				{
					// Release boost
					if (BoostReleasingStart == false || GPad.Instance().CheckScanL() == false)
					{
						BoostTime = PlayerCraft.BoostCoolDownMaxTime;
						// The boost's oxygen cost is added at once; updateO2 runs later in the
						// same update and drains all of it.
						O2Time += PlayerCraft.BoostO2Consume;

						BoostChargeTime = 0.0f;
						SoundEffecter.PlaySound(205, 1.0f);
						
					}
				}
				
				// Check charging boost
				if( GPad.Instance().CheckScanL())
				{
					if (BoostChargeTime <= 0.0f)
					{
						SoundEffecter.PlaySound(204,1.0f);
					}

					O2Time += PlayerCraft.BoostChargeO2Consume * subTime;
					BoostChargeTime += subTime;
					// Returning here keeps the charge time from being reset below.
					return;
				}
				else
				{
					// With auto-start on, letting go mid-charge keeps the charge going until it
					// launches.
					if (BoostAutoStart && BoostChargeTime > 0.0f)
					{
						O2Time += PlayerCraft.BoostChargeO2Consume * subTime;
						BoostChargeTime += subTime;
						return;
					}

					BoostChargeTime = 0.0f;
				}
			}
			
		}
		
		private void updateLighting(float subTime)
		{
			if (GPad.Instance().CheckTrigCircle())
			{
				if (LightPowerON)
				{
					LightPowerON = false;
				}
				else
				{
					LightPowerON = true;
				}
			}
		}

		private void updateO2(float subTime)
		{
			O2Time += PlayerCraft.O2ConsumeKgPerSec * subTime;
			// The loop removes one O2 point per whole unit stored, so a frame after a boost
			// removes several points together.
			while (O2Time > 1.0f)
			{
				int consume = 1;

				if (Config.Debug && Config.DebugInvincible)
				{
					if (CoreData.Inventory.GetO2() == 1)
					{
						consume = 0;
					}
				}

				CoreData.Inventory.SetO2(CoreData.Inventory.GetO2() - consume);
				O2Time -= 1.0f;
			}
		}
		
		private void updateInvincible(float subTime)
		{
			// While invincible the craft blinks; InvincibleTimeCount only counts down while it is
			// positive.
			if (InvincibleTimeCount > 0)
			{
				Blink = true;
				InvincibleTimeCount -= subTime;
				return;
			}

			Blink = false;
		}
		#endregion

		#region Event
		public override void HitAttack(int damage, WorldActor attackerRef, float srcPosX, float srcPosY, float originX, float originY)
		{

			// Damage, the hit sound and a fresh one-second invincibility happen only outside
			// invincibility, but knockback below happens on every hit.
			if (InvincibleTimeCount <= 0.0f)
			{


				Health -= damage;
				if (Health <= 0)
				{
					Health = 0;
				}
				// Debug invincibility keeps health at one instead of zero.
				if (Config.Debug && Config.DebugInvincible && Health <= 0)
				{
					Health = 1;
				}

				InvincibleTimeCount = PlayerCraft.InvincibleTime;

				SoundEffecter.PlaySound(102, 0.6f);
			}


			float knockAngle = Rat.Angle.CalcuRad(srcPosX - Pos.X, srcPosY - Pos.Y);


			// The velocity is replaced, not added to, pointing away from the hit source at 40
			// units per second.
			Veloc.X = -PlayerCraft.KnockBaclAccele * Rat.Angle.CalcuX(knockAngle);
			Veloc.Y = -PlayerCraft.KnockBaclAccele * Rat.Angle.CalcuY(knockAngle);
		}
		#endregion


		public void UpdateMaxHealth(int scaleCount)
		{
			// scaleCount is not clamped here; 5 scales give 300 + 500 = 800.
			this.MaxHealth = BaseMaxHealth + MaxHealthPerScale * scaleCount;
		}

		public void Explode()
		{
			Explosion e = new Explosion();

			e.Pos.X = Pos.X + 3.0f;
			e.Pos.Y = Pos.Y + 1.0f;
			e.Pos.Z = 0.0f;
			// The four explosions sit at fixed offsets around the craft. This first one is rotated
			// by MaxMoveSpeed, used as 30 degrees.
			e.Angle.RotateDeg(PlayerCraft.MaxMoveSpeed);
			CoreData.Effects.Add(e);

			e = new Explosion();
			e.Pos.X = Pos.X - 1.0f;
			e.Pos.Y = Pos.Y + 5.0f;
			e.Pos.Z = 0.0f;
			e.Angle.RotateDeg(-30.0f);
			CoreData.Effects.Add(e);

			e = new Explosion();
			e.Pos.X = Pos.X - 5.0f;
			e.Pos.Y = Pos.Y + 1.0f;
			e.Pos.Z = 0.0f;
			e.Angle.RotateDeg(60.0f);
			CoreData.Effects.Add(e);

			e = new Explosion();
			e.Pos.X = Pos.X + 1.0f;
			e.Pos.Y = Pos.Y - 3.0f;
			e.Pos.Z = 0.0f;
			e.Angle.RotateDeg(-60.0f);
			CoreData.Effects.Add(e);
		}


		public void FallToGround(float subTime)
		{
			// Vertical velocity moves toward −100 by at most 55 per second while friction slows
			// the craft; this also turns off the light of the craft in CoreData.PCraftRef.
			Veloc.Y = Rat.Calcu.GetCloseTo(Veloc.Y, -100.0f, 55.0f * subTime);

			moveInSpcae(Veloc.X * subTime, Veloc.Y * subTime);

			CoreData.PCraftRef.LightPowerON = false;

			reduceSpeed(50.0f * subTime);
		}
		
	}

}
