using System;
using System.Collections.Generic;
using Rat;
using Rat.Snd;
using Marine.Actor;
using Marine.Gear;
using Marine.Map;
using Marine.View;

namespace Marine.Scene
{
	/// <summary>
	/// Enemies, drops and pick-ups: spawning from the spawn map, capturing what the craft touches, the artifact radar.
	/// </summary>
	public partial class MarineMain
	{
		/// <summary>
		/// Oxygen one O2 tank gives, as far as the load limit allows.
		/// </summary>
		private const int O2DropCount = 50;

		/// <summary>
		/// The radar starts this long after an artifact is detected.
		/// </summary>
		private const float DetectionDelayTime = 1.5f;

		/// <summary>
		/// Each enemy point of the spawn cells around the craft spawns its enemy once, when it
		/// comes within Config.ActiveWorldHalfWidth of the craft, the range in which actors are
		/// active, so it appears just outside the view.
		/// </summary>
		protected void updateSpawn ()
		{
			PlayerCraft craft = CoreData.PCraftRef;
			int centerX = MapDef.XToIndex (craft.Pos.X);
			int centerY = MapDef.YToIndex (craft.Pos.Y);
			for (int y = Math.Max (centerY - 1, 0); y <= Math.Min (centerY + 1, MapDef.MaxIndexY ()); y++) {
				for (int x = Math.Max (centerX - 1, 0); x <= Math.Min (centerX + 1, MapDef.MaxIndexX ()); x++) {
					foreach (SpawnPoint point in CoreData.SpawnDef.Areas [y] [x].EPoints) {
						if (CoreData.Spawned.ContainsKey (point.ID)
							|| Math.Abs (point.PosX - craft.Pos.X) >= Config.ActiveWorldHalfWidth
							|| Math.Abs (point.PosY - craft.Pos.Y) >= Config.ActiveWorldHalfWidth) {
							continue;
						}
						CoreData.Spawned [point.ID] = true;
						EnemyBase enemy = createEnemy (point.EnemyDefIndex, point.PosX, point.PosY, point.AngleRad);
						if (enemy != null) {
							CoreData.Chars.Add (enemy);
						}
					}
				}
			}
		}

		/// <summary>
		/// The enemy of an @E&lt;n&gt; point: n is the id the enemy's constructor passes, plus 1000
		/// times the variant for the classes that share an id. An unknown n places nothing.
		/// </summary>
		private static EnemyBase createEnemy (int n, float posX, float posY, float angleRad)
		{
			switch (n) {
			case 1: return new Curvy (posX, posY, angleRad);
			case 1001: return new NamedCurvy (posX, posY, angleRad);
			case 2: return new Quiet (posX, posY, angleRad);
			case 3: return new Spikey (posX, posY, angleRad);
			case 1003: return new NamedSpikey (posX, posY, angleRad);
			case 4: return new ZigZag (posX, posY, angleRad);
			case 1004: return new NamedZigZag (posX, posY, angleRad);
			case 5: return new Shuttle (posX, posY, angleRad);
			case 1005: return new TinyShuttle (posX, posY, angleRad);
			case 6: return new Fatty (posX, posY, angleRad);
			case 7: return new Flying (posX, posY, angleRad);
			case 1007: return new TinyFlying (posX, posY, angleRad);
			case 8: return new Withdrawn (posX, posY, angleRad);
			case 9: return new Ambusher (posX, posY, angleRad);
			case 10: return new Shooter (posX, posY, angleRad);
			case 1010: return new NamedShooter (posX, posY, angleRad);
			case 11: return new Sting (posX, posY, angleRad);
			case 1011: return new TinySting (posX, posY, angleRad);
			case 2011: return new Silent (posX, posY, angleRad);
			case 3011: return new NamedSilent (posX, posY, angleRad);
			case 12: return new RiseUp (posX, posY, angleRad);
			case 13: return new Suicide (posX, posY, angleRad);
			case 15: return new ArmedBurst (posX, posY, angleRad);
			case 16: return new ArmedHoming (posX, posY, angleRad);
			case 17: return new ArmedExplosive (posX, posY, angleRad);
			case 104: return new Melee (posX, posY, angleRad);
			case 107: return new Ranged (posX, posY, angleRad);
			case 108: return new Hybrid (posX, posY, angleRad);
			default: return null;
			}
		}

