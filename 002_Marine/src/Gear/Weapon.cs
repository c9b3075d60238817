//--
using Marine.Gear;
using Rat;

namespace Marine.Gear
{
	// 武器
	public class Weapon{
		/// <summary>
		/// Names and descriptions are looked up in Language.Words using these prefixes plus the
		/// base level for generic weapons, or plus uniqueWeaponID otherwise. For example,
		/// NameKeyHoming with base level 1 gives WeaponNameHoming1.
		/// </summary>
		public const string NameKeyBurst	= "WeaponNameBurst";
		public const string NameKeySpread	= "WeaponNameSpread";
		public const string NameKeyHoming	= "WeaponNameHoming";
		public const string NameKeyExplosive= "WeaponNameExplosive";
		public const string NameKeyMine		= "WeaponNameMine";
		public const string NameKeyUniq		= "WeaponNameUniq";
		public const string DescKeyBurst	= "WeaponDescBurst";
		public const string DescKeySpread	= "WeaponDescSpread";
		public const string DescKeyHoming	= "WeaponDescHoming";
		public const string DescKeyExplosive= "WeaponDescExplosive";
		public const string DescKeyMine		= "WeaponDescMine";
		public const string DescKeyUniq		= "WeaponDescUniq";

		//------------------------------------------------------------
		// フィールド

		// この武器を持っているかどうか
		bool exist;
		// プロパティのフィールド
		public bool Exist			{ get{ return exist; } }

		// この武器の生成経緯
		Origin origin = Origin.Generic;
		public Origin Origin		{ get{ return origin; } }


		// この武器の基本タイプ
		WeaponType wType = WeaponType.Burst;
		public WeaponType WType		{ get{ return wType; } }

		// この武器の基本レベル（0～2）
		int baseLevel = 0;
		public int BaseLevel		{ get{ return baseLevel; } }


		// この武器の最初の所持弾数
		int initAmmoCount = 0;
		public int InitAmmoCount	{ get{ return initAmmoCount; } }

		// 所持できる弾の最大数
		int maxAmmoCount = 0;
		public int MaxAmmoCount		{ get{ return maxAmmoCount; } }


		// 重さ（修正値適用前）
		int baseWeight = 0;
		public int BaseWeight		{ get{ return baseWeight; } }


		// ユニーク武器に設定するID
		int uniqueWeaponID = -1;
		public int UniqueWeaponID	{ get{ return uniqueWeaponID; } }

		// この武器の修正
		Modifier[] mods = new Modifier[4];
		/// <summary>
		/// Mods and ModLevels hand out the internal four-slot arrays themselves, so writes through
		/// them change this weapon. Slot i of the two arrays together describes one modifier.
		/// </summary>
		public Modifier[] Mods		{ get{ return mods; } }

		// この武器の修正レベル
		int[] modLevels = new int[4];
		public int[] ModLevels		{ get{ return modLevels; } }


		bool isNoDrop = false;
		public bool IsNoDrop		{ get{ return isNoDrop; } }


		// この武器の表示名
		string name;
		public string Name	{
			get{
				if( name == null ){
					name = getName();	// 取得に失敗していたらもう一度試みる
				}
				return name;
			}
		}

		// この武器の説明文
		string description;
		public string Description	{
			get{
				if( description == null ){
					description = getDescription();	// 取得に失敗していたらもう一度試みる
				}
				return description;
			}
		}


		// 入手したてかどうか
		bool isNew = false;
		public bool IsNew	{ get{ return isNew; } }


		//------------------------------------------------------------
		// コンストラクタ

		public Weapon(){
		}

		// 完全指定コンストラクタ
		public Weapon( Origin newOrigin, WeaponType newWType, int newBaseLevel, int newInitAmmo, int newMaxAmmo, int newBaseWeight, int newUniqueWeaponID, Modifier[] newMod, int[] newModLevel, bool newIsNoDrop, bool newIsNew ){
			// Delegates to Reset with exist set to true, so Reset's array rules apply here as
			// well.
			Reset( true, newOrigin, newWType, newBaseLevel, newInitAmmo, newMaxAmmo, newBaseWeight, newUniqueWeaponID, newMod, newModLevel, newIsNoDrop, newIsNew );
		}

