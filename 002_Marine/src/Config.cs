/*
 * Holds game-wide settings and the helpers built on them: screen and buffer sizes, asset paths,
 * weapon and sensor tuning, mutable debug switches, and per-format vertex buffer pools. MarineBGM
 * maps an integer track id to a text key, credit key, link, file path and volume through parallel
 * switch tables. MarineDef reads a BleModel once in Initialize and keeps mesh bounds, alpha flags,
 * armatures and motions per drawable object. MapDef turns world coordinates into indices on a 25
 * by 25 tile grid and lists the tile files that exist, using one existence cache built lazily
 * under a shared lock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Audio;

using static Rat.Gra.Renderer;
using Rat.Ble;
using Rat.Snd;
using Rat.Mot;

using Marine.Gear;

namespace Marine {
	/// <summary>
	/// ゲーム定数群
	/// </summary>
	public static class Config {

		//システム系========================================
		//シーン関連
		public const float SceneFPS = 30f;
		public const int MainBuffSizeW = 960;
		public const int MainBuffSizeH = 544;

		//スクリーン座標の定義
		public const int ScreenWidth = MainBuffSizeW;
		public const int ScreenHeight = MainBuffSizeH;
		/// <summary>
		/// Both sides are cast to float so the ratio is 960/544 ≈ 1.765; integer division would
		/// give 1.
		/// </summary>
		public const float ScreenAspect = (float)ScreenWidth / (float)ScreenHeight;
		public const float ScreenMinX = 0f;
		public const float ScreenMaxX = ScreenWidth;
		public const float ScreenMinY = 0f;
		public const float ScreenMaxY = ScreenHeight;

		//描画リクエストバッファ　BuffLengthで確保（足りなかったらのばす）
		//クラス１・・・ビルボードテキスト、メニューボタン　アルファなし・・・往復含めたシーン数
		public const int DrawRequestBufflength = 4;
		//クラス２・・・汎用不透明３D描画　　　　　  アルファ付き・・・行列を持てる（各Set系はテキスト本体に紐づく
		public const int DrawRequestGroupdBufflength = 14;
		//クラス４・・・ビルボードテキスト、メニューボタン　アルファ付き
		public const int DrawRequestMeshBufflength = 200;
		public const int DrawRequestMotMatBufflength = 200;
		//・・・・・ライト（２種）

		//レコードのバッファ
		public const int FoundPosCount = 400;
		public const int EnemyLitSpotCount = 20;

		//マップメッシュの頂点バッファサイズ
		public const int MapMeshSourceVSize = 5000;
		public const int MapMeshSourceISize = 20000;

		//描画系===========================================
		//汎用テキストメッシュ名
		public const string AsciiTextMeshName = "AsciiSprite";
		public const string DebugTextMeshName = "DebugSprite";
		public const string ViewMeshNameMain = "ViewSprite";
		public const string ViewMeshNameTitle = "TitleSprite";
		public const string ViewMeshNameTitleAdd = "TitleSpriteAdd";
		public const string ViewMeshNameEpilogue = "EpilogueSprite";
		public const string ViewMeshNamePortraitA = "PortraitSpriteA";
		public const string ViewMeshNamePortraitB = "PortraitSpriteB";

		//フォントテクスチャ
		public const string FontTexPath = "Font/Font.png";
		public const float FontTexSize = 512f;
		public const string FontUsagePath = "Font/CharUsage.txt";
		public const string FontHalfCharPath = "Font/HalfWidth.txt";
		public const float FontCharSize = 16f;
		public const int FontCharsPerRow = 32;

		//言語ファイル
		public const string LanguagePathJap = "Language/Japanese.txt";
		public const string LanguagePathEng = "Language/English.txt";

		//入力系===========================================
		public const float ButtonRepeatStartTime = 0.40f;
		public const float ButtonRepeatInterval = 0.10f;

		/// <summary>
		/// Tests three axis-aligned rectangles in order with strict bounds, and the first match
		/// wins, so a point exactly on an edge falls through. Rectangles 2 and 3 overlap: (3000,
		/// -2600) is inside both and returns 1. mod is 0 on every path. The craft start (2303,
		/// -1581) matches none, since its Y is above every rectangle's top, and gets the fallback
		/// 0.
		/// </summary>
		public static int GetWeaponLevelOnMap(out int mod, float posX, float posY) {
			mod = 0;

			//飛び地１(初期地点)
			if ((posX > -583f + 2280f) && (posX < 668f + 2280f) && (posY > -526f - 2581f) && (posY < 205f - 2581f)) {
				mod = 0;
				return 0;
			}

			//飛び地２
			if ((posX > 2900f) && (posX < 5000f) && (posY > -2900f) && (posY < -1500f)) {
				mod = 0;
				return 1;
			}

			//飛び地３
			if ((posX > 1883f) && (posX < 5500f) && (posY > -5700f) && (posY < -2486f)) {
				mod = 0;
				return 2;
			}

			// Outside all three rectangles the result equals that of rectangle 1, so callers
			// cannot tell "start area" from "no area" by the return value.
			return 0;

		}

		//ファイル系=========================================

		/// <summary>
		/// レコード関連のファイルパス(セーブ関係はIO)
		/// </summary>
		public const string RecordFilePath = "/Documents/Record.txt";

		//テンポラリ
		public const string TmpRecordPath = "/Documents/temp.txt";

		//デバッグレコード
		public const string DebugRecordPath = "/Documents/DebugRecord.txt";


		//ゲームシステム系
		//描画数
		public const int DrawCollsMaxCount = 400;

		//表示領域
		public const float MainFOV = 70f;
		public const float CameraHalfWidthZ0 = 50f;

		//描画領域からはみ出して表示されてたらアウト
		public const float MeshLoadHalfWidth = 230f;
		/// <summary>
		/// Each unload half-extent is larger than the matching load half-extent, by 10 in width and
		/// 20 in height, so the two thresholds never coincide.
		/// </summary>
		public const float MeshLoadHalfHeight = 140f;
		//帰ってきたら戻るよ
		public const float MeshUnloadHalfWidth = 240f;
		public const float MeshUnloadHalfHeight = 160f;


		//ファイルパス
		public const string EventFileNameJap = "World/EventJapanese.txt";
		public const string EventFileNameEng = "World/EventEnglish.txt";

		//当たり判定用ファイル
		public const string CollisionFileName = "World/mcol";
		public const string SpawnMapFileName = "World/dispo01.txt";

		//マップビュー関連
		public const float MapViewDrawRatio = ScreenAspect;
		public const float MapViewMaxHeight = 1500f;
		public const float MapViewMinHeight = 200f;
		public const float MapViewMinPoxX = -1000f;
		public const float MapViewMaxPoxX = 6000f;
		public const float MapViewMinPoxY = -7000f;
		public const float MapViewMaxPoxY = 1000f;
		public const float MapMovingSpeed = 0.5f;
		public const float MapZoomSpeed = 0.05f;

		public const float CraftStartPosX = 2303f;
		/// <summary>
		/// Evaluated as the integer -1581, then stored as float.
		/// </summary>
		public const float CraftStartPosY = -1350 - 231;
		public const float ActiveWorldHalfWidth = 160f;


		//セーブ＆ロード============================================
		public const int MaxArtifactCount = 11;

		//マスターボリューム
		public const float MusicVolumeUsual = 0.8f;
		public const float MusicVolumeSelectMusic = 0.4f;
		public const float MusicVolumeDetected = 0.4f;
		public const float MusicVolumeOutOfO2 = 0.2f;
		public const float MusicVolumeMenu = 0.4f;
		public const float MusicVolumeCamp = 0.4f;
		public const float MusicVolumeLoad = 0.4f;
		public const float MusicVolumeEvent = 0.4f;
		public const float MusicVolumeEpilogue = 0f;

		//SE系だけ特に
		public const float SEVolumeHinoSound = 0.7f;


		//デバッグ系
		public static bool Debug = false;
		/// <summary>
		/// Debug fields are static and not const, so any code can change them at run time and every
		/// reader sees the same value; several start at -1 written as 0 - 1.
		/// </summary>
		public static int DebugPage = 0;
		public static bool DebugShowFPS = false;
		public static int DebugShowVBUsage = -1;
		public static int DebugShowColl = -1;
		public static int DebugEpilogueType = 0;

		public static bool DebugInvincible = false;
		public static bool DebugFreeMove = false;
		public static bool DebugGhostVision = false;
		public static bool DebugConsoleOpened = false;
		public static int DebugConsoleCursor = 0;
		public static int DebugTeleportX = 0;
		public static int DebugTeleportY = 0;
		public static int DebugLogFileIndex = 0;
		public static int DebugLogFileCount = 0 - 1;
		public static string DebugLogFilePath = "";

		public static int DebugLogLineIndex = 0;
		/// <summary>
		/// Created once when the type is first used and shared by all callers; nothing here clears
		/// it.
		/// </summary>
		public static List<string> DebugLogLines = new List<string>();

		public static int DebugWeaponType = 0;
		public static int DebugWeaponLevel = 0;
		public static int DebugModA = 0 - 1;
		public static int DebugModALevel = 0 - 1;
		public static int DebugModB = 0 - 1;
		public static int DebugModBLevel = 0 - 1;


		//バレットギア
		public const int InventoryWeaponSize = 24;
		public const int MaxLoad = 400;
		public const int EquipmentSize = 4;
		public const int O2Weight = 1;

		public const int MaxModCount = 4;

		//属性によるダメージ増加係数
		public const float WeaponLevelDamageRatio = 1.4f;
		
		//特殊弾発射時の消費量
		public const int AmmoDropsBurst = 10;
		/// <summary>
		/// Per-type weapon stats come in groups of five constants in the same order: Burst, Spread,
		/// Homing, Explosive, Mine.
		/// </summary>
		public const int AmmoDropsSpread = 3;
		public const int AmmoDropsHoming = 2;
		public const int AmmoDropsExplosive = 1;
		public const int AmmoDropsMine = 2;

		//リロード時間
		public const float ReloadTimeBurst = 0.2f;
		public const float ReloadTimeSpread = 0.8f;
		public const float ReloadTimeHoming = 1.0f;
		public const float ReloadTimeExplosive = 2.0f;
		public const float ReloadTimeMine = 1.0f;

		public const int DamegaBurst = 35;
		public const int DamegaSpread = 50;
		public const int DamegaHoming = 100;
		public const int DamegeExplosive = 200;
		public const int DamegeMine = 200;

		public const float MaxSpeedBurst = 80.0f;
		public const float MaxSpeedSpread = 70.0f;
		public const float MaxSpeedHoming = 50.0f;
		public const float MaxSpeedExplosive = 50.0f;
		public const float MaxSpeedMine = 30.0f;

		public const float TravelDistBurst = 60.0f;
		public const float TravelDistSpread = 35.0f;
		public const float TravelDistHoming = 55.0f;
		public const float TravelDistExplosive = 50.0f;
		public const float TravelDistMine = 50.0f;

		public const float LifeTimeBurst = 12.0f;
		public const float LifeTimeSpread = 12.0f;
		public const float LifeTimeHoming = 12.0f;
		public const float LifeTimeExplosive = 12.0f;
		public const float LifeTimeMine = 5.0f;

		//個別パラメータ
		//スプレッドは弾道角度の片方分
		public const float SpreadHalfAngleDeg = 10.0f;
		//誘導の加速度
		public const float HomingAcceleration = 50.0f;
		//誘導の感知範囲
		public const float HomingSenseDistance = 50.0f;
		//誘導の感知角度(Degree/2)
		public const float HomingSenseHalfAngleDeg = 80.0f;
		//誘導の旋回速度(deg/s)
		public const float HomingChaseSpeedDeg = 360f;
		//爆発の誘導加速度
		public const float ExplosiveHomingAcceleration = 60f;
		//爆発タイプの破片飛び散り距離
		public const float ExplosiveFragmentDistance = 20;
		//地雷タイプの破片飛び散り距離
		public const float MineFragmentDistance = 20;

		//修正倍率
		//スピード強化
		public const float ModHighSpeedMagnificate = 1.6f;
		//射程増加
		public const float ModLongRangeMagnificate = 1.4f;
		//リロード高速
		public const float ModHighRateMagnificate = 0.6f;
		//一発必殺
		public const float ModTranquilMagnificate = 1.4f;
		//低速落下
		public const float ModSlowMagnificate = 0.6f;
		//消費弾数軽減
		public const float ModWeightSavedMagnificate = 0.8f;
		//一発必殺時ダメージ倍率
		public const float TranquilTime = 10f;
		//一発必殺無効時間
		public const float TranquilImmuneTime = 10f;

		//ユニークウェポン
		public const int UniqWeaponBaseLevel = 2;

		/// <summary>
		/// Each of the four unique weapons uses the same eight-field pattern (type, two modifiers,
		/// their levels, initial ammo, maximum ammo, weight), and in all four the initial ammo
		/// equals the maximum.
		/// </summary>
		public const WeaponType UniqWeapon0WType = WeaponType.Burst;
		public const Modifier UniqWeapon0ModA = Modifier.Tranquil;
		public const Modifier UniqWeapon0ModB = Modifier.LongRange;
		public const int UniqWeapon0ModLA = 1;
		public const int UniqWeapon0ModLB = 1;
		public const int UniqWeapon0InitAmmo = 20;
		public const int UniqWeapon0MaxAmmo = 20;
		public const int UniqWeapon0Weight = 50;

		public const WeaponType UniqWeapon1WType = WeaponType.Homing;
		public const Modifier UniqWeapon1ModA = Modifier.HighRate;
		public const Modifier UniqWeapon1ModB = Modifier.HighSpeed;
		public const int UniqWeapon1ModLA = 1;
		public const int UniqWeapon1ModLB = 1;
		public const int UniqWeapon1InitAmmo = 10;
		public const int UniqWeapon1MaxAmmo = 10;
		public const int UniqWeapon1Weight = 70;

		public const WeaponType UniqWeapon2WType = WeaponType.Explosive;
		public const Modifier UniqWeapon2ModA = Modifier.HighSpeed;
		public const Modifier UniqWeapon2ModB = Modifier.Tranquil;
		public const int UniqWeapon2ModLA = 2;
		public const int UniqWeapon2ModLB = 0;
		public const int UniqWeapon2InitAmmo = 3;
		public const int UniqWeapon2MaxAmmo = 3;
		public const int UniqWeapon2Weight = 70;

		public const WeaponType UniqWeapon3WType = WeaponType.Spread;
		public const Modifier UniqWeapon3ModA = Modifier.LongRange;
		public const Modifier UniqWeapon3ModB = Modifier.HighRate;
		public const int UniqWeapon3ModLA = 2;
		public const int UniqWeapon3ModLB = 0;
		public const int UniqWeapon3InitAmmo = 10;
		public const int UniqWeapon3MaxAmmo = 10;
		public const int UniqWeapon3Weight = 100;

		//武器ドロップ位置
		public const float WeaponDropPosMinX = -20f;
		/// <summary>
		/// Drop range is symmetric around zero, 40 units wide in total.
		/// </summary>
		public const float WeaponDropPosMaxX = 20f;


		//フラッシュライト関連
		//最大射程距離
		public const float LightMaxLength = 50;
		//射程検証を何分割するか
		public const int LightCollCheckDiv = 10;
		//何本光線するか
		public const int LightRayCount = 8;
		//光線のラジアン値(標準の幅)
		public const float LightRayAngleDeg = 6;

		//エネミー感知までの時間
		public const float EnemyLitDelay = 0.05f;
		//エネミーのシャドウ移動速度
		public const float EnemyShadowSpeed = 10f;


		//リコンセンサー
		//近距離でソナー停止
		public const float StopedSonarDistance = 10f;
		public const float SonarMissTime = 1f;
		/// <summary>
		/// Radius and period constants pair by their numeric suffix (0 to 4). Both grow with the
		/// suffix, from 50 to 500 and from 0.3 to 2; ArtifactDetectPerodX covers the case outside
		/// all radii.
		/// </summary>
		public const float ArtifactDetectRadius0 = 50f;
		public const float ArtifactDetectRadius1 = 200f;
		public const float ArtifactDetectRadius2 = 300f;
		public const float ArtifactDetectRadius3 = 400f;
		public const float ArtifactDetectRadius4 = 500f;

		//感知範囲縁
		public const float ArtifactDetectPerod0 = 0.3f;
		public const float ArtifactDetectPerod1 = 0.5f;
		public const float ArtifactDetectPerod2 = 0.7f;
		public const float ArtifactDetectPerod3 = 1.2f;
		public const float ArtifactDetectPerod4 = 2f;
		//感知範囲外
		public const float ArtifactDetectPerodX = 4f;

		//メモリ系
		//バッファの必要サイズ　ここに記載しなかった組み合わせは無効
		//VertexFormat	PVF_P PVF_PN PVF_PT PVF_PC PVF_PNT  PVF_PCT PVF_PTW PVF_PNTW
		//4byte			3		6	  5		6	 8		   8    7	  10

		//P	PUT
		public static void GetVBufferSizePU(
			out List<int> vCount,	//足りない時はusedを見て増やす
			out List<int> iCount,	//インデックス無なら無視
			out List<int> buffCount) {
			// Every GetVBufferSize method returns three lists where vCount[i] and buffCount[i]
			// describe one pool tier by index: here 4 tiers, 100x20, 1000x12, 2000x12 and 4000x8,
			// for 70000 vertices in all. An empty iCount marks a format without index buffers.
			vCount = new List<int>();
			vCount.Add(100);
			vCount.Add(1000);
			vCount.Add(2000);
			vCount.Add(4000);

			iCount = new List<int>();
			//1個も追加しない

			buffCount = new List<int>();
			buffCount.Add(20);
			buffCount.Add(12);
			buffCount.Add(12);
			buffCount.Add(8);

		}

		//PNC	PCN
		public static void GetVBufferSizePUC(
			out List<int> vCount,	//足りない時はusedを見て増やす
			out List<int> iCount,	//インデックス無なら無視
			out List<int> buffCount) {
			// Six tiers, and the largest equals MapMeshSourceVSize (5000) with 10 buffers, so a
			// map mesh within that limit fits a single buffer.
			vCount = new List<int>();
			vCount.Add(100);
			vCount.Add(200);
			vCount.Add(400);
			vCount.Add(1000);
			vCount.Add(2000);
			vCount.Add(MapMeshSourceVSize);

			iCount = new List<int>();
			//1個も追加しない

			buffCount = new List<int>();
			buffCount.Add(40);
			buffCount.Add(40);
			buffCount.Add(40);
			buffCount.Add(20);
			buffCount.Add(15);
			buffCount.Add(10);

		}

		//PndC VtxBlendDinIndexedO3_3
		public static void GetVBufferSizeIndexedPUC(
			out List<int> vCount,	//足りない時はusedを見て増やす
			out List<int> iCount,	//多分vの倍
			out List<int> buffCount) {
			// The only indexed format, so iCount has one entry per tier. Each index count is 4
			// times its vertex count: 400→1600, 1000→4000, 2000→8000, and 5000→20000 through the
			// MapMeshSource pair.
			vCount = new List<int>();
			vCount.Add(400);
			vCount.Add(1000);
			vCount.Add(2000);
			vCount.Add(MapMeshSourceVSize);

			iCount = new List<int>();
			iCount.Add(1600);
			iCount.Add(4000);
			iCount.Add(8000);
			iCount.Add(MapMeshSourceISize);

			buffCount = new List<int>();
			buffCount.Add(80);
			buffCount.Add(20);
			buffCount.Add(10);
			buffCount.Add(5);

		}

		//PCNW VtxBlendDin_Indexed_BNormal_3
		public static void GetVBufferSizePUCW(
			out List<int> vCount,	//足りない時はusedを見て増やす
			out List<int> iCount,	//インデックス無なら無視
			out List<int> buffCount) {
			// Five non-indexed tiers, 100 up to 4000 vertices, with fewer buffers in the larger
			// tiers.
			vCount = new List<int>();
			vCount.Add(100);
			vCount.Add(500);
			vCount.Add(1000);
			vCount.Add(2000);
			vCount.Add(4000);

			iCount = new List<int>();
			//1個も追加しない

			buffCount = new List<int>();
			buffCount.Add(20);
			buffCount.Add(20);
			buffCount.Add(20);
			buffCount.Add(15);
			buffCount.Add(5);

		}

	}

	/// <summary>
	/// BGM定義
	/// </summary>
	public static class MarineBGM {
		/// <summary>
		/// Equals the highest valid id. Ids run 1 to 10, -1 is a separate "off" entry, and 0 has no
		/// case in any table.
		/// </summary>
		public const int BGMMaxCount = 10;

		/// <summary>
		/// Returns a text key, not display text. Any id without a case, including 0, gets an empty
		/// string.
		/// </summary>
		public static string GetBGMNameKey(int id) {
			switch (id) {
				case -1:
					return "BGMOff";
				case 1:
					return "BGMYs160";
				case 2:
					return "BGMApollo";
				case 3:
					return "BGMInsideOfMe";
				case 4:
					return "BGMTransparence";
				case 5:
					return "BGMHoshiUta";
				case 6:
					return "BGMOrchestra11";
				case 7:
					return "BGMNoapusa";
				case 8:
					return "BGMPlasticSky";
				case 9:
					return "BGMAzureWings";
				case 10:
					return "BGMPayaPaya";
				default:
					return "";
			}
		}
		/// <summary>
		/// Same id set as GetBGMNameKey, returning the credit key instead.
		/// </summary>
		public static string GetBGMCreditKey(int id) {
			switch (id) {
				case -1:
					return "CreditOff";
				case 1:
					return "CreditYs160";
				case 2:
					return "CreditApollo";
				case 3:
					return "CreditInsideOfMe";
				case 4:
					return "CreditTransparence";
				case 5:
					return "CreditHoshiUta";
				case 6:
					return "CreditOrchestra11";
				case 7:
					return "CreditNoapusa";
				case 8:
					return "CreditPlasticSky";
				case 9:
					return "CreditAzureWings";
				case 10:
					return "CreditPayaPaya";
				default:
					return "";
			}
		}

		/// <summary>
		/// -1 returns "-" rather than an empty string, and several ids share the same link.
		/// </summary>
		public static string GetBGMURL(int id) {
			switch (id) {
				case -1:
					return "-";
				case 1:
					return "http://music-a.example/";
				case 2:
					return "http://music-b.example/";
				case 3:
					return "http://music-c.example/";
				case 4:
					return "http://music-d.example/";
				case 5:
					return "http://music-e.example/";
				case 6:
					return "http://music-f.example/";
				case 7:
					return "http://music-f.example/";
				case 8:
					return "http://music-c.example/";
				case 9:
					return "http://music-d.example/";
				case 10:
					return "http://music-b.example/";
				default:
					return "";
			}
		}
		/// <summary>
		/// Unlike the name key, id -1 still maps to a real file, so "off" selects that track rather
		/// than silence at this level.
		/// </summary>
		public static string GetBGMPath(int id) {
			switch (id) {
				case -1:
					return "Music/underwater_mood_dense.mp3";
				case 1:
					return "Music/artista_ys160.mp3";
				case 2:
					return "Music/apollo.mp3";
				case 3:
					return "Music/insideofme.mp3";
				case 4:
					return "Music/transparence.mp3";
				case 5:
					return "Music/star_song_short.mp3";
				case 6:
					return "Music/bgm_artistf_orchestra11.mp3";
				case 7:
					return "Music/song_singerg_noapusa.mp3";
				case 8:
					return "Music/plastic_sky.mp3";
				case 9:
					return "Music/azure_wings.mp3";
				case 10:
					return "Music/harunopayapaya.mp3";
				default:
					return "";
			}
		}

		/// <summary>
		/// The BGMMaxCount case is id 10. Ids 1 to 10 give 0.7, while -1 and unknown ids give 1.
		/// </summary>
		public static float GetBGMVolume(int id) {
			switch (id) {
				case -1:
					return 1f;
				case 1:
					return 0.7f;
				case 2:
					return 0.7f;
				case 3:
					return 0.7f;
				case 4:
					return 0.7f;
				case 5:
					return 0.7f;
				case 6:
					return 0.7f;
				case 7:
					return 0.7f;
				case 8:
					return 0.7f;
				case 9:
					return 0.7f;
				case BGMMaxCount:
					return 0.7f;
				default:
					return 1f;
			}

		}
	}

	/// <summary>
	/// マリンゲーム共通で使われるようなMBleモデルの付加情報
	/// </summary>
	public class MarineDef {

		/// <summary>
		/// マルチメッシュ用の描画メッシュリスト
		/// </summary>
		public List<MeshInformation> DrawableMeshes = new List<MeshInformation>();
		/// <summary>
		/// Set by Initialize; null until then.
		/// </summary>
		public BleModel MapModel;

		/// <summary>
		/// Works in three passes over the same name list: mesh info, then empty MarineObjDef
		/// entries, then armatures and motions. DrawableMeshes and ObjeDefs are only added to,
		/// never cleared, so a second call on one instance repeats the mesh entries and throws at
		/// ObjeDefs.Add on the first repeated name.
		/// </summary>
		public void Initialize(
			BleModel newModel,
			ShaderID nextShader) {

			MapModel = newModel;
			MeshShaderID = nextShader;

			List<string> objes;
			objes = newModel.GetDrawableObjectNames();
			MeshInformation mif;
			// DrawableMeshes keeps the order of GetDrawableObjectNames.
			foreach (string objeName in objes) {
				mif = new MeshInformation();
				mif.MeshName = objeName;

				mif.HasTextureAlpha = newModel.HasTexutureAlpha(objeName);
				mif.HasVertexAlpha = newModel.HasVertexAlpha(objeName);

				mif.MinPos.X = newModel.GetMinPos(objeName).X;
				mif.MinPos.Y = newModel.GetMinPos(objeName).Y;
				mif.MinPos.Z = newModel.GetMinPos(objeName).Z;

				mif.MaxPos.X = newModel.GetMaxPos(objeName).X;
				mif.MaxPos.Y = newModel.GetMaxPos(objeName).Y;
				mif.MaxPos.Z = newModel.GetMaxPos(objeName).Z;

				DrawableMeshes.Add(mif);
			}

			//MBle依存部分の抽象化
			foreach (string objeName in objes) {
				// Every name needs an entry before the third loop indexes ObjeDefs[name];
				// otherwise the indexer throws KeyNotFoundException. A duplicate name in objes
				// makes Dictionary.Add throw ArgumentException.
				ObjeDefs.Add(objeName, new MarineObjDef());
			}

			// skel, as0 and emo are reused across loop iterations through out. Each dictionary
			// entry keeps whatever value the call leaves in the variable at that moment.
			Armature skel = default;
			int actCount, ind;
			List<string> as0 = null;
			Motion emo = default;

			foreach (string name in objes) {
				newModel.CreateArmature(out skel, name, "Armature");
				ObjeDefs[name].ArmatureDef = skel;

				actCount = newModel.GetActionCount(name);
				for (ind = 0; ind < actCount; ind++) {
					// The name list is fetched again on every iteration and read at ind, so it
					// must hold at least GetActionCount entries. Each action name serves both as
					// the CreateMotion arguments and as the key in Motions.
					newModel.GetActionNames(out as0, name);
					newModel.CreateMotion(out emo, name, as0[ind], as0[ind]);
					ObjeDefs[name].Motions.Add(as0[ind], emo);
				}
			}
		}

		/// <summary>
		/// 表示名をキーにしたディクショナリ
		/// </summary>
		public Dictionary<string, MarineObjDef> ObjeDefs = new Dictionary<string, MarineObjDef>();

		/// <summary>
		/// シェーダ
		/// </summary>
		public ShaderID MeshShaderID = ShaderID.Skin;

	}

	/// <summary>
	/// マップ情報
	/// </summary>
	public class MapDef : MarineDef {
		/// <summary>
		/// Tile indices fixed at construction. The static helpers below do not use them.
		/// </summary>
		public int IndexX;
		public int IndexY;

		public MapDef(
			int newIndexX,
			int newIndexY) {
			IndexX = newIndexX;
			IndexY = newIndexY;
		}

		//マップ全体係数
		public const int DefLengthX = 25;
		public const int DefLengthY = 25;

		//個別マップ係数
		public const float SizeX = 250f;
		public const float SizeY = 250f;

		//逆数
		public const float SizeXInv = 1f / SizeX;
		/// <summary>
		/// Reciprocal 0.004, so the index conversions multiply instead of divide.
		/// </summary>
		public const float SizeYInv = 1f / SizeY;

		public const float OffsetX = 0f;
		public const float OffsetY = (0f);

		public const float NearObjectMinZ = -90f;

		//遠景モデル
		public const string DistantModelPath = "Map/Far/Distant.txt";
		public const string DistantModelObjcst = "Plane@distant01@1";

		public static int MinIndexX() {
			return 0;
		}

		public static int MaxIndexX() {
			return DefLengthX - 1;
		}

		public static int MinIndexY() {
			return 0;
		}

		public static int MaxIndexY() {
			return DefLengthY - 1;
		}

		public static float MinPosX() {
			return OffsetX;
		}

		public static float MaxPosX() {
			// 0 + 250 * 25 = 6250.
			return OffsetX + SizeX * DefLengthX;
		}

		public static float MinPosY() {
			// 0 - 250 * 25 = -6250, the bottom edge, since Y runs downward.
			return OffsetY - SizeY * DefLengthY;
		}

		public static float MaxPosY() {
			return OffsetY;
		}

		public static int XToIndex(float x) {
			// The cast truncates toward zero, then the result is clamped to 0..24. For x = 600:
			// 2.4 → 2. For x = -100: -0.4 → 0. For x = 7000: 28 → 24.
			int ret = (int)((x - OffsetX) * SizeXInv);
			if (ret < 0) {
				ret = 0;
			}
			if (ret > DefLengthX - 1) {
				ret = DefLengthX - 1;
			}
			return ret;
		}

		public static float IndexToMinX(int indexX) {
			return indexX * SizeX + OffsetX;
		}

		public static float IndexToMaxX(int indexX) {
			return indexX * SizeX + OffsetX + SizeX;
		}

		public static int YToIndex(float y) {
			// Negated after truncation because tile rows count downward. For y = -600: -2.4 → -2 →
			// 2. For y = 100: 0.4 → 0. For y = -7000: 28 → 24.
			int ret = (-1) * (int)((y - OffsetY) * SizeYInv);
			if (ret < 0) {
				ret = 0;
			}
			if (ret > DefLengthY - 1) {
				ret = DefLengthY - 1;
			}
			return ret;
		}

		public static float IndexToMinY(int indexY) {
			// For indexY = 2: -500 + 0 - 250 = -750. IndexToMaxY(2) gives -500, so this band holds
			// y = -600, matching YToIndex.
			return (-1) * indexY * SizeY + OffsetY - SizeY;
		}

		public static float IndexToMaxY(int indexY) {
			return (-1) * indexY * SizeY + OffsetY;
		}

		public static string IndexToFilePath(int indexX, int indexY) {
			// For (3, 12) this gives "Map/03/m003_012.txt": the directory uses two digits and the
			// file name three. This exact string is also the key stored in existList.
			return @"Map/" + indexX.ToString("D2") + @"/m" + indexX.ToString("D3") + "_" + indexY.ToString("D3") + ".txt";
		}
		public static string IndexToDirName(int indexX) {
			return indexX.ToString("D2");
		}

		public static string IndexToFileName(int indexX, int indexY) {
			return @"m" + indexX.ToString("D3") + "_" + indexY.ToString("D3") + ".txt";
		}

		//リストを抜き出すときに存在確認をしないとNF例外を叩くので用意しました。
		private static object syncObj = new object();
		/// <summary>
		/// Null until the first call of a locked method fills it. It is never reset here, so files
		/// added or removed after that call are not noticed.
		/// </summary>
		static HashSet<string> existList = null;

		/// <summary>
		/// Lists existing tile paths for every tile the rectangle touches, X outer and Y inner. For
		/// X 300..700 and Y -700..-100, tiles x 1..2 and y 0..2 are probed, so up to 6 paths are
		/// returned.
		/// </summary>
		public static List<string> RectToFileNames(float minX, float maxX, float minY, float maxY) {
			lock (syncObj) {
				if (existList == null) { checkFileExistance(); }

				List<string> ret = new List<string>();

				int txMin = XToIndex(minX);
				int txMax = XToIndex(maxX);
				// maxY goes to the minimum index, because a higher world Y lies in a lower row.
				int tyMin = YToIndex(maxY);
				int tyMax = YToIndex(minY);

				String path;

				for (int x = txMin; x <= txMax; x++) {
					for (int y = tyMin; y <= tyMax; y++) {
						path = IndexToFilePath(x, y);
						if (!existList.Contains(path)) { continue; }
						ret.Add(path);
					}
				}

				return ret;
			}
		}

		/// <summary>
		/// Writes by index into the caller's lists and never calls Add. dstX and dstY must already
		/// hold as many elements as there are matching tiles (up to 625 for the whole map), or the
		/// indexer throws ArgumentOutOfRangeException. Only the first dstCount entries are valid;
		/// later elements keep their old values.
		/// </summary>
		public static void RectToIndices(
			ref int dstCount,
			ref List<int> dstX,
			ref List<int> dstY,
			float minX,
			float maxX,
			float minY,
			float maxY) {
			lock (syncObj) {
				//リストの生成を遅延させる
				dstCount = 0;
				// dstCount is zeroed first, so an empty rectangle or one with no files reports 0.
				if (existList == null) { checkFileExistance(); }

				int txMin = XToIndex(minX);
				int txMax = XToIndex(maxX);
				int tyMin = YToIndex(maxY);
				int tyMax = YToIndex(minY);

				String path;

				for (int x = txMin; x <= txMax; x++) {
					for (int y = tyMin; y <= tyMax; y++) {
						path = IndexToFilePath(x, y);
						if (!existList.Contains(path)) { continue; }
						dstX[dstCount] = x;
						dstY[dstCount] = y;
						dstCount++;
					}
				}
			}
		}

		/// <summary>
		/// Called only from inside lock (syncObj) by the three public methods, so the set is filled
		/// once. It probes all 625 tile paths under the application data folder.
		/// </summary>
		private static void checkFileExistance() {
			existList = new HashSet<string>();
			string ind;
			String endPath;

			for (int x = 0; x < DefLengthX; x++) {
				for (int y = 0; y < DefLengthY; y++) {
					ind = IndexToFilePath(x, y);
					// Combines the fixed data root with the relative tile path; the relative form
					// is what gets stored.
					endPath = Path.Combine("/Application/Data/", ind);
					
					if (!File.Exists(endPath)) { continue; }
					existList.Add(ind);
				}
			}
		}

		/// <summary>
		/// Shares the cached set and its lock with the rectangle queries, so the first call of any
		/// of them pays for the full scan.
		/// </summary>
		public static bool DoesFileExist(int x, int y) {
			lock (syncObj) {
				if (existList == null) { checkFileExistance(); }
				return existList.Contains(IndexToFilePath(x, y));
			}
		}

	}


}
