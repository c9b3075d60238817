using System.Collections.Generic;
using System.Text;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Audio;

using Marine.Actor;
using Marine.Map;

using Rat.Mdl;

namespace Marine
{
    /// <summary>
    /// 各インスタンスポインタの保管庫
    /// </summary>
    public static class CoreData
    {

        /// <summary>
        /// Characters
        /// </summary>
        public static List<Character> Chars = null;

        /// <summary>
        /// 配置済みフラグ辞書（IDから配置済みかどうかを返す）
        /// </summary>
        public static Dictionary<int, bool> Spawned;

        /// <summary>
        /// 視界に降ってくる光の残り本数
        /// </summary>
        public static int EnemyLitCount = 0;

        /// <summary>
        /// 光を受けているときの、外部への視覚的アピール度。
        /// </summary>
        public static List<float> EnemyLitSpot = null;

        /// <summary>
        /// camp
        /// </summary>
        public static List<Camp> Camps = null;
        /// <summary>
        /// Scale
        /// </summary>
        public static List<Scale> Scales = null;
        /// <summary>
        /// Artifact
        /// </summary>
        public static List<Artifact> Artifacts = null;
        /// <summary>
        /// MusicDiscs
        /// </summary>
        public static List<MusicDisc> MusicDiscs = null;
        /// <summary>
        /// Drops
        /// </summary>
        public static List<Drop> Drops = null;
        /// <summary>
        /// Exclamations
        /// </summary>
        public static List<Exclamation> Exclamations = null;
        /// <summary>
        /// Shells
        /// </summary>
        public static List<Shell> Shells = null;
        /// <summary>
        /// エフェクト
        /// </summary>
        public static List<WorldEffect> Effects = null;

        /// <summary>
        /// PlayerCraftのポインタが入る。
        /// 座標はここから取得する。
        /// 何かに攻撃されたとき、ここのターゲット枠からされる。
        /// </summary>
        public static PlayerCraft PCraftRef = null;

        /// <summary>
        /// 発見したエリアを表す、Foundクラスのビット列
        /// </summary>
        public static FoundArea FoundArea;
        /// <summary>
        /// キャンプを拠点にして死んだ場合、その座標から生き返る
        /// </summary>
        public static float CraftRespawnX = 0;
        /// <summary>
        /// キャンプを拠点にして死んだ場合、その座標から生き返る
        /// </summary>
        public static float CraftRespawnY = 0;
        /// <summary>
        /// キャンプを拠点にし始めてから死んでいない場合、1になる。このとき、死んだ場所に印がつく
        /// </summary>
        public static int LastKilledValid = 0;
        /// <summary>
        /// 最後に死んだ場所
        /// </summary>
        public static float LastKilledX = 0;
        /// <summary>
        /// 最後に死んだ場所
        /// </summary>
        public static float LastKilledY = 0;


        /// <summary>
        /// 光のリスト
        /// </summary>
        public static List<LitSpot> LitSpots = null;
        /// <summary>
        /// インベントリ
        /// </summary>
        public static Marine.Gear.Inventory Inventory;


        /// <summary>
        /// プレイ記録1
        /// </summary>
        public static Dictionary<int, int> PlacedStat = null;
        /// <summary>
        /// プレイ記録2
        /// </summary>
        public static Dictionary<int, int> ScalesStat = null;
        /// <summary>
        /// プレイ記録3
        /// </summary>
        public static Dictionary<int, int> ArtifactsStat = null;
        /// <summary>
        /// プレイ記録4
        /// </summary>
        public static Dictionary<int, int> CampsStat = null;
        /// <summary>
        /// プレイ記録5
        /// </summary>
        public static Dictionary<int, int> MusicStat = null;
        /// <summary>
        /// プレイ記録6
        /// </summary>
        public static Dictionary<int, int> BiologistStat = null;
        /// <summary>
        /// 達成済み実績
        /// </summary>
        public static Achievements Achievements = null;



        /// <summary>
        /// ナビ表示する場所。
        /// なし－発見したアートはなし
        /// 0以上－インベントリ上のアートのID
        /// </summary>
        public static int DetectedArtifact = -1;

        /// <summary>
        /// フレーム時間が入る。アートを発見後、この時間をインクリメントしていき、1.5sタイマーとして用いる。
        /// </summary>
        public static float DetectionDelay = 0f;