		// mod直指定コンストラクタ（ここでは配列固定になっている）
		public Weapon( Origin newOrigin, WeaponType newWType, int newBaseLevel, int newInitAmmo, int newMaxAmmo, int newBaseWeight, int newUniqueWeaponID, Modifier newMod, int newModLevel, bool newIsNoDrop, bool newIsNew ){
			// 武器取得フラグの設定
			exist = true;

			// パラメータの設定
			origin = newOrigin;
			wType = newWType;

			baseLevel = newBaseLevel;

			initAmmoCount = newInitAmmo;
			maxAmmoCount = newMaxAmmo;

			baseWeight = newBaseWeight;

			uniqueWeaponID = newUniqueWeaponID;


			// mod配列の設定
			for( int i=0; i<4; i++ ){
				mods[i] = Modifier.None;
				modLevels[i] = 0;
			}
			// Only slot 0 receives the given modifier; the loop above has already cleared all four
			// slots.
			mods[0] = newMod;
			modLevels[0] = newModLevel;

			isNoDrop = newIsNoDrop;


			isNew = newIsNew;


			name = getName();
			description = getDescription();
		}

		// ランダム武器生成コンストラクタ（mod配列対応版）
		public Weapon( int newBaseLevel, int newModLevelA, int newModLevelB, bool newIsNoDrop, bool newIsNew,
						int randompPermilA, int randompPermilB, int randompPermilC, int randompPermilD
						){
			// 武器取得フラグの設定
			exist = true;


			// 生成経緯の設定
			origin = Origin.Generic;


			// 武器タイプの設定
			int wTypeInt = randompPermilA % 5;
			// randompPermilA % 5 maps 0 to 4 onto the five types; for example, 737 gives 2 and
			// Homing. A negative value yields a negative remainder, no branch matches, and wType
			// keeps its Burst default.
			if( wTypeInt == 0 ){
				wType = WeaponType.Burst;
			}
			if( wTypeInt == 1 ){
				wType = WeaponType.Spread;
			}
			if( wTypeInt == 2 ){
				wType = WeaponType.Homing;
			}
			if( wTypeInt == 3 ){
				wType = WeaponType.Explosive;
			}
			if( wTypeInt == 4 ){
				wType = WeaponType.Mine;
			}


			// 基本レベルの設定
			baseLevel = newBaseLevel;


			// 内部連射用武器サイズの設定（0～2：small、medium、large）
			int weaponSize = ((int)(randompPermilC*10f)) % 3;
			// randompPermilC is multiplied by ten before % 3; for example, 123 gives 1230 and size
			// 0. The same value also chooses mod A below.
			GetGenericParams( out initAmmoCount, out maxAmmoCount, out baseWeight, wType, weaponSize );

			// ユニーク武器については未定義
			uniqueWeaponID = -1;


			// mod配列の設定
			for( int i=0; i<4; i++ ){
				mods[i] = Modifier.None;
				modLevels[i] = 0;
			}
			// Aのmodレベルの設定
			if( newModLevelA >= 0 ){
				// Aのmodの設定
				int modAInt = randompPermilC % 5;
				// This block runs only when newModLevelA is non-negative; otherwise slot 0 stays
				// None at level 0. randompPermilC % 5 picks the modifier the same way the type was
				// picked.
				if( modAInt == 0 ){
					mods[0] = Modifier.HighRate;
				}
				if( modAInt == 1 ){
					mods[0] = Modifier.LongRange;
				}
				if( modAInt == 2 ){
					mods[0] = Modifier.HighSpeed;
				}
				if( modAInt == 3 ){
					mods[0] = Modifier.Tranquil;
				}
				if( modAInt == 4 ){
					mods[0] = Modifier.WeightSaved;
				}
				// 機雷向けの差し替え
				if( wTypeInt == 4 && modAInt == 1 ){
					// For a Mine, LongRange and HighSpeed are swapped out: for HighRate and
					// Tranquil in slot 0, and for WeightSaved and Tranquil in slot 1.
					mods[0] = Modifier.HighRate;
				}
				if( wTypeInt == 4 && modAInt == 2 ){
					mods[0] = Modifier.Tranquil;
				}
				modLevels[0] = newModLevelA;
			}
			// Bのmodレベルの設定
			if( newModLevelB >= 0 ){
				// Bのmodの設定
				int modBInt = randompPermilD % 5;
				if( modBInt == 0 ){
					mods[1] = Modifier.HighRate;
				}
				if( modBInt == 1 ){
					mods[1] = Modifier.LongRange;
				}
				if( modBInt == 2 ){
					mods[1] = Modifier.HighSpeed;
				}
				if( modBInt == 3 ){
					mods[1] = Modifier.Tranquil;
				}
				if( modBInt == 4 ){
					mods[1] = Modifier.WeightSaved;
				}
				// 機雷向けの差し替え
				if( wTypeInt == 4 && modBInt == 1 ){
					mods[1] = Modifier.WeightSaved;
				}
				if( wTypeInt == 4 && modBInt == 2 ){
					mods[1] = Modifier.Tranquil;
				}
				modLevels[1] = newModLevelB;
			}

			isNoDrop = newIsNoDrop;


			isNew = newIsNew;


			name = getName();
			description = getDescription();
		}

