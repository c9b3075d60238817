/*
 * Defines one achievement record and builds the fixed table of 35 achievements, ids 0 through 34,
 * keyed by id. The Achievements constructor derives every field from the id alone: the type comes
 * from which id range it falls in, the grade from its place in a three-step group, the text keys
 * from the id number, and the hidden flag from a mix of ids and types. The threshold constants sit
 * beside the grade 0 to 2 ids of each group, but nothing in this file compares anything against
 * them. Every entry starts with Acquired at 0, and the view code treats the value 1 as acquired.
 */
namespace Marine {
    /// <summary>
    /// One achievement entry; Acquired is an int, and the view code shown only ever compares it
    /// against 1.
    /// </summary>
    public class Achievement {
        public enum AType {
            Artifact,
            Area,
            Deapth,
            Camp,
            Enemy,
            Named,
            Scale,
            MusicDisc,
            Weapon,
        };
        /// <summary>
        /// Always equal to the entry's key in Achievements.List.
        /// </summary>
        public int Id;
        public AType Type;
        /// <summary>
        /// 0, 1 or 2, set by the constructor; Named, Artifact and Weapon entries always get 2.
        /// </summary>
        public int Grade;
        public int Acquired;
        /// <summary>
        /// When true and Acquired is not 1, the profile views show "???" instead of the title and
        /// description.
        /// </summary>
        public bool Hiden;
        public string TitleKey = "";
        public string DescriptionKey = "";
    };

    public class Achievements {
        /// <summary>
        /// Ids are contiguous from 0 to 34, and the constructor's type ranges test the last id of
        /// each group, so adding an id means shifting every id after it and its range bound.
        /// </summary>
        public const int IDArtifact0 = 0;
        public const int IDArtifact1 = 1;
        public const int IDArtifact2 = 2;
        public const int IDArtifact3 = 3;
        public const int IDArtifact4 = 4;
        public const int IDArtifact5 = 5;
        public const int IDArtifact6 = 6;
        public const int IDArtifact7 = 7;
        public const int IDArtifact8 = 8;
        public const int IDArtifact9 = 9;
        public const int IDArea0 = 10;
        public const int IDArea1 = 11;
        public const int IDArea2 = 12;
        public const int IDDeapth0 = 13;
        public const int IDDeapth1 = 14;
        public const int IDDeapth2 = 15;
        public const int IDCamp0 = 16;
        public const int IDCamp1 = 17;
        public const int IDCamp2 = 18;
        public const int IDEnemy0 = 19;
        public const int IDEnemy1 = 20;
        public const int IDEnemy2 = 21;
        public const int IDNamed0 = 22;
        public const int IDNamed1 = 23;
        public const int IDNamed2 = 24;
        public const int IDScale0 = 25;
        public const int IDScale1 = 26;
        public const int IDScale2 = 27;
        public const int IDMusic0 = 28;
        public const int IDMusic1 = 29;
        public const int IDMusic2 = 30;
        public const int IDWeaponA = 31;
        public const int IDWeaponB = 32;
        public const int IDWeaponC = 33;
        public const int IDWeaponD = 34;

        /// <summary>
        /// Thresholds for the grade 0, 1 and 2 entries of each group; the Deapth values are
        /// negative and grow more negative with grade.
        /// </summary>
        public const int AreaCoverage0 = 5000;
        public const int AreaCoverage1 = 20000;
        public const int AreaCoverage2 = 50000;
        public const int Deapth0 = -2500;
        public const int Deapth1 = -4000;
        public const int Deapth2 = -5000;
        public const int CampCount0 = 3;
        public const int CampCount1 = 6;
        public const int CampCount2 = 9;
        public const int EnemyCount0 = 5;
        public const int EnemyCount1 = 10;
        public const int EnemyCount2 = 15;
        public const int ScaleCount0 = 3;
        public const int ScaleCount1 = 10;
        public const int ScaleCount2 = 20;
        public const int MusicCount0 = 2;
        public const int MusicCount1 = 5;
        public const int MusicCount2 = 10;

        /// <summary>
        /// Filled once by the constructor with exactly one entry per id, in ascending id order.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, Achievement> List = new System.Collections.Generic.Dictionary<int, Achievement>();

        public Achievements() {
            // Walks every id from 0 to 34 inclusive, so the range tests below cover each id
            // exactly once.
            for (int id = IDArtifact0; id <= IDWeaponD; ++id) {
                Achievement achi = new Achievement();
                achi.Id = id;

                // 種別。
                if (id <= IDArtifact9) {
                    // Each else-if tests only an upper bound, so it relies on every earlier test
                    // having failed; for example id 14 fails the tests for 9 and 12 and passes 15,
                    // so it becomes Deapth.
                    achi.Type = Achievement.AType.Artifact;
                }
                else if (id <= IDArea2) {
                    achi.Type = Achievement.AType.Area;
                }
                else if (id <= IDDeapth2) {
                    achi.Type = Achievement.AType.Deapth;
                }
                else if (id <= IDCamp2) {
                    achi.Type = Achievement.AType.Camp;
                }
                else if (id <= IDEnemy2) {
                    achi.Type = Achievement.AType.Enemy;
                }
                else if (id <= IDNamed2) {
                    achi.Type = Achievement.AType.Named;
                }
                else if (id <= IDScale2) {
                    achi.Type = Achievement.AType.Scale;
                }
                else if (id <= IDMusic2) {
                    achi.Type = Achievement.AType.MusicDisc;
                }
                else {
                    achi.Type = Achievement.AType.Weapon;
                }

                // グレード。
                if (id >= IDArea0 && id <= IDMusic2 && achi.Type != Achievement.AType.Named) {
                    // The grade repeats 0, 1, 2 from id 10 onward; for example IDCamp1 = 17 gives
                    // (17 - 10) % 3 = 1, and IDScale2 = 27 gives 17 % 3 = 2. This works only while
                    // each group from Area to MusicDisc holds exactly three ids.
                    achi.Grade = (id - IDArea0) % 3;
                }
                else {
                    achi.Grade = 2;
                }

                // Appends to the empty initial value, so id 17 yields the keys "AchieveTitle17"
                // and "AchieveDesc17".
                achi.TitleKey += "AchieveTitle" + achi.Id.ToString();
                achi.DescriptionKey += "AchieveDesc" + achi.Id.ToString();
                achi.Acquired = 0;

                // 隠し実績。
                achi.Hiden =
                    id == IDDeapth1 || id == IDDeapth2 ||
                    id == IDCamp1 || id == IDCamp2 ||
                    id == IDEnemy1 || id == IDEnemy2 ||
                    achi.Type == Achievement.AType.Area ||
                    achi.Type == Achievement.AType.Artifact ||
                    achi.Type == Achievement.AType.Named ||
                    achi.Type == Achievement.AType.Weapon;

                // By this point Hiden is true for grades 1 and 2 of Deapth, Camp and Enemy and for
                // every Area, Artifact, Named and Weapon entry; Scale, MusicDisc and the grade 0
                // entries of Deapth, Camp and Enemy stay visible. Add would throw on a duplicate
                // key, but each loop id is distinct.
                List.Add(achi.Id, achi);
            }
        }
    };
};