		/// <summary>
		/// Captures what the craft's hit sphere touches: a drop within Drop.CollToOtherDrop, the
		/// spacing drops keep, and a scale, artifact or music disc likewise. A drop the inventory
		/// cannot take stays where it is. Scales, artifacts and discs already in the record are
		/// taken away unseen.
		/// </summary>
		protected void updatePickups ()
		{
			PlayerCraft craft = CoreData.PCraftRef;
			foreach (Drop drop in CoreData.Drops) {
				if (!drop.Captured && craft.CheckColl (drop.Pos.X, drop.Pos.Y, drop.Pos.Z, Drop.CollToOtherDrop)) {
					captureDrop (drop);
				}
			}

			foreach (Scale scale in CoreData.Scales) {
				if (CoreData.ScalesStat.ContainsKey (scale.ID)) {
					scale.RemoveMe = true;
				} else if (craft.CheckColl (scale.Pos.X, scale.Pos.Y, scale.Pos.Z, Drop.CollToOtherDrop)) {
					CoreData.ScalesStat [scale.ID] = 1;
					scale.RemoveMe = true;
					craft.UpdateMaxHealth (countRecorded (CoreData.ScalesStat));
					mainData.ScaleCapt = true;
					mainData.NoticeView.AddMessageWithSound (Language.Words ["スケール入手"], MarineSE.NoticeBID);
				}
			}

			foreach (Artifact artifact in CoreData.Artifacts) {
				if (CoreData.ArtifactsStat.ContainsKey (artifact.ID)) {
					artifact.RemoveMe = true;
				} else if (craft.CheckColl (artifact.Pos.X, artifact.Pos.Y, artifact.Pos.Z, Drop.CollToOtherDrop)) {
					CoreData.ArtifactsStat [artifact.ID] = 1;
					artifact.RemoveMe = true;
					mainData.ArtifactCapt = artifact.ID;
					mainData.NoticeView.AddMessageWithSound (Language.Words ["アーティファクト入手"], MarineSE.NoticeBID);
				}
			}

			foreach (MusicDisc disc in CoreData.MusicDiscs) {
				if (CoreData.MusicStat.ContainsKey (disc.ID)) {
					disc.RemoveMe = true;
				} else if (craft.CheckColl (disc.Pos.X, disc.Pos.Y, disc.Pos.Z, Drop.CollToOtherDrop)) {
					CoreData.MusicStat [disc.ID] = 1;
					disc.RemoveMe = true;
					mainData.MusicView.AddAvailableMusicID (disc.ID);
					mainData.NoticeView.AddMessageWithSound (Language.Words [MarineBGM.GetBGMNameKey (disc.ID)] + Language.Words ["入手"], MarineSE.NoticeBID);
				}
			}
		}

		/// <summary>
		/// A chest gives its weapon, opens and lets its plate rise (DropWeapon does that once
		/// Captured); a placed chest is recorded so it is not placed again. Ammo goes to an
		/// equipped weapon of its type, O2 into the load.
		/// </summary>
		private void captureDrop (Drop drop)
		{
			if (drop.DType == DropType.Weapon) {
				if (!CoreData.Inventory.AddWeapon (drop.WeaponRef)) {
					return;
				}
				if (drop.StayType == DropStayType.Infinit) {
					CoreData.PlacedStat [drop.ID] = 1;
					mainData.PlacedCapt = true;
				} else {
					mainData.RewardCapt = true;
				}
				mainData.NoticeView.AddMessageWithSound (drop.WeaponRef.Name + Language.Words ["入手"], MarineSE.NoticeBID);
			} else if (drop.DType == DropType.Ammo) {
				if (!CoreData.Inventory.GainAmmo (drop.WType, ammoDropCount (drop.WType))) {
					return;
				}
				mainData.AmmoCapt = true;
				mainData.NoticeView.AddMessageWithSound (Language.Words ["弾薬入手"], MarineSE.NoticeAID);
			} else {
				if (!CoreData.Inventory.GainO2 (O2DropCount)) {
					return;
				}
				mainData.AmmoCapt = true;
				mainData.NoticeView.AddMessageWithSound (Language.Words ["酸素入手"], MarineSE.NoticeAID);
			}
			drop.Captured = true;
		}

		private static int ammoDropCount (WeaponType wType)
		{
			switch (wType) {
			case WeaponType.Spread: return Config.AmmoDropsSpread;
			case WeaponType.Homing: return Config.AmmoDropsHoming;
			case WeaponType.Explosive: return Config.AmmoDropsExplosive;
			case WeaponType.Mine: return Config.AmmoDropsMine;
			default: return Config.AmmoDropsBurst;
			}
		}

		/// <summary>
		/// The radar: the nearest artifact not yet taken is detected once it comes within
		/// Config.ArtifactDetectRadius4, and the radar follows it, DetectionDelayTime after the
		/// find, until it is taken; DetectView beeps the faster the closer it is.
		/// </summary>
		protected void updateDetection (float subTime)
		{
			PlayerCraft craft = CoreData.PCraftRef;
			Artifact tracked = null;
			Artifact nearest = null;
			float nearestDistance2 = 0.0f;
			foreach (Artifact artifact in CoreData.Artifacts) {
				if (artifact.RemoveMe) {
					continue;
				}
				if (artifact.ID == CoreData.DetectedArtifact) {
					tracked = artifact;
				}
				float distance2 = Calcu.Squares2D (artifact.Pos.X, artifact.Pos.Y, craft.Pos.X, craft.Pos.Y);
				if (nearest == null || distance2 < nearestDistance2) {
					nearest = artifact;
					nearestDistance2 = distance2;
				}
			}

			if (tracked == null) {
				CoreData.DetectedArtifact = -1;
				if (nearest != null && nearestDistance2 <= Config.ArtifactDetectRadius4 * Config.ArtifactDetectRadius4) {
					tracked = nearest;
					CoreData.DetectedArtifact = nearest.ID;
					CoreData.DetectionDelay = 0.0f;
					mainData.ArtifactDetected = true;
				}
			}

			if (tracked == null) {
				mainData.DetectView.SetDetectionParams (false, 0.0f);
				return;
			}
			CoreData.DetectionDelay += subTime;
			mainData.DetectView.SetDetectionParams (CoreData.DetectionDelay >= DetectionDelayTime,
				Calcu.Squares2D (tracked.Pos.X, tracked.Pos.Y, craft.Pos.X, craft.Pos.Y));
		}

		/// <summary>
		/// Run at the end of every event: the last artifact, the deepest, ends the dive, and
		/// Denouement tells whether every artifact is taken, the true end, or not, the normal end.
		/// </summary>
		protected void checkArtifactCount ()
		{
			mainData.Denouement = countRecorded (CoreData.ArtifactsStat) >= Config.MaxArtifactCount;
			if (CoreData.ArtifactsStat.ContainsKey (Config.MaxArtifactCount - 1)) {
				mainData.TransEpilogue = true;
			}
		}
	}
}