		// copyコンストラクタ
		public Weapon( Weapon src ){
			Copy( src );
		}

		// copy
		public void Copy( Weapon src ){
			// Fields are read through the source's properties, and Name and Description are
			// rebuilt from the copied settings rather than taken from src.
			exist = src.Exist;

			origin = src.Origin;
			wType = src.WType;

			baseLevel = src.BaseLevel;

			initAmmoCount = src.InitAmmoCount;
			maxAmmoCount = src.MaxAmmoCount;

			baseWeight = src.BaseWeight;

			uniqueWeaponID = src.UniqueWeaponID;

			for( int i=0; i<4; i++ ){
				// Array contents are copied element by element, so the two weapons do not share
				// mods or modLevels arrays.
				mods[i] = src.Mods[i];
				modLevels[i] = src.ModLevels[i];
			}

			isNoDrop = src.IsNoDrop;

			isNew = src.IsNew;

			name = getName();
			description = getDescription();
		}


		//------------------------------------------------------------
		// メソッド

		// 汎用武器のタイプとサイズから弾数と重さを求める
		public static void GetGenericParams( out int initAmmo, out int maxAmmo, out int weight, WeaponType wType, int size ){
			initAmmo = 0;
			maxAmmo = 0;
			weight = 0;

			int[] ammoTable = null;
			int[] weightTable = null;
			if( wType == WeaponType.Burst ){
				ammoTable	= new int[]{ 10, 20, 40 };
				weightTable	= new int[]{ 30, 54, 96 };
			}
			if( wType == WeaponType.Spread ){
				ammoTable	= new int[]{ 3, 6, 12 };
				weightTable	= new int[]{ 36, 65, 116 };
			}
			if( wType == WeaponType.Homing ){
				ammoTable	= new int[]{ 5, 10, 20 };
				weightTable	= new int[]{ 40, 72, 128 };
			}
			if( wType == WeaponType.Explosive ){
				ammoTable	= new int[]{ 1, 2, 4 };
				weightTable	= new int[]{ 32, 58, 103 };
			}
			if( wType == WeaponType.Mine ){
				ammoTable	= new int[]{ 3, 6, 12 };
				weightTable	= new int[]{ 36, 65, 116 };
			}
			// An unlisted type leaves all three outputs at zero.
			if( ammoTable == null ){
				return;
			}

			// サイズ（0～2）ごとの値
			if( size >= 0 && size < ammoTable.Length ){
				initAmmo = ammoTable[size];
				weight = weightTable[size];
			}
			// For generic weapons, maximum ammo is set equal to the starting ammo.
			maxAmmo = initAmmo;
		}


		// 存在性セッタ
		public void SetExistance( bool src ){
			exist = src;
		}

		// 入手したてフラグのセッタ
		public void SetNew( bool src ){
			isNew = src;
		}


		public void Reset( bool newExist, Origin newOrigin, WeaponType newWType, int newBaseLevel, int newInitAmmo, int newMaxAmmo, int newBaseWeight, int newUniqueWeaponID, Modifier[] newMod, int[] newModLevel, bool newIsNoDrop, bool newIsNew ){
			exist = newExist;

			origin = newOrigin;
			wType = newWType;

			baseLevel = newBaseLevel;

			initAmmoCount = newInitAmmo;
			maxAmmoCount = newMaxAmmo;

			baseWeight = newBaseWeight;

			uniqueWeaponID = newUniqueWeaponID;

			// A null newMod clears every slot. A non-null array is copied for at most its first
			// four entries, and slots past newMod.Length keep their previous contents. newModLevel
			// must be at least as long as newMod, up to four, or the indexing throws.
			if( newMod == null ){
				// mod配列の設定
				for( int i=0; i<4; i++ ){
					mods[i] = Modifier.None;
					modLevels[i] = 0;
				}
			} else {
				// mod配列の設定
				for( int i=0; i<4; i++ ){
					if( i > (newMod.Length-1) ){
						break;
					}
					mods[i] = newMod[i];
					modLevels[i] = newModLevel[i];
				}
			}

			isNoDrop = newIsNoDrop;


			isNew = newIsNew;


			name = getName();
			description = getDescription();
		}