        /// <summary>
        /// 初期化
        /// </summary>
        public static void Initialize()
        {
            // Initialize replaces every per-play container and resets the respawn, death and
            // detection values, so nothing from a previous run survives. The definition tables
            // declared below it (EventDefs, MapDefs, CollDef, ActorDefs, SpawnDef) are left
            // untouched.
            Chars = new List<Character>();
            Spawned = new Dictionary<int, bool>();

            EnemyLitCount = 0;
            EnemyLitSpot = new List<float>();
            // EnemyLitSpot is pre-filled with 8 * 30 = 240 zero entries so that code indexing into
            // it has a fixed range from the start.
            for (int t = 0; t < 8 * 30; t++)
                EnemyLitSpot.Add(0f);

            Camps = new List<Camp>();
            Scales = new List<Scale>();
            Artifacts = new List<Artifact>();
            MusicDiscs = new List<MusicDisc>();
            Drops = new List<Drop>();
            Exclamations = new List<Exclamation>();
            Shells = new List<Shell>();
            Effects = new List<WorldEffect>();

            // PCraftRef stays null until a craft is assigned. WorldSE.PlaySound reads its
            // position, so it must not be called before then.
            PCraftRef = null;

            // A fresh FoundArea means no area counts as discovered after Initialize.
            FoundArea = new FoundArea();

            CraftRespawnX = 0f;
            CraftRespawnY = 0f;
            // Zero here hides the death marker on the map, because MapView only draws it when
            // LastKilledValid is 1.
            LastKilledValid = 0;
            LastKilledX = 0f;
            LastKilledY = 0f;

            LitSpots = new List<LitSpot>();
            // -1 means no artifact is being pointed to by the navigation.
            DetectedArtifact = -1;
            DetectionDelay = 0f;

            Inventory = new Marine.Gear.Inventory();

            // The record dictionaries start empty, so a key lookup must check ContainsKey first.
            // MapView does this for CampsStat.
            PlacedStat = new Dictionary<int, int>();
            ScalesStat = new Dictionary<int, int>();
            ArtifactsStat = new Dictionary<int, int>();
            CampsStat = new Dictionary<int, int>();
            MusicStat = new Dictionary<int, int>();
            BiologistStat = new Dictionary<int, int>();
            Achievements = new Achievements();
        }

        /// <summary>
        /// イベントデータ
        /// </summary>
        public static EventDef EventDefs = new EventDef();

        /// <summary>
        /// マップの描画データ
        /// </summary>
        public static ModelPackage[,] MapDefs = new ModelPackage[25, 25];

        /// <summary>
        /// 配置データ
        /// </summary>
        public static CollHold CollDef = new CollHold();

        /// <summary>
        /// アクターのデータ
        /// </summary>
        public static Dictionary<string, MarineDef> ActorDefs = new Dictionary<string, MarineDef>();
        /// <summary>
        /// キャラクターの配置リスト
        /// </summary>
        public static SpawnMap SpawnDef = new SpawnMap();

        /// <summary>
        /// 今、鳴っている曲
        /// </summary>
        public static int PlayingMusicID = -1;

        /// <summary>
        /// 直前のキャンプポイント。
        /// 複雑さを避けるため、ゲームスタートはキャンプ0から。
        /// ゲーム破棄からの復帰は、ゲーム破棄した直前のキャンプから。(Saveできないとき、保存される直前のキャンプ。TAとかわんない・・・)
        /// </summary>
        public static int LastCampID = 0;

        /// <summary>
        /// 死んで拠点に戻ったとき、エフェクトを表示してから復元する必要があるので、死んだ回数を数えておく
        /// </summary>
        public static int DeathCount = 0;
        /// <summary>
        /// These three flags are not reset by Initialize, so they keep their values across calls to
        /// it.
        /// </summary>
        public static bool Named0Slayed = false;
        public static bool Named1Slayed = false;
        public static bool Named2Slayed = false;

        /// <summary>
        /// クラフトの正面判定を反転
        /// </summary>
        public static int CraftRotateSense = -1;

        /// <summary>
        /// 保存を許可しますか？データを書き込み中ですか？
        /// </summary>
        public static bool Saving = false;
        /// <summary>
        /// My_SaveNowで処理中のとき、ロード直後でないとき、1でなければならない
        /// </summary>
        public static int SavePhase = 0;
        /// <summary>
        /// 記録バッファ（記録後にセーブ）
        /// </summary>
        public static StringBuilder RecordBuff = new StringBuilder();
        /// <summary>
        /// 記録バッファ（byte[]化したもの）
        /// </summary>
        public static byte[] WriteBuffer = null;

        /// <summary>
        /// 記録のチェックサム
        /// </summary>
        public static int GetRecordCheckSum(string text)
        {
            // FNV-1a over the UTF-16 code units, so the same text gives the same value in every
            // process, unlike string.GetHashCode.
            uint hash = 2166136261;
            foreach (char c in text)
            {
                hash = (hash ^ c) * 16777619;
            }
            return (int)hash;
        }
    }
}
