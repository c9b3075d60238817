/*
 * Sound effect IDs paired by name with WAV asset paths under SE/, so ApplyID goes with ApplyPath
 * and DetectXID with DetectXPath. The IDs fall into separate numeric bands: 10 to 21, 101 to 102,
 * 201 to 205, and 1001 onward. Other code passes the IDs to Rat.Snd.SoundEffecter.PlaySound.
 */
namespace Marine
{
	public static class MarineSE
	{
		/// <summary>
		/// The IDs are plain integer constants, so they must stay distinct. Two entries sharing a
		/// number would be indistinguishable when played.
		/// </summary>
		public const int ApplyID = 10;
		public const int CancelID = 11;
		public const int SelectID = 12;
		public const int UpID = 13;
		public const int DownID = 14;
		/// <summary>
		/// CraftO2Bar plays this when oxygen reaches 32 or below, on multiples of 4 down to 11, and
		/// on even values at 10 and below.
		/// </summary>
		public const int O2LimitID = 15;
		public const int EquipID = 16;
		public const int EquipOutID = 17;
		public const int BackID = 18;
		public const int PraiseID = 19;
		public const int NoticeAID = 20;
		public const int NoticeBID = 21;
		public const int ExplostionID = 101;
		public const int HitCraftID = 102;
		public const int MoveAID = 201;
		public const int MoveBID = 202;
		public const int MoveCID = 203;
		public const int ChargeID = 204;
		public const int BoostID = 205;
		/// <summary>
		/// The 1000 band holds the largest group of IDs, running without gaps from 1001 to 1015.
		/// </summary>
		public const int PunchID = 1001;
		public const int BladeID = 1002;
		public const int LaserID = 1003;
		public const int LightShotID = 1004;
		public const int BounceID = 1005;
		public const int ExplostionBigID = 1006;
		public const int GrowlID = 1007;
		public const int AlertAID = 1008;
		public const int AlertBID = 1009;
		/// <summary>
		/// DetectView picks Detect0 to Detect3 or DetectX from the squared distance. Detect0 covers
		/// the two nearest bands, and DetectX is both the farthest band and the default. RadarView
		/// also starts with DetectXID.
		/// </summary>
		public const int Detect0ID = 1010;
		public const int Detect1ID = 1011;
		public const int Detect2ID = 1012;
		public const int Detect3ID = 1013;
		public const int DetectXID = 1014;
		public const int MetalImpactID = 1015;

		/// <summary>
		/// Each path's name prefix matches the ID constant it pairs with. A new sound needs both an
		/// ID and a path added under matching names.
		/// </summary>
		public const string ApplyPath = "SE/belviria_apply_modified_22k16mono.wav";
		public const string CancelPath = "SE/belviria_cancel_22k16mono.wav";
		public const string SelectPath = "SE/belviria_select_modified_22k16mono.wav";
		public const string UpPath = "SE/belviria_up_modified_22k16mono.wav";
		public const string DownPath = "SE/belviria_down_modified_22k16mono.wav";
		public const string O2LimitPath = "SE/belviria_o2limit.wav";
		public const string EquipPath = "SE/belviria_equip.wav";
		public const string EquipOutPath = "SE/belviria_equip_out.wav";
		public const string BackPath = "SE/belviria_back.wav";
		public const string PraisePath = "SE/jingle_logo_001_22k16mono.wav";
		public const string NoticeAPath = "SE/el-sound02_normalize_22k16mono.wav";
		public const string NoticeBPath = "SE/one04_normalize_22k16mono.wav";
		public const string ExplostionPath = "SE/explosion_medium_distant-001_22k16mono.wav";
		public const string HitCraftPath = "SE/impact_hollow_metal_body_hit-001_pitch_echo_22k16mono.wav";
		public const string MoveAPath = "SE/liquid_water_synthetic_boiling-001_shortenA_22k16mono.wav";
		public const string MoveBPath = "SE/liquid_water_synthetic_boiling-001_shortenB_22k16mono.wav";
		public const string MoveCPath = "SE/liquid_water_synthetic_boiling-001_shortenC_22k16mono.wav";
		public const string ChargePath = "SE/mechanical_machine_spring_slow-001_pitch_22k16mono.wav";
		public const string BoostPath = "SE/liquid_water_synthetic_boiling-002_shorten_22k16mono.wav";
		public const string PunchPath = "SE/footstep_giant-001_pitch_22k16mono.wav";
		public const string BladePath = "SE/alarm_warning-011_22k16mono.wav";
		public const string LaserPath = "SE/noise_digital-001_shorten_22k16mono.wav";
		public const string LightShotPath = "SE/hit_effect_heavy-001_pitch_echo_22k16mono.wav";
		public const string BouncePath = "SE/metal36_b_pitch_22k16mono.wav";
		public const string ExplostionBigPath = "SE/explosion_medium_distant-003_22k16mono.wav";
		public const string GrowlPath = "SE/monster_zombie_idle-005_echo_22k16mono.wav";
		public const string AlertAPath = "SE/alarm_warning-001_shorten_22k16mono.wav";
		public const string AlertBPath = "SE/alarm_warning-003_shorten_22k16mono.wav";
		/// <summary>
		/// The five Detect files are variants of one beep, told apart by the length tag in their
		/// names.
		/// </summary>
		public const string Detect0Path = "SE/beep_notification-007_1sec_22k16mono.wav";
		public const string Detect1Path = "SE/beep_notification-007_1p5sec_22k16mono.wav";
		public const string Detect2Path = "SE/beep_notification-007_2sec_22k16mono.wav";
		public const string Detect3Path = "SE/beep_notification-007_3sec_22k16mono.wav";
		public const string DetectXPath = "SE/beep_notification-007_4sec_22k16mono.wav";
		public const string MetalImpactPath = "SE/impact_hollow_metal_heavy_stone_hit-001_reverb_22k16mono.wav";
	}
}