		// 表示に使うアイコンインデックスを返す
		public int GetIconIndex(){
			if( wType == WeaponType.Burst ){
				return 0;
			}
			if( wType == WeaponType.Spread ){
				return 1;
			}
			if( wType == WeaponType.Homing ){
				return 2;
			}
			if( wType == WeaponType.Explosive ){
				return 3;
			}
			if( wType == WeaponType.Mine ){
				return 4;
			}
			// Any other type falls back to icon 0, the same icon as Burst.
			return 0;
		}


		// レア度を返す
		public int GetRarity(){
			int ret = 0;
			// 基本レベル分
			ret += baseLevel;
			// modレベル分
			for( int i=0; i<mods.Length; i++ ){
				// Each active modifier adds its level plus one. For example, base level 1 with
				// HighRate at level 0 and Tranquil at level 2 gives 1 + 1 + 3 = 5.
				if( mods[i] != Modifier.None && modLevels[i] >= 0 ){
					ret += modLevels[i]+1;
				}
			}
			return ret;
		}


		// weightSavedフラグによるweightの補正値を返す
		public int GetActualWeight(){
			float ret = baseWeight;
			for( int i=0; i<mods.Length; i++ ){
				if( mods[i] == Modifier.WeightSaved ){
					// Each WeightSaved slot multiplies the weight by 0.8 once per level plus one.
					// Base weight 100 with one level-1 slot gives 100 * 0.8 * 0.8 = 64, and the
					// int cast truncates any fraction.
					for( int j=0; j<(modLevels[i]+1); j++ ){
						ret *= 0.8f;
					}
				}
			}
			return (int)ret;
		}


		// 指定したmodの重複を含めたレベルを返す
		public int GetModTotalLevel( Modifier mod ){
			int ret = 0;
			for( int i=0; i<mods.Length; i++ ){
				if( mods[i] == mod ){
					// Matching slots add up, so two HighRate slots at levels 0 and 1 give 1 + 2 =
					// 3; a modifier that is absent gives 0.
					ret += (1+modLevels[i]);
				}
			}
			return ret;
		}


		// ユニーク設定を含む名前を返す
		string getName(){
			string key = "";
			if( origin == Origin.Generic ){
				if( wType == WeaponType.Burst ){
					key = NameKeyBurst + BaseLevel.ToString();
				}
				if( wType == WeaponType.Spread ){
					key = NameKeySpread + BaseLevel.ToString();
				}
				if( wType == WeaponType.Homing ){
					key = NameKeyHoming + BaseLevel.ToString();
				}
				if( wType == WeaponType.Explosive ){
					key = NameKeyExplosive + BaseLevel.ToString();
				}
				if( wType == WeaponType.Mine ){
					key = NameKeyMine + BaseLevel.ToString();
				}
			} else {
				// Every non-Generic origin uses the unique key; for example, uniqueWeaponID 3
				// gives WeaponNameUniq3.
				key = NameKeyUniq + uniqueWeaponID.ToString();
			}

			return Language.Words[key];
		}

		// ユニーク設定を含む説明文を返す
		string getDescription(){
			string key="";
			if( origin == Origin.Generic ){
				if( wType == WeaponType.Burst ){
					key = DescKeyBurst + BaseLevel.ToString();
				}
				if( wType == WeaponType.Spread ){
					key = DescKeySpread + BaseLevel.ToString();
				}
				if( wType == WeaponType.Homing ){
					key = DescKeyHoming + BaseLevel.ToString();
				}
				if( wType == WeaponType.Explosive ){
					key = DescKeyExplosive + BaseLevel.ToString();
				}
				if( wType == WeaponType.Mine ){
					key = DescKeyMine + BaseLevel.ToString();
				}
			} else {
				key = DescKeyUniq + uniqueWeaponID.ToString();
			}
			string desc = Language.Words[key];

			if( isNoDrop ){
				// The separator is the two characters backslash and n, not a newline, because the
				// literal escapes the backslash.
				desc = desc + "\\n" + Language.Words["WeaponDescNoDrop"];
			}
			return desc;
		}

	}
}
